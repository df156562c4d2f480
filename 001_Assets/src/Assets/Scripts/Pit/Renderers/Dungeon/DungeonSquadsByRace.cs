/*
 * Picks the squad controller for a squad from its leader's race and sex, using pairs assigned in
 * the inspector. DungeonSquadsBySex holds a Default and a Female controller for one race.
 * DungeonSquadsByRace holds one such pair per race, plus a shared Default pair. Get reads the
 * leader's race and sex, and GetInternal asks that race's pair for the sex. When the result is
 * null, the shared Default pair is asked with the same sex instead. A request therefore falls back
 * first within its own race, then to the shared pair, and yields null only when every slot
 * consulted is empty.
 */
using System;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using UnityEngine;

/// <summary>
/// In each pair, Default serves male leaders and is the fallback for female ones. Female is
/// preferred for female leaders when it is set.
/// </summary>
[Serializable]
public class DungeonSquadsBySex
{
    public DungeonSquadController Default;
    public DungeonSquadController Female;

    public DungeonSquadController Get(bool isFemale)
    {
        // A female leader takes Female only when it is assigned; otherwise she drops through to
        // the shared rule below.
        if (isFemale && Female != null) return Female;
        // Default is preferred here, but if only Female is set it serves both sexes. Example: a
        // male leader whose race has Default unset and Female set gets Female. The result is null
        // only when both slots are unset.
        return Default == null ? Female : Default;
    }
}

[Serializable]
public class DungeonSquadsByRace
{
    /// <summary>
    /// This shared fallback pair is consulted only when the race's own pair returns null.
    /// </summary>
    public DungeonSquadsBySex Default = new DungeonSquadsBySex();
    public DungeonSquadsBySex Barbarian = new DungeonSquadsBySex();
    public DungeonSquadsBySex Cultist = new DungeonSquadsBySex();
    public DungeonSquadsBySex Cyclops = new DungeonSquadsBySex();
    public DungeonSquadsBySex Demon = new DungeonSquadsBySex();
    public DungeonSquadsBySex Succubus = new DungeonSquadsBySex();
    public DungeonSquadsBySex Dragonite = new DungeonSquadsBySex();
    public DungeonSquadsBySex Drooge = new DungeonSquadsBySex();
    public DungeonSquadsBySex Dwarf = new DungeonSquadsBySex();
    public DungeonSquadsBySex Gargoyle = new DungeonSquadsBySex();
    public DungeonSquadsBySex Ghoul = new DungeonSquadsBySex();
    public DungeonSquadsBySex Gnome = new DungeonSquadsBySex();
    public DungeonSquadsBySex Goblin = new DungeonSquadsBySex();
    public DungeonSquadsBySex Gorgon = new DungeonSquadsBySex();
    public DungeonSquadsBySex Halfling = new DungeonSquadsBySex();
    public DungeonSquadsBySex Hissling = new DungeonSquadsBySex();
    public DungeonSquadsBySex Hobgoblin = new DungeonSquadsBySex();
    public DungeonSquadsBySex Homunculus = new DungeonSquadsBySex();
    public DungeonSquadsBySex Human = new DungeonSquadsBySex();
    public DungeonSquadsBySex Imp = new DungeonSquadsBySex();
    public DungeonSquadsBySex Kobold = new DungeonSquadsBySex();
    public DungeonSquadsBySex Krolv = new DungeonSquadsBySex();
    public DungeonSquadsBySex Lich = new DungeonSquadsBySex();
    public DungeonSquadsBySex Minotaur = new DungeonSquadsBySex();
    public DungeonSquadsBySex Mummy = new DungeonSquadsBySex();
    public DungeonSquadsBySex Nymph = new DungeonSquadsBySex();
    public DungeonSquadsBySex Ogre = new DungeonSquadsBySex();
    public DungeonSquadsBySex Orc = new DungeonSquadsBySex();
    public DungeonSquadsBySex Reaper = new DungeonSquadsBySex();
    public DungeonSquadsBySex Skeleton = new DungeonSquadsBySex();
    public DungeonSquadsBySex Vampire = new DungeonSquadsBySex();
    public DungeonSquadsBySex Vultare = new DungeonSquadsBySex();
    public DungeonSquadsBySex Werewolf = new DungeonSquadsBySex();
    public DungeonSquadsBySex Wight = new DungeonSquadsBySex();
    public DungeonSquadsBySex Zombie = new DungeonSquadsBySex();
    public DungeonSquadsBySex WoodElf = new DungeonSquadsBySex();
    public DungeonSquadsBySex HighElf = new DungeonSquadsBySex();
    public DungeonSquadsBySex DarkElf = new DungeonSquadsBySex();
    public DungeonSquadsBySex GiantFrost = new DungeonSquadsBySex();
    public DungeonSquadsBySex GiantFire = new DungeonSquadsBySex();
    public DungeonSquadsBySex GiantStone = new DungeonSquadsBySex();
    public DungeonSquadsBySex GiantStorm = new DungeonSquadsBySex();
    public DungeonSquadsBySex GiantHill = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollIce = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollFire = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollStone = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollStorm = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollForest = new DungeonSquadsBySex();
    public DungeonSquadsBySex TrollCave = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalEarth = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalFire = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalPoison = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalDisease = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalLightning = new DungeonSquadsBySex();
    public DungeonSquadsBySex ElementalCold = new DungeonSquadsBySex();
    public DungeonSquadsBySex GolemEarth = new DungeonSquadsBySex();
    public DungeonSquadsBySex GolemFire = new DungeonSquadsBySex();
    public DungeonSquadsBySex GolemStorm = new DungeonSquadsBySex();
    public DungeonSquadsBySex GolemIce = new DungeonSquadsBySex();
    /// <summary>
    /// Serves RaceType.Huppopotamus; the field name differs from the enum member it is matched to.
    /// </summary>
    public DungeonSquadsBySex Huppo = new DungeonSquadsBySex();

