/*
 * Moves a knocked-back fighter to a new map node on the client, sets its facing and fires a
 * knockback event. On the server, Get records the target's current facing and the destination
 * coordinates, and the attacker is optional. Execute requires the target to exist but carries on
 * without the attacker, passing null to the event.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterKnockbackCommand : ServerCommand
	{
		private static readonly BattleFighterKnockbackCommand _cache =
			new BattleFighterKnockbackCommand();

		public int AttackerId, TargetId;
		public Direction TargetFacing;
		public byte TargetX, TargetY;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterKnockback;

		/// <summary>
		/// Two 4-byte ids, the facing byte and two coordinate bytes: 11 in total.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 2 * 4 + 1 + 2; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(AttackerId);
			data.Write(TargetId);
			data.Write((byte)TargetFacing);
			data.Write(TargetX);
			data.Write(TargetY);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			AttackerId = data.GetInt();
			TargetId = data.GetInt();
			TargetFacing = (Direction)data.GetByte();
			TargetX = data.GetByte();
			TargetY = data.GetByte();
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

			// There is no null check here: a missing attacker does not stop the knockback from
			// being applied.
			FighterInstance attacker = fighters.Get(AttackerId);

			target.Facing = TargetFacing;

			BattleNode oldSpot = target.MyLoc;
			BattleNode newSpot = battle.Map.GetNode(TargetX, TargetY);
			// The old node is cleared before the new one is filled. If both are the same node,
			// doing it in the reverse order would leave that node empty.
			if (oldSpot != null)
				oldSpot.SetFighter(null);
			newSpot.SetFighter(target);
			target.MyLoc = newSpot;

			FighterKnockbackEventArgs e = new FighterKnockbackEventArgs(battle,
				attacker == null ? null : attacker.MyFighter, target.MyFighter);
			client.FireEvent(e);
		}


		/// <summary>
		/// Every call to Get overwrites the same shared instance.
		/// </summary>
		public static BattleFighterKnockbackCommand Get(FighterInstance attacker, FighterInstance target,
			BattleNode targetNode)
		{
			_cache.Cache = null;
			// A null attacker is sent as int.MinValue.
			_cache.AttackerId = attacker == null ? int.MinValue : attacker.Id;
			_cache.TargetId = target.Id;
			_cache.TargetFacing = target.Facing;
			// Node coordinates must fit in 0..255 to survive the byte casts.
			_cache.TargetX = (byte)targetNode.X;
			_cache.TargetY = (byte)targetNode.Y;
			return _cache;
		}
	}
}
