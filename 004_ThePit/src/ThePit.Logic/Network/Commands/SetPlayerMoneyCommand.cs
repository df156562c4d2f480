/*
 * Sends a player's money balance and free basic item count by player id. On the client, Execute
 * writes both into that player's Money object and fires a money-change event when the local
 * player's known balance has actually changed.
 */
namespace ThePit.Logic.Network.Commands
{
    using Client;
    using Events;
    using Players;
    using NUtility.Shared;
    using NUtility.Shared.Network;

    public class SetPlayerMoneyCommand : ServerCommand
    {
        public int PlayerId;
        public int Value;
        public int FreeBasicItems;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetPlayerMoney; }
        }

        protected override int GetCacheBufferSize()
        {
            return 12;
        }

        public void Set(PlayerMoney value)
        {
            Cache = null;
            PlayerId = value.Player.Id;
            Value = value.Value;
            FreeBasicItems = value.FreeBasicItems;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.PlayerId);
            data.Write(this.Value);
            data.Write(this.FreeBasicItems);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.PlayerId = data.GetInt();
            this.Value = data.GetInt();
            this.FreeBasicItems = data.GetInt();
        }

        /// <summary>
        /// The player must already exist, because player.Money is read without a null check.
        /// </summary>
        public override void Execute(IPitClient client)
        {
            var player = client.Players.Get(PlayerId);

            var money = player.Money;

            // A LastChangedId of 0 or below is treated as no known previous balance, shown as -1.
            int oldValue = money.LastChangedId <= 0 ? -1 : money.Value;

            money.Value = Value;
            money.FreeBasicItems = FreeBasicItems;

            // For example, the local player going from 100 to 150 fires the event, while a first
            // update (old value -1) or an unchanged balance does not.
            if (player == client.MyPlayer && oldValue > -1 && oldValue != Value)
            {
                var eargs = new ShowPlayerMoneyChangeEventArgs(player);
                client.FireEvent(eargs);
            }
        }
    }
}
