/*
 * Wraps a DbPlayerStats record for one player as a network-sendable object, raising OnChanged when
 * LastOnlineDays changes and deriving a last-online label from it; PreSendTo passes the owning
 * player the same session and tested set.
 */
using FullSerializer;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerStats : SbNetSendable
	{
		public readonly PitPlayer Player;

		/// <summary>
		/// Excluded from FullSerializer output; AI players read as online, others fall into the
		/// first bucket whose bound the day count does not exceed, so 5 days gives This Week and 0
		/// or fewer gives Today.
		/// </summary>
		[fsIgnore]
		public string LastOnlineDisplay
		{
			get
			{
				if (Player.IsAI) return "Online (AI)";

				int days = DbObj.LastOnlineDays;
				if (days <= 1) return "Today";
				if (days <= 2) return "Yesterday";
				if (days <= 7) return "This Week";
				if (days <= 14) return "Last Week";
				if (days <= 30) return "This Month";
				if (days <= 60) return "Last Month";
				return "Inactive";
			}
		}
		public int LastOnlineDays
		{
			get { return DbObj.LastOnlineDays; }
			set
			{
				if (DbObj.LastOnlineDays == value) return;

				DbObj.LastOnlineDays = value;
				OnChanged();
			}
		}

		public DbPlayerStats DbObj = new DbPlayerStats();

		private SetPlayerStatsCommand _command;

		public PlayerStats(PitPlayer player)
		{
			Player = player;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Player.SendTo(session, tested);
		}
		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) { }

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null) _command = new SetPlayerStatsCommand();
			_command.Set(this);
			return _command;
		}
	}
}
