/*
 * Carries a subject, a body and an expiry in days for mail sent to every player. The body uses the
 * long-string encoding, while the subject uses the ordinary one.
 */
namespace ThePit.Logic.Network.Requests
{
    public class MailSendEveryoneRequest : ClientRequest
    {
        private static readonly MailSendEveryoneRequest _cache = new MailSendEveryoneRequest();

        public static MailSendEveryoneRequest Get(string subject, string body, int expireInDays)
        {
            _cache.Cache = null;

            _cache.Subject = subject;
            _cache.Body = body;
            _cache.ExpireInDays = expireInDays;

            return _cache;
        }

        public string Subject;
        public string Body;
        public int ExpireInDays;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestMailSendEveryone; }
        }

        protected override int GetCacheBufferSize()
        {
            // The subject is counted with a 1-byte prefix and the body with a 4-byte prefix,
            // matching Write and WriteLongString, plus 4 for ExpireInDays. A 2-character subject
            // and a 10-character body give 1 + 2 + 4 + 10 + 4 = 21.
            return 1 + Subject.Length + 4 + Body.Length + 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(Subject);
            data.WriteLongString(Body);
            data.Write(ExpireInDays);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            Subject = data.GetString();
            // GetLongString pairs with WriteLongString, and the reads follow the write order, so
            // ExpireInDays is read only after the body.
            Body = data.GetLongString();
            ExpireInDays = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
