/*
 * Sends the full fighter line-up of the current battle: the active fighter, the active player's
 * shot clock and a snapshot record for each fighter. Set copies the battle's fighters into
 * FighterInstanceData records. On the client, Execute needs MyBattle from SetBattleCommand. It
 * then detaches every fighter from its old instance, rebuilds instances from the records, works
 * out the client's own team, and hands everything to SetCurrentFighters.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Items;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Battles;

namespace ThePit.Logic.Network.Commands
{
  public class SetBattleFightersCommand : ServerCommand
	{
		public float ActivePlayerShotClock;
		public int ActiveFighterId = int.MinValue;
		public byte FighterCount;
		public FighterInstanceData[] Fighters;
    public override byte TypeIdentityByte => PitCommandType.CommandSetBattleFighters;
    /// <summary>
    /// Nine header bytes (int, float, byte) plus 100 per fighter; 4 fighters give 409.
    /// </summary>
    protected override int GetCacheBufferSize() => 9 + Fighters.Length * 100;
    public void Set(PitBattle battle)
		{
			Cache = null;
			// The battle must have an active fighter, because its id is read directly.
			ActiveFighterId = battle.ActiveFighter.Id;
			ActivePlayerShotClock = battle.ActivePlayerShotClock;
			Fighters = battle.Fighters.Values.Select(o=>o.GetInstanceData()).ToArray();
			// The count is sent as a byte so Deserialize knows how many records to read.
			FighterCount = (byte) Fighters.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ActiveFighterId);
      data.Write(ActivePlayerShotClock);
			data.Write(FighterCount);
			foreach (var fd in Fighters)
			{
				fd.Serialize(data);
			}
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ActiveFighterId = data.GetInt();
      ActivePlayerShotClock = data.GetFloat();
			FighterCount = data.GetByte();
			Fighters = new FighterInstanceData[FighterCount];
			for (var i = 0; i < FighterCount; i++)
			{
				Fighters[i] = new FighterInstanceData();
				Fighters[i].Deserialize(data);
			}
		}

		public override void Execute(IPitClient client)
		{
			PitBattle battle = client.MyBattle;
			if (battle == null) throw new Exception("Battle was NULL");

			// wipe out all current battle references
			foreach (var fighter in client.Fighters.Values)
			{
				fighter.Instance = null;
			}

			// Create turns each record into a FighterInstance tied to this client and battle; it
			// runs after the old instances are cleared.
			List<FighterInstance> list = Fighters.Select(o => o.Create(client, battle)).ToList();
      // The first fighter owned by the local player sets MyTeamId; if there is none, int.MinValue
      // is used.
      var dp = list.FirstOrDefault(o => o.Player == client.MyPlayer);
      battle.MyTeamId = dp == null ? int.MinValue : dp.TeamId;
      battle.SetCurrentFighters(list, ActiveFighterId, ActivePlayerShotClock);
		}
	}

}
