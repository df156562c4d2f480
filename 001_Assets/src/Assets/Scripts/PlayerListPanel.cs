/*
 * Lists players as pooled buttons, driven by a PitPlayerQuery delegate that OnPanelUpdate re-runs
 * on every update, so the list follows changes in the collections the query reads. Set takes a
 * title, the query, an optional select callback and optional paging callbacks. Reset clears all of
 * these on awake and on hide.
 */
using NUtility.Shared;
using Brarator.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListPanel : DirePanelBase
{
	public TextMeshProUGUI TitleText;
	public ScrollRect PlayerListScroll;
	public GameObject PlayerListContainer;

	public GameObject PageButtonContainer;

	public GameObject QueryEmptyWarning;

	public TextMeshProUGUI PageText;

	public PlayerButton PlayerButtonPrefab;
	private readonly List<PlayerButton> _listElements = new List<PlayerButton>();

	private PitPlayerQuery _query;
	/// <summary>
	/// When set, clicking a player calls it and hides the panel if it returns true. When null,
	/// clicking opens the inspect view for that player instead.
	/// </summary>
	private Func<PitPlayer, bool> _onSelectCallback;
	private Action _onPageBack;
	private Action _onPageForward;

	public void SetMyFriendsList()
	{
		PitPlayer player = ClientManager.MyPlayer;
		PitPlayerQuery query = delegate ()
		{
			// Online friends first, then alphabetical by name; the ignore list below uses the same
			// order.
			return player.Social.Friends.OrderByDescending(o => o.OnlineStatus.IsOnline).ThenBy(o => o.Name);
		};
		Set("My Friends List", query);
	}

	public void SetMyIgnoreList()
	{
		PitPlayer player = ClientManager.MyPlayer;
		PitPlayerQuery query = delegate ()
		{
			return player.Social.Ignored.OrderByDescending(o => o.OnlineStatus.IsOnline).ThenBy(o => o.Name);
		};
		Set("My Ignore List", query);
	}

	public void SetGuild(PitGuild guild)
	{
		IPitClient client = ClientManager.Client;
		// Sends a guild member inspect request; the query reads guild.Members each time it runs.
		client.InspectGuildMembers(guild);
		PitPlayerQuery query = delegate ()
		{
			// Online members first, then higher GuildRank values, then name.
			return guild.Members.Values.OrderByDescending(o => o.OnlineStatus.IsOnline).ThenByDescending(o => o.GuildRank).ThenBy(o => o.Name);
		};
		Set($"Members of {guild.Name}", query);
	}

	public void Set(string title, PitPlayerQuery query, Func<PitPlayer, bool> onSelectCallback = null, Action onPageForward = null, Action onPageBack = null, string pageText = null)
	{
		TitleText.text = title;
		_query = query;
		_onSelectCallback = onSelectCallback;
		_onPageForward = onPageForward;
		_onPageBack = onPageBack;
		// The paging row appears if either page callback is given; a button for a direction with
		// no callback does nothing.
		if (onPageForward != null || onPageBack != null)
		{
			PageButtonContainer.Enable(false);
			PageText.text = pageText;
		}
		else
		{
			PageButtonContainer.Disable();
		}
		// A ScrollRect's vertical position of 1 is the top, so each new list starts scrolled up.
		PlayerListScroll.verticalNormalizedPosition = 1f;
		OnPanelUpdate();
	}

	private void Reset()
	{
		TitleText.text = string.Empty;
		PageText.text = string.Empty;
		QueryEmptyWarning.Disable();
		PlayerListScroll.verticalNormalizedPosition = 1f;
		_listElements.ForEach(o => o.Disable());
		_query = null;
		_onSelectCallback = null;
		_onPageBack = null;
		_onPageForward = null;
	}

	protected override void OnPanelAwake()
	{
		Reset();
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelHide()
	{
		Reset();
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelUpdate()
	{
		int index = 0;
		if (_query != null)
		{
			foreach (PitPlayer player in _query())
			{
				// Buttons are created only when the pool is too short and are never destroyed.
				// With 5 pooled buttons, 3 results fill the first 3 and disable the other 2, while
				// 7 results create 2 more.
				while (_listElements.Count <= index)
				{
					PlayerButton button = Instantiate(PlayerButtonPrefab);
					button.transform.SetParent(PlayerListContainer.transform, false);
					_listElements.Add(button);
				}

				PlayerButton element = _listElements[index];
				element.Set(player, OnClickCallback, _onSelectCallback != null);

				index++;
			}
		}

		// The empty warning shows when the query is null or yields no players.
		QueryEmptyWarning.SetEnabled(index <= 0);

		for (; index < _listElements.Count; index++)
		{
			_listElements[index].Disable();
		}
	}

	private void OnClickCallback(PitPlayer player)
	{
		Func<PitPlayer, bool> callback = _onSelectCallback;
		if (callback == null)
		{
			UiManager.Inspect(player);
		}
		else if (callback(player))
		{
			Hide();
		}
	}

	public void OnClick_PageBack()
	{
		_onPageBack?.Invoke();
	}

	public void OnClick_PageForward()
	{
		_onPageForward?.Invoke();
	}
}
