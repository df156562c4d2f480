/*
 * Reports that a fighter rested: its id, new action time, amount healed and resulting health. Get
 * reads ActionTime and Health from the fighter, so it should be called after the rest has been
 * applied; each call overwrites the single shared instance. The client sets action time and health
 * from these absolute values and passes the healed amount only to the event.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
  public class BattleFighterRestCommand : ServerCommand
	{
    public int FighterId;
    public int ActionTime;
    public int Healed;
    public int FighterHealth;
		private static readonly BattleFighterRestCommand _cache = new BattleFighterRestCommand();
    public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterRest;
	  /// <summary>
	  /// Four four-byte ints.
	  /// </summary>
	  protected override int GetCacheBufferSize() => 16;
		public override void Serialize(IBinaryBuffer data)
		{
      data.Write(FighterId);
      data.Write(ActionTime);
      data.Write(Healed);
      data.Write(FighterHealth);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
      FighterId = data.GetInt();
      ActionTime = data.GetInt();
      Healed = data.GetInt();
      FighterHealth = data.GetInt();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null) return;

			FighterInstance fighter = battle.Fighters.Get(FighterId);
			if (fighter == null) return;

			fighter.SetActionTime(ActionTime);
			// Health is set to the sent total rather than increased by Healed, so applying the
			// same command twice gives the same result.
			fighter.SetHealth(FighterHealth);
			
      var e = new Events.FighterRestsEventArgs(battle, fighter.MyFighter, ActionTime, Healed);
			client.FireEvent(e);
		}

		public static BattleFighterRestCommand Get(FighterInstance fighter, int healed)
		{
		  _cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.ActionTime = fighter.ActionTime;
			_cache.Healed = healed;
			_cache.FighterHealth = fighter.Health;
			return _cache;
		}
	}

}
