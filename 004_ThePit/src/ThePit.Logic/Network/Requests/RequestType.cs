/*
 * Defines binary client requests that each carry the id of a fighter, item, guild or player plus
 * at most a few values (a type, rarity, level, stat with a float, amount or string), and one
 * fighter search request with filter fields. Each class keeps one static instance: its Get fills
 * that instance from a game object and returns it, Serialize writes the fields in a fixed order,
 * Deserialize reads them back in that same order, and GetCacheBufferSize gives their byte count.
 * On the receiving side Execute hands the request to the server overload for its own type. Because
 * the instance is shared, the result of Get must be used before the next Get on the same class
 * overwrites it.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Quests;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Battles;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterModTypeRequest : ClientRequest
	{
		/// <summary>
		/// The single instance that Get fills and returns; every Get call overwrites its fields, so
		/// a caller must not keep an earlier result and expect it to stay unchanged.
		/// </summary>
		private static readonly SuperFighterModTypeRequest _cache = new SuperFighterModTypeRequest();


		public int FighterId;
		public FighterType Type;
		public bool IsHardcore; //put last

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperFighterModType; } }

		protected override int GetCacheBufferSize()
		{
			// 4 bytes for FighterId, 1 for Type narrowed to a byte, and 1 for IsHardcore.
			return 6;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			// The field order here must match Deserialize exactly, because no tags or lengths are
			// written for these fields.
			data.Write(FighterId);
			// The cast keeps only the low byte of the enum value, which is all the receiver gets
			// back.
			data.Write((byte)Type);
			data.Write(IsHardcore);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Type = (FighterType)data.GetByte();
			IsHardcore = data.GetBool();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			// Passing this typed as SuperFighterModTypeRequest makes the compiler choose the
			// server overload for this class, so each request type reaches its own handler.
			server.Execute(session, this);
		}

		public static SuperFighterModTypeRequest Get(PitFighter fighter, FighterType type, bool isHardcore)
		{
			// Cache is cleared before the fields change, so nothing held in it for the previous
			// field values is carried over.
			_cache.Cache = null;
			// fighter must not be null; only its Id is sent.
			_cache.FighterId = fighter.Id;
			_cache.Type = type;
			_cache.IsHardcore = isHardcore;
			return _cache;
		}
	}


	public class SuperItemModRarityRequest : ClientRequest
	{
		private static readonly SuperItemModRarityRequest _cache = new SuperItemModRarityRequest();


		public int ItemId;
		public RarityType Rarity;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperItemModRarity; } }

		protected override int GetCacheBufferSize()
		{
			// 4 bytes for ItemId plus 1 byte for Rarity.
			return 5;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)Rarity);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Rarity = (RarityType)data.GetByte();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperItemModRarityRequest Get(PitItem item, RarityType rarity)
		{
			// Cleared for the same reason as in every other Get here: the shared instance is about
			// to take new field values.
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Rarity = rarity;
			return _cache;
		}
	}

	public class SuperItemModLevelRequest : ClientRequest
	{
		private static readonly SuperItemModLevelRequest _cache = new SuperItemModLevelRequest();


		public int ItemId;
		/// <summary>
		/// Sent as one byte, so levels range from 0 to 255 on the wire.
		/// </summary>
		public byte Level;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperItemModLevel; } }

		protected override int GetCacheBufferSize()
		{
			// 4 bytes for ItemId plus the 1-byte Level.
			return 5;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(Level);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Level = data.GetByte();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperItemModLevelRequest Get(PitItem item, int level)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			// The cast keeps the low 8 bits in the default unchecked context: level 300 becomes
			// 44, and -1 becomes 255.
			_cache.Level = (byte)level;
			return _cache;
		}
	}

	public class SuperItemModStatRequest : ClientRequest
	{
		private static readonly SuperItemModStatRequest _cache = new SuperItemModStatRequest();


		public int ItemId;
		public StatType Stat;
		public float Value;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperItemModStat; } }

		protected override int GetCacheBufferSize()
		{
			// 4 bytes for ItemId, 1 for Stat, and 4 for the float Value.
			return 9;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)Stat);
			// Value follows the stat byte, and Deserialize reads the float from that same
			// position.
			data.Write(Value);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Stat = (StatType)data.GetByte();
			Value = data.GetFloat();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperItemModStatRequest Get(PitItem item, StatType stat, float value)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Stat = stat;
			_cache.Value = value;
			return _cache;
		}
	}

	public class SuperFighterModStatRequest : ClientRequest
	{
		private static readonly SuperFighterModStatRequest _cache = new SuperFighterModStatRequest();


		public int FighterId;
		public StatType Stat;
		public float Value;

		/// <summary>
		/// This byte is the only thing that tells the receiver apart from SuperItemModStatRequest,
		/// whose 9-byte layout is identical.
		/// </summary>
		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperFighterModStat; } }

		protected override int GetCacheBufferSize()
		{
			// The same layout as the item stat request: a 4-byte id, a 1-byte stat and a 4-byte
			// float.
			return 9;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)Stat);
			data.Write(Value);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			Stat = (StatType)data.GetByte();
			Value = data.GetFloat();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperFighterModStatRequest Get(PitFighter fighter, StatType stat, float value)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Stat = stat;
			_cache.Value = value;
			return _cache;
		}
	}

	public class SuperItemCloneRequest : ClientRequest
	{
		private static readonly SuperItemCloneRequest _cache = new SuperItemCloneRequest();


		public int ItemId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperItemClone; } }

		protected override int GetCacheBufferSize()
		{
			// Only the 4-byte ItemId.
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperItemCloneRequest Get(PitItem item)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			return _cache;
		}
	}

	public class SuperGuildSetNameRequest : ClientRequest
	{
		private static readonly SuperGuildSetNameRequest _cache = new SuperGuildSetNameRequest();


		public int GuildId;
		public string Name;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperGuildSetName; } }

		protected override int GetCacheBufferSize()
		{
			// 4 bytes for GuildId, plus 1 more byte and one per character of Name, so a
			// 10-character name gives 15; a null Name throws here, so Name must be set first.
			return 4 + 1 + Name.Length;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(GuildId);
			// The string comes after the id, and Deserialize reads it with GetString in that same
			// position.
			data.Write(Name);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			GuildId = data.GetInt();
			Name = data.GetString();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperGuildSetNameRequest Get(PitGuild guild, string name)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			_cache.Name = name;
			return _cache;
		}
	}

	public class SuperRemoveTitleRequest : ClientRequest
	{
		private static readonly SuperRemoveTitleRequest _cache = new SuperRemoveTitleRequest();


		public int PlayerId;
		public string Title;

		/// <summary>
		/// The layout is identical to SuperAddTitleRequest; only this identity byte differs.
		/// </summary>
		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperRemoveTitle; } }

		protected override int GetCacheBufferSize()
		{
			// 4 for PlayerId, plus 1 and the character count of Title, which must not be null.
			return 4 + 1 + Title.Length;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Title);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Title = data.GetString();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperRemoveTitleRequest Get(PitPlayer player, string title)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Title = title;
			return _cache;
		}
	}

	public class SuperAddTitleRequest : ClientRequest
	{
		private static readonly SuperAddTitleRequest _cache = new SuperAddTitleRequest();


		public int PlayerId;
		public string Title;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperAddTitle; } }

		protected override int GetCacheBufferSize()
		{
			// Sized the same way as the remove request: 4 + 1 + Title.Length.
			return 4 + 1 + Title.Length;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Title);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Title = data.GetString();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperAddTitleRequest Get(PitPlayer player, string title)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Title = title;
			return _cache;
		}
	}

	public class SuperRemoveMoneyRequest : ClientRequest
	{
		private static readonly SuperRemoveMoneyRequest _cache = new SuperRemoveMoneyRequest();


		public int PlayerId;
		public int Amount;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperRemoveMoney; } }

		protected override int GetCacheBufferSize()
		{
			// Two ints in a row, PlayerId then Amount.
			return 4 + 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Amount);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Amount = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		/// <summary>
		/// amount is copied as given; its sign is not checked here.
		/// </summary>
		public static SuperRemoveMoneyRequest Get(PitPlayer player, int amount)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Amount = amount;
			return _cache;
		}
	}

	public class SuperAddMoneyRequest : ClientRequest
	{
		private static readonly SuperAddMoneyRequest _cache = new SuperAddMoneyRequest();


		public int PlayerId;
		public int Amount;

		/// <summary>
		/// The byte layout matches SuperRemoveMoneyRequest, and only this identity byte separates
		/// them.
		/// </summary>
		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperAddMoney; } }

		protected override int GetCacheBufferSize()
		{
			return 4 + 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
			data.Write(Amount);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
			Amount = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperAddMoneyRequest Get(PitPlayer player, int amount)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			_cache.Amount = amount;
			return _cache;
		}
	}

	public class SuperJoinGuildRequest : ClientRequest
	{
		private static readonly SuperJoinGuildRequest _cache = new SuperJoinGuildRequest();


		public int GuildId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperJoinGuild; } }

		protected override int GetCacheBufferSize()
		{
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(GuildId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			GuildId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		/// <summary>
		/// No player id is carried, only the guild's Id.
		/// </summary>
		public static SuperJoinGuildRequest Get(PitGuild guild)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			return _cache;
		}
	}

	public class SuperFighterCloneRequest : ClientRequest
	{
		private static readonly SuperFighterCloneRequest _cache = new SuperFighterCloneRequest();


		public int FighterId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperFighterClone; } }

		protected override int GetCacheBufferSize()
		{
			// Only the 4-byte FighterId.
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperFighterCloneRequest Get(PitFighter fighter)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			return _cache;
		}
	}

	public class SuperBanRequest : ClientRequest
	{
		private static readonly SuperBanRequest _cache = new SuperBanRequest();


		public int PlayerId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperBan; } }

		protected override int GetCacheBufferSize()
		{
			// Only the 4-byte PlayerId, the same layout as SuperSilenceRequest.
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperBanRequest Get(PitPlayer player)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			return _cache;
		}
	}

	public class SuperSilenceRequest : ClientRequest
	{
		private static readonly SuperSilenceRequest _cache = new SuperSilenceRequest();


		public int PlayerId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSuperSilence; } }

		protected override int GetCacheBufferSize()
		{
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PlayerId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			PlayerId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperSilenceRequest Get(PitPlayer player)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			return _cache;
		}
	}

	/// <summary>
	/// Adds type, rarity, race and hardcore filters to the sort, level and price fields inherited
	/// from SearchRequest.
	/// </summary>
	public class SearchRequestFighters : SearchRequest
	{
		private static readonly SearchRequestFighters _cache = new SearchRequestFighters();


		public FighterType Type;
		public RarityType Rarity;
		public bool NonHumansOnly;
		public bool Hardcore;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestSearchFighters; } }

		/// <summary>
		/// Tests one fighter against every filter and returns false at the first one that fails.
		/// Example: with Type left at its default, MinLvl 5, MaxLvl 10 and Hardcore false, a
		/// non-hardcore level 7 fighter with enough rarity and a price within bounds passes, and
		/// the same fighter at level 11 fails.
		/// </summary>
		public bool IsValid(PitFighter value)
		{
			// The default FighterType means any type; any other value must match exactly.
			if(Type != default(FighterType) && value.Type != Type) {
				return false;
			}
			// Rarity works as a minimum by enum order, so fighters of higher rarity also pass.
			if(value.Rarity < Rarity) {
				return false;
			}
			if(NonHumansOnly && value.Race == RaceType.Human) {
				return false;
			}
			// The price and level bounds are both inclusive at each end.
			if(value.SalePrice < MinPrice || value.SalePrice > MaxPrice) {
				return false;
			}
			if(value.Level < MinLvl || value.Level > MaxLvl) {
				return false;
			}
			// Hardcore must match in both directions, so hardcore and normal fighters never pass
			// the same search.
			if(Hardcore != value.IsHardcore) {
				return false;
			}
			return true;
		}

		protected override int GetCacheBufferSize()
		{
			// Counts what base.Serialize writes plus the four bytes this class appends: type,
			// rarity and two flags.
			return 34;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			// The base fields go first, and Deserialize must read them first as well.
			base.Serialize(data);
			data.Write((byte)Type);
			data.Write((byte)Rarity);
			data.Write(NonHumansOnly);
			data.Write(Hardcore);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);
			Type = (FighterType)data.GetByte();
			Rarity = (RarityType)data.GetByte();
			NonHumansOnly = data.GetBool();
			Hardcore = data.GetBool();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		/// <summary>
		/// Returns the shared instance typed as SearchRequest; _cache.Set receives the sort order
		/// and the level and price bounds.
		/// </summary>
		public static SearchRequest Get(SearchSortOrder sort, FighterType type, RarityType rarity, bool nonHumansOnly, byte minLvl, byte maxLvl, int minPrice, int maxPrice, bool hardcore)
		{
			_cache.Set(sort, minLvl, maxLvl, minPrice, maxPrice);
			_cache.Type = type;
			_cache.Rarity = rarity;
			_cache.NonHumansOnly = nonHumansOnly;
			_cache.Hardcore = hardcore;
			return _cache;
		}
	}

	public class ItemUnbindRequest : ClientRequest
	{
		private static readonly ItemUnbindRequest _cache = new ItemUnbindRequest();


		public int ItemId;

		public override byte TypeIdentityByte
			{ get { return PitRequestType.RequestItemUnbind; } }

		protected override int GetCacheBufferSize()
		{
			// Only the 4-byte ItemId.
			return 4;
		}


		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static ItemUnbindRequest Get(PitItem item)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			return _cache;
		}
	}
}
