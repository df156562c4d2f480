/*
 * Base for client-to-server messages; Execute handles each on the server for its sending session.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network
{
    public abstract class ClientRequest : SbNetCommand
    {
        public abstract void Execute(IPitServer server, IServerSession session);
    }
}
