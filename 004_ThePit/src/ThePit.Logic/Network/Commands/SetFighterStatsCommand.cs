/*
 * Copies a fighter's stats to the client: the fighter id, a stats snapshot, and its relic bonus
 * reduced to a rarity and stat, written in that order. Execute copies the snapshot into the client
 * fighter's stats and looks the relic up again from the pair.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="SetBattleStatsCommand"/>
/// </summary>
public class SetFighterStatsCommand : ServerCommand
{
	public int               FighterId;
	public readonly StatsSnapshot Snapshot = new StatsSnapshot();
	
	public RarityType RelicRarity;
	public StatType   RelicStat;

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandSetFighterStats; }
	}

	protected override int GetCacheBufferSize()
	{
		return 38;
	}

	public void Set(FighterStats value)
	{
		// Clears Cache before the fields are refilled from the new stats.
		Cache = null;
		FighterId = value.Fighter.Id;
		Snapshot.CopyFrom(value);

		DungeonRelic relic = value.RelicBonus;
		// A missing relic becomes NULL rarity and NULL stat, the same encoding the equipment stats
		// command uses.
		RelicRarity = relic?.Rarity ?? RarityType.NULL;
		RelicStat   = relic?.Stat   ?? StatType.NULL;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(FighterId);
		Snapshot.Serialize(data);
		
		data.Write((byte)RelicRarity);
		data.Write((byte)RelicStat);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		FighterId = data.GetInt();
		Snapshot.Deserialize(data);
		
		RelicRarity = (RarityType) data.GetByte();
		RelicStat   = (StatType)   data.GetByte();
	}

	public override void Execute(IPitClient client)
	{
		PitFighter fighter = client.Fighters.Get(FighterId);
		var stats = fighter.Stats;
		stats.CopyFrom(Snapshot);
		// Relic is restored via DungeonRelic.Get from the two bytes.
		stats.RelicBonus = DungeonRelic.Get(RelicRarity, RelicStat);
	}
}
