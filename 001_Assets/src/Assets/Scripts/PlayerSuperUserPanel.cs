/*
 * Super-user tools for one player. Refresh builds a status line and the ban toggle. The handlers
 * open number, text, title, fighter or item pickers and send the chosen value through the client's
 * super-user requests. Set sends an inspect request and refreshes. OnPanelHide clears the player
 * so that a later Set for the same player is not skipped. Refresh and the handlers read _player
 * without checking it, so Set must run first.
 */
using System.Collections.Generic;
using NUtility.Shared;
using Brarator.Unity;
using System.Text;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class PlayerSuperUserPanel : DirePanelBase
{
	public TextMeshProUGUI SuperStatusText;

	public TextMeshProUGUI BanButtonText;
	public Image BanButtonForeground;

	private PitPlayer _player;

	public void Set(PitPlayer player)
	{
		// Same player again: no new inspect request and no refresh here, though OnPanelUpdate
		// still refreshes.
		if (_player == player)
		{
			return;
		}

		IPitClient client = ClientManager.Client;
		client.InspectPlayer(player);

		_player = player;
		Refresh();
	}

	protected override void OnPanelAwake()
	{
	}

	protected override void OnPanelDestroy()
	{
	}

	protected override void OnPanelHide()
	{
		_player = null;
	}

	protected override void OnPanelShow()
	{
	}

	protected override void OnPanelStart()
	{
	}

	protected override void OnPanelUpdate()
	{
		Refresh();
	}

	private void Refresh()
	{
		// Same line layout as the staff line on the inspect panel, using a pooled StringBuilder
		// that is returned in finally.
		PlayerModStatus modStatus = _player.ModStatus;
		StringBuilder sb = StringBuilderPool.Pop(256);

		try
		{
			PlayerMoney money = _player.Money;
			PlayerCaps caps = _player.Caps;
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

		// Text and toggle state both follow Banned; OnClick_SuperBan sends the same DoSuperBan
		// request in either state.
		BanButtonText.text = modStatus.Banned ? "UN-BAN" : "BAN";
		UiManager.SetUiToggleButton(BanButtonForeground, BanButtonText, modStatus.Banned, true);
	}

	public void OnClick_SuperSetItemCap()
	{
		IPitClient client = ClientManager.Client;
		// Caps are read when the button is clicked. The entered value goes in the item position,
		// and the fighter cap is resent from that snapshot.
		PlayerCaps caps = _player.Caps;
		NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
		panel.Set($"Item Storage Cap: {_player.Name}", delegate (int value)
		{
			client.DoSuperSetCaps(_player, caps.Fighters, value);
		}, 123);
	}

	public void OnClick_SuperSetFighterCap()
	{
		IPitClient client = ClientManager.Client;
		// Mirror of the item cap handler: the entered value goes in the fighter position, and the
		// item cap comes from the snapshot taken at click.
		PlayerCaps caps = _player.Caps;
		NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
		panel.Set($"Fighter Storage Cap: {_player.Name}", delegate (int value)
		{
			client.DoSuperSetCaps(_player, value, caps.Items);
		}, 122);
	}

	public void OnClick_SuperAddMoney()
	{
		NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
		panel.Set($"+ Money: {_player.Name}", delegate (int value)
		{
			ClientManager.Client.DoSuperAddMoney(_player, value);
		}, 999999999);
	}

	public void OnClick_SuperRemoveMoney()
	{
		NumberEntryPanel panel = PanelManager.ShowPanel<NumberEntryPanel>();
		panel.Set($"- Money: {_player.Name}", delegate (int value)
		{
			ClientManager.Client.DoSuperRemoveMoney(_player, value);
		}, 999999999);
	}

	public void OnClick_SuperAddTitle()
	{
		TextEntryPanel panel = PanelManager.ShowPanel<TextEntryPanel>();
		panel.SetPlayerTitle($"+ Title: {_player.Name}", "Enter Player Title", delegate (string value)
		{
			ClientManager.Client.DoSuperAddTitle(_player, value);
		});
	}

	public void OnClick_SuperRemoveTitle()
	{
		// Options are built eagerly into a list; the current title gets true as its last argument.
		List<ISelectTextOption> options = new List<ISelectTextOption>();
		foreach (string title in _player.Titles.Values)
		{
			options.Add(new SelectTextOption(title, null, title, title == _player.MyTitle));
		}
		SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
		panel.Set($"Remove {_player.Name}'s Title", options, delegate (ISelectTextOption o)
		{
			ClientManager.Client.DoSuperRemoveTitle(_player, o.Text);
		});
	}

	public void OnClick_SuperSilence()
	{
		ClientManager.Client.DoSuperSilence(_player);
	}

	public void OnClick_SuperBan()
	{
		ClientManager.Client.DoSuperBan(_player);
	}

	public void OnClick_SuperForceJoinGuild()
	{
		// The request is given the target's guild, not the target player.
		ClientManager.Client.DoSuperJoinGuild(_player.Guild);
	}

	public void OnClick_GiveFighter()
	{
		FighterListPanel panel = PanelManager.ShowPanel<FighterListPanel>();
		// The picker is filled by SetMyFighters; the chosen fighter is moved to the target and the
		// picker is closed.
		panel.SetMyFighters(OnGiveFighterSelected);
	}

	private void OnGiveFighterSelected(PitFighter fighter, FighterListPanel panel)
	{
		// The target is identified only by Name in the move request, here and for items.
		ClientManager.Client.DoSuperMove(fighter, _player.Name);
		panel.Hide();
	}

	public void OnClick_GiveItem()
	{
		ItemListPanel panel = PanelManager.ShowPanel<ItemListPanel>();
		panel.SetMyItems(OnGiveItemSelected);
	}

	private void OnGiveItemSelected(PitItem item, ItemListPanel panel)
	{
		ClientManager.Client.DoSuperMove(item, _player.Name);
		panel.Hide();
	}
}
