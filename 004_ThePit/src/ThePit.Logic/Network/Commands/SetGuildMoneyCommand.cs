/*
 * Syncs one guild's money amount. Set takes the guild id and value from a GuildMoney, the two ints
 * go over the wire, and Execute writes the value onto the client's copy of that guild.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class SetGuildMoneyCommand : ServerCommand
    {
        public int GuildId;
        public int Value;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetGuildMoney; }
        }

        protected override int GetCacheBufferSize()
        {
            // Two 4-byte ints, GuildId then Value.
            return 8;
        }

        public void Set(GuildMoney value)
        {
            Cache = null;
            GuildId = value.Guild.Id;
            Value = value.Value;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
            data.Write(Value);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
            Value = data.GetInt();
        }

        public override void Execute(IPitClient client)
        {
            // No guild is created here. The guild is looked up with Get and its Money value is set
            // directly.
            var guild = client.Guilds.Get(GuildId);
            guild.Money.Value = Value;
        }
    }
}
