/*
 * Battle menu that opens settings or leaves the current battle. The update hides the panel when
 * there is no battle and changes the exit wording and the give-up button depending on whether the
 * player has a team.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using UnityEngine;

public class SettingsBattlePanel : DirePanelBase
{
    public GameObject GiveUpButton;
    public TMPro.TextMeshProUGUI ExitBattleSubtitle;

    protected override void OnPanelAwake()
    {
        GiveUpButton.Disable();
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
    }

    protected override void OnPanelUpdate()
    {
        PitBattle battle = ClientManager.Battle;
        // With no battle the menu hides. A team id of int.MinValue gets the watching variant; any
        // other id gets the give-up button and "Give AI Control".
        if (battle == null)
            Hide();
        else if (battle.MyTeamId == int.MinValue)
        {
            GiveUpButton.Disable();
            ExitBattleSubtitle.text = "Stop Watching";
        }
        else
        {
            GiveUpButton.Enable(false);
            ExitBattleSubtitle.text = "Give AI Control";
        }
    }

    public void OnClick_Settings()
    {
        PanelManager.ShowPanel<SettingsPanel>();
        Hide();
    }

    public void OnClick_BattleGiveUp()
    {
        // The two exits differ only in this flag: give-up passes true and the plain exit passes
        // false.
        ClientManager.Client.DoBattleExit(true);
        Hide();
    }

    public void OnClick_BattleExit()
    {
        ClientManager.Client.DoBattleExit(false);
        Hide();
    }
}
