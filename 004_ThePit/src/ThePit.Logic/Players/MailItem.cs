/*
 * One mail message held in memory and sent over the network. Header fields, attachment ids and
 * times go to and from a binary buffer in a fixed order. The sender, attached item and body text
 * live only in memory and are set through their setters. Int32.MinValue marks unset ids, and
 * expiry checks compare against a caller-supplied UTC time.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Players
{
    public class MailItem : ISbSerializable
    {
        //--- Variables
        //--- DB Id
        public int Id = Int32.MinValue;

        public bool IsNew = true;
        public int Silvers;
        public string Subject = string.Empty;
        public DateTime SendTimeUtc;
        public DateTime ExpireTimeUtc;

        public int SenderId = Int32.MinValue;
        public int ItemId = Int32.MinValue;

        /// <summary>
        /// BodyHash and BodyLength are not part of Serialize or Deserialize.
        /// </summary>
        public Int32 BodyHash;
        public int BodyLength;
        
        /// <summary>
        /// These fields are filled only through SetSender, SetAttachedItem and SetBody.
        /// </summary>
        [NonSerialized] private PitPlayer _sender;
        [NonSerialized] private PitItem _attachedItem;
        [NonSerialized] private string _bodyTemp;

        public int SerializedByteCount => 34 + Subject.Length; //--- Fixed fields plus the subject text

        //--- Auto-Properties
        public bool HasAttachment => ItemId != Int32.MinValue || Silvers > 0;
        public PitPlayer Sender => _sender;
        public PitItem AttachedItem => _attachedItem;
        public string BodyTemp => _bodyTemp;

        //--- Constructors
        public MailItem() : base() { }
        public MailItem(IBinaryBuffer data)
        {
            Deserialize(data);
        }

        //--- Methods
        public bool IsOlderThan(MailItem other) => SendTimeUtc < other.SendTimeUtc;

        /// <summary>
        /// Counts as expired from the exact expiry instant onward, since the test is &gt;=.
        /// </summary>
        public bool IsExpired(DateTime utcNow) => utcNow >= ExpireTimeUtc;
        public double GetExpireTimeSeconds(DateTime utcNow)
        {
            // Clamped to zero once expired; a mail expiring 90 seconds after utcNow returns 90.
            if (utcNow >= ExpireTimeUtc)
                return 0;
            else
                return (ExpireTimeUtc - utcNow).TotalSeconds;
        }

        public void SetSender(PitPlayer sender)
        {
            _sender = sender;
        }
        public void SetAttachedItem(PitItem item)
        {
            _attachedItem = item;
        }
        public void SetBody(string body)
        {
            _bodyTemp = body;
        }

        //--- ISbSerializable Members
        public void Serialize(IBinaryBuffer data)
        {
            //--- Make sure subject is not over the limit
            if (Subject.Length > PitConstants.MAIL_MAX_SUBJECT_LENGTH)
                Subject = Subject.Substring(0, PitConstants.MAIL_MAX_SUBJECT_LENGTH);

            // The subject has already been cut to the limit in place, changing this object too.
            // The order below must match Deserialize field for field.
            data.Write(Id);
            data.Write(IsNew);

            data.Write(Subject);

            data.Write(SenderId);
            data.Write(ItemId);
            data.Write(Silvers);

            // Times go out as raw ticks; their DateTimeKind is not written.
            data.Write(SendTimeUtc.Ticks);
            data.Write(ExpireTimeUtc.Ticks);
        }
        public void Deserialize(IBinaryBuffer data)
        {
            Id = data.GetInt();
            IsNew = data.GetBool();

            Subject = data.GetString();

            SenderId = data.GetInt();
            ItemId = data.GetInt();
            Silvers = data.GetInt();
            
            // Ticks are read back as DateTimeKind.Utc, whatever kind the sender held.
            SendTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
            ExpireTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
        }
    }
}
