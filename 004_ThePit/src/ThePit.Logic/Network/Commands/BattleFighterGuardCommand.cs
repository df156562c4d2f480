/*
 * Sends a fighter's guard action as its id and new action time. The client applies the action
 * time, marks the fighter as guarding and raises a guard event. Get reads the fighter's current
 * ActionTime into one shared instance, so the fighter should be updated before Get is called.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
  public class BattleFighterGuardCommand : ServerCommand
	{
    public int FighterId;
    public int ActionTime;
		private static readonly BattleFighterGuardCommand _cache = new BattleFighterGuardCommand();
    public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterGuard;

		/// <summary>
		/// Two four-byte ints.
		/// </summary>
		protected override int GetCacheBufferSize()=> 8;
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
			// If the battle or fighter is missing, the command is dropped without an event.
			if (battle == null) return;

			FighterInstance fighter = battle.Fighters.Get(FighterId);
			if (fighter == null) return;

			fighter.SetActionTime(ActionTime);
			fighter.SetIsGuarding(true);

      var e = new Events.FighterGuardsEventArgs(battle, fighter.MyFighter, ActionTime);
			client.FireEvent(e);
		}

		public static BattleFighterGuardCommand Get(FighterInstance fighter)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.ActionTime = fighter.ActionTime;
			return _cache;
		}
	}

}
