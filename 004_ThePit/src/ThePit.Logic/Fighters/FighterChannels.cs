/*
 * Sets up a fighter's event channels by registering the four fighter channel types with the base
 * collection when it is constructed.
 */
using ThePit.Logic.Events;

namespace ThePit.Logic.Fighters
{
    public class FighterChannels : GameEventChannelCollection<PitFighter>
    {
        public FighterChannels(PitFighter fighter)
            : base(fighter)
        {
            Add(GameEventChannelType.FighterAll);
            Add(GameEventChannelType.FighterMoney);
            Add(GameEventChannelType.FighterItems);
            Add(GameEventChannelType.FighterCombat);
        }
    }
}
