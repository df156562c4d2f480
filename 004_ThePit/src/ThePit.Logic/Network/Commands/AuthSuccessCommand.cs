/*
 * Server-to-client notice of a successful authentication that carries a text message. On the
 * client, Execute raises an AuthSuccessEventArgs with that message. Get hands out one instance for
 * each distinct message string and keeps it in a static dictionary.
 */
namespace ThePit.Logic.Network.Commands
{
    using System.Collections.Generic;
    using Client;
    using Events;
    using NUtility.Shared.Network;

    public class AuthSuccessCommand : ServerCommand
    {
        public string Message;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandAuthSuccess; }
        }

        /// <summary>
        /// Reads Message.Length, so Message must be non-null before a buffer is sized.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            return 1 + Message.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.Message);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Message = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            var eargs = new AuthSuccessEventArgs(Message);
            client.FireEvent(eargs);
        }

        /// <summary>
        /// A repeated message returns the very instance built the first time. The dictionary is
        /// never cleared, so it keeps one entry for each distinct message for the life of the
        /// process.
        /// </summary>
        public static AuthSuccessCommand Get(string message)
        {
            AuthSuccessCommand result;

            if (_cache.TryGetValue(message, out result))
                return result;

            result = new AuthSuccessCommand { Message = message };
            _cache[message] = result;

            return result;
        }

        private static readonly Dictionary<string, AuthSuccessCommand> _cache = new Dictionary<string, AuthSuccessCommand>();
    }
}
