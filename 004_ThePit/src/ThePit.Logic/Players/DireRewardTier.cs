/*
 * Names the tiers of reward for dire content. NULL is the zero default, and the other members are
 * numbered by their order.
 */
namespace ThePit.Logic.Players
{
    public enum DireRewardTier
    {
        NULL,
        Friend,
        Zombie,
        Barbarian,
        Cultist,
        Sorcerer,
        Assassin,
        Templar,
        Berserker,
        Butcher,
        Warlord,
        MasterOfDeath,
        MasterOfIce,
        MasterOfFire,
        MasterOfStorms,
        MasterOfDemons,
        MasterOfDarkness,
        MasterOfLore,
        MasterOfDire,
        Twilight,
        Ozymandias
    }
}
