using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public interface ISbNetCommand : ISbSerializable
    {
        byte TypeIdentityByte { get; }

        /// <summary>Objects the receiver must know before this command; a server session sends them first (may be null).</summary>
        HashSet<ISbNetSendable> ContextObjects { get; }
    }
}
