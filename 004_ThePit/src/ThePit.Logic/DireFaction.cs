/*
 * Lists the factions; PitSquadContainer indexes its per-faction counters by a faction's integer
 * value, so the order of these members matters.
 */
namespace ThePit.Logic
{
    public enum DireFaction
    {
        NULL,

        TheYellowKing,
        EternalLegion,
        TheBrotherhood,
        TheDarkBrotherhood,
        TheBane,
        TempleofGrace,
        DarkRegency,
        
        StormGiants,
        FrostGiants,
        FireGiants,
        StoneGiants,
        HillGiants,
        
        EmpressofHate,
        TheOutlaws,
        TheBlackCommunion,
        TheDredge,
        TheConstructs,
        TheCoterie,
        TheLyraenArmy,
        TheExiles,
        Highborn,
        Pirates,
    }
}
