/*
 * Defines search queries for cached result pages. The abstract base carries sort order, level and
 * price ranges, a page and a search id, and writes them before any subclass fields.
 * SearchRequestItems adds rarity, category, fighter and stat bytes, and IsValid tests an item
 * against the filters. Set starts a fresh query by clearing Cache, zeroing Page and drawing a new
 * random SearchId. SearchRequestItems.Get calls Set on a shared static instance before filling its
 * own fields.
 */
using System;
using NUtility.Shared.Network;
using static NUtility.Shared.RNG;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests {
    /// <summary>
    /// The base search request, which is a premptive request for cached search pages.
    /// Allows users to request cached pages based on various filters.
    /// </summary>
    public abstract class SearchRequest : ClientRequest {

        public SearchSortOrder Sort;

        /// <summary>
        /// 0 select all lower requirements
        /// </summary>
        public byte MinLvl;
        /// <summary>
        /// MaxLvl and MaxPrice are inclusive upper bounds in IsValid.
        /// </summary>
        public byte MaxLvl;

        /// <summary>
        /// 0 will select all
        /// </summary>
        public int MinPrice;
        public int MaxPrice;

        public byte Page;

        /// <summary>
        /// Replaced by R.Next() on each Set call; changing Page directly leaves it as is.
        /// </summary>
        public int SearchId;

        public override void Serialize(IBinaryBuffer data) {

            // The field order here is the wire layout: 1 sort byte, 2 level bytes, 2 price ints, 1
            // page byte and the search id int, 16 bytes in all. Deserialize must read in the same
            // order.
            data.Write((byte)this.Sort);
            
            data.Write(this.MinLvl);
            data.Write(this.MaxLvl);
            
            data.Write(this.MinPrice);
            data.Write(this.MaxPrice);
            
            data.Write(this.Page);

            data.Write(this.SearchId);
        }

        public override void Deserialize(IBinaryBuffer data) {

            this.Sort = (SearchSortOrder)data.GetByte();

            this.MinLvl = data.GetByte();
            this.MaxLvl = data.GetByte();

            this.MinPrice = data.GetInt();
            this.MaxPrice = data.GetInt();

            this.Page = data.GetByte();

            this.SearchId = data.GetInt();
        }
        
        public void Set(SearchSortOrder sort, byte minLvl, byte maxLvl, int minPrice, int maxPrice) {
            this.Cache = null;

            this.Sort = sort;
            this.MinLvl = minLvl;
            this.MaxLvl = maxLvl;
            this.MinPrice = minPrice;
            this.MaxPrice = maxPrice;
            // A new query always starts on page 0.
            this.Page = 0;

            this.SearchId = R.Next();
        }
    }

    /// <summary>
    /// A request for a cached page of items.
    /// </summary>
    public class SearchRequestItems : SearchRequest {

        /// <summary>
        /// The Item Rarity type.
        /// </summary>
        public RarityType Rarity;

		/// <summary>
		/// The Item Category Type.
		/// </summary>
		public ItemCategory Category;

        /// <summary>
        /// The fighter requirement... anything else equals all.
        /// </summary>
        public FighterType Fighter;

        /// <summary>
        /// The Stat requirement... anything else equals all.
        /// </summary>
        public StatType Stat;

        public override byte TypeIdentityByte { get { return PitRequestType.RequestSearchItems; } }
        
        /// <summary>
        /// Each test returns false at the first filter that fails. Ranges include both ends: with
        /// MinLvl 5 and MaxLvl 10, level 10 passes and 11 fails. Rarity compares enum order, so it
        /// acts as a minimum.
        /// </summary>
        public bool IsValid(PitItem value) {

            if (value.Level < this.MinLvl || value.Level > this.MaxLvl) {
                return false;
            }

            if (value.SalePrice < this.MinPrice || value.SalePrice > this.MaxPrice) {
                return false;
            }
            
            if (value.Rarity < this.Rarity) {
                return false;
            }

            // NULL for Fighter or Stat skips that test, so any item passes it.
            if (this.Fighter != FighterType.NULL && !value.CanFighterUse(this.Fighter)) {
                return false;
            }

            if (this.Stat != StatType.NULL && !value.HasStatBonus(this.Stat)) {
                return false;
            }

            return true;
        }

        protected override int GetCacheBufferSize() {
            return 34;
        }

        public override void Serialize(IBinaryBuffer data) {
            // Base fields go first in both Serialize and Deserialize, so the four enum bytes
            // follow the 16 base bytes.
            base.Serialize(data);

            data.Write((byte)this.Rarity);
            data.Write((byte)this.Category);
            data.Write((byte)this.Fighter);
            data.Write((byte)this.Stat);
        }

        public override void Deserialize(IBinaryBuffer data) {
            base.Deserialize(data);

            this.Rarity = (RarityType)data.GetByte();
            this.Category = (ItemCategory)data.GetByte();
            this.Fighter = (FighterType)data.GetByte();
            this.Stat = (StatType)data.GetByte();
        }
        
        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>
        /// Returns the same SearchRequestItems object each time. Set runs before the subclass
        /// fields are filled, and the declared return type is the base SearchRequest.
        /// </summary>
        public static SearchRequest Get(SearchSortOrder sort, RarityType rarityRequirement, ItemCategory category,
             FighterType fighterRequirement, StatType statRequirement, byte minLevel, byte maxLevel, int minPrice, int maxPrice) {
            var data = _cache;

            data.Set(sort: sort, minLvl: minLevel, maxLvl: maxLevel, minPrice: minPrice, maxPrice: maxPrice);

            data.Rarity = rarityRequirement;
			data.Category = category;
			data.Fighter = fighterRequirement;
			data.Stat = statRequirement;

			return data;
        }
        private static readonly SearchRequestItems _cache = new SearchRequestItems();
	}
}
