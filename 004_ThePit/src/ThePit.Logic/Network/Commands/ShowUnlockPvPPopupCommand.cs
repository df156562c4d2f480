/*
 * Sends a signal with no payload. Execute only fires a ShowUnlockPvPPopupEventArgs on the client.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
    public class ShowUnlockPvPPopupCommand : ServerCommand
    {
        public ShowUnlockPvPPopupCommand() { }

        public override byte TypeIdentityByte { get { return PitCommandType.CommandShowUnlockPvPPopup; } }

        protected override int GetCacheBufferSize()
        {
            // Reserves one byte, although Serialize writes nothing.
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitClient client)
        {
            var args = new ShowUnlockPvPPopupEventArgs();
            client.FireEvent(args);
        }

        /// <summary>
        /// Get always returns this same instance. It has no fields, so sharing it carries no state
        /// from one use to the next.
        /// </summary>
        private static readonly ShowUnlockPvPPopupCommand _cache = new ShowUnlockPvPPopupCommand();

        public static ShowUnlockPvPPopupCommand Get()
        {
            return _cache;
        }
    }
}
