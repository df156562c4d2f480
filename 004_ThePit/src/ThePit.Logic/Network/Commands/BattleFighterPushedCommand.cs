/*
 * Moves a pushed fighter to the node at X, Y on the client and fires a pushed event naming the
 * fighter who pushed it. Unlike the knockback command, it sends no facing, leaves the target's
 * facing alone and drops the command when the attacker can't be found. Get reuses one shared
 * instance and needs a non-null attacker, because it reads attacker.Id.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterPushedCommand : ServerCommand
	{
		private static readonly BattleFighterPushedCommand _cache =
			new BattleFighterPushedCommand();

		public int AttackerId, TargetId;
		public byte X, Y;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterPushed;

		/// <summary>
		/// Two 4-byte ids plus two coordinate bytes: 10 in total.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 2 * 4 + 2; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(TargetId);
			data.Write(X);
			data.Write(Y);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			TargetId = data.GetInt();
			X = data.GetByte();
			Y = data.GetByte();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
				return;

			PitBattleFighters fighters = battle.Fighters;

			FighterInstance target = fighters.Get(TargetId);
			if (target == null)
				return;

			FighterInstance attacker = fighters.Get(AttackerId);
			if (attacker == null)
				return;

			// The old node is cleared before the new one is filled, so a push onto the same node
			// keeps the fighter there.
			BattleNode oldSpot = target.MyLoc;
			BattleNode newSpot = battle.Map.GetNode(X, Y);
			if (oldSpot != null)
				oldSpot.SetFighter(null);
			newSpot.SetFighter(target);
			target.MyLoc = newSpot;

			FighterPushedEventArgs e = new FighterPushedEventArgs(battle, attacker.MyFighter,
				target.MyFighter);
			client.FireEvent(e);
		}


		/// <summary>
		/// The coordinates must fit in a byte, and each call overwrites the previous call's fields.
		/// </summary>
		public static BattleFighterPushedCommand Get(FighterInstance attacker, FighterInstance target,
			BattleNode targetNode)
		{
			_cache.Cache = null;
			_cache.AttackerId = attacker.Id;
			_cache.TargetId = target.Id;
			_cache.X = (byte)targetNode.X;
			_cache.Y = (byte)targetNode.Y;
			return _cache;
		}
	}
}
