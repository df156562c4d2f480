/*
 * Carries a request to make an item from a level and a weapon, armor and enchant kind. It is
 * written as a 7-byte payload and passed to the server's Execute overload for this type.
 */
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class CreateBasicItemRequest : ClientRequest
    {
        private static readonly CreateBasicItemRequest _cache = new CreateBasicItemRequest();

        /// <summary>
        /// Reuses one static instance: every call clears its inherited Cache and overwrites the
        /// same object's fields, so an object returned earlier changes when Get is called again.
        /// </summary>
        public static CreateBasicItemRequest Get(int level, WeaponType weapon, ArmorType armor, EnchantType enchant)
        {
            _cache.Cache = null;

            _cache.Level = level;
            _cache.Weapon = weapon;
            _cache.Armor = armor;
            _cache.Enchant = enchant;

            return _cache;
        }

        public int Level;
        public WeaponType Weapon;
        public ArmorType Armor;
        public EnchantType Enchant;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestCreateBasicItem; }
        }

        protected override int GetCacheBufferSize()
        {
            // An int Level (4 bytes) plus one byte for each of the three enum fields gives 4 + 1 +
            // 1 + 1 = 7, which matches what Serialize writes.
            return 4 + sizeof(byte) + sizeof(byte) + sizeof(byte);
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(Level);
            // Each enum is narrowed to one byte, and Deserialize reads the four values back in the
            // same order.
            data.Write((byte)Weapon);
            data.Write((byte)Armor);
            data.Write((byte)Enchant);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            Level = data.GetInt();
            Weapon = (WeaponType)data.GetByte();
            Armor = (ArmorType)data.GetByte();
            Enchant = (EnchantType)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
