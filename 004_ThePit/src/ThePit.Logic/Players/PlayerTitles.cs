/*
 * Keeps a player's titles in insertion order in a list and also in a hash set used for lookups and
 * duplicate checks. Every successful change calls OnChanged. When sent, the owning player goes
 * first, followed by a reused SetPlayerTitlesCommand.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;


namespace ThePit.Logic.Players
{
	public class PlayerTitles : SbNetSendable
	{
		/// <summary>
		/// The list and the set must always be changed together; Count reads the set, while Values
		/// reads the list.
		/// </summary>
		private List<string> _valuesList = new List<string>();
		private HashSet<string> _valuesHash = new HashSet<string>();
		private SetPlayerTitlesCommand _command;




		public int Count
			{ get { return _valuesHash.Count; } }

		public IEnumerable<string> Values {
			get {
				return _valuesList;
			}
			set {
				// value is enumerated twice, once for each collection, and both collections are
				// replaced rather than edited in place.
				_valuesList = new List<string>(value);
				_valuesHash = new HashSet<string>(value);
				OnChanged();
			}
		}


		public readonly PitPlayer Player;



		public PlayerTitles(PitPlayer player)
		{
			Player = player;
		}


		public bool Contains(string value)
		{
			// Null or empty counts as absent without consulting the set.
			return !string.IsNullOrEmpty(value) && _valuesHash.Contains(value);
		}

		public bool Add(string title)
		{
			if(string.IsNullOrEmpty(title)) {
				return false;
			}
			// HashSet.Add returns false for a duplicate, which keeps a second copy out of the list
			// and skips OnChanged.
			if(!_valuesHash.Add(title)) {
				return false;
			}
			_valuesList.Add(title);
			OnChanged();
			return true;
		}

		public bool Remove(string title)
		{
			// The list is touched only when the set held the title, so the two stay in step.
			if(!_valuesHash.Remove(title)) {
				return false;
			}
			_valuesList.Remove(title);
			OnChanged();
			return true;
		}


		protected override void PreSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
			Player.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, System.Collections.Generic.HashSet<ISbNetSendable> tested)
		{
		}

		protected override ISbNetCommand GetNetCommand()
		{
			if(_command == null) {
				_command = new SetPlayerTitlesCommand();
			}
			_command.Set(this);
			return _command;
		}
	}
}
