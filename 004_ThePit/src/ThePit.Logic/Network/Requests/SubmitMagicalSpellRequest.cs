/*
 * A client request that carries one string to the server. It is serialized with the standard
 * string writer and read back with GetString. Get overwrites one shared static instance.
 */
using System.Text;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class SubmitMagicalSpellRequest : ClientRequest
    {
        public override byte TypeIdentityByte { get { return PitRequestType.RequestSubmitMagicalSpell; } }
        protected override int GetCacheBufferSize()
        {
            // One unit plus one per character. For example, "abc" gives 4. The string must be
            // non-null here.
            return 1 + MagicalSpell.Length; // string
        }

        public string MagicalSpell;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(MagicalSpell);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            this.MagicalSpell = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        private static readonly SubmitMagicalSpellRequest _cache = new SubmitMagicalSpellRequest();
        public static SubmitMagicalSpellRequest Get(string magicalSpell)
        {
            // Later Get calls overwrite this shared instance, so the caller must use the result
            // first.
            _cache.Cache = null;
            _cache.MagicalSpell = magicalSpell;
            return _cache;
        }
    }
}
