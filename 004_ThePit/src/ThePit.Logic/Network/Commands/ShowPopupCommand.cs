/*
 * Asks the client to show a popup with a title and text, which Execute passes straight to
 * client.ShowPopup. Get can hand out a shared instance kept in a static dictionary, or build a new
 * one each time.
 */
namespace ThePit.Logic.Network.Commands
{
    using System.Collections.Generic;
    using Client;
    using Events;
    using NUtility.Shared.Network;

    public class ShowPopupCommand : ServerCommand
    {
        private static readonly Dictionary<int, ShowPopupCommand> _cache = new Dictionary<int, ShowPopupCommand>();
        public string Title;
        public string Text;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandShowPopup; }
        }

        protected override int GetCacheBufferSize()
        {
            // Both Title and Text must be non-null, since their lengths are read.
            return 2 + Title.Length + Text.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(Title);
            data.Write(Text);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            Title = data.GetString();
            Text = data.GetString();
        }

        public override void Execute(IPitClient client)
        {
            client.ShowPopup(Title, Text);
        }

        /// <summary>
        /// With cache true, the key is the hash code of title followed by text, and a hit returns
        /// the stored instance with no further check. Stored entries are never removed. With cache
        /// false, each call returns a new instance that is not stored.
        /// </summary>
        public static ShowPopupCommand Get(string title, string text, bool cache)
        {
            ShowPopupCommand result;
            
            if (cache)
            {
                int key = (title + text).GetHashCode();
                if (_cache.TryGetValue(key, out result))
                    return result;

                result = new ShowPopupCommand { Title = title, Text = text };
                _cache[key] = result;
            }
            else
                result = new ShowPopupCommand { Title = title, Text = text };
            
            return result;
        }
    }
}
