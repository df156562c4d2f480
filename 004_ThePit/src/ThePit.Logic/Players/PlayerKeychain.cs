/*
 * Tracks a player's set of non-empty string keys as a network-sendable object. Add and Remove
 * raise OnChanged only when the set actually changes. PreSendTo passes the owning player the same
 * session and tested set, and GetNetCommand refills one reused command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players
{
	public class PlayerKeychain : SbNetSendable
	{
		public readonly PitPlayer Player;

		public int Count => _valuesHash.Count;
		public IEnumerable<string> Values
		{
			get { return _valuesHash; }
			set
			{
				// Copies into a fresh set, so duplicates collapse and later changes to the source
				// do not reach it; OnChanged fires even if the contents are the same.
				_valuesHash = new HashSet<string>(value);
				OnChanged();
			}
		}

		private HashSet<string> _valuesHash = new HashSet<string>();

		private SetPlayerKeychainCommand _command;

		public PlayerKeychain(PitPlayer player)
		{
			Player = player;
		}

		public bool Contains(string value)
		{
			return !string.IsNullOrEmpty(value) && _valuesHash.Contains(value);
		}
		public bool Add(string value)
		{
			if (string.IsNullOrEmpty(value)) return false;
			if (!_valuesHash.Add(value)) return false;
			OnChanged();
			return true;
		}
		public bool Remove(string value)
		{
			if (!_valuesHash.Remove(value)) return false;
			OnChanged();
			return true;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Player.SendTo(session, tested);
		}
		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) { }

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null) _command = new SetPlayerKeychainCommand();
			_command.Set(this);
			return _command;
		}
	}
}
