/*
 * Consumable kinds, each also present in ItemCategory; NULL is the zero default.
 */
namespace ThePit.Logic.Items
{
    public enum ConsumableType
    {
        NULL,
        XpPotion,
        TreasureChest,
        TreasureMap,
        RepairKit,
        GateKey,
    }
}
