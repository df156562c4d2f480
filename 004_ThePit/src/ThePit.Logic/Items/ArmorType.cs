/*
 * Armor weight classes, each also present as an armor ItemCategory; NULL is 0.
 */
namespace ThePit.Logic.Items
{
    public enum ArmorType
    {
        NULL,
        Cloth,
        Leather,
        Mail,
        Plate
    }
}
