/*
 * Delivers one page of mail headers to the client. Each MailItem serializes itself. Execute links
 * every item's sender and attached-item ids to client objects, restores any body the mailbox
 * already holds, and then stores the page.
 */
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
    public class SetMailboxPageCommand : ServerCommand
    {
        public byte Page;
        public MailItem[] Values;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandSetMailboxPage; }
        }

        protected override int GetCacheBufferSize()
        {
            // One byte for Page and one for the entry count, plus each item's own serialized size.
            return 2 + Values.Sum(value => value.SerializedByteCount);
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Page);
            // The count is a single byte, so a page carries at most 255 entries on the wire.
            data.Write((byte) Values.Length);

            foreach (var value in Values)
                value.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Page = data.GetByte();
            Values = new MailItem[data.GetByte()];
            for (var i = 0; i < Values.Length; i++)
                Values[i] = new MailItem(data);
        }

        public override void Execute(IPitClient client)
        {
            var myPlayer = client.MyPlayer;
            var mailbox = myPlayer.ClientMailbox;
            foreach (var value in Values)
            {
                var sender = client.Players.Get(value.SenderId);
                if (ReferenceEquals(sender, null))
                    value.SenderId = int.MinValue;
                value.SetSender(sender);

                var item = client.Items.Get(value.ItemId);
                if (ReferenceEquals(item, null))
                    value.ItemId = int.MinValue;
                else item.Location.SetInMailbox();
                value.SetAttachedItem(item);

                // Bodies arrive through ShowMailCommand, so any body the mailbox already holds for
                // this mail id is copied onto the fresh item.
                value.SetBody(mailbox.GetBody(value.Id));
            }
            mailbox.SetPage(Page, Values);
        }
    }
}
