/*
 * Copies a player's ban flag and reward tier to the client. Set fills the fields from a
 * PlayerModStatus, and the tier is sent as one byte. On the client, Execute overwrites both values
 * on the matching player's ModStatus.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SetPlayerModStatusCommand : ServerCommand
	{
		public int PlayerId;
		public bool Banned;
	    public DireRewardTier RewardTier;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerModStatus;
		protected override int GetCacheBufferSize()
		{
			return 6;
		}
		public void Set(PlayerModStatus value)
		{
			
			this.Cache = null;

			PlayerId = value.Player.Id;
			Banned = value.Banned;
		    RewardTier = value.RewardTier;
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Banned);
		    // RewardTier is sent as one byte and Deserialize casts it straight back, so its enum
		    // values must fit in 0–255.
		    data.Write((byte) RewardTier);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Banned = data.GetBool();
		    RewardTier = (DireRewardTier) data.GetByte();
        }
		public override void Execute(IPitClient client)
		{
			PitPlayer player = client.Players.Get(PlayerId);
			PlayerModStatus modStatus = player.ModStatus;
			modStatus.Banned = Banned;
			modStatus.RewardTier = RewardTier;
		}
	}
}
