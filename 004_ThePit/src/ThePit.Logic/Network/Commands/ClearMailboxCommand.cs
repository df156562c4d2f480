/*
 * Sends the client's new-mail count from server to client as one byte. On the client it empties
 * the mailbox, stores the count, and raises a new-mail event only when the count went up.
 * Instances come from a static per-value cache, so each distinct count maps to one shared command
 * object.
 */
using System.Collections.Generic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class ClearMailboxCommand : ServerCommand
    {
        /// <summary>
        /// Holds one instance per byte value, so it never grows past 256 entries. Get never changes
        /// an instance after storing it, which is why, unlike the single-instance commands, it does
        /// not reset Cache.
        /// </summary>
        private static readonly Dictionary<byte, ClearMailboxCommand> _cache
            = new Dictionary<byte, ClearMailboxCommand>();

        public byte NewMailCount;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandClearMailbox; }
        }

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(NewMailCount);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            NewMailCount = data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            var myPlayer = client.MyPlayer;
            var mailbox = myPlayer.ClientMailbox;
            mailbox.Clear();

            // The previous count is kept so the event fires only on an increase. For example, old
            // 2 and new 3 fires the event, while old 3 with new 3 or new 0 returns quietly.
            var oldValue = mailbox.NewMailCount;
            mailbox.NewMailCount = NewMailCount;

            if (NewMailCount <= oldValue)
                return;

            var args = new ShowNewMailEventArgs();
            client.FireEvent(args);
        }

        public static ClearMailboxCommand Get(byte newMailCount)
        {
            ClearMailboxCommand result;
            if (_cache.TryGetValue(newMailCount, out result))
                return result;

            result = new ClearMailboxCommand
            {
                NewMailCount = newMailCount
            };
            _cache[newMailCount] = result;
            return result;
        }
    }
}
