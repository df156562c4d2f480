/*
 * Carries a fighter id and an action byte to the server and hands itself to server.Execute. Get
 * reuses one static instance, so each call overwrites the request the previous call returned.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests {
	public class BattleActionRequest : ClientRequest {
		private static readonly BattleActionRequest _cache = new BattleActionRequest();
		public int FighterId;
		public FighterAction Action;

		public override byte TypeIdentityByte { get { return PitRequestType.RequestBattleAction; } }
		/// <summary>
		/// The five bytes are the four-byte int FighterId plus the one-byte Action.
		/// </summary>
		protected override int GetCacheBufferSize() { return 5; }

		public override void Serialize(IBinaryBuffer data) {
			data.Write(FighterId);
			data.Write((byte)Action);
		}

		public override void Deserialize(IBinaryBuffer data) {
			FighterId = data.GetInt();
			Action = (FighterAction)data.GetByte();
		}

		public override void Execute(IPitServer server, IServerSession session) {
			server.Execute(session, this);
		}

		public static BattleActionRequest Get(FighterInstance fighter, FighterAction action) {
			// Cache is reset before the fields change, so a new request does not keep its earlier
			// value.
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Action = action;
			return _cache;
		}
	}
}
