/*
 * Tracks a player's money and count of free basic items as a sendable object. Any real change
 * calls OnChanged. Sending it first sends the owning player, then a reused SetPlayerMoneyCommand
 * filled from the current values.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Players;

public class PlayerMoney : SbNetSendable
{
	public readonly PitPlayer Player;

	private int _value;
	private int _freeBasicItems;
	
	private SetPlayerMoneyCommand _command;

	public int Value
	{
		get { return _value; }
		set
		{
			// Negative amounts clamp to zero: setting -50 stores 0, and raises nothing if the
			// value was already 0.
			if (value < 0)
				value = 0;
			
			if (_value == value)
				return;

			_value = value;
			OnChanged();
		}
	}

	public int FreeBasicItems
	{
		get { return _freeBasicItems; }
		set
		{
			// Unlike Value, this has no lower bound.
			if (_freeBasicItems == value)
				return;

			_freeBasicItems = value;
			OnChanged();
		}
	}

	public PlayerMoney(PitPlayer player)
	{
		Player = player;
	}

	protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{
		// The player is sent first so the client knows whose money the following command updates.
		Player.SendTo(session, tested);
	}

	protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{

	}

	protected override ISbNetCommand GetNetCommand()
	{
		// A single command is reused and refilled on each call.
		if (_command == null)
			_command = new SetPlayerMoneyCommand();

		_command.Set(this);

		return _command;
	}
}
