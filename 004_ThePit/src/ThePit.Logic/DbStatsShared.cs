/*
 * Keeps one set of lifetime counters for a stats record, and updates or reads them by enum key.
 * The Increment methods map a quest type, rarity or fighter AI type onto one counter and add one
 * to it. Get maps a ranking key onto the matching counter, and CopyFrom and CopyTo move every
 * counter between two records of the same concrete type. Unknown enum values throw
 * EnumValueException rather than being ignored, except in IncrementKill, which sends them to the
 * PvP counter.
 */
using NUtility.Shared;
using ThePit.Logic.Quests;

namespace ThePit.Logic
{
	/// <summary>
	/// Self-referencing generic: a concrete class passes itself as T, so CopyFrom and CopyTo take
	/// the concrete type and overrides can copy their own extra fields. T must be the deriving
	/// class itself, because CopyTo casts this to T and that cast throws InvalidCastException
	/// otherwise.
	/// </summary>
	public abstract class DbStatsShared<T> where T : DbStatsShared<T> {
		public int CreatedDaysAgo { get; set; }

		/// <summary>
		/// The only long counter; Get returns every counter as long, so the int ones are widened
		/// there.
		/// </summary>
		public long XpEarned { get; set; }
		public int BattleWins { get; set; }

		public int LifetimeGuildSilversEarned { get; set; }
		public int LifetimeGuildSilversDonated { get; set; }

		/// <summary>
		/// IncrementKill does not touch KillsHardcore; it adds to the other five according to AI
		/// type.
		/// </summary>
		public int KillsPvP { get; set; }
		public int KillsHardcore { get; set; }
		public int KillsMinion { get; set; }
		public int KillsOfficer { get; set; }
		public int KillsLeader { get; set; }
		public int KillsDeity { get; set; }

		/// <summary>
		/// One counter per rarity tier R1 to R6, each raised by IncrementLoot.
		/// </summary>
		public int LootR1 { get; set; }
		public int LootR2 { get; set; }
		public int LootR3 { get; set; }
		public int LootR4 { get; set; }
		public int LootR5 { get; set; }
		public int LootR6 { get; set; }

		/// <summary>
		/// IncrementTreasure raises R1 to R6; TreasureSpecial has no case there and changes only by
		/// direct assignment or CopyFrom.
		/// </summary>
		public int TreasureR1 { get; set; }
		public int TreasureR2 { get; set; }
		public int TreasureR3 { get; set; }
		public int TreasureR4 { get; set; }
		public int TreasureR5 { get; set; }
		public int TreasureR6 { get; set; }
		public int TreasureSpecial { get; set; }

		/// <summary>
		/// Quest completions form a grid of quest type by rarity, eighteen counters in all, each
		/// written by IncrementQuest.
		/// </summary>
		public int SoloQuestR1 { get; set; }
		public int SoloQuestR2 { get; set; }
		public int SoloQuestR3 { get; set; }
		public int SoloQuestR4 { get; set; }
		public int SoloQuestR5 { get; set; }
		public int SoloQuestR6 { get; set; }
		public int GuildQuestR1 { get; set; }
		public int GuildQuestR2 { get; set; }
		public int GuildQuestR3 { get; set; }
		public int GuildQuestR4 { get; set; }
		public int GuildQuestR5 { get; set; }
		public int GuildQuestR6 { get; set; }
		public int CommunityQuestR1 { get; set; }
		public int CommunityQuestR2 { get; set; }
		public int CommunityQuestR3 { get; set; }
		public int CommunityQuestR4 { get; set; }
		public int CommunityQuestR5 { get; set; }
		public int CommunityQuestR6 { get; set; }

		public int Ascends { get; set; }
		public int HardcoreAscends { get; set; }

		/// <summary>
		/// Pushes this record's values into other by calling other.CopyFrom, so the CopyFrom
		/// override of the target's class is the one that runs.
		/// </summary>
		public void CopyTo(T other)
		{
			other.CopyFrom((T)this);
		}

