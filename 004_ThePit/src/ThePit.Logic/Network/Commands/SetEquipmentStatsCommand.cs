/*
 * Copies an equipment item's stats to the client. Set captures the item id, a stats snapshot and
 * the relic bonus as a rarity and stat pair, and the wire order is id, snapshot, then the two
 * relic bytes. Execute writes the snapshot into the client item's stats and rebuilds the relic
 * from the pair.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="SetBattleStatsCommand"/>
/// </summary>
public class SetEquipmentStatsCommand : ServerCommand
{
	public int               ItemId;
	public readonly StatsSnapshot Snapshot = new StatsSnapshot();
	
	public RarityType RelicRarity;
	public StatType   RelicStat;

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandSetEquipmentStats; }
	}

	protected override int GetCacheBufferSize()
	{
		return 38;
	}

	public void Set(EquipmentStats value)
	{
		// Clears Cache so the fields written below replace whatever was stored for the previous
		// Set.
		Cache = null;
		ItemId = value.Item.Id;
		Snapshot.CopyFrom(value);
		
		if (value.RelicBonus == null)
		{
			// No relic bonus is encoded as NULL for both rarity and stat.
			RelicRarity = RarityType.NULL;
			RelicStat = StatType.NULL;	
		}
		else
		{
			RelicRarity = value.RelicBonus.Rarity;
			RelicStat   = value.RelicBonus.Stat;
		}
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(ItemId);
		Snapshot.Serialize(data);
		
		data.Write((byte)RelicRarity);
		data.Write((byte)RelicStat);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		ItemId = data.GetInt();
		Snapshot.Deserialize(data);
		
		RelicRarity = (RarityType) data.GetByte();
		RelicStat   = (StatType)   data.GetByte();
	}

	public override void Execute(IPitClient client)
	{
		EquipmentItem item = (EquipmentItem) client.Items.Get(ItemId);
		var stats = item.Stats;
		stats.CopyFrom(Snapshot);
		// The relic is looked up from the two transmitted values, not copied from an object.
		stats.RelicBonus = ThePit.Logic.Dungeons.DungeonRelic.Get(RelicRarity, RelicStat);
	}
}
