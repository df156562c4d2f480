/*
 * Delivers one mail's body to the client and opens it. The body goes over the wire as a long
 * string. Execute stores it in the mailbox by mail id, marks the mail as not new and raises
 * ShowMailEventArgs. The body stored here is what SetMailboxPageCommand copies onto page items
 * with the same id.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class ShowMailCommand : ServerCommand
    {
        /// <summary>
        /// One shared instance. Get resets Cache and overwrites both fields, so the returned object
        /// changes on the next call.
        /// </summary>
        private static readonly ShowMailCommand _cache = new ShowMailCommand();

        public int MailId;
        public string Body;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowMail; }
        }

        protected override int GetCacheBufferSize()
        {
            // 4 bytes of MailId, 4 more bytes, and the characters of Body.
            return 8 + Body.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(MailId);
            data.WriteLongString(Body);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            MailId = data.GetInt();
            Body = data.GetLongString();
        }

        public override void Execute(IPitClient client)
        {
            var myPlayer = client.MyPlayer;
            var mailbox = myPlayer.ClientMailbox;
            // When SetBody returns null the method stops there, so nothing is marked read and no
            // event fires.
            var mail = mailbox.SetBody(MailId, Body);

            if (mail == null) return;
            mail.IsNew = false;
            mail.SetBody(Body);

            var args = new ShowMailEventArgs(mail);
            client.FireEvent(args);
        }

        public static ShowMailCommand Get(int mailId, string body)
        {
            _cache.Cache = null;
            _cache.MailId = mailId;
            _cache.Body = body;
            return _cache;
        }
    }
}