		/// <summary>
		/// Overwrites every counter here with the one from other; nothing is summed or merged. An
		/// override that skips the base call leaves these shared fields unchanged, and a counter
		/// added to the class but not listed here keeps its old value after a copy.
		/// </summary>
		public virtual void CopyFrom(T other)
		{
			CreatedDaysAgo = other.CreatedDaysAgo;

			XpEarned = other.XpEarned;
			BattleWins = other.BattleWins;

			LifetimeGuildSilversEarned = other.LifetimeGuildSilversEarned;
			LifetimeGuildSilversDonated = other.LifetimeGuildSilversDonated;

			KillsPvP = other.KillsPvP;
			KillsHardcore = other.KillsHardcore;
			KillsMinion = other.KillsMinion;
			KillsOfficer = other.KillsOfficer;
			KillsLeader = other.KillsLeader;
			KillsDeity = other.KillsDeity;

			LootR1 = other.LootR1;
			LootR2 = other.LootR2;
			LootR3 = other.LootR3;
			LootR4 = other.LootR4;
			LootR5 = other.LootR5;
			LootR6 = other.LootR6;

			TreasureR1 = other.TreasureR1;
			TreasureR2 = other.TreasureR2;
			TreasureR3 = other.TreasureR3;
			TreasureR4 = other.TreasureR4;
			TreasureR5 = other.TreasureR5;
			TreasureR6 = other.TreasureR6;
			TreasureSpecial = other.TreasureSpecial;

			SoloQuestR1 = other.SoloQuestR1;
			SoloQuestR2 = other.SoloQuestR2;
			SoloQuestR3 = other.SoloQuestR3;
			SoloQuestR4 = other.SoloQuestR4;
			SoloQuestR5 = other.SoloQuestR5;
			SoloQuestR6 = other.SoloQuestR6;
			GuildQuestR1 = other.GuildQuestR1;
			GuildQuestR2 = other.GuildQuestR2;
			GuildQuestR3 = other.GuildQuestR3;
			GuildQuestR4 = other.GuildQuestR4;
			GuildQuestR5 = other.GuildQuestR5;
			GuildQuestR6 = other.GuildQuestR6;
			CommunityQuestR1 = other.CommunityQuestR1;
			CommunityQuestR2 = other.CommunityQuestR2;
			CommunityQuestR3 = other.CommunityQuestR3;
			CommunityQuestR4 = other.CommunityQuestR4;
			CommunityQuestR5 = other.CommunityQuestR5;
			CommunityQuestR6 = other.CommunityQuestR6;

			Ascends = other.Ascends;
			HardcoreAscends = other.HardcoreAscends;
		}

		/// <summary>
		/// Picks the counter by quest type first, then by rarity, and adds one; for example Guild
		/// with R4 raises GuildQuestR4 from 3 to 4. An unlisted quest type, or a rarity outside R1
		/// to R6, throws EnumValueException before any counter changes.
		/// </summary>
		public virtual void IncrementQuest(PitQuestType type, RarityType rarity) {
			switch(type) {
				case PitQuestType.Solo:
					switch (rarity) {
						case RarityType.R1:
							++SoloQuestR1;
							break;
						case RarityType.R2:
							++SoloQuestR2;
							break;
						case RarityType.R3:
							++SoloQuestR3;
							break;
						case RarityType.R4:
							++SoloQuestR4;
							break;
						case RarityType.R5:
							++SoloQuestR5;
							break;
						case RarityType.R6:
							++SoloQuestR6;
							break;
						default:
							throw new EnumValueException();
					}
					break;

				case PitQuestType.Guild:
					switch (rarity) {
						case RarityType.R1:
							++GuildQuestR1;
							break;
						case RarityType.R2:
							++GuildQuestR2;
							break;
						case RarityType.R3:
							++GuildQuestR3;
							break;
						case RarityType.R4:
							++GuildQuestR4;
							break;
						case RarityType.R5:
							++GuildQuestR5;
							break;
						case RarityType.R6:
							++GuildQuestR6;
							break;
						default:
							throw new EnumValueException();
					}
					break;

				case PitQuestType.Community:
					switch (rarity) {
						case RarityType.R1:
							++CommunityQuestR1;
							break;
						case RarityType.R2:
							++CommunityQuestR2;
							break;
						case RarityType.R3:
							++CommunityQuestR3;
							break;
						case RarityType.R4:
							++CommunityQuestR4;
							break;
						case RarityType.R5:
							++CommunityQuestR5;
							break;
						case RarityType.R6:
							++CommunityQuestR6;
							break;
						default:
							throw new EnumValueException();
					}
					break;

				default:
					throw new EnumValueException();
			}
		}

