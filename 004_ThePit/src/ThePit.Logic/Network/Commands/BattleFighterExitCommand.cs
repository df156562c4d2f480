/*
 * Tells the client that one fighter has left the current battle, whether it gave up, and whether
 * it should be hidden. Get fills a single shared instance, so each result must be sent before the
 * next Get call overwrites it. On the client, Execute frees the fighter's board node, resets its
 * action time, zeroes health on give-up, and raises an exit event.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
  public class BattleFighterExitCommand : ServerCommand
	{
    public int FighterId;
    public bool GaveUp;
    public bool Hide;
		private static readonly BattleFighterExitCommand _cache = new BattleFighterExitCommand();
    public override byte TypeIdentityByte => PitCommandType.CommandBattleFighterExit;
	  /// <summary>
	  /// Four bytes for the id plus one for each bool.
	  /// </summary>
	  protected override int GetCacheBufferSize() => 6;

    public override void Serialize(IBinaryBuffer data)
		{
      data.Write(FighterId);
      data.Write(GaveUp);
      data.Write(Hide);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
      FighterId = data.GetInt();
      GaveUp = data.GetBool();
      Hide = data.GetBool();
		}


		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			// An unknown battle or fighter is dropped silently, unlike BattleEnterCommand, which
			// throws.
			if (battle == null) return;

			FighterInstance fighter = battle.Fighters.Get(FighterId);
			if (fighter == null) return;

			BattleNode node = fighter.MyLoc;
			// The node is cleared only if it still holds this fighter, so a node already taken by
			// another fighter is left alone.
			if (node != null && node.Fighter == fighter)
			{
				node.SetFighter(null);
			}
			fighter.SetActionTime(0);

			if (GaveUp)
			{
				// Giving up is applied as zero health and is also flagged in the fighter's battle
				// report.
				fighter.SetHealth(0);
				fighter.MyBattleReport.GaveUp = true;
			}


      var e = new Events.FighterExitBattleEventArgs(battle, fighter.MyFighter, GaveUp, Hide);
			client.FireEvent(e);
		}

		public static BattleFighterExitCommand Get(FighterInstance fighter, bool gaveUp, bool hide)
		{
		  _cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.GaveUp = gaveUp;
			_cache.Hide = hide;
			return _cache;
		}
	}

}
