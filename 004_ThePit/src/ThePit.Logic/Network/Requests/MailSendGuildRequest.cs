/*
 * Carries mail for the members of one guild: the guild id, subject, body, the lowest rank that
 * receives it, and an expiry in days. Get copies guild.Id rather than keeping the guild, so only
 * the int goes on the wire. Serialize and Deserialize must keep the same five-field order.
 */
namespace ThePit.Logic.Network.Requests
{
    public class MailSendGuildRequest : ClientRequest
    {
        private static readonly MailSendGuildRequest _cache = new MailSendGuildRequest();

        public static MailSendGuildRequest Get(ThePit.Logic.Guilds.PitGuild guild, string subject, string body, ThePit.Logic.Guilds.GuildRankType minRank, int expireInDays)
        {
            _cache.Cache = null;

            _cache.GuildId = guild.Id;
            _cache.Subject = subject;
            _cache.Body = body;
            _cache.MinRank = minRank;
            _cache.ExpireInDays = expireInDays;

            return _cache;
        }

        public int GuildId;
        public string Subject;
        public string Body;
        public ThePit.Logic.Guilds.GuildRankType MinRank;
        public int ExpireInDays;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestMailSendGuild; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 for GuildId, 1 plus the subject length, 4 plus the body length, 1 for the MinRank
            // byte and 4 for ExpireInDays. A 5-character subject and a 20-character body give 4 +
            // 6 + 24 + 1 + 4 = 39.
            return 4 + 1 + Subject.Length + 4 + Body.Length + 1 + 4;
        }

        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(GuildId);
            data.Write(Subject);
            data.WriteLongString(Body);
            // MinRank is narrowed to one byte here and cast back on read without any check against
            // the enum's members.
            data.Write((byte)MinRank);
            data.Write(ExpireInDays);
        }

        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            GuildId = data.GetInt();
            Subject = data.GetString();
            Body = data.GetLongString();
            MinRank = (ThePit.Logic.Guilds.GuildRankType)data.GetByte();
            ExpireInDays = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
