/*
 * Applies a fighter's step on the client. Execute updates the fighter's action time and facing,
 * removes it from its old node, places it on the node at X, Y and fires a moved event carrying the
 * action that caused the move. On the server, Get packs the fighter's id, the action, the facing
 * and the destination into one shared instance, and reads the action time from the fighter.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterMovedCommand : ServerCommand
	{
		private static readonly BattleFighterMovedCommand _cache =
			new BattleFighterMovedCommand();

		public int FighterId;
		public FighterAction Action;
		public Direction Facing;
		public byte X, Y;
		public int ActionTime;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterMoved;

		/// <summary>
		/// A 4-byte id, the action and facing bytes, two coordinate bytes and a 4-byte action time:
		/// 12 in total.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 4 + 1 + 1 + 2 + 4; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Action);
			data.Write((byte)Facing);
			data.Write(X);
			data.Write(Y);
			data.Write(ActionTime);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Action = (FighterAction)data.GetByte();
			Facing = (Direction)data.GetByte();
			X = data.GetByte();
			Y = data.GetByte();
			ActionTime = data.GetInt();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
				return;

			FighterInstance myFighter = battle.Fighters.Get(FighterId);
			if (myFighter == null)
				return;

			myFighter.SetActionTime(ActionTime);

			myFighter.Facing = Facing;

			// The old node is cleared before the new one is filled, so a move onto the same node
			// still leaves the fighter there.
			if (myFighter.MyLoc != null)
				myFighter.MyLoc.SetFighter(null);

			BattleNode newSpot = battle.Map.GetNode(X, Y);
			newSpot.SetFighter(myFighter);
			myFighter.MyLoc = newSpot;
			FighterMovedEventArgs e = new FighterMovedEventArgs(battle, myFighter.MyFighter, Action,
				ActionTime);
			client.FireEvent(e);
		}


		/// <summary>
		/// Facing is taken from the caller rather than from the fighter. ActionTime is read at call
		/// time, so set it before calling Get. The target's coordinates must fit in a byte.
		/// </summary>
		public static BattleFighterMovedCommand Get(
			FighterInstance fighter, FighterAction action, Direction facing, BattleNode target)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Action = action;
			_cache.Facing = facing;
			_cache.X = (byte)target.X;
			_cache.Y = (byte)target.Y;
			_cache.ActionTime = fighter.ActionTime;
			return _cache;
		}
	}
}
