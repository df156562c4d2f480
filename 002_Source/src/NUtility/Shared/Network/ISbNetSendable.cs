using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    public interface ISbNetSendable
    {
        void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested);
    }
}
