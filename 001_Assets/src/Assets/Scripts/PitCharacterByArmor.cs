/*
 * Picks the character for an armor type from five serialized slots.
 */
using System;

using ThePit.Logic.Items;

[Serializable]
public class PitCharacterByArmor
{
    public PitCharacter Nude    = null;
    public PitCharacter Cloth   = null;
    public PitCharacter Leather = null;
    public PitCharacter Mail    = null;
    public PitCharacter Plate   = null;

    public PitCharacter Get(ArmorType armor)
    {
        switch (armor)
        {
            default:
                // Reached by any armor type other than Cloth, Leather, Mail or Plate, and falls
                // back to Cloth when Nude is unset.
                return (Nude == null) ? Cloth : Nude;

            case ArmorType.Cloth:
                return Cloth;

            case ArmorType.Leather:
                return Leather;

            case ArmorType.Mail:
                return Mail;

            case ArmorType.Plate:
                return Plate;
        }
    }
}
