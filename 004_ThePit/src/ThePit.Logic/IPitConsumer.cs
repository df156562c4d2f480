/*
 * Anything that receives game events implements FireEvent; IPitClient builds on this contract.
 */
using ThePit.Logic.Events;

namespace ThePit.Logic
{
    public interface IPitConsumer
    {
        void FireEvent(GameEventArgs e);
    }
}
