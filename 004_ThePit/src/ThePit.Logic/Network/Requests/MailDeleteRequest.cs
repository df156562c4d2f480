/*
 * A client request to delete one mail by id. It serializes a single int, and the server handles it
 * through Execute. Unlike the requests that share one instance, Get builds a new object on each
 * call.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class MailDeleteRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestMailDelete; } }
        protected override int GetCacheBufferSize()
        {
            // The mail id is the only field.
            return 4; // int
        }

        public int MailId;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(MailId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.MailId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Each call returns a separate instance, so results can be held while others are created.
        /// </summary>
        public static MailDeleteRequest Get(MailItem mail)
        {
            return new MailDeleteRequest
            {
                MailId = mail.Id
            };
        }
    }
}
