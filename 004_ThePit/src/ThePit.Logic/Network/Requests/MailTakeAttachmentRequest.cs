/*
 * Carries the id of one mail whose attachment is to be taken, as a single 4-byte int.
 */
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class MailTakeAttachmentRequest : ClientRequest
    {
        public int MailId;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestMailTakeAttachment; }
        }

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(MailId);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            MailId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Unlike the other request classes in this document, this builds a new object on each call
        /// instead of reusing a static instance, so results from separate calls stay independent.
        /// mail must be non-null, because its Id is read.
        /// </summary>
        public static MailTakeAttachmentRequest Get(MailItem mail)
        {
            return new MailTakeAttachmentRequest
            {
                MailId = mail.Id
            };
        }
    }
}
