/*
 * Tracks whether a player is online. Setting IsOnline raises OnChanged only on a real change, and
 * PreSendTo sends the owning player to the session before this status.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerOnlineStatus : SbNetSendable
	{
		public readonly PitPlayer Player;
		private bool _isOnline;

		/// <summary>
		/// One command per state, each built the first time it is needed with the player's id and
		/// then reused unchanged.
		/// </summary>
		private SetPlayerOnlineStatusCommand _true;
		private SetPlayerOnlineStatusCommand _false;


		public PlayerOnlineStatus(PitPlayer player)
		{
			Player = player;
		}


		public bool IsOnline
		{
			get { return _isOnline; }
			set
			{
				if (_isOnline == value)
					return;

				_isOnline = value;
				OnChanged();
			}
		}


		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ Player.SendTo(session, tested); }


		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{ /* Nothing to see here */ }


		/// <summary>
		/// Picks the prebuilt command that matches the current state instead of refilling a shared
		/// one, so a command, once returned, never has its fields altered later.
		/// </summary>
		protected override ISbNetCommand GetNetCommand()
		{
			if (_isOnline)
				return _true ?? (_true = new SetPlayerOnlineStatusCommand()
				{ PlayerId = Player.Id, IsOnline = true });

			return _false ?? (_false = new SetPlayerOnlineStatusCommand()
			{ PlayerId = Player.Id, IsOnline = false });
		}
	}
}
