/*
 * Raises ShowJimmyEventArgs on the client, carrying the float Seconds value sent by the server.
 * Get hands out one shared instance.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class ShowJimmyCommand : ServerCommand
    {
        /// <summary>
        /// Get resets Cache and overwrites Seconds on this single instance each time, so the
        /// returned object changes on the next Get call.
        /// </summary>
        private static readonly ShowJimmyCommand _cache = new ShowJimmyCommand();

        public float Seconds;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowJimmy; }
        }

        protected override int GetCacheBufferSize()
        {
            // A single 4-byte float.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Seconds);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Seconds = data.GetFloat();
        }

        public override void Execute(IPitClient client)
        {
            var args = new ShowJimmyEventArgs(Seconds);
            client.FireEvent(args);
        }

        public static ShowJimmyCommand Get(float seconds)
        {
            _cache.Cache = null;
            _cache.Seconds = seconds;
            return _cache;
        }
    }
}