		/// <summary>
		/// Adds one to the LootR counter matching rarity, so R2 raises LootR2; any rarity outside
		/// R1 to R6 throws EnumValueException and leaves every counter as it was.
		/// </summary>
		public void IncrementLoot(RarityType rarity) {
			switch (rarity) {
				case RarityType.R1:
					++LootR1;
					break;
				case RarityType.R2:
					++LootR2;
					break;
				case RarityType.R3:
					++LootR3;
					break;
				case RarityType.R4:
					++LootR4;
					break;
				case RarityType.R5:
					++LootR5;
					break;
				case RarityType.R6:
					++LootR6;
					break;
				default:
					throw new EnumValueException();
			}
		}

		/// <summary>
		/// Same mapping as IncrementLoot but onto the TreasureR counters; a rarity outside R1 to R6
		/// throws rather than reaching TreasureSpecial.
		/// </summary>
		public void IncrementTreasure(RarityType rarity) {
			switch (rarity) {
				case RarityType.R1:
					++TreasureR1;
					break;
				case RarityType.R2:
					++TreasureR2;
					break;
				case RarityType.R3:
					++TreasureR3;
					break;
				case RarityType.R4:
					++TreasureR4;
					break;
				case RarityType.R5:
					++TreasureR5;
					break;
				case RarityType.R6:
					++TreasureR6;
					break;
				default:
					throw new EnumValueException();
			}
		}

		/// <summary>
		/// Minion, Officer, Leader and Deity each have their own counter. Every other AI type value
		/// goes to KillsPvP without an exception, so a new AI type added to the enum would be
		/// counted as PvP until it gets a case here.
		/// </summary>
		public void IncrementKill(FighterAiType aiType) {
			switch (aiType) {
				case FighterAiType.Minion:
					++KillsMinion;
					break;
				case FighterAiType.Officer:
					++KillsOfficer;
					break;
				case FighterAiType.Leader:
					++KillsLeader;
					break;
				case FighterAiType.Deity:
					++KillsDeity;
					break;
				default:
					++KillsPvP;
					break;
			}
		}

