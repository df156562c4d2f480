/*
 * A client request to send mail to a player with a subject, a body, an amount of silvers and an
 * optional item. The fields are written and read in the same order, with the body using the
 * long-string form. Get refills one shared static instance.
 */
using System.Text;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class MailSendRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestMailSend; } }
        protected override int GetCacheBufferSize()
        {
            // 17 fixed units plus one per character of Subject and Body. For example, a
            // 5-character subject and a 20-character body give 42. Both strings must be non-null
            // here.
            return 17 + Subject.Length + Body.Length; // int + string + longstring + int + int
        }

        public int ReceiverId;
        public string Subject;
        public string Body;
        public int Silvers;
        public int ItemId;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.ReceiverId);
            data.Write(this.Subject);
            // The body uses the long-string encoding, and Deserialize must read it with
            // GetLongString in the same position.
            data.WriteLongString(this.Body);
            data.Write(this.Silvers);
            data.Write(this.ItemId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.ReceiverId = data.GetInt();
            this.Subject = data.GetString();
            this.Body = data.GetLongString();
            this.Silvers = data.GetInt();
            this.ItemId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Every Get call returns this one object.
        /// </summary>
        private static readonly MailSendRequest _cache = new MailSendRequest();
        public static MailSendRequest Get(PitPlayer receiver, string subject, string body, int silvers, PitItem item)
        {
            // Since the instance is shared, a caller must be done with the previous result before
            // calling Get again.
            _cache.Cache = null;
            _cache.ReceiverId = receiver.Id;
            _cache.Subject = subject;
            _cache.Body = body;
            _cache.Silvers = silvers;
            // int.MinValue marks mail with no attached item.
            _cache.ItemId = item == null ? int.MinValue : item.Id;
            return _cache;
        }
    }
}
