/*
 * Action panel for one dungeon, opened either from a node, which adds its grid location, or from a
 * dungeon alone. OnPanelUpdate combines the stored dungeon and node with the local player to fill
 * the title, squad counts, level line and combat icon. The buttons act on the stored dungeon, and
 * hiding clears both fields. The static GetDisplayInfo holds the counting and text rules, so it
 * can be called without a panel.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;




public class DungeonActionsPanel : DirePanelBase
{
    public GameObject        SuperUserButton;
    public GameObject        InCombatIcon;
    public TextMeshProUGUI   TitleText;
    public TextMeshProUGUI   SubtitleText;
    public TextMeshProUGUI   LevelText;
    public TextMeshProUGUI   CountsText;
    
    private PitDungeon    _dungeon;
    private DungeonNode   _node;


    /// <summary>
    /// Only stores the node and its dungeon; the display changes when OnPanelUpdate next runs.
    /// </summary>
    public void Set(DungeonNode node)
    {
        _dungeon = node.Dungeon;
        _node    = node;
    }

    public void Set(PitDungeon dungeon)
    {
        _dungeon = dungeon;
        _node    = null;
        OnPanelUpdate();
    }


    protected override void OnPanelAwake()
    {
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
        _dungeon = null;
        _node    = null;
    }

    protected override void OnPanelUpdate()
    {
        var player     = ClientManager.MyPlayer;
        SetEnabled(SuperUserButton, player.SuperUser);

        TitleText.text = _dungeon.Name;
        SubtitleText.text = _node == null? string.Empty : _node.GridDisplayText;
        // Only the combat flag and the two text outputs are used here; the two counts are not
        // shown.
        GetDisplayInfo(_dungeon, player, _node != null, out var mySquadCount, out var allySquadCount, out bool inCombat, out string squadCountInfo, out string levelInfo);
        SetEnabled(InCombatIcon, inCombat);

        CountsText.text = squadCountInfo;
        LevelText.text  = levelInfo;
    }



    public void OnClick_SuperUser()
    {
        var panel     = PanelManager.ShowPanel<DungeonSuperUserPanel>();
        panel.Set(_dungeon);
    }


    public void OnClick_LinkInChat()
    {
        UiManager.LinkInChat(_dungeon);
        Hide();
    }


    public void OnClick_Armory()
    {
        UiManager.ShowArmory(_dungeon);
    }


    /// <summary>
    /// Walks the dungeon's squads to count those owned by myPlayer and those friendly to it. It
    /// sets inCombat if any owned squad is in battle, then builds the squad and level texts.
    /// </summary>
    public static void GetDisplayInfo(PitDungeon dungeon, PitPlayer myPlayer, bool isCheckpoint, out int mySquadCount, out int allySquadCount, out bool inCombat, out string squadCountInfo, out string levelInfo)
    {
        mySquadCount  = 0;
        allySquadCount = 0;
        inCombat      = false;

        foreach (var squad in dungeon.Squads.Values)
        {
            // Ownership is tested first, so a squad is never counted in both totals.
            if (squad.Player == myPlayer)
            {
                ++mySquadCount;
                if (squad.InBattle) inCombat = true;
            }
            else if (squad.IsFriend(myPlayer))
            {
                ++allySquadCount;
            }
        }

        // No squads at all gives empty text. Short forms exist only for combinations of exactly
        // one; for example, 3 own and 2 allied gives "3 Squads & 2 Ally Squads".
        if (mySquadCount <= 0 && allySquadCount <= 0) squadCountInfo = string.Empty;
        else if (mySquadCount == 1 && allySquadCount <= 0) squadCountInfo = "1 Squad";
        else if (mySquadCount <= 0 && allySquadCount == 1) squadCountInfo = "1 Ally Squad";
        else if (mySquadCount == 1 && allySquadCount == 1) squadCountInfo = "1 Squad & 1 Ally Squad";
        else squadCountInfo = mySquadCount + " Squads & " + allySquadCount + " Ally Squads";


        // Guild halls show the relic count instead of a level, with "No Relics" when the count is
        // zero or less.
        if (dungeon.Guild != null)
        {
            var stats = dungeon.Guild.Stats;
            if (stats.RelicCount == 1) levelInfo = "Guild Hall - 1 Relic";
            else if (stats.RelicCount > 1) levelInfo = "Guild Hall - " + stats.RelicCount + " Relics";
            else levelInfo = "Guild Hall - No Relics";
        }
        else
        {
            levelInfo = "Level " + dungeon.Level;
        }
    }

    
}
