/*
 * Displays one quick-travel checkpoint as a list button. For an ordinary dungeon it shows dungeon
 * details; for a guild-owned dungeon it shows the guild hall's statistics. Three icons reflect the
 * viewing player's squads and guild. The stored checkpoint is cleared whenever the object is
 * disabled, so OnClick relies on Set having run while enabled. A click opens BuildSquadPanel for
 * that checkpoint and hides CheckpointListPanel.
 */
using System.Linq;
using UnityEngine;
using Brarator.Unity;
using TMPro;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;


public class CheckpointButton : SbBehaviour
{
    public TextMeshProUGUI DungeonName;
    public TextMeshProUGUI Level;
    public TextMeshProUGUI NodeName;
    public TextMeshProUGUI GridLoc;
    public GameObject      InCombatIcon;
    public GameObject      HasSquadIcon;
    public GameObject      HasGuildEntranceIcon;

    /// <summary>
    /// Cleared in OnDisable, so a disabled pooled button keeps no stale node.
    /// </summary>
    private DungeonNode _checkpoint;
    

    private void Awake()
    {
        DungeonName.text = string.Empty;
        Level.text       = string.Empty;
        NodeName.text    = string.Empty;
        GridLoc.text     = string.Empty;

        Disable(InCombatIcon);          // Enable or Disable them not Hide.
        Disable(HasSquadIcon);          // Hide Instantly Dangles the buttons
        Disable(HasGuildEntranceIcon);  // off screen so no hover effect.
    }
    
    private void OnDisable()
    {
        _checkpoint = null;
    }


    public void Set(PitPlayer myPlayer, DungeonNode checkpoint)
    {
        Enable();
        _checkpoint           = checkpoint;

        var dungeon           = checkpoint.Dungeon;
        var guild             = dungeon.Guild;
        // A null guild marks a regular dungeon, shown as "Region: Name" with grid location and
        // level. Otherwise the texts describe the owning guild's hall.
        if (guild == null)
        {
            DungeonName.text  = dungeon.Region + ": " + dungeon.Name;
            NodeName.text     = checkpoint.Name;
            GridLoc.text      = checkpoint.GridDisplayText;
            Level.text        = "Level " + dungeon.Level;
        }
        else
        {
            DungeonName.text  = guild.Name + " Guild Hall";
            NodeName.text     = guild.Stats.GuildHallRoomCountTotal + " Rooms";
            GridLoc.text      = string.Empty;
            // Exactly one uses the singular: RelicCount 1 with TreasureCount 3 gives "1 Relic - 3
            // Treasures".
            Level.text        = (guild.Stats.RelicCount == 1? 
                "1 Relic - " : guild.Stats.RelicCount + " Relics - ") +
                (guild.Stats.TreasureCount == 1? 
                "1 Treasure" : guild.Stats.TreasureCount + " Treasures");
        }

        // Counts as in combat only if one of the player's own squads is in this dungeon and
        // currently in battle.
        var isInCombat        = myPlayer.MySquads.Any(o => o.MyDungeon == dungeon && o.InBattle);

        SetEnabled(InCombatIcon, isInCombat);
        SetEnabled(HasSquadIcon, dungeon.Squads.Contains(myPlayer));
        // The entrance icon shows only when the player's guild has a public hall entrance placed
        // in this dungeon. The null checks end early for guildless players or guilds without an
        // entrance.
        SetEnabled(HasGuildEntranceIcon, myPlayer.Guild != null && myPlayer.Guild.PublicGuildHallEntrance != null && myPlayer.Guild.PublicGuildHallEntrance.Dungeon == dungeon);
    }


    public void OnClick()
    {
        var p             = PanelManager.ShowPanel<BuildSquadPanel>();
        p.Set(_checkpoint);

        // dangle (hide) the listing panel.
        var list = PanelManager.GetPanel<CheckpointListPanel>();
        // The listing panel is hidden only when GetPanel returns one.
        if (list != null)
        {
            list.Hide();
        }
    }
}