		/// <summary>
		/// Looks up a counter for a ranking key. Guild and Player keys for the same stat share one
		/// field, so the result depends on which record the method is called on, not on the key's
		/// prefix: PlayerLootR3 and GuildLootR3 both return LootR3. A key with no case here throws
		/// EnumValueException, so a new ranking key needs its own case.
		/// </summary>
		public virtual long Get(StatRankType type) {
			switch (type) {
				case StatRankType.GuildXpEarned:
				case StatRankType.PlayerXpEarned:
					return XpEarned;

				case StatRankType.GuildBattleWins:
				case StatRankType.PlayerBattleWins:
					return BattleWins;

				case StatRankType.GuildLifetimeGuildSilversEarned:
				case StatRankType.PlayerLifetimeGuildSilversEarned:
					return LifetimeGuildSilversEarned;

				case StatRankType.GuildLifetimeGuildSilversDonated:
				case StatRankType.PlayerLifetimeGuildSilversDonated:
					return LifetimeGuildSilversDonated;

				case StatRankType.GuildKillsPvP:
				case StatRankType.PlayerKillsPvP:
					return KillsPvP;

				case StatRankType.GuildKillsHardcore:
				case StatRankType.PlayerKillsHardcore:
					return KillsHardcore;

				case StatRankType.GuildKillsMinion:
				case StatRankType.PlayerKillsMinion:
					return KillsMinion;

				case StatRankType.GuildKillsOfficer:
				case StatRankType.PlayerKillsOfficer:
					return KillsOfficer;

				case StatRankType.GuildKillsLeader:
				case StatRankType.PlayerKillsLeader:
					return KillsLeader;

				case StatRankType.GuildKillsDeity:
				case StatRankType.PlayerKillsDeity:
					return KillsDeity;

				case StatRankType.GuildLootR1:
				case StatRankType.PlayerLootR1:
					return LootR1;

				case StatRankType.GuildLootR2:
				case StatRankType.PlayerLootR2:
					return LootR2;

				case StatRankType.GuildLootR3:
				case StatRankType.PlayerLootR3:
					return LootR3;

				case StatRankType.GuildLootR4:
				case StatRankType.PlayerLootR4:
					return LootR4;

				case StatRankType.GuildLootR5:
				case StatRankType.PlayerLootR5:
					return LootR5;

				case StatRankType.GuildLootR6:
				case StatRankType.PlayerLootR6:
					return LootR6;

				case StatRankType.GuildTreasureR1:
				case StatRankType.PlayerTreasureR1:
					return TreasureR1;

				case StatRankType.GuildTreasureR2:
				case StatRankType.PlayerTreasureR2:
					return TreasureR2;

				case StatRankType.GuildTreasureR3:
				case StatRankType.PlayerTreasureR3:
					return TreasureR3;

				case StatRankType.GuildTreasureR4:
				case StatRankType.PlayerTreasureR4:
					return TreasureR4;

				case StatRankType.GuildTreasureR5:
				case StatRankType.PlayerTreasureR5:
					return TreasureR5;

				case StatRankType.GuildTreasureR6:
				case StatRankType.PlayerTreasureR6:
					return TreasureR6;

				case StatRankType.GuildTreasureSpecial:
				case StatRankType.PlayerTreasureSpecial:
					return TreasureSpecial;

				case StatRankType.GuildSoloQuestR1:
				case StatRankType.PlayerSoloQuestR1:
					return SoloQuestR1;

				case StatRankType.GuildSoloQuestR2:
				case StatRankType.PlayerSoloQuestR2:
					return SoloQuestR2;

				case StatRankType.GuildSoloQuestR3:
				case StatRankType.PlayerSoloQuestR3:
					return SoloQuestR3;

				case StatRankType.GuildSoloQuestR4:
				case StatRankType.PlayerSoloQuestR4:
					return SoloQuestR4;

				case StatRankType.GuildSoloQuestR5:
				case StatRankType.PlayerSoloQuestR5:
					return SoloQuestR5;

				case StatRankType.GuildSoloQuestR6:
				case StatRankType.PlayerSoloQuestR6:
					return SoloQuestR6;

				case StatRankType.GuildGuildQuestR1:
				case StatRankType.PlayerGuildQuestR1:
					return GuildQuestR1;

				case StatRankType.GuildGuildQuestR2:
				case StatRankType.PlayerGuildQuestR2:
					return GuildQuestR2;

				case StatRankType.GuildGuildQuestR3:
				case StatRankType.PlayerGuildQuestR3:
					return GuildQuestR3;

				case StatRankType.GuildGuildQuestR4:
				case StatRankType.PlayerGuildQuestR4:
					return GuildQuestR4;

				case StatRankType.GuildGuildQuestR5:
				case StatRankType.PlayerGuildQuestR5:
					return GuildQuestR5;

				case StatRankType.GuildGuildQuestR6:
				case StatRankType.PlayerGuildQuestR6:
					return GuildQuestR6;

				case StatRankType.GuildCommunityQuestR1:
				case StatRankType.PlayerCommunityQuestR1:
					return CommunityQuestR1;

				case StatRankType.GuildCommunityQuestR2:
				case StatRankType.PlayerCommunityQuestR2:
					return CommunityQuestR2;

				case StatRankType.GuildCommunityQuestR3:
				case StatRankType.PlayerCommunityQuestR3:
					return CommunityQuestR3;

				case StatRankType.GuildCommunityQuestR4:
				case StatRankType.PlayerCommunityQuestR4:
					return CommunityQuestR4;

				case StatRankType.GuildCommunityQuestR5:
				case StatRankType.PlayerCommunityQuestR5:
					return CommunityQuestR5;

				case StatRankType.GuildCommunityQuestR6:
				case StatRankType.PlayerCommunityQuestR6:
					return CommunityQuestR6;

				case StatRankType.GuildAscends:
				case StatRankType.PlayerAscends:
					return Ascends;

				case StatRankType.GuildHardcoreAscends:
				case StatRankType.PlayerHardcoreAscends:
					return HardcoreAscends;

				default:
					throw new EnumValueException();
			}
		}
	}
}
