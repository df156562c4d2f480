/*
 * Builds a fixed catalogue of relics when the type loads, one per rarity and non-resist stat, each
 * with a derived name, bonus and bonus text. Get looks them up in a two-level array indexed by the
 * enum values, and the Node property keeps the relic and that node's Relic field pointing at each
 * other.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;

namespace ThePit.Logic.Dungeons
{
	public class DungeonRelic
	{
		/// <summary>
		/// Sized one past the type counts so the enum values, cast to int, can be used as indexes
		/// directly.
		/// </summary>
		private static readonly int MAX_RARITY = (PitConstants.RarityTypes.Length + 1);
		private static readonly int MAX_STAT = (PitConstants.StatTypes.Length + 1);
		private static readonly DungeonRelic[][] _byRarityStat = new DungeonRelic[MAX_RARITY][];
		private static readonly List<DungeonRelic> _values = new List<DungeonRelic>();

		public readonly string Name;
		public readonly RarityType Rarity;
		public readonly StatType Stat;
		public readonly string BonusDescription;
		public readonly float Bonus;
		public int HoursUnclaimed;
		private DungeonNode _node;

		public static IEnumerable<DungeonRelic> AllRelics
		{
			get { return _values; }
		}

		public DungeonNode Node
		{
			get
			{
				return _node;
			}

			set
			{
				if (_node == value)
				{
					return;
				}

				DungeonNode old = _node;
				_node = value;

				// The old node is cleared only if it still holds this relic, so a node already
				// given another relic keeps it.
				if (old != null && old.Relic == this)
				{
					old.Relic = null;
				}

				if (_node != null)
				{
					_node.Relic = this;
				}
			}
		}

		static DungeonRelic()
		{
			for (int i = 0; i < MAX_RARITY; i++)
			{
				_byRarityStat[i] = new DungeonRelic[MAX_STAT];
			}

			foreach (RarityType rarity in PitConstants.RarityTypes)
			{
				foreach (StatType stat in PitConstants.NonResistStats)
				{
					DungeonRelic relic = new DungeonRelic(rarity, stat);
					// Pairs not built here, such as resist stats, leave null slots, and Get
					// returns that null.
					_byRarityStat[(int)rarity][(int)stat] = relic;
					_values.Add(relic);
				}
			}
		}

		private DungeonRelic(RarityType rarity, StatType stat)
		{
			Rarity = rarity;
			Stat = stat;
			Name = GetName(rarity, stat);
			Bonus = GetBonus(rarity, stat);
			// MaxHealth shows as a whole number with grouping and other stats with at most one
			// decimal, so 0.2 becomes "+0.2".
			BonusDescription = "+" + Bonus.ToString(stat == StatType.MaxHealth ? "#,0" : "0.#") + " " + stat.GetName();
		}

		public override string ToString()
		{
			return Name;
		}

		public static DungeonRelic Get(RarityType rarity, StatType stat)
		{
			// A NULL rarity or stat returns null before the arrays are indexed.
			if (rarity == RarityType.NULL || stat == StatType.NULL)
			{
				return null;
			}

			return _byRarityStat[(int)rarity][(int)stat];
		}

		private static float GetBonus(RarityType rarity, StatType stat)
		{
			switch (stat)
			{
				// Scales with the rarity's numeric value and truncates: a value of 3 gives 7.8 × 3
				// = 23.4, stored as 23.
				case StatType.MaxHealth: return (int)(7.8f * (int)rarity);
				case StatType.Luck:
					// Luck rises only at R5 and R6; every lower rarity gives 0.1.
					switch (rarity)
					{
						case RarityType.R5: return 0.2f;
						case RarityType.R6: return 0.3f;
						default: return 0.1f;
					}

				case StatType.Defense:
				case StatType.Magic:
				case StatType.Attack:
				case StatType.Aim:
				case StatType.Deflect:
				case StatType.Evasion:
					switch (rarity)
					{
						case RarityType.R3:
						case RarityType.R4: return 0.2f;
						case RarityType.R5: return 0.3f;
						case RarityType.R6: return 0.4f;
						default: return 0.1f;
					}

				default:
					throw new Exception("Relic with StatType." + stat + " not supported");
			}
		}

		private static string GetName(RarityType rarity, StatType stat)
		{
			// R1 and R6 are handled first, so GetNamePrefix only receives R2 to R5 from here.
			switch (rarity)
			{
				case RarityType.R1: return "Small Relic of " + GetNameSuffix(stat);
				case RarityType.R6: return GetNameUltimate(stat);
				default: return "Relic of " + GetNamePrefix(rarity) + " " + GetNameSuffix(stat);
			}
		}

		private static string GetNamePrefix(RarityType rarity)
		{
			switch (rarity)
			{
				case RarityType.R2: return "Lesser";
				case RarityType.R3: return "Minor";
				case RarityType.R4: return "Major";
				case RarityType.R5: return "Supreme";
				default: throw new EnumValueException();
			}
		}

		private static string GetNameSuffix(StatType stat)
		{
			return (stat == StatType.MaxHealth ? "Health" : stat.GetName());
		}

		private static string GetNameUltimate(StatType stat)
		{
			switch (stat)
			{
				case StatType.MaxHealth: return "The Paragon of Life";
				case StatType.Defense: return "The Bastion Stone";
				case StatType.Magic: return "The Odinwang";
				case StatType.Luck: return "The Golden Zemi";
				case StatType.Attack: return "The Black Obelisk";
				case StatType.Aim: return "The Jade Fury";
				case StatType.Deflect: return "The Dire Aegis";
				case StatType.Evasion: return "The Shadow Oculus";
				default: throw new Exception("Relic with StatType." + stat + " not supported");
			}
		}
	}
}
