/*
 * Tracks which battle a player is in and publishes changes through its base class. Setting
 * BattleId raises OnChanged only when the value differs, and GetNetCommand turns the current id
 * into a command for the session.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerBattleStatus : SbNetSendable
	{
		public readonly PitPlayer Player;
		/// <summary>
		/// int.MinValue means the player is not in any battle. InBattle tests for exactly this
		/// value, so setting BattleId back to int.MinValue takes the player out.
		/// </summary>
		private int _battleId = int.MinValue;

		private SetPlayerBattleStatusCommand _command;


		public PlayerBattleStatus(PitPlayer player)
		{
			Player = player;
		}


		public bool InBattle
		{ get { return _battleId != int.MinValue; } }


		public int BattleId
		{
			get { return _battleId; }
			set
			{
				if (_battleId == value)
					return;

				_battleId = value;
				OnChanged();
			}
		}


		/// <summary>
		/// Sends the owning player to the session before this status, passing the same tested set
		/// along.
		/// </summary>
		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ Player.SendTo(session, tested); }


		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ /* Nothing to see here */ }


		/// <summary>
		/// One command object is created on first use and refilled with the current ids on every
		/// call.
		/// </summary>
		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null)
				_command = new SetPlayerBattleStatusCommand();
			_command.Set(Player.Id, _battleId);
			return _command;
		}
	}
}
