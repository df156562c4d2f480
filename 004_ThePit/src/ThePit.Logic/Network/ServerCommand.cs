/*
 * Base for server-to-client messages; Execute applies each one to the receiving client's state.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network
{
    public abstract class ServerCommand : SbNetCommand
    {
        public abstract void Execute(IPitClient client);
    }
}
