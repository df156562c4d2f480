using ThePit.Logic.Battles;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Fighters
{
    public interface IPitFighter
    {
        FighterInstance MyInstance { get; }
        int LastChangedId { get; }
        int Id { get; }
        string Name { get; }
        FighterAiType AiType { get; }
        FighterType Type { get; }
        RaceType Race { get; }
        int Level { get; }
        SexType Sex { get; }
        byte HairType { get; }
        byte HairColor { get; }
        byte SkinColor { get; }
        FighterPortraitPedestal Pedestal { get; }
        byte Pose { get; }
        byte PortraitBackground { get; }
        bool ShowHelm { get; }
        bool ShowVanity { get; }
        WeaponItem MainHand { get; }
        WeaponItem Offhand { get; }
        ArmorItem Armor { get; }
        TrinketItem Trinket { get; }
        PitPlayer Player { get; }
    }
}
