/*
 * Copies a player's caps to the client. There is no shared instance: the sender fills a command
 * with Set. Serialize and Deserialize carry the player id and four bytes. On the client, Execute
 * writes those bytes into the matching player's Caps.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SetPlayerCapsCommand : ServerCommand
	{
		public int PlayerId;
		public byte Items;
		public byte Fighters;
		public byte IncreaseCountItems;
		public byte IncreaseCountFighters;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerCaps;
		protected override int GetCacheBufferSize()
		{
			return 8;
		}
		/// <summary>
		/// value.Items and value.Fighters are cast to byte, so only values in 0–255 arrive
		/// unchanged.
		/// </summary>
		public void Set(PlayerCaps value)
		{
			
			this.Cache = null;

			PlayerId = value.Player.Id;
			Items = (byte)value.Items;
			Fighters = (byte)value.Fighters;
		    IncreaseCountItems = value.IncreaseCountItems;
		    IncreaseCountFighters = value.IncreaseCountFighters;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Items);
			data.Write(Fighters);
		    data.Write(IncreaseCountItems);
		    data.Write(IncreaseCountFighters);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Items = data.GetByte();
			Fighters = data.GetByte();
		    IncreaseCountItems = data.GetByte();
		    IncreaseCountFighters = data.GetByte();
        }
		public override void Execute(IPitClient client)
		{
			PitPlayer player = client.Players.Get(PlayerId);
			// Caps is updated in place rather than replaced, so any code holding the player's Caps
			// object sees the new values.
			PlayerCaps caps = player.Caps;
			caps.Items = Items;
			caps.Fighters = Fighters;
		    caps.IncreaseCountItems = IncreaseCountItems;
		    caps.IncreaseCountFighters = IncreaseCountFighters;
		}
	}
}
