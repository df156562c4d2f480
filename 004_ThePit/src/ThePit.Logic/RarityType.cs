/*
 * Rarity tiers follow NULL, so R1 is 1 and R6 is 6.
 */
namespace ThePit.Logic
{
    public enum RarityType
    {
        NULL,
        R1,
        R2,
        R3,
        R4,
        R5,
        R6
    }
}
