// Stand-in for the game's server (stubs/PitServer): on log-in the guild's private MOTD and the guild halls the player's
// squads are in are shown; a guild invite reaches the invitee as ShowGuildInviteCommand (with its guild), if online.
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Players;

namespace ThePit.Stubs.Server
{
    public partial class PitServer
    {
        #region Guild

        public void Execute(IServerSession session, GuildInviteRequest request)
        {
            PitGuild guild = session.Player?.Guild;
            if (guild == null || !_world.Players.TryGetValue(request.PlayerId, out PitPlayer invitee) || invitee.MySession == null)
            {
                return;
            }
            invitee.MySession.Send(guild);
            invitee.MySession.Send(ShowGuildInviteCommand.Get(guild));
        }

        // The selected squad's dungeon is entered (as on log-in), so a squad in a guild hall can be selected.
        public void Execute(IServerSession session, SquadSelectRequest request)
        {
            if (!_world.Squads.TryGetValue(request.SquadId, out PitSquad squad) || squad.Player != session.Player)
            {
                return;
            }
            EnterDungeon(session, squad.MyDungeon, new HashSet<ISbNetSendable>());
        }

        private void SendGuildWorld(IServerSession session, PitPlayer player, HashSet<ISbNetSendable> tested)
        {
            if (player.Guild != null)
            {
                session.Send(player.Guild.GetSetPrivateMotdCommand());
            }
            foreach (PitDungeon hall in _world.Squads.Values.Where(o => o.Player == player && o.MyDungeon.Guild != null).Select(o => o.MyDungeon).Distinct())
            {
                foreach (DungeonNode node in hall.Nodes.Where(o => !o.IsDisabled))
                {
                    session.Explore(node, false, tested);
                }
            }
        }

        #endregion
    }
}
