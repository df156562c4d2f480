/*
 * Event argument types that carry data for client display actions: a deleted item, a battle
 * report, mail, a squad move, a money popup and one carrying a seconds value. Each sets a chat
 * filter. All but the new-mail event use the Debug filter and leave GetLogMessage empty, so they
 * write no log text and only carry their payload. ShowNewMailEventArgs is the one that produces a
 * line, under the MinorEvent filter.
 */
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class ItemDeletedEventArgs : GameEventArgs
    {
        public readonly PitItem Item;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ItemDeletedEventArgs(PitItem item)
        {
            Item = item;
        }

        /// <summary>
        /// Appends nothing, so this event adds no chat text; consumers read the Item field instead.
        /// </summary>
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            
        }
    }
    public class ShowBattleReportEventArgs : GameEventArgs
    {
        public readonly BattleReport Report;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowBattleReportEventArgs(BattleReport report)
        {
            Report = report;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        
        }
    }
    public class ShowNewMailEventArgs : GameEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.MinorEvent; } }

        /// <summary>
        /// The only message in this group with content; it ignores the client and appends a fixed
        /// line.
        /// </summary>
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("You have new mail!");
        }
    }
    public class ShowJimmyEventArgs : GameEventArgs
    {
        /// <summary>
        /// Passed through from the constructor unchanged; nothing here interprets the value.
        /// </summary>
        public readonly float Seconds;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowJimmyEventArgs(float seconds)
        {
            Seconds = seconds;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        
        }
    }
    public class ShowMailEventArgs : GameEventArgs
    {
        public readonly MailItem Mail;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowMailEventArgs(MailItem mail)
        {
            Mail = mail;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        
        }
    }
    /// <summary>
    /// Pairs a squad with the direction of its move, for display only.
    /// </summary>
    public class ShowSquadMoveEventArgs : GameEventArgs
    {
        public readonly PitSquad Squad;
        public readonly Direction Dir;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowSquadMoveEventArgs(PitSquad squad, Direction dir)
        {
            Squad = squad;
            Dir = dir;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        
        }
    }
    /// <summary>
    /// Carries the popup's title, its body text and the cost that could not be paid, stored exactly
    /// as given.
    /// </summary>
    public class ShowNotEnoughMoneyPopupEventArgs : GameEventArgs
    {
        public readonly string Title;
        public readonly string Text;
        public readonly int Cost;

        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

        public ShowNotEnoughMoneyPopupEventArgs(string title, string text, int cost)
        {
            Title = title;
            Text = text;
            Cost = cost;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        
        }
    }
}
