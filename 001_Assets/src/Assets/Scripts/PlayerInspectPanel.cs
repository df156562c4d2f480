/*
 * Shows a player's profile, either another player's or the local player's own: name, title, guild,
 * online or battle status and portrait. It also decides which action buttons appear by comparing
 * the inspected player with ClientManager.MyPlayer. Set stores the target and runs OnPanelUpdate.
 * OnPanelUpdate hides the panel when either player is missing and otherwise calls the refresh
 * helpers in turn, all reading _player and the local player. The OnClick handlers pass _player to
 * client requests or to other panels, so they rely on Set having run first.
 */
using NUtility.Shared;
using Brarator.Unity;
using System;
using System.Linq;
using System.Text;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInspectPanel : DirePanelBase
{
	public TextMeshProUGUI PlayerName;
	public TextMeshProUGUI GuildTitle;
	public TextMeshProUGUI GuildSubtitle;
	public TextMeshProUGUI Subtitle;
	public TextMeshProUGUI SuperStatusText;
	public TextMeshProUGUI OnlineStatusText;

	public GameObject GuildButton;
	public GameObject WatchBattleButton;
	public GameObject MagicalSpellButton;
	public GameObject GuildKickButton;
	public GameObject GuildPromoteButton;
	public GameObject GuildDemoteButton;
	public GameObject GuildInviteButton;
	public GameObject SuperUserButton;
	public GameObject WatchButton;
	public GameObject IgnoreButton;
	public GameObject MySquadsButton;
	public GameObject BuySilversButton;
	public GameObject QuestsButton;
	public GameObject ArenaButton;
	public TextMeshProUGUI IgnoreToggleText;
	public Image IgnoreToggleForeground;
	public TextMeshProUGUI WatchToggleText;
	public Image WatchToggleForeground;
	public GameObject SuperUserStatus;
	public Image GuildRankIcon;
	public Image Portrait;

	/// <summary>
	/// Player being inspected. It is null until Set runs, and OnPanelUpdate hides the panel while
	/// it is null.
	/// </summary>
	private PitPlayer _player;

	public void Set(PitPlayer player)
	{
		_player = player;
		OnPanelUpdate();
	}

	protected override void OnPanelAwake()
	{
		// Clears every text and hides every optional button, so nothing from the prefab shows
		// before the first Set.
		PlayerName.text = string.Empty;
		GuildTitle.text = string.Empty;
		GuildSubtitle.text = string.Empty;
		Subtitle.text = string.Empty;
		SuperStatusText.text = string.Empty;
		OnlineStatusText.text = string.Empty;

		GuildButton.Disable();
		WatchBattleButton.Disable();
		MagicalSpellButton.Disable();
		GuildKickButton.Disable();
		GuildPromoteButton.Disable();
		GuildDemoteButton.Disable();
		GuildInviteButton.Disable();
		SuperUserButton.Disable();
		WatchButton.Disable();
		IgnoreButton.Disable();
		ArenaButton.Disable();
		MySquadsButton.Disable();
		BuySilversButton.Disable();
		QuestsButton.Disable();
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelHide()
	{
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelUpdate()
	{
		// Both players are needed because most of the visibility rules compare the viewer with the
		// target.
		PitPlayer myPlayer = ClientManager.MyPlayer;
		if (myPlayer == null || _player == null)
		{
			Hide();
			return;
		}

		PlayerName.text = _player.Name;
		Subtitle.text = _player.MyTitle;
		RefreshGuildInfo();
		RefreshStatus(myPlayer);

		SuperUserButton.SetEnabled(myPlayer.SuperUser);
		SuperUserStatus.SetEnabled(_player.StaffMember);

		// Reference comparison: the target counts as the local player only when it is the same
		// object as ClientManager.MyPlayer.
		if (myPlayer == _player)
		{
			WatchButton.Disable();
			IgnoreButton.Disable();
			ArenaButton.Disable();
			MySquadsButton.Enable(false);
			QuestsButton.Enable(false);

			int logins = SbConfigManager.GetTotalLogins();
			// New-user rule: the silver purchase button stays hidden while the local player is
			// below level 5 and has fewer than 3 logins. Level 3 with 2 logins hides it; level 3
			// with 3 logins, or level 5 with 0 logins, shows it.
			bool newUser = myPlayer.Level < 5 && logins < 3;
			BuySilversButton.SetEnabled(!newUser);
		}
		else
		{
			ArenaButton.Enable(false);
			WatchButton.Enable(false);
			IgnoreButton.Enable(false);
			MySquadsButton.Disable();
			BuySilversButton.Disable();
			QuestsButton.Disable();
		}

		Portrait.sprite = DirePortraitManager.Get(_player);

		// Staff-only status line. It is built in a pooled StringBuilder that the finally block
		// returns to the pool even if a property read throws.
		if (myPlayer.StaffMember)
		{
			SuperStatusText.gameObject.Enable(false);
			StringBuilder sb = StringBuilderPool.Pop(256);

			try
			{
				PlayerMoney money = _player.Money;
				PlayerModStatus modStatus = _player.ModStatus;
				PlayerCaps caps = _player.Caps;
				// Example: 1234567 silvers, 12 of 50 items and 3 of 20 fighters give "1,234,567
				// Silvers - 12/50 Items - 3/20 Fighters - ", followed by the reward tier or the
				// PvP text.
				sb.Append(money.Value.ToString("#,0"));
				sb.Append(" Silvers - ");
				sb.Append(_player.Items.Count);
				sb.Append("/");
				sb.Append(caps.Items);
				sb.Append(" Items - ");
				sb.Append(_player.Fighters.Count);
				sb.Append("/");
				sb.Append(caps.Fighters);
				sb.Append(" Fighters - ");
				// A reward tier above NULL replaces the PvP text, so the line shows one or the
				// other, never both.
				if (modStatus.RewardTier > DireRewardTier.NULL)
				{
					sb.Append(modStatus.RewardTier);
				}
				else
				{
					sb.Append(_player.PvPUnlocked ? " PvP Un-Locked" : " PvP Locked");
				}
				SuperStatusText.text = sb.ToString();
			}
			finally
			{
				StringBuilderPool.Recycle(sb);
			}
		}
		else
		{
			SuperStatusText.gameObject.Disable();
		}

		RefreshGuildButtons(myPlayer);
		RefreshSocialButtons(myPlayer);
	}

	private void RefreshSocialButtons(PitPlayer myPlayer)
	{
		PlayerSocial social = myPlayer.Social;
		// Both toggles follow the local player's social lists for the target. Only the last
		// argument differs between the watch and ignore toggles.
		UiManager.SetUiToggleButton(WatchToggleForeground, WatchToggleText, social.IsFriend(_player), false);
		UiManager.SetUiToggleButton(IgnoreToggleForeground, IgnoreToggleText, social.IsIgnored(_player), true);
	}

	private void RefreshGuildInfo()
	{
		// Without a guild only the guild button is hidden; GuildTitle, GuildSubtitle and
		// GuildRankIcon are left as they were.
		if (_player.Guild != null)
		{
			GuildButton.Enable(false);
			GuildTitle.text = $"<{_player.Guild.Name}>";
			GuildTitle.color = UiManager.GetColor(_player.Guild);
			GuildSubtitle.text = $"{_player.GuildRank} of Guild";
			GuildRankIcon.sprite = DireSpriteManager.Get(_player.GuildRank);
		}
		else
		{
			GuildButton.Disable();
		}
	}

	private void RefreshStatus(PitPlayer myPlayer)
	{
		// For the local player the status is always "Online", and this is the only case where the
		// magical spell button is shown.
		if (_player == myPlayer)
		{
			MagicalSpellButton.Enable(true);
			WatchBattleButton.Disable();
			OnlineStatusText.text = "Online";
		}
		else
		{
			MagicalSpellButton.Disable();
			PlayerBattleStatus battleStatus = _player.BattleStatus;

			// If the target is in a battle other than the one the client currently holds, the
			// watch button is shown and the method returns early. That leaves OnlineStatusText and
			// its colour unchanged. If the client is already in that same battle, the button is
			// hidden and the normal online text follows.
			if (battleStatus.InBattle)
			{
				PitBattle battle = ClientManager.Battle;
				if (battle == null || battle.Id != battleStatus.BattleId)
				{
					WatchBattleButton.Enable(true);
					return;
				}
			}

			WatchBattleButton.Disable();

			// AI players always count as online. A banned offline player shows BANNED instead of
			// the last-online text.
			if (!_player.IsAI && !_player.OnlineStatus.IsOnline)
			{
				if (_player.ModStatus.Banned)
				{
					OnlineStatusText.text = "BANNED";
				}
				else
				{
					OnlineStatusText.text = $"Offline ({_player.Stats.LastOnlineDisplay})";
				}
				OnlineStatusText.color = SbManager<UiManager>.Instance.UiForegroundTogglesOff;
			}
			else
			{
				OnlineStatusText.text = _player.IsAI ? "Online (AI)" : "Online";
				OnlineStatusText.color = SbManager<UiManager>.Instance.UiButtonForegroundGreen;
			}
		}
	}

	private void RefreshGuildButtons(PitPlayer myPlayer)
	{
		// For the local player, kick and invite stay hidden. Promote and demote appear only for a
		// super user who is in a guild.
		if (_player == myPlayer)
		{
			GuildKickButton.Disable();
			GuildPromoteButton.SetEnabled(_player.Guild != null && myPlayer.SuperUser);
			GuildDemoteButton.SetEnabled(_player.Guild != null && myPlayer.SuperUser);
			GuildInviteButton.Disable();
		}
		else if (myPlayer.GuildRank >= GuildRankType.Officer || myPlayer.SuperUser)
		{
			// Officers and above, and super users, may kick, promote or demote a target in their
			// own guild. Super users may also do so for a target in any guild. Invite needs a
			// guildless target and a viewer who has a guild.
			GuildKickButton.SetEnabled(_player.Guild == myPlayer.Guild || (_player.Guild != null && myPlayer.SuperUser));
			GuildPromoteButton.SetEnabled(_player.Guild == myPlayer.Guild || (_player.Guild != null && myPlayer.SuperUser));
			GuildDemoteButton.SetEnabled(_player.Guild == myPlayer.Guild || (_player.Guild != null && myPlayer.SuperUser));
			GuildInviteButton.SetEnabled(_player.Guild == null && myPlayer.Guild != null);
		}
		else
		{
			GuildKickButton.Disable();
			GuildPromoteButton.Disable();
			GuildDemoteButton.Disable();
			GuildInviteButton.Disable();
		}
	}

	public void OnClick_Squads()
	{
		UiManager.ShowSelectSquad(_player, null);
	}

	public void OnClick_SuperUserActions()
	{
		PlayerSuperUserPanel panel = PanelManager.ShowPanel<PlayerSuperUserPanel>();
		panel.Set(_player);
	}

	public void OnClick_WatchBattle()
	{
		// The battle id is read from the target's status at click time. Non-critical panels are
		// hidden after the join request is sent.
		if (_player.BattleStatus.InBattle)
		{
			ClientManager.Client.DoBattleJoin(_player.BattleStatus.BattleId);
			PanelManager.HideNonCriticalPanels();
		}
	}

	public void OnClick_Guild()
	{
		if (_player.Guild != null)
		{
			UiManager.Inspect(_player.Guild);
		}
	}

	public void OnClick_Fighters()
	{
		FighterListPanel panel = PanelManager.ShowPanel<FighterListPanel>();
		panel.SetPlayerFighters(_player, null);
	}

	public void OnClick_Items()
	{
		ItemListPanel panel = PanelManager.ShowPanel<ItemListPanel>();
		panel.SetPlayerItems(_player, null);
	}

	public void OnClick_Armory()
	{
		UiManager.ShowArmory(_player);
	}

	public void OnClick_Titles()
	{
		// Sends an inspect request for the player before listing titles. The list is the lazy
		// GetPlayerTitles sequence, read when the list panel enumerates it. Picking an entry sends
		// DoSetTitle with that text for the inspected player.
		ClientManager.Client.InspectPlayer(_player);
		SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
		panel.Set($"{_player.Name}'s Titles", GetPlayerTitles(), delegate (ISelectTextOption o)
		{
			ClientManager.Client.DoSetTitle(_player, o.Text);
		});
	}

	public void OnClick_Keychain()
	{
		ClientManager.Client.InspectPlayer(_player);
		SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
		// A null callback means the keys are listed for viewing only.
		panel.Set($"{_player.Name}'s Keychain", GetPlayerKeychain(), null);
	}

	public void OnClick_MagicalSpell()
	{
		TextEntryPanel panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetPromoCode("Enter a Magical Spell", "Magical Spell", delegate (string input)
		{
			ClientManager.Client.DoMagicalSpell(input);
		});
	}

	private System.Collections.Generic.IEnumerable<ISelectTextOption> GetPlayerTitles()
	{
		// Lazy iterator over the title values; the entry equal to MyTitle gets true as its last
		// argument.
		foreach (string title in _player.Titles.Values)
		{
			yield return new SelectTextOption(title, null, title, title == _player.MyTitle);
		}
	}

	private System.Collections.Generic.IEnumerable<ISelectTextOption> GetPlayerKeychain()
	{
		// Copies the values into a new list before sorting with the default string comparer, so
		// the player's own collection is not reordered.
		System.Collections.Generic.List<string> list = _player.Keychain.Values.ToList();
		list.Sort();

		foreach (string key in list)
		{
			yield return new SelectTextOption(key, null, key, false);
		}
	}

	public void OnClick_InviteToGuild()
	{
		ClientManager.Client.DoGuildInvite(_player);
	}

	public void OnClick_ToggleWatched()
	{
		ClientManager.Client.ToggleFriend(_player);
	}

	public void OnClick_ToggleIgnore()
	{
		ClientManager.Client.ToggleIgnore(_player);
	}

	public void OnClick_ToggleSeeGuildInvites()
	{
		ClientManager.Client.DoGuildToggleSeeInvites();
	}

	public void OnClick_GuildPromote()
	{
		ClientManager.Client.DoGuildPromote(_player);
	}

	public void OnClick_GuildDemote()
	{
		ClientManager.Client.DoGuildDemote(_player);
	}

	public void OnClick_GuildKick()
	{
		ClientManager.Client.DoGuildKick(_player);
	}

	public void OnClick_Chat()
	{
		UiManager.BeginPrivateChat(_player);
		Hide();
	}

	public void OnClick_LinkInChat()
	{
		UiManager.LinkInChat(_player);
		Hide();
	}

	public void OnClick_SendMail()
	{
		// For another player this opens a compose panel addressed to them. For the local player it
		// skips that and makes the mailbox call below.
		if (_player != ClientManager.MyPlayer)
		{
			CreateMailPanel panel = PanelManager.ShowPanel<CreateMailPanel>();
			panel.Set(_player);
			return;
		}

		DirePanelBase_MyMailbox(true);
	}
}