    /// <summary>
    /// The choice uses only the leader's race and sex.
    /// </summary>
    public DungeonSquadController Get(PitSquad squad)
    {
        return Get(squad.LeaderRace, squad.LeaderSex);
    }

    /// <summary>
    /// Sex is reduced to female or not, so any SexType other than Female takes the male path
    /// through each pair.
    /// </summary>
    public DungeonSquadController Get(RaceType race, SexType sex)
    {
        var result = GetInternal(race, sex);
        // Example: a female Orc leader with neither Orc slot set gets Default.Female if that is
        // set, otherwise Default.Default, otherwise null.
        return result != null ? result : Default.Get(sex == SexType.Female);
    }

    /// <summary>
    /// Each case matches one race to its own field, and the pair's Get then settles the sex. A race
    /// value with no case throws EnumValueException rather than reaching the shared Default pair,
    /// because Get only falls back on a null result.
    /// </summary>
    private DungeonSquadController GetInternal(RaceType race, SexType sex)
    {
        var female = sex == SexType.Female;
        switch (race)
        {
            case RaceType.Reaper: return Reaper.Get(female);
            case RaceType.Imp: return Imp.Get(female);
            case RaceType.Homunculus: return Homunculus.Get(female);
            case RaceType.Gargoyle: return Gargoyle.Get(female);
            case RaceType.Demon: return Demon.Get(female);
            case RaceType.Succubus: return Succubus.Get(female);
            case RaceType.Gorgon: return Gorgon.Get(female);
            case RaceType.Nymph: return Nymph.Get(female);
            case RaceType.Zombie: return Zombie.Get(female);
            case RaceType.Ghoul: return Ghoul.Get(female);
            case RaceType.Wight: return Wight.Get(female);
            case RaceType.Mummy: return Mummy.Get(female);
            case RaceType.Skeleton: return Skeleton.Get(female);
            case RaceType.Lich: return Lich.Get(female);
            case RaceType.GiantFrost: return GiantFrost.Get(female);
            case RaceType.GiantFire: return GiantFire.Get(female);
            case RaceType.GiantStone: return GiantStone.Get(female);
            case RaceType.GiantStorm: return GiantStorm.Get(female);
            case RaceType.GiantHill: return GiantHill.Get(female);
            case RaceType.Human: return Human.Get(female);
            case RaceType.Vampire: return Vampire.Get(female);
            case RaceType.Cultist: return Cultist.Get(female);
            case RaceType.Barbarian: return Barbarian.Get(female);
            case RaceType.Dwarf: return Dwarf.Get(female);
            case RaceType.Halfling: return Halfling.Get(female);
            case RaceType.DarkElf: return DarkElf.Get(female);
            case RaceType.HighElf: return HighElf.Get(female);
            case RaceType.WoodElf: return WoodElf.Get(female);
            case RaceType.Gnome: return Gnome.Get(female);
            case RaceType.Drooge: return Drooge.Get(female);
            case RaceType.Goblin: return Goblin.Get(female);
            case RaceType.Hobgoblin: return Hobgoblin.Get(female);
            case RaceType.Krolv: return Krolv.Get(female);
            case RaceType.Kobold: return Kobold.Get(female);
            case RaceType.Ogre: return Ogre.Get(female);
            case RaceType.Hissling: return Hissling.Get(female);
            case RaceType.Dragonite: return Dragonite.Get(female);
            case RaceType.TrollIce: return TrollIce.Get(female);
            case RaceType.TrollFire: return TrollFire.Get(female);
            case RaceType.TrollStone: return TrollStone.Get(female);
            case RaceType.TrollStorm: return TrollStorm.Get(female);
            case RaceType.TrollForest: return TrollForest.Get(female);
            case RaceType.TrollCave: return TrollCave.Get(female);
            case RaceType.Orc: return Orc.Get(female);
            case RaceType.Werewolf: return Werewolf.Get(female);
            case RaceType.Vultare: return Vultare.Get(female);
            case RaceType.Minotaur: return Minotaur.Get(female);
            case RaceType.Cyclops: return Cyclops.Get(female);
            case RaceType.ElementalEarth: return ElementalEarth.Get(female);
            case RaceType.ElementalFire: return ElementalFire.Get(female);
            case RaceType.ElementalPoison: return ElementalPoison.Get(female);
            case RaceType.ElementalDisease: return ElementalDisease.Get(female);
            case RaceType.ElementalLightning: return ElementalLightning.Get(female);
            case RaceType.ElementalCold: return ElementalCold.Get(female);
            case RaceType.GolemEarth: return GolemEarth.Get(female);
            case RaceType.GolemFire: return GolemFire.Get(female);
            case RaceType.GolemStorm: return GolemStorm.Get(female);
            case RaceType.GolemIce: return GolemIce.Get(female);
            case RaceType.Huppopotamus: return Huppo.Get(female);
            // Adding a race to RaceType needs both a new field and a case here; otherwise squads
            // led by that race throw.
            default: throw new EnumValueException();
        }
    }
}
