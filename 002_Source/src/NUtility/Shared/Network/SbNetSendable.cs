using System.Collections.Generic;

namespace NUtility.Shared.Network
{
    /// <summary>
    /// A server object replicated to clients: PreSendTo sends what it depends on, then its own command,
    /// then PostSendTo sends its parts. Each object goes at most once per <c>tested</c> set.
    /// </summary>
    public abstract class SbNetSendable : SbMutable, ISbNetSendable
    {
        public void SendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (!tested.Add(this))
            {
                return;
            }
            PreSendTo(session, tested);
            session.Send(GetNetCommand(), tested);
            PostSendTo(session, tested);
        }

        protected virtual void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        protected virtual void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        protected abstract ISbNetCommand GetNetCommand();
    }
}
