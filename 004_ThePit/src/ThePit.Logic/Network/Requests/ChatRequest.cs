/*
 * A client's request to post chat text on a channel. It is written as a channel byte then the
 * text, and on the server it goes to the matching server.Execute overload.
 */
namespace ThePit.Logic.Network.Requests
{
    using NUtility.Shared.Network;

    public class ChatRequest : ClientRequest
    {
        /// <summary>
        /// One shared instance that Get refills on every call.
        /// </summary>
        private static readonly ChatRequest _cache = new ChatRequest();
        
        public ChatFilterType Channel;
        public string Text;

        public override byte TypeIdentityByte
        {
            get { return PitRequestType.RequestChat; }
        }

        protected override int GetCacheBufferSize()
        {
            return 2 + Text.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write((byte)Channel);
            data.Write(Text);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Channel = (ChatFilterType)data.GetByte();
            Text = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
        
        /// <summary>
        /// Overwrites and returns that shared instance, so the request should be sent before Get is
        /// called again.
        /// </summary>
        public static ChatRequest Get(ChatFilterType channel, string text)
        {
            _cache.Cache = null;
            _cache.Channel = channel;
            _cache.Text = text;

            return _cache;
        }
    }
}
