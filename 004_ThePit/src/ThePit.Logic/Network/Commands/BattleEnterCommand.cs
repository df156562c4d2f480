/*
 * A server command with no payload that tells the client its current battle has been entered; one
 * shared instance is handed out because there is no per-call data.
 */
using System;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
  public class BattleEnterCommand : ServerCommand
	{
		private static readonly BattleEnterCommand _cache = new BattleEnterCommand();
    public override byte TypeIdentityByte => PitCommandType.CommandBattleEnter;
    protected override int GetCacheBufferSize() => 1;

    public override void Serialize(IBinaryBuffer data)
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			// Entering needs a battle that already has fighters. In this document MyBattle is set
			// by SetBattleCommand and its fighters by SetBattleFightersCommand; without them this
			// throws instead of firing the event.
			if (battle == null) throw new Exception("Battle was null");
			if (battle.Fighters.Count <= 0) throw new Exception("Battle FighterCount was 0");

			var e = new Events.BattleEnterEventArgs(battle);
			client.FireEvent(e);
		}

		public static BattleEnterCommand Get()
		{
      return _cache;
		}
	}
}
