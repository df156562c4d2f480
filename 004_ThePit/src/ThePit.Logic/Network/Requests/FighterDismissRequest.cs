/*
 * Client request to dismiss a fighter, identified only by its id. Execute forwards it to the
 * matching server handler.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests;

/// <summary>
/// Same as <see cref="FighterPromoteRequest"/>
/// </summary>
public class FighterDismissRequest : ClientRequest
{
	public int FighterId;

	private static readonly FighterDismissRequest _cache = new FighterDismissRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestFighterDismiss; }
	}

	protected override int GetCacheBufferSize()
	{
		return 4;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(FighterId);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		FighterId = data.GetInt();
	}

	public override void Execute(IPitServer server, IServerSession session)
	{
		server.Execute(session, this);
	}

	/// <summary>
	/// Reuses a single static instance, clearing Cache and overwriting FighterId, so each returned
	/// object lasts only until the next Get.
	/// </summary>
	public static FighterDismissRequest Get(PitFighter fighter)
	{
		_cache.Cache = null;
		_cache.FighterId = fighter.Id;
		return _cache;
	}
}
