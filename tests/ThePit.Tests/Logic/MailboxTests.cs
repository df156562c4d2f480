using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NUtility.Shared.Network;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using Xunit;

namespace ThePit.Tests.Logic
{
    /// <summary>ServerPlayerMailbox: newest first, pages of 15, delete, purge of expired mail and of one mail when full.</summary>
    public class MailboxTests
    {
        public class ServerRecorder : DispatchProxy
        {
            public readonly List<ISbNetSendable> Published = new List<ISbNetSendable>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IPitServer.PublishChange))
                    Published.Add((ISbNetSendable)args[0]);
                return null;
            }
        }

        private static readonly DateTime Now = new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc);

        private static MailItem Mail(int id, int ageDays = 0, int expiresInDays = 30, WeaponItem attachment = null)
        {
            var mail = new MailItem { Id = id, Subject = "Mail " + id, SendTimeUtc = Now.AddDays(-ageDays), ExpireTimeUtc = Now.AddDays(expiresInDays) };
            if (attachment != null)
            {
                attachment.Location.SetInMailbox();
                mail.ItemId = attachment.Id;
                mail.SetAttachedItem(attachment);
            }
            return mail;
        }

        private static ServerPlayerMailbox Mailbox(int count)
        {
            var mailbox = new PitPlayer(true).ServerMailbox;
            for (int id = 1; id <= count; id++)
                mailbox.Add(Mail(id, ageDays: count - id));
            return mailbox;
        }

        [Fact]
        public void PagesShowTheNewestFifteenFirst()
        {
            var mailbox = Mailbox(20);
            mailbox.Get(20).IsNew = false;
            mailbox.OnChanged();

            SetMailboxPageCommand first = mailbox.GetPageCommand(0);
            Assert.Equal(Enumerable.Range(6, 15).Reverse(), first.Values.Select(o => o.Id));
            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, mailbox.GetPageCommand(1).Values.Select(o => o.Id));
            Assert.Null(mailbox.GetPageCommand(2));
            Assert.Null(mailbox.GetPageCommand(ServerPlayerMailbox.MAX_PAGE + 1));
            Assert.Equal(19, mailbox.NewMailCount);

            Assert.Same(first, mailbox.GetPageCommand(0));
            mailbox.Add(Mail(21));
            Assert.Equal(21, mailbox.GetPageCommand(0).Values[0].Id);
        }

        [Fact]
        public void DeleteRemovesTheMailAndDestroysItsAttachment()
        {
            var mailbox = Mailbox(3);
            var sword = new WeaponItem();
            MailItem withItem = Mail(4, attachment: sword);
            withItem.Silvers = 50;
            mailbox.Add(withItem);
            var server = DispatchProxy.Create<IPitServer, ServerRecorder>();

            Assert.False(mailbox.Delete(server, 99));
            Assert.True(mailbox.Delete(server, 4));

            Assert.Null(mailbox.Get(4));
            Assert.Equal(3, mailbox.ServerCount);
            Assert.False(withItem.HasAttachment);
            Assert.False(sword.Location.InMailbox);
            Assert.Equal(new ISbNetSendable[] { sword.Location }, ((ServerRecorder)(object)server).Published);
        }

        [Fact]
        public void PurgeRemovesExpiredMailAndWhenFullTheOldestWithoutAttachment()
        {
            var mailbox = Mailbox(3);
            mailbox.Add(Mail(50, ageDays: 40, expiresInDays: -1));
            Assert.False(mailbox.PurgeExpired(null, Now.AddDays(-2)));
            Assert.True(mailbox.PurgeExpired(null, Now));
            Assert.Equal(new[] { 3, 2, 1 }, mailbox.Values.Select(o => o.Id));

            var full = Mailbox(ServerPlayerMailbox.MAX_ITEMS);
            full.Add(Mail(900, ageDays: 500, attachment: new WeaponItem()));
            Assert.True(full.IsFull);
            Assert.True(full.PurgeExpired(DispatchProxy.Create<IPitServer, ServerRecorder>(), Now));

            Assert.False(full.IsFull);
            Assert.NotNull(full.Get(900));
            Assert.Null(full.Get(1));
        }
    }
}
