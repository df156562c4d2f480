/*
 * Lists fighters in a scroll view built from a pool of reusable FighterButton elements. Each
 * public Set entry point builds a PitFighterQuery delegate and passes it, with flags for which
 * buttons to show, to the private Set, which resets page and scroll and redraws. OnPanelUpdate
 * runs the query again on every update, grows the pool as needed, skips fighters with a sale price
 * while NotForSaleOnly is on, and disables leftover buttons. Hiding resets the title, query,
 * callback and page.
 */
using System;
using System.Collections.Generic;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class FighterListPanel : DirePanelBase
{
	public TextMeshProUGUI TitleText;
	public ScrollRect FighterListScroll;
	public GameObject FighterListContainer;
	public GameObject CapButton;
	public GameObject SortButton;
	public GameObject HireFighterButton;
	public GameObject CreateSquadButton;
	public GameObject PageButtonContainer;
	public GameObject EmptyQueryWarning;
	public TextMeshProUGUI CapText;
	public TextMeshProUGUI SortButtonText;
	public TextMeshProUGUI PageText;
	public FighterButton FighterButtonPrefab;
	public TextMeshProUGUI ForSaleText;
	public Image ForSaleForeground;
	
	/// <summary>
	/// Evaluated again on every update, so the list follows the current data instead of a snapshot.
	/// </summary>
	private PitFighterQuery _query;
	/// <summary>
	/// The pool only grows. Buttons beyond the current result count are disabled, not destroyed.
	/// </summary>
	private readonly List<FighterButton> _listElements = new List<FighterButton>();
	private SearchSortOrder _sort = SearchSortOrder.Type;
	private int _page;

	private Action<PitFighter, FighterListPanel> _onSelectCallback;

	public PitFighterQuery Query { get { return _query; } }
	public bool NotForSaleOnly { get; set; }
	
	public void SetBattle(PitBattle battle)
	{
		// The query captures the battle and walks its teams each time it runs.
		PitFighterQuery query = () => GetBattleFighters(battle);
		Set(0, battle.Name, query, false, false, false, false, null);
	}
	
	public void SetMyFighters(Action<PitFighter, FighterListPanel> onSelectCallback)
	{
		SetPlayerFighters(ClientManager.MyPlayer, onSelectCallback);
	}

	public void SetPlayerFighters(PitPlayer player, Action<PitFighter, FighterListPanel> onSelectCallback)
	{
		IPitClient client = ClientManager.Client;

		client.InspectPlayer(player);

		// Sort reads _sort when the query runs, so a changed order shows on a later update.
		PitFighterQuery query = () => Sort(_sort, player.Fighters.Values);
		// Viewing one's own fighters shows the cap, hire and create-squad buttons. Sorting is
		// allowed for any player.
		Set(0, "Fighters Owned by " + player.Name, query, player == client.MyPlayer, player == client.MyPlayer, true, false, onSelectCallback);
	}

	public void SetSquad(PitSquad squad)
	{
		IPitClient client = ClientManager.Client;

		client.InspectSquad(squad);
		Set(0, squad.GetDisplayName(client.MyPlayer) + " (" + squad.Player.Name + ")", () => squad.Fighters, false, false, false, false, null);
	}

	public void SetFighters(string title, bool showHireFighters, PitFighterQuery query, Action<PitFighter, FighterListPanel> onSelectCallback)
	{
		Set(0, title, query, showHireFighters, false, false, false, onSelectCallback);
	}

	public void SetSearchResult(int page, PitFighterQuery query, Action<PitFighter, FighterListPanel> onSelectCallback)
	{
		Set(page, "Search Results", query, false, false, false, true, onSelectCallback);
	}

	/// <summary>
	/// The create-squad button follows the same flag as hire, so the two always show together.
	/// </summary>
	private void Set(int page, string title, PitFighterQuery query, bool showHireFighters, bool isMyFighters, bool allowSortChange, bool allowSearchPage, Action<PitFighter, FighterListPanel> onSelectCallback)
	{
		_page = page;
		TitleText.text = title;
		_query = query;
		_onSelectCallback = onSelectCallback;
		
		CapButton.SetEnabled(isMyFighters);
		SortButton.SetEnabled(allowSortChange);
		PageButtonContainer.SetEnabled(allowSearchPage);
		HireFighterButton.SetEnabled(showHireFighters);
		CreateSquadButton.SetEnabled(showHireFighters);
		
		// The page is stored zero-based and shown one-based: page 0 reads "Page 1".
		PageText.text = "Page " + (_page + 1);
		FighterListScroll.verticalNormalizedPosition = 1f;
		
		OnPanelUpdate();
	}

	private void Reset()
	{
		TitleText.text = string.Empty;
		CapText.text = string.Empty;
		SortButtonText.text = string.Empty;
		PageText.text = string.Empty;
		EmptyQueryWarning.Disable();
		FighterListScroll.verticalNormalizedPosition = 1f;

		// Disables the pooled buttons but keeps them for reuse.
		_listElements.ForEach(o => {o.Disable(); });

		_query = null;
		_onSelectCallback = null;
		_page = 0;
	}

	protected override void OnPanelAwake()
	{
		Reset();
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelHide()
	{
		Reset();
	}

	protected override void OnPanelUpdate()
	{
		int index = 0;

		if (_query != null)
		{
			foreach (PitFighter fighter in _query())
			{
				if (NotForSaleOnly && fighter.SalePrice > 0)
				{
					continue;
				}

				// Instantiates until the pool has index+1 buttons. Passing false to SetParent
				// keeps the prefab's local layout.
				while (_listElements.Count <= index)
				{
					var element = Instantiate(FighterButtonPrefab);
					element.transform.SetParent(FighterListContainer.transform, false);
					_listElements.Add(element);
				}

				FighterButton element2 = _listElements[index];

				if (_onSelectCallback == null)
				{
					element2.Set(fighter, null, true);
				}
				else
				{
					// Wraps the stored callback so that it also receives this panel.
					element2.Set(fighter, o => { _onSelectCallback(o, this); }, true);
				}
				
				index++;
			}
		}
		
		// The warning also appears when NotForSaleOnly filters out every result.
		EmptyQueryWarning.SetEnabled(index <= 0);
		
		for (; index < _listElements.Count; index++)
		{
			_listElements[index].Disable();
		}
		
		// CapButton's state comes from the isMyFighters flag given to Set.
		if (CapButton.activeSelf)
		{
			PitPlayer me = ClientManager.MyPlayer;
			
			// Update stats
			CapText.text = me.Fighters.Count + " Fighters\n" + me.Caps.Fighters + " Max";
		}

		// Set the sort display
		SortButtonText.text = "Sort By\n" + _sort.GetShortName();
		
		// Set the sale display
		UiManager.SetUiToggleButton(ForSaleForeground, ForSaleText, NotForSaleOnly, false);
	}
	
	public void OnClick_ToggleNotForSaleOnly()
	{
		NotForSaleOnly = !NotForSaleOnly;
	}
	
	public void OnClick_SortOrder()
	{
		var panel = PanelManager.ShowPanel<SortOptionsPanel>();
		panel.Set("Fighter Type", o => { _sort = o; });
	}

	public void OnClick_PageForward()
	{
		// Paging is sent as a shop search request. Back does nothing on page 0.
		ClientManager.Client.DoShopSearchPage(_page + 1);
	}
	
	public void OnClick_PageBack()
	{
		if (_page > 0)
		{
			ClientManager.Client.DoShopSearchPage(_page - 1);
		}
	}
	
	public void OnClick_IncreaseCap()
	{
		IPitClient client = ClientManager.Client;
		client.DoIncreaseCapFighters(false);
	}

	private static IEnumerable<PitFighter> GetBattleFighters(PitBattle battle)
	{
		// Team ids 0 through 4, five in all. Null teams and entries without a MyFighter are
		// skipped.
		for (int teamId = 0; teamId <= 4; teamId++)
		{
			HashSet<FighterInstance> team = battle.Fighters.GetFightersOnTeam(teamId);

			if (team == null)
			{
				continue;
			}

			foreach (var fighter in team)
			{
				if (fighter == null || fighter.MyFighter == null)
				{
					continue;
				}

				yield return fighter.MyFighter;
			}
		}
	}

	/// <summary>
	/// One static list serves every panel. Sort returns this same list, so each call replaces the
	/// contents an earlier call returned.
	/// </summary>
	private static readonly List<PitFighter> _sortList = new List<PitFighter>();
	
	private static IEnumerable<PitFighter> Sort(SearchSortOrder sort, IEnumerable<PitFighter> values)
	{
		_sortList.Clear();
		_sortList.AddRange(values);
		_sortList.Sort(sort.GetCompareForFighters());
		return _sortList;
		
	}
}
