/*
 * Fighter status values InBattle and Deployed; NULL is the zero default.
 */
namespace ThePit.Logic.Fighters
{
    public enum FighterStatusType
    {
        NULL,
        InBattle,
        Deployed
    }
}
