/*
 * Sends a player's list of titles to the client. Set copies the titles into an array, and
 * Serialize writes the player id, a one-byte count and then each string. On the client, Execute
 * replaces the player's Titles.Values with the received array.
 */
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class SetPlayerTitlesCommand : ServerCommand
	{
		public int PlayerId;
		public string[] Values;

        public override byte TypeIdentityByte => PitCommandType.CommandSetPlayerTitles;
		protected override int GetCacheBufferSize()
		{
			// The estimate grows with title count and length: "Ace" and "Lord" give 5 + 2 + 7 =
			// 14.
			return 5 + Values.Length + Values.Sum(value => value.Length);
		}
		public void Set(PlayerTitles value)
		{
			
			this.Cache = null;

			PlayerId = value.Player.Id;
		    Values = value.Values.ToArray();
		}
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
		    // The count is a single byte, so at most 255 titles can be sent.
		    data.Write((byte) Values.Length);
		    foreach (string value in Values)
		        data.Write(value);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
            Values = new string[data.GetByte()];
		    for (int i = 0; i < Values.Length; i++)
		        Values[i] = data.GetString();
        }
		public override void Execute(IPitClient client)
		{
			PitPlayer player = client.Players.Get(PlayerId);
			PlayerTitles caps = player.Titles;
			caps.Values = Values;
		}
	}
}
