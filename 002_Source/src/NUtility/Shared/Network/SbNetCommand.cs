using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// A message is [TypeIdentityByte][fields as Serialize writes them]. The bytes are built once into
    /// <see cref="Cache"/>; whoever changes a field sets Cache to null.
    /// </summary>
    public abstract class SbNetCommand : ISbNetCommand
    {
        public abstract byte TypeIdentityByte { get; }

        public byte[] Cache { get; set; }

        public virtual HashSet<ISbNetSendable> ContextObjects
        {
            get { return null; }
        }

        /// <summary>Payload size in bytes, without the type byte; the initial capacity of the buffer.</summary>
        protected abstract int GetCacheBufferSize();

        public abstract void Serialize(IBinaryBuffer data);

        public abstract void Deserialize(IBinaryBuffer data);

        public virtual void Recycle()
        {
            Cache = null;
        }

        public static SbNetCommand Create(ISbCommandFactory factory, IBinaryBuffer buffer)
        {
            SbNetCommand command = factory.Create(buffer.GetByte());
            command.Deserialize(buffer);
            return command;
        }

        /// <summary>The whole message of a command: its Cache, written first if null.</summary>
        internal static byte[] GetMessage(ISbNetCommand command)
        {
            var netCommand = (SbNetCommand)command;
            if (netCommand.Cache == null)
            {
                var buffer = new BinaryBuffer(netCommand.GetCacheBufferSize() + 1);
                buffer.Write(netCommand.TypeIdentityByte);
                netCommand.Serialize(buffer);
                netCommand.Cache = buffer.ToArray();
            }
            return netCommand.Cache;
        }
    }
}
