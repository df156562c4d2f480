/*
 * Keeps a player's mail newest first and serves it in fixed-size pages of cached commands. Add,
 * the Values setter and any actual removal call OnChanged, which drops the cached new-mail count
 * and every cached page so the next read rebuilds them. Removing mail resets its fields and
 * destroys any attached item through the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class ServerPlayerMailbox
	{
		public const int MAIL_PER_PAGE = 15;
		public const int MAX_ITEMS = 200;
		/// <summary>
		/// With 200 items and 15 per page this is 13, so pages 0 to 13 hold up to 210 slots.
		/// </summary>
		public const int MAX_PAGE = (MAX_ITEMS - 1) / MAIL_PER_PAGE;

		public readonly PitPlayer Player;

		/// <summary>
		/// True only above 200, so exactly 200 items is not full.
		/// </summary>
		public bool IsFull => _values.Count > MAX_ITEMS;
		public int ServerCount => _values.Count;
		public IEnumerable<MailItem> Values
		{
			get { return _values; }
			set
			{
				_values.Clear();
				_values.AddRange(value);
				OnChanged();
			}
		}

		public byte NewMailCount
		{
			get
			{
				// int.MinValue marks the count as not yet computed since the last change.
				if (_newMailCount == int.MinValue) _newMailCount = _values.Count(o => o.IsNew);
				return (byte)_newMailCount;
			}
		}

		//READONLY
		private readonly Dictionary<byte, SetMailboxPageCommand> _setPageCommands = new Dictionary<byte, SetMailboxPageCommand>();
		private readonly List<MailItem> _values = new List<MailItem>();

		//CACHE
		private int _newMailCount = int.MinValue;

		public ServerPlayerMailbox(PitPlayer player)
		{
			Player = player;
		}

		public MailItem Get(int mailId)
		{
			return _values.FirstOrDefault(o => o.Id == mailId);
		}
		public void Add(MailItem item)
		{
			// Inserting at index 0 keeps the newest mail on page 0.
			_values.Insert(0, item);
			OnChanged();
		}
		public bool Delete(IPitServer server, int mailId)
		{
			List<MailItem> toRemove = null;
			foreach (MailItem o in _values)
			{
				if (o.Id == mailId)
				{
					if (toRemove == null) toRemove = new List<MailItem>();
					toRemove.Add(o);
				}
			}
			return Remove(server, toRemove);
		}

		public SetMailboxPageCommand GetPageCommand(byte page)
		{
			if (page > MAX_PAGE) return null;
			int start = page * MAIL_PER_PAGE;
			// Pages past the mail count return null; e.g. with 40 items, page 2 starts at 30, is
			// cut from 15 to 10 items, and holds items 30 to 39.
			if (start >= _values.Count) return null;

			SetMailboxPageCommand command;
			if (_setPageCommands.TryGetValue(page, out command)) return command;

			int pageCount = MAIL_PER_PAGE;
			if (start + pageCount > _values.Count) pageCount = _values.Count - start;

			MailItem[] pageMail = new MailItem[pageCount];
			for (int i = 0; i < pageCount; i++) pageMail[i] = _values[start + i];

			command = new SetMailboxPageCommand { Page = page, Values = pageMail };
			_setPageCommands[page] = command;
			return command;
		}
		public bool PurgeExpired(IPitServer server, DateTime utcNow)
		{
			if (_values.Count == 0) return false;

			List<MailItem> toRemove = null;
			// When full, one item goes per call: the oldest without an attachment, else the oldest
			// overall; expired mail is added after it.
			if (IsFull)
			{
				MailItem oldestNoAttachment = null;
				MailItem oldestOverall = null;
				foreach (MailItem o in _values)
				{
					if (!o.HasAttachment)
					{
						if (oldestNoAttachment == null || o.IsOlderThan(oldestNoAttachment)) oldestNoAttachment = o;
					}
					if (oldestOverall == null || o.IsOlderThan(oldestOverall)) oldestOverall = o;
				}
				toRemove = new List<MailItem>() { oldestNoAttachment ?? oldestOverall };
			}
			foreach (MailItem o in _values)
			{
				if (o.IsExpired(utcNow))
				{
					if (toRemove == null) toRemove = new List<MailItem>();
					toRemove.Add(o);
				}
			}
			return Remove(server, toRemove);
		}

		bool Remove(IPitServer server, List<MailItem> toRemove)
		{
			if (toRemove == null || toRemove.Count == 0) return false;

			foreach (MailItem o in toRemove)
			{
				_values.Remove(o);
				// The attachment is read before SetAttachedItem clears it, so its location can
				// still be removed and published.
				var att = o.AttachedItem;

				o.IsNew = false;
				o.Silvers = 0;
				o.ItemId = int.MinValue;
				o.SetAttachedItem(null);

				//Destroy the bonded item.
				if (att != null)
				{
					att.Location.Remove();
					server.PublishChange(att.Location);
				}
			}

			OnChanged();
			return true;
		}

		public void OnChanged()
		{
			_newMailCount = int.MinValue;
			_setPageCommands.Clear();
		}
	}
}
