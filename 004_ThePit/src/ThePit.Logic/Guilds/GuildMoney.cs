/*
 * Keeps a guild's money, clamped at zero, as a network-sendable object: the setter raises
 * OnChanged only on a real change, PreSendTo passes the owning guild the same session and tested
 * set, and one command object is reused.
 */
using FullSerializer;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Guilds
{
	public class GuildMoney : SbNetSendable
	{
		public readonly PitGuild Guild;

		public int Value
		{
			get { return _value; }
			set
			{
				// Negatives clamp before the equality check, so setting -5 while already at 0
				// raises no change.
				if (value < 0) value = 0;
				if (_value == value) return;
				_value = value;
				OnChanged();
			}
		}

		private int _value;
		private SetGuildMoneyCommand _command;

		public GuildMoney(PitGuild guild)
		{
			Guild = guild;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			Guild.SendTo(session, tested);
		}
		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested) { }

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null) _command = new SetGuildMoneyCommand();
			_command.Set(this);
			return _command;
		}
	}
}
