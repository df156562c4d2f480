/*
 * Builds one log line in a single reused StringBuilder behind the IGameEventStringBuilder
 * interface. Numbers are formatted with group separators, and game objects are written by name,
 * with a question mark for null and square brackets around items. Call Reset between messages and
 * ToString to read the result.
 */
using System.Text;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events 
{
    public class SimpleEventStringBuilder : IGameEventStringBuilder
    {
        private readonly StringBuilder _sb = new StringBuilder(512); //INTERNALLY USED StringBuilder

        public void Append(string value)
        {
            _sb.Append(value);
        }

        public void Append(int value)
        {
            // Whole number with group separators, so 12345 becomes "12,345" in a culture that
            // groups with commas.
            _sb.Append(value.ToString("#,0"));
        }

        public void Append(float value)
        {
            // Always one decimal place, so 3f gives "3.0" and 1234.56f gives "1,234.6" in a
            // comma-grouping culture.
            _sb.Append(value.ToString("#,0.0"));
        }

        public void Append(PitPlayer value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitFighter value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitItem value)
        {
            _sb.Append("[");
            _sb.Append(value != null ? value.Name : "?");
            _sb.Append("]");
        }

        public void Append(PitGuild value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Append(PitDungeon value)
        {
            _sb.Append(value != null ? value.Name : "?");
        }

        public void Reset()
        {
            // Setting Length to zero clears the text but keeps the buffer's capacity for the next
            // message.
            _sb.Length = 0;
        }

        public override string ToString()
        {
            return _sb.ToString();
        }
    }
}
