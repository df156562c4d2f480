/*
 * Asks the server about one quest by id. The client fills the shared static instance through Get
 * and sends it; on the server, Execute hands the deserialized request to the server's own Execute
 * for this request type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Requests
{
    public class InspectQuestRequest : ClientRequest
    {
        private static readonly InspectQuestRequest _cache = new InspectQuestRequest();

        public int QuestId;

        public override byte TypeIdentityByte => PitRequestType.RequestInspectQuest;

        protected override int GetCacheBufferSize()
            => sizeof(int);

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.QuestId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.QuestId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// Returns the same instance on every call, overwriting its quest id.
        /// </summary>
        public static InspectQuestRequest Get(PitQuest quest)
        {
            _cache.Cache = null;
            _cache.QuestId = quest.Id;
            return _cache;
        }
    }
}
