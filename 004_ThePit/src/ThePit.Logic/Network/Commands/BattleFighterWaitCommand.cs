/*
 * Tells the client that a fighter waited. Execute sets the fighter's action time to the server's
 * value and fires a waits event. Get packs the fighter's id and current action time into one
 * shared instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
	public class BattleFighterWaitCommand : ServerCommand
	{
		private static readonly BattleFighterWaitCommand _cache =
			new BattleFighterWaitCommand();

		public int FighterId, ActionTime;


		public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterWait;

		/// <summary>
		/// Two 4-byte ints: 8 in total.
		/// </summary>
		protected override int GetCacheBufferSize()
		{ return 2 * 4; }

		
		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(ActionTime);
		}


		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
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

			// Only the action time changes; position, facing and health stay as they are.
			fighter.SetActionTime(ActionTime);

			FighterWaitsEventArgs e = new FighterWaitsEventArgs(battle, fighter.MyFighter,
				ActionTime);
			client.FireEvent(e);
		}


		/// <summary>
		/// ActionTime is read from the fighter at call time, so update it before calling Get.
		/// </summary>
		public static BattleFighterWaitCommand Get(FighterInstance fighter)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.ActionTime = fighter.ActionTime;
			return _cache;
		}
	}
}
