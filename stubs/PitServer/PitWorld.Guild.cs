// Stand-in for the game server's world and database (stubs/PitServer): what the guild and guild-hall jobs need.
// The player's guild gets a Commander, a Member offline for 9 days and guild silvers; its hall gets rooms and a
// public entrance in The Pit; the player has a squad in that hall.
using System.Linq;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitWorld
    {
        #region Private Methods

        private void AddGuildPlaces(PitPlayer player)
        {
            PitGuild guild = player.Guild;
            CreatePlayer(UniqueName("Dagny"), guild, GuildRankType.Commander);
            guild.Members.Values.First(o => o.GuildRank == GuildRankType.Member).Stats.LastOnlineDays = 9;

            // The hall: the entrance room, a corridor north of it to the exit portal and barracks to the east.
            PitDungeon hall = guild.GuildHallDungeon;
            DungeonNode center = hall.GetCenterNode();
            DungeonNode corridor = center.Connect(Direction.N).SetAsGuildHall(MapType.GuildHallCorridor);
            DungeonNode exit = corridor.Connect(Direction.N).SetAsGuildHall(MapType.GuildHallCorridor);
            center.Connect(Direction.E).SetAsGuildHall(MapType.GuildHallBarracks);

            // Its public entrance: a free room beside The Pit's corridor (each account's guild gets its own).
            DungeonNode entrance = Enumerable.Range(5, 7).Select(x => Dungeon.GetNode(x, 7)).First(o => o.IsDisabled);
            DungeonNode outside = entrance.Connect(Direction.N);
            entrance.SetAsGuildHall(MapType.Cellar);
            entrance.PortalDestination = corridor;
            exit.PortalDestination = outside;

            // Its own fighter, so the free ones stay free to deploy.
            CreateSquad(player, "Masons", center, CreateFighter(player, "Dunn", FighterType.Rogue, RaceType.Halfling, 900, RarityType.R1));
        }

        #endregion
    }
}
