/*
 * Holds server-side state for one fighter: the fighter itself, a recycled flag and an assigned AI
 * controller.
 */
using ThePit.Logic.Battles;

namespace ThePit.Logic.Fighters
{
    public class PitFighterServerComponent
    {
        public readonly PitFighter Fighter;
        public bool IsRecycled;
        public IAiController AiController;

        public PitFighterServerComponent(PitFighter fighter)
        {
            Fighter = fighter;
        }
    }
}
