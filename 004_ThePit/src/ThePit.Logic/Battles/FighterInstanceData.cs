/*
 * Flat snapshot of one fighter's battle state that can be written to and read from an
 * IBinaryBuffer. A live FighterInstance is flattened by PopulateFrom, which replaces object
 * references with ids. Serialize then writes the fields and Deserialize reads them back in the
 * same order. Create turns the record into a new FighterInstance using the client's lookup tables,
 * places it on the battle map and restores its health, timing and guard state.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    public class FighterInstanceData : ISbSerializable
    {
        /// <summary>
        /// Declared fixed size for one record in the buffer.
        /// </summary>
        public const int BYTE_COUNT = 100;
        public int FighterId;
        public int PlayerId;
        /// <summary>
        /// int.MinValue when the fighter has no guild. OffhandId and TrinketId use the same
        /// sentinel for an empty slot.
        /// </summary>
        public int GuildId;
        public int MainHandId;
        public int OffhandId;
        public int ArmorId;
        public int TrinketId;
        public int MaxHealth;
        public float Defense;
        public float Magic;
        public float Luck;
        public float Attack;
        public float Aim;
        public float Deflect;
        public float Evasion;
        public float ResistFire;
        public float ResistFrost;
        public float ResistLightning;
        public float ResistPoison;
        public float ResistDisease;
        public float ResistHoly;
        /// <summary>
        /// TeamId, LocX and LocY are stored as single bytes. PopulateFrom casts them down, so only
        /// values from 0 to 255 round-trip unchanged.
        /// </summary>
        public byte TeamId;
        public byte LocX;
        public byte LocY;
        public Direction Facing;
        public int ActionTime;
        public int Health;
        public bool IsGuarding;
        public bool GaveUp;

        /// <summary>
        /// Copies every field from a live instance. Player, MainHand, Armor and MyBattleReport are
        /// dereferenced directly, so they must be non-null. Guild, Offhand and Trinket may be null
        /// and become int.MinValue.
        /// </summary>
        internal void PopulateFrom(FighterInstance fighter)
        {
            FighterId    = fighter.Id;
            PlayerId     = fighter.Player.Id;
            GuildId      = (fighter.Guild == null) ? int.MinValue : fighter.Guild.Id;
            MainHandId   = fighter.MainHand.Id;
            OffhandId    = (fighter.Offhand == null) ? int.MinValue : fighter.Offhand.Id;
            ArmorId      = fighter.Armor.Id;
            TrinketId    = (fighter.Trinket == null) ? int.MinValue : fighter.Trinket.Id;
            MaxHealth    = fighter.MaxHealth;
            Defense      = fighter.Defense;
            Magic        = fighter.Magic;
            Luck         = fighter.Luck;
            Attack       = fighter.Attack;
            Aim          = fighter.Aim;
            Deflect      = fighter.Deflect;
            Evasion      = fighter.Evasion;
            ResistFire 	 = fighter.ResistFire;
            ResistFrost  = fighter.ResistFrost;
            ResistLightning = fighter.ResistLightning;
            ResistPoison = fighter.ResistPoison;
            ResistDisease = fighter.ResistDisease;
            ResistHoly   = fighter.ResistHoly;
            TeamId       = (byte)fighter.TeamId;
            LocX         = (byte)fighter.MyLoc.X;
            LocY         = (byte)fighter.MyLoc.Y;
            Facing       = fighter.Facing;
            ActionTime   = fighter.ActionTime;
            Health       = fighter.Health;
            IsGuarding   = fighter.IsGuarding;
            GaveUp       = fighter.MyBattleReport.GaveUp;
        }

        /// <summary>
        /// Field order here is the wire format. Deserialize reads in exactly this order, so adding,
        /// removing or reordering a field means changing both methods together, or every later
        /// value is read from the wrong bytes.
        /// </summary>
        public void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(PlayerId);
            data.Write(GuildId);
            data.Write(MainHandId);
            data.Write(OffhandId);
            data.Write(ArmorId);
            data.Write(TrinketId);
            data.Write(MaxHealth);
            data.Write(Defense);
            data.Write(Magic);
            data.Write(Luck);
            data.Write(Attack);
            data.Write(Aim);
            data.Write(Deflect);
            data.Write(Evasion);
            data.Write(ResistFire);
            data.Write(ResistFrost);
            data.Write(ResistLightning);
            data.Write(ResistPoison);
            data.Write(ResistDisease);
            data.Write(ResistHoly);
            data.Write(TeamId);
            data.Write(LocX);
            data.Write(LocY);
            // Facing is written as one byte and cast back to Direction on read.
            data.Write((byte)Facing);
            data.Write(ActionTime);
            data.Write(Health);
            data.Write(IsGuarding);
            data.Write(GaveUp);
        }

        /// <summary>
        /// Mirrors Serialize field for field, including the byte width of TeamId, LocX, LocY and
        /// Facing.
        /// </summary>
        public void Deserialize(IBinaryBuffer data)
        {
            FighterId    = data.GetInt();
            PlayerId     = data.GetInt();
            GuildId      = data.GetInt();
            MainHandId   = data.GetInt();
            OffhandId    = data.GetInt();
            ArmorId      = data.GetInt();
            TrinketId    = data.GetInt();
            MaxHealth    = data.GetInt();
            Defense      = data.GetFloat();
            Magic        = data.GetFloat();
            Luck         = data.GetFloat();
            Attack       = data.GetFloat();
            Aim          = data.GetFloat();
            Deflect      = data.GetFloat();
            Evasion      = data.GetFloat();
            ResistFire 	 = data.GetFloat();
            ResistFrost  = data.GetFloat();
            ResistLightning = data.GetFloat();
            ResistPoison = data.GetFloat();
            ResistDisease = data.GetFloat();
            ResistHoly   = data.GetFloat();
            TeamId       = data.GetByte();
            LocX         = data.GetByte();
            LocY         = data.GetByte();
            Facing       = (Direction)data.GetByte();
            ActionTime   = data.GetInt();
            Health       = data.GetInt();
            IsGuarding   = data.GetBool();
            GaveUp       = data.GetBool();
        }

        /// <summary>
        /// Looks up the fighter, player, guild and items by id on the client, then builds a new
        /// FighterInstance from the stored stats. The main hand and armor use hard casts, which
        /// throw if the item found is of another type. The off-hand and trinket use 'as', so a
        /// wrong type gives null.
        /// </summary>
        public FighterInstance Create(IPitClient client, PitBattle battle)
        {
            PitFighter fighter = client.Fighters.Get(FighterId);
            PitPlayer player = client.Players.Get(PlayerId);
            PitGuild guild = client.Guilds.Get(GuildId);
            WeaponItem mHand = (WeaponItem)client.Items.Get(MainHandId);
            WeaponItem oHand = client.Items.Get(OffhandId) as WeaponItem;
            ArmorItem armor = (ArmorItem)client.Items.Get(ArmorId);
            TrinketItem trinket = client.Items.Get(TrinketId) as TrinketItem;

            FighterInstance fightInstance = new FighterInstance(
                fighter, player, guild, battle, TeamId, 0,
                mHand, oHand, armor, trinket, MaxHealth, Defense,
                Magic, Luck, Attack, Aim, Deflect, Evasion,
                ResistFire, ResistFrost, ResistLightning, ResistPoison, ResistDisease, ResistHoly);
            // Links the shared fighter record to the new instance before any placement happens.
            fighter.Instance = fightInstance;
            BattleNode node = battle.Map.GetNode(LocX, LocY);
            fightInstance.MyLoc = node;
            fightInstance.Facing = Facing;
            fightInstance.SetActionTime(ActionTime);
            fightInstance.SetHealth(Health);
            fightInstance.SetIsGuarding(IsGuarding);
            fightInstance.MyBattleReport.GaveUp = GaveUp;
            // This runs after the action time, health, guard and give-up values are applied, so
            // any of them that IsCombatActive reads are already current. An active fighter is put
            // on its node. An inactive one is removed only if the node currently holds this same
            // instance, which leaves any other occupant in place.
            if (fightInstance.IsCombatActive)
                node.SetFighter(fightInstance);
            else if (node.Fighter == fightInstance)
                node.SetFighter(null);
            return fightInstance;
        }
    }
}
