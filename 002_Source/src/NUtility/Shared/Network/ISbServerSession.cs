using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public interface ISbServerSession : ISbNetSession
    {
        void Send(ISbNetCommand command, HashSet<ISbNetSendable> tested);

        void Send(ISbNetSendable value);

        bool IsOwner(ISbNetSendable obj);
    }
}
