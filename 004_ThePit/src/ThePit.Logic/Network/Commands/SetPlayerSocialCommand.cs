/*
 * Sends a player's friend and ignore lists as arrays of player ids. The client maps each id back
 * to its own player object.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="FlagsUpdatedCommand"/>
/// </summary>
public class SetPlayerSocialCommand : ServerCommand
{
	public int     PlayerId;
	public int[] FriendIds;
	public int[] IgnoredIds;

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandSetPlayerSocial; }
	}

	protected override int GetCacheBufferSize()
	{
		// Twelve bytes plus four per id; 3 friends and 2 ignored give 12 + 12 + 8 = 32.
		return 12 + FriendIds.Length * sizeof(int) + IgnoredIds.Length * sizeof(int);
	}

	public void Set(PlayerSocial value)
	{
		Cache = null;
		PlayerId  = value.Player.Id;
		// Players are reduced to ids here, so the client must already know those players.
		FriendIds = value.Friends.Select(o => o.Id).ToArray();
		IgnoredIds = value.Ignored.Select(o => o.Id).ToArray();
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(PlayerId);
		data.Write(FriendIds);
		data.Write(IgnoredIds);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		PlayerId = data.GetInt();
		FriendIds = data.GetIntArray();
		IgnoredIds = data.GetIntArray();
	}

	public override void Execute(IPitClient client)
	{
		PitPlayer player = client.Players.Get(PlayerId);
		PlayerSocial social = player.Social;
		// Each id is resolved through client.Players.Get; the Friends and Ignored setters key the
		// results by Id.
		social.Friends = FriendIds.Select(client.Players.Get);
		social.Ignored = IgnoredIds.Select(client.Players.Get);
	}
}
