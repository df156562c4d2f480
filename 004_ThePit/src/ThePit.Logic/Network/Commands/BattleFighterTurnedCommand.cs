/*
 * Applies a change of facing without any movement. On the client, Execute updates the fighter's
 * action time and facing but leaves its node untouched. On the server, Get fills a shared instance
 * and takes the action time from the fighter at that moment.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterTurnedCommand : ServerCommand
	{
		private static readonly BattleFighterTurnedCommand _cache =
			new BattleFighterTurnedCommand();

		public int FighterId;
		public FighterAction Action;
		public Direction Facing;
		public int ActionTime;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterTurned;

		/// <summary>
		/// A 4-byte id, two one-byte enums and a 4-byte action time: 10 in total.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 4 + 1 + 1 + 4; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Action);
			data.Write((byte)Facing);
			data.Write(ActionTime);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Action = (FighterAction)data.GetByte();
			Facing = (Direction)data.GetByte();
			ActionTime = data.GetInt();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null)
				return;

			FighterInstance fighter = battle.Fighters.Get(FighterId);
			if(fighter == null)
				return;

			fighter.SetActionTime(ActionTime);

			fighter.Facing = Facing;

			// A turn is reported through the same moved event as a step, so listeners for moves
			// also receive turns, even though the fighter's node is unchanged.
			FighterMovedEventArgs e = new FighterMovedEventArgs(battle, fighter.MyFighter, Action,
				ActionTime);
			client.FireEvent(e);
		}


		/// <summary>
		/// Facing comes from the caller, not from fighter.Facing, and each call overwrites the
		/// previous call's fields.
		/// </summary>
		public static BattleFighterTurnedCommand Get(
			FighterInstance fighter, FighterAction action, Direction facing)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Action = action;
			_cache.Facing = facing;
			_cache.ActionTime = fighter.ActionTime;
			return _cache;
		}
	}
}
