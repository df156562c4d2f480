/*
 * Formats a chat message for one viewing client's log. The line is built in a fixed order: an
 * optional local-time timestamp, then a header that depends on the channel, then the text. The
 * text passes through the profanity filter when both the channel and the viewer's settings call
 * for it. The event's filter is its own channel, so the message is routed to that channel's
 * filter.
 */
using System;
using NUtility.Shared;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class ShowChatEventArgs : GameEventArgs
    {
        public readonly ChatFilterType Channel;
        public readonly string OriginalText;
        public readonly PitPlayer Source;
        public readonly PitPlayer Target;
        public readonly DateTime TimestampUtc;

        public override ChatFilterType Filter { get { return Channel; } }

        public ShowChatEventArgs(ChatFilterType channel, string text, PitPlayer source, PitPlayer target, DateTime timestampUtc)
        {
            Channel = channel;
            OriginalText = text;
            Source = source;
            Target = target;
            TimestampUtc = timestampUtc;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // Settings are null when the client has no logged-in player, which turns timestamps
            // off but leaves profanity filtering on for channels that use it.
            var settings = client.MyPlayer != null ? client.MyPlayer.Settings : null;
            if (Channel.UseTimestamps() && settings != null && settings.ChatTimestamps)
            {
                sb.Append("[");
                // The UTC timestamp is shown in local time with an unpadded 24-hour hour, such as
                // 9:05:07.
                sb.Append(TimestampUtc.ToLocalTime().ToString("H:mm:ss"));
                sb.Append("]");
            }

            switch (Channel)
            {
                case ChatFilterType.Private:
                {
                    sb.Append("[PRIVATE] ");
                    if (Source != null) sb.Append(Source);
                    if (Target != null)
                    {
                        sb.Append("->");
                        sb.Append(Target);
                    }

                    sb.Append(": ");
                }
                    break;

                case ChatFilterType.MinorEvent:
                case ChatFilterType.MajorEvent:
                case ChatFilterType.BattleEvent:
                case ChatFilterType.DungeonEvent:
                    // Game event. Do nothing.
                    break;

                default:
                {
                    sb.Append("[");
                    // Any other channel is tagged with its enum name in upper case, followed by
                    // the sender when known and then a colon before the text.
                    sb.Append(Channel.ToString().ToUpper());
                    sb.Append("]");
                    if (Source != null)
                    {
                        sb.Append(" ");
                        sb.Append(Source);
                    }
                    sb.Append(": ");
                }
                    break;
            }

            var doFilter = Channel.UseProfanityFilter() && (settings == null || settings.ProfanityFilter);
            sb.Append(doFilter ? ProfanityFilter.Clean(OriginalText) : OriginalText);
        }
    }
}
