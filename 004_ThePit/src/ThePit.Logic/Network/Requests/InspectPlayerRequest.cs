/*
 * Client request to inspect another player by id. The server handles it through its overload for
 * this request type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests;

public class InspectPlayerRequest : ClientRequest
{
	public int PlayerId;

	private static readonly InspectPlayerRequest _cache = new InspectPlayerRequest();

	public override byte TypeIdentityByte
	{
		get { return PitRequestType.RequestInspectPlayer; }
	}

	protected override int GetCacheBufferSize()
	{
		return 4;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(PlayerId);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		PlayerId = data.GetInt();
	}

	public override void Execute(IPitServer server, IServerSession session)
	{
		server.Execute(session, this);
	}

	/// <summary>
	/// Each call overwrites the one shared instance and clears its Cache, so the returned object is
	/// valid only until the next Get.
	/// </summary>
	public static InspectPlayerRequest Get(PitPlayer player)
	{
		_cache.Cache = null;
		_cache.PlayerId = player.Id;
		return _cache;
	}
}
