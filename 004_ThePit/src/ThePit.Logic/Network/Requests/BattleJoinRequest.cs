/*
 * Client request to join a battle by id. Execute hands the request to the server's handler for
 * this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests;

/// <summary>
/// Same as <see cref="FighterDismissRequest"/>
/// </summary>
public class BattleJoinRequest : ClientRequest
{
	public int BattleId;

	private static readonly BattleJoinRequest _cache = new BattleJoinRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestBattleJoin; }
	}

	protected override int GetCacheBufferSize()
	{
		return 4;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(BattleId);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		BattleId = data.GetInt();
	}

	public override void Execute(IPitServer server, IServerSession session)
	{
		server.Execute(session, this);
	}

	/// <summary>
	/// Returns one shared instance; the battle id is overwritten on every call, so send it before
	/// calling Get again.
	/// </summary>
	public static BattleJoinRequest Get(int battleId)
	{
		_cache.Cache = null;
		_cache.BattleId = battleId;
		return _cache;
	}
}
