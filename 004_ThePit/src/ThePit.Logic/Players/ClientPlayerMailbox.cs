/*
 * Client-side cache of one player's mail. Each loaded page is kept as a MailItem array, each mail
 * is also indexed by id, and bodies are kept by mail id. SetPage fills the page and id lookups.
 * SetBody stores a body and pushes it onto matching mails already on a page.
 */
using System.Collections.Generic;

namespace ThePit.Logic.Players
{
    public class ClientPlayerMailbox
    {
        //--- Variables
        public readonly PitPlayer Player;
        public int NewMailCount { get; set; }

        private readonly Dictionary<byte, MailItem[]> _mailByPage = new Dictionary<byte, MailItem[]>();
        private readonly Dictionary<int, string> _mailBodies = new Dictionary<int, string>();
        private readonly Dictionary<int, MailItem> _mailById = new Dictionary<int, MailItem>();

        //--- Constructors
        public ClientPlayerMailbox(PitPlayer player)
        {
            Player = player;
        }

        //--- Methods
        public MailItem Get(int id)
        {
            MailItem item;
            // A missing id leaves item at its default, so the result is null rather than an
            // exception.
            _mailById.TryGetValue(id, out item);
            return item;
        }
        
        internal void Clear()
        {
            _mailByPage.Clear();
            _mailById.Clear();
        }

        internal string GetBody(int mailId)
        {
            string body;
            // Same pattern: an unknown mail id gives null.
            _mailBodies.TryGetValue(mailId, out body);
            return body;
        }
        internal MailItem SetBody(int mailId, string body)
        {
            _mailBodies[mailId] = body;

            //--- Set the body of the mail
            MailItem mail = null;
            // Scans every cached page instead of the id index, so each copy of the mail on any
            // page gets the body. The last match is returned, or null if no page holds it yet.
            foreach (MailItem[] mails in _mailByPage.Values)
            {
                foreach (MailItem mail2 in mails)
                {
                    if (mail2.Id != mailId)
                        continue;

                    mail = mail2;
                    mail2.SetBody(body);
                }
            }
            return mail;
        }

        internal MailItem[] GetPage(byte page)
        {
            MailItem[] mails;
            _mailByPage.TryGetValue(page, out mails);
            return mails;
        }
        internal void SetPage(byte page, MailItem[] mails)
        {
            // Replaces the page wholesale; a null array is stored as-is and GetPage then returns
            // null for it.
            _mailByPage[page] = mails;

            if (mails != null)
            {
                foreach (MailItem mail in mails)
                {
                    // Indexer assignment overwrites an earlier mail with the same id instead of
                    // throwing; ids from the page's previous contents stay indexed.
                    _mailById[mail.Id] = mail;
                }
            }
        }
    }
}
