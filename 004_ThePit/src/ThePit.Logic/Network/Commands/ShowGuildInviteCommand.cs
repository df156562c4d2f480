/*
 * Shows a guild invitation dialog on the client. Execute looks the guild up by id and offers a
 * GuildInviteAcceptRequest and a GuildInviteRejectRequest for it. Get hands out one reusable
 * instance per guild id.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Requests;
using ThePit.Logic.Guilds;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
    public class ShowGuildInviteCommand : ServerCommand
    {
        /// <summary>
        /// Keyed by guild id. An entry is made on first use and nothing here removes it, so each
        /// guild keeps one instance.
        /// </summary>
        private static readonly Dictionary<int, ShowGuildInviteCommand> _cache = new Dictionary<int, ShowGuildInviteCommand>();
        public int GuildId;

        public override byte TypeIdentityByte => PitCommandType.CommandShowGuildInvite;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            var guild = client.Guilds.Get(GuildId);
            var accept = GuildInviteAcceptRequest.Get(guild);
            var reject = GuildInviteRejectRequest.Get(guild);
            // For a guild named "Ash" the text reads "Ash has sent you a guild invite!".
            var text = guild.Name + " has sent you a guild invite!";
            client.ShowAcceptDecline(0, "Guild Invite", text, accept, reject);
        }

        /// <summary>
        /// Unlike the single shared instances used elsewhere, an instance here is never rewritten:
        /// its GuildId is fixed when it is created, so Get does not reset Cache.
        /// </summary>
        public static ShowGuildInviteCommand Get(PitGuild guild)
        {
            ShowGuildInviteCommand r;
            if (!_cache.TryGetValue(guild.Id, out r))
            {
                r = new ShowGuildInviteCommand
                {
                    GuildId = guild.Id,
                };
                _cache[guild.Id] = r;
            }
            return r;
        }
    }
}
