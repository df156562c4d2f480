namespace ThePit.Logic.Fighters
{
    public enum RaceType
    {
        /// <summary>
        /// NULL is zero. Every other race is numbered by its position because no member has an
        /// explicit value. Adding or moving a race anywhere but the end shifts the number of every
        /// race after it. Any number stored or sent elsewhere would then name a different race.
        /// Reordering the list, even only to regroup related races, has the same effect.
        /// </summary>
        NULL,

        /// <summary>
        /// Cadil remuln gabal vei jif.
        /// </summary>
        Reaper,

        /// <summary>
        /// Cadil kalmuln vultare vei jif.
        /// </summary>
        Imp,

        /// <summary>
        /// Cadil ruinin gabal vei jif.
        /// </summary>
        Homunculus,

        /// <summary>
        /// Cadil kalmulni vultare vei jif.
        /// </summary>
        Gargoyle,

        /// <summary>
        /// Cadil kalmuln malfwyl lotso fae velyrai.
        /// </summary>
        Demon,

        /// <summary>
        /// Cadil kalmuln janucek velven borliw.
        /// </summary>
        Gorgon,

        /// <summary>
        /// Cadil remuln selwis velton guillum.
        /// </summary>
        Nymph,

        /// <summary>
        /// Cadil kalmulni vultare feorinthae quriel lae fintae ma olinelle felgeanthas.
        /// </summary>
        Succubus,

        /// <summary>
        /// Cadil remul vultare kyfeon kalmul tomvei jif.
        /// </summary>
        Zombie,

        /// <summary>
        /// Cadil remulna vultare kyfeon kalmul tomvei jif jif.
        /// </summary>
        Ghoul,

        /// <summary>
        /// Cadil remulni vultare kyfeon kalmul tomvei jif jif jif.
        /// </summary>
        Wight,

        /// <summary>
        /// Cadil remul vultare fein tenemar tomvei jif.
        /// </summary>
        Mummy,

        /// <summary>
        /// Cadil gan fein tensiel sabol.
        /// </summary>
        Skeleton,
        
        /// <summary>
        /// Cadil kalmulni gorumia pa velven.
        /// </summary>
        Lich,

        /// <summary>
        /// Cadil menhor downay vor loefve.
        /// </summary>
        GiantFrost,

        /// <summary>
        /// Cadil menhol vultare fein downay vor loefve.
        /// </summary>
        GiantFire,

        /// <summary>
        /// Cadil menhol c'golothor vor loefve.
        /// </summary>
        GiantStone,

        /// <summary>
        /// Cadil menhol gabal fein downay vor loefve.
        /// </summary>
        GiantStorm,

        /// <summary>
        /// Cadil menhol renuel fein downay vor loefve.
        /// </summary>
        GiantHill,

        /// <summary>
        /// Cadil sabol fein menhol vultare cund vor loefve.
        /// </summary>
        TrollIce,

        /// <summary>
        /// Cadil sabol fein menhol downay cund vor loefve.
        /// </summary>
        TrollFire,

        /// <summary>
        /// Cadil sabol fein menhol c'golothor cund vor loefve.
        /// </summary>
        TrollStone,

        /// <summary>
        /// Cadil sabol fein menhol gabal cund vor loefve.
        /// </summary>
        TrollStorm,

        /// <summary>
        /// Cadil sabol aionar fein menhol gan cund vor loefve.
        /// </summary>
        TrollForest,

        /// <summary>
        /// Cadil sabol velgacek fein menhol mirimaro cund vor loefve.
        /// </summary>
        TrollCave,
        
        /// <summary>
        /// Cadil tomvei merimar.
        /// </summary>
        Human,

        /// <summary>
        /// Cadel tomvei feron varin
        /// </summary>
        Cultist,

        /// <summary>
        /// Cadil tomvei saevioll offreiane.
        /// </summary>
        Barbarian,

        /// <summary>
        /// Cadil tomvei belminth aionar.
        /// </summary>
        Dwarf,

        /// <summary>
        /// Cadil tomvei sansin dumas.
        /// </summary>
        Halfling,

        /// <summary>
        /// Cadil tomvei aionar gan liedriel.
        /// </summary>
        DarkElf,

        /// <summary>
        /// Cadil tomvei ingean gan liedriel.
        /// </summary>
        HighElf,

        /// <summary>
        /// Cadil tomvei aionar gan liedriel.
        /// </summary>
        WoodElf,

        /// <summary>
        /// Cadil tomvei sandur firelis.
        /// </summary>
        Gnome,

        /// <summary>
        /// Cadil remel dumas aldar velhmol kand.
        /// </summary>
        Vampire,

        /// <summary>
        /// Cadil tomvei belminth c'golothor.
        /// </summary>
        Drooge,

        /// <summary>
        /// Cadil tomvei sandur aionar.
        /// </summary>
        Goblin,

        /// <summary>
        /// Cadil tomvei fein selbol teli aionar.
        /// </summary>
        Hobgoblin,

        /// <summary>
        /// Cadil tomvei belminth gollowar.
        /// </summary>
        Krolv,

        /// <summary>
        /// Cadil tomvei teli dumas lelven.
        /// </summary>
        Kobold,

        /// <summary>
        /// Cadil tomvei selbol sandur dir mirimaro.
        /// </summary>
        Ogre,

        /// <summary>
        /// Cadil tomvei mirimaro lae vemaehro.
        /// </summary>
        Hissling,

        /// <summary>
        /// Cadil tomvei fein sabol mirimar.
        /// </summary>
        Dragonite,

        /// <summary>
        /// Cadil tomvei teli lelven mirimar.
        /// </summary>
        Orc,

        /// <summary>
        /// Cadil tomvei ithand dumas selwis.
        /// </summary>
        Werewolf,

        /// <summary>
        /// Cadil viciesco dumas aldar sabol kand.
        /// </summary>
        Vultare,

        /// <summary>
        /// Cadil earillt lai sabol vor tomvei.
        /// </summary>
        Minotaur,

        /// <summary>
        /// Cadil eolir sabol ma downay.
        /// </summary>
        Cyclops,

        /// <summary>
        /// The Elemental values sit between Cyclops and GolemEarth. Their numbers depend on every
        /// member above them, and the Golem values and Huppopotamus depend on them in turn, so
        /// inserting here also moves all of those later numbers.
        /// </summary>
        ElementalEarth,

        ElementalFire,

        ElementalPoison,

        ElementalDisease,

        ElementalLightning,

        ElementalCold,

        /// <summary>
        /// Cadil sandur olomoreil vilcol cund vor loefve.
        /// </summary>
        GolemEarth,

        /// <summary>
        /// Cadil sandur olomoreil downay cund vor loefve.
        /// </summary>
        GolemFire,

        /// <summary>
        /// Cadil sandur olomoreil gabal cund vor loefve.
        /// </summary>
        GolemStorm,

        /// <summary>
        /// Cadil sandur olomoreil downay vor loefve.
        /// </summary>
        GolemIce,

        /// <summary>
        /// Cadil vultare tomvei ma daemonhaemaiar menhor.
        /// </summary>
        Huppopotamus
    }
}
