/*
 * Delivers a guild's private message of the day to the client. When the id is not yet in
 * client.Guilds, Execute adds a guild named "?Loading?" so the message is still stored.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class SetGuildPrivateMotdCommand : ServerCommand
    {
        public int GuildId;
        public string PrivateMotd;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetGuildPrivateMotd; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 bytes of GuildId, plus one more byte, plus the character count of PrivateMotd.
            return 5 + PrivateMotd.Length;
        }

        public void Set(PitGuild value)
        {
            Cache = null;
            GuildId = value.Id;
            PrivateMotd = value.PrivateMotd;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
            data.Write(PrivateMotd);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
            PrivateMotd = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            PitGuild guild;
            // The created guild carries only Id and the "?Loading?" name. Any later message for
            // the same id finds and reuses it rather than adding another.
            if (!client.Guilds.TryGetValue(GuildId, out guild))
            {
                guild = new PitGuild
                {
                    Id = GuildId,
                    Name = "?Loading?"
                };
                client.Guilds.Add(guild);
            }
            guild.PrivateMotd = PrivateMotd;
        }
    }
}
