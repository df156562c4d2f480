/*
 * An AI is given its fighter through Init and then yields one FighterAction per GetNextAction
 * call.
 */
namespace ThePit.Logic.Battles
{
    public interface IAiController
    {
        FighterInstance Fighter { get; }

        BattleMap Map { get; }

        void Init(FighterInstance fighter);

        FighterAction GetNextAction();
    }
}
