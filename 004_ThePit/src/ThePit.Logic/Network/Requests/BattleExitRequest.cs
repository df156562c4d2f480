/*
 * Asks the server to leave the current battle, with one flag for giving up. The request is one
 * byte long and goes to the server's matching Execute overload.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class BattleExitRequest : ClientRequest
    {
        public bool GiveUp;

        public override byte TypeIdentityByte => PitRequestType.RequestBattleExit;

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GiveUp);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GiveUp = data.GetBool();
        }

        /// <summary>
        /// Here this has the static type BattleExitRequest, so overload resolution picks the server
        /// method for this request type at compile time.
        /// </summary>
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>
        /// There are two prebuilt instances, one per flag value. Get only chooses between them and
        /// never changes their fields.
        /// </summary>
        private static readonly BattleExitRequest _cacheTrue = new BattleExitRequest
        {
            GiveUp = true,
        };
        private static readonly BattleExitRequest _cacheFalse = new BattleExitRequest
        {
            GiveUp = false,
        };

        public static BattleExitRequest Get(bool giveUp)
        {
            return giveUp ? _cacheTrue : _cacheFalse;
        }
    }
}
