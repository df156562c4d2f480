/*
 * Exposes four boolean player preferences stored in a DbPlayerSettings record as a
 * network-sendable object. Each setter writes through to DbObj and raises OnChanged only when the
 * value actually differs. PreSendTo passes the owning player the same session and tested set.
 */
using System.Collections.Generic;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerSettings : SbNetSendable
	{
		public readonly PitPlayer Player;

		public bool ProfanityFilter
		{
			get { return DbObj.ProfanityFilter; }
			set
			{
				if (DbObj.ProfanityFilter == value) return;
				DbObj.ProfanityFilter = value;
				OnChanged();
			}
		}
		public bool ChatTimestamps
		{
			get { return DbObj.ChatTimestamps; }
			set
			{
				if (DbObj.ChatTimestamps == value) return;
				DbObj.ChatTimestamps = value;
				OnChanged();
			}
		}
		public bool DungeonCameraSnapback
		{
			get { return DbObj.DungeonCameraSnapback; }
			set
			{
				if (DbObj.DungeonCameraSnapback == value) return;
				DbObj.DungeonCameraSnapback = value;
				OnChanged();
			}
		}
		public bool AutoJoinBattles
		{
			get { return DbObj.AutoJoinBattles; }
			set
			{
				if (DbObj.AutoJoinBattles == value) return;
				DbObj.AutoJoinBattles = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Public and replaceable: assigning a new record or editing its fields directly skips the
		/// change notification the properties give.
		/// </summary>
		public DbPlayerSettings DbObj = new DbPlayerSettings();

		private SetPlayerSettingsCommand _command;

		public PlayerSettings(PitPlayer player)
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
			// One command is kept and refilled from current state on every call, so references
			// returned earlier see the new values.
			if (_command == null) _command = new SetPlayerSettingsCommand();
			_command.Set(this);
			return _command;
		}
	}
}
