/*
 * Chooses a character by sex and armor type from two armor tables, falling back to the other table
 * when the preferred one gives null.
 */
using System;

[Serializable]
public class PitCharacterBySex
{
    public PitCharacterByArmor Default = new PitCharacterByArmor();
    public PitCharacterByArmor Female = new PitCharacterByArmor();

    public PitCharacter Get(Boolean isFemale, ThePit.Logic.Items.ArmorType armor)
    {
        if (isFemale)
        {
            PitCharacter character = Female.Get(armor);
            // If both tables give null for this armor type, null is returned.
            if (character == null)
            {
                character = Default.Get(armor);
            }
            return character;
        }
        else
        {
            PitCharacter character = Default.Get(armor);
            if (character == null)
            {
                character = Female.Get(armor);
            }
            return character;
        }
    }
}
