/*
 * Base class for the game's panels, offering shared navigation actions that UI controls can call.
 * Each action takes a flag that hides the current panel first, then opens another panel or runs a
 * client action. Pressing Tab in a text input opens the main menu unless a derived panel overrides
 * it, as CreateMailPanel does.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

public abstract class DirePanelBase : SbPanel
{
    /// <summary>
    /// Passes false, so the current panel is not hidden when the main menu opens.
    /// </summary>
    internal override void OnTabPressed(SbTextInput activeInput)
    {
        DirePanelBase_MainMenu(false);
    }


    public void DirePanelBase_ExitGame(bool hide)
    {
        if (hide) Hide();
        UiManager.PromptExitGame();
    }

    public void DirePanelBase_LogOut(bool hide)
    {
        if (hide) Hide();
        ClientManager.Instance.Disconnect(SbNetDisconnectReason.Purposefully);
    }

    public void DirePanelBase_BuySilvers(bool hide)
    {
        if (hide) Hide();
        MessageManager.Publish(new ShowIapWindowEventArgs());
    }

    public void DirePanelBase_Settings(bool hide)
    {
        if (hide) Hide();

        // During a battle, the in-battle settings panel opens instead of the normal one.
        var battle = ClientManager.Battle;
        if (battle == null)
        {
            PanelManager.ShowPanel<SettingsPanel>();
        }
        else
        {
            PanelManager.ShowPanel<SettingsBattlePanel>();
        }
    }

    public void DirePanelBase_Help(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<HelpPanel>();
    }

    public void DirePanelBase_MyMailbox(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<MailListPanel>();
    }

    public void DirePanelBase_MySquads(bool hide)
    {
        if (hide) Hide();
        UiManager.ShowSelectSquad(ClientManager.MyPlayer, null);
    }

    public void DirePanelBase_MyQuests(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<QuestListPanel>();
    }

    public void DirePanelBase_MyPlayer(bool hide)
    {
        if (hide) Hide();
        UiManager.Inspect(ClientManager.Client.MyPlayer);
    }

    public void DirePanelBase_Chat(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<ChatPanel>();
    }

    public void DirePanelBase_Search(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<SearchPanel>();
    }

    public void DirePanelBase_Market(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<MarketPanelMain>();
    }


    public void DirePanelBase_CreateSquad(bool hide)
    {
        var player     = ClientManager.MyPlayer;
        // Five squads is the cap here: at five or more, a popup reads "You already have 5 squads!"
        // and "(5 Max)", and the panel is not hidden. With no player, the check is skipped.
        if (player != null && player.MySquads.Count >= 5)
        {
            string msg = "You already have " + player.MySquads.Count + " squads!" +
                         "\n\n(" + 5 + " Max)";
            PopupManager.Show("Create Squad Failed", msg);
        }
        else
        {
            if (hide) Hide();
            // Creating a squad starts from the checkpoint list, whose buttons open BuildSquadPanel
            // for the chosen checkpoint.
            PanelManager.ShowPanel<CheckpointListPanel>();
        }
    }

    public void DirePanelBase_HireFighter(bool hide)
    {
        if (hide) Hide();
        var p     = PanelManager.ShowPanel<SelectFighterTypePanel>();
        p.Set(false, false, true, (type, isHardcore) =>
        {
            // The chosen type and hardcore flag go straight to the hire request.
            ClientManager.Client.DoFighterHire(type, isHardcore);
        });
    }

    public void DirePanelBase_Guilds(bool hide)
    {
        if (hide) Hide();
        PanelManager.ShowPanel<GuildListPanel>();
    }

    public void DirePanelBase_MyArmory(bool hide)
    {
        if (hide) Hide();
        UiManager.ShowArmory(ClientManager.MyPlayer);
    }

    public void DirePanelBase_MainMenu(bool hide)
    {
        if (hide) Hide();
        // Without a logged-in player nothing opens, even though a true flag has already hidden
        // this panel.
        if (ClientManager.MyPlayer != null) 
            PanelManager.ShowPanel<MainMenuPopupPanel>();
    }

    public void DirePanelBase_MyFighters(bool hide)
    {
        if (hide) Hide();
        var p    = PanelManager.ShowPanel<FighterListPanel>();
        p.SetMyFighters(null);
    }

    public void DirePanelBase_MyItems(bool hide)
    {
        if (hide) Hide();
        var p    = PanelManager.ShowPanel<ItemListPanel>();
        // A null callback opens the item list without the pick handling that CreateMailPanel
        // supplies.
        p.SetMyItems(null);
    }
}
