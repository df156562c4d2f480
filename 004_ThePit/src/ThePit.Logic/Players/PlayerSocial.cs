using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Events;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Players;

/// <summary>
/// Holds a player's friend and ignore lists, each as a dictionary keyed by player id. A player sits
/// in at most one list when set through SetIsFriend or SetIsIgnored. Changes call OnChanged.
/// Sending the object first sends the owner and every listed player, then a SetPlayerSocialCommand
/// carrying only their ids.
/// </summary>
public class PlayerSocial : SbNetSendable
{
	public const int MAX_FRIENDS = 30;
	public const int MAX_IGNORE = 30;

	public readonly PitPlayer Player;
	
	/// <summary>
	/// Keyed by player Id, so lookups and removals need only the id.
	/// </summary>
	private Dictionary<int, PitPlayer> _friendsById = new Dictionary<int, PitPlayer>();
	private Dictionary<int, PitPlayer> _ignoresById = new Dictionary<int, PitPlayer>();

	private SetPlayerSocialCommand _command;

	public bool IsFriendsFull
	{
		// At 30 friends this reports full.
		get { return _friendsById.Count >= MAX_FRIENDS; }
	}

	public bool IsIgnoredFull
	{
		get { return _ignoresById.Count >= MAX_IGNORE; }
	}
	
	public IEnumerable<PitPlayer> Friends
	{
		get { return _friendsById.Values; }
		set
		{
			// Replaces the whole list; duplicate ids in the input make ToDictionary throw.
			_friendsById = value.ToDictionary(o => o.Id);
			OnChanged();
		}
	}

	public IEnumerable<PitPlayer> Ignored
	{
		get { return _ignoresById.Values; }
		set
		{
			// Replaces the whole ignore list; duplicate ids throw just as with Friends.
			_ignoresById = value.ToDictionary(o => o.Id);
			OnChanged();
		}
	}

	public PlayerSocial(PitPlayer player)
	{
		Player = player;
	}

	public void Remove(PitPlayer remove)
	{
		bool removedFriend  = _friendsById.Remove(remove.Id);
		bool removedIgnored = _ignoresById.Remove(remove.Id);

		// OnChanged fires only if the player was actually in either list.
		if (removedFriend || removedIgnored)
			OnChanged();
	}

	public bool IsFriend(PitPlayer other)
	{
		return _friendsById.ContainsKey(other.Id);
	}
	
	public bool IsIgnored(int playerId)
	{
		return _ignoresById.ContainsKey(playerId);
	}
	
	public bool IsIgnored(PitPlayer other)
	{
		return _ignoresById.ContainsKey(other.Id);
	}

	public void SetIsFriend(PitPlayer other, bool value)
	{
		if (value)
		{
			// Befriending removes the player from the ignore list, keeping the two lists
			// exclusive.
			_ignoresById.Remove(other.Id);
			_friendsById[other.Id] = other;
		}
		else
		{
			_friendsById.Remove(other.Id);
		}

		// Fires even when the player's status was already as requested.
		OnChanged();
	}

	public void SetIsIgnored(PitPlayer other, bool value)
	{
		if (value)
		{
			// Staff members cannot be ignored; this returns early without OnChanged.
			if (other.StaffMember)
				return;

			// Ignoring a player also unfriends them.
			_friendsById.Remove(other.Id);
			_ignoresById[other.Id] = other;
		}
		else
		{
			_ignoresById.Remove(other.Id);
		}

		OnChanged();
	}

	protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{
		// The owner and every listed player are sent before the social command, so the client can
		// resolve each id in it.
		Player.SendTo(session, tested);

		foreach (var saved in _friendsById.Values)
			saved.SendTo(session, tested);

		foreach (var ignored in _ignoresById.Values)
			ignored.SendTo(session, tested);
	}

	protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{
		
	}

	protected override ISbNetCommand GetNetCommand()
	{
		// One command instance is reused; Set refreshes both id arrays from the current lists.
		if (_command == null)
			_command = new SetPlayerSocialCommand();

		_command.Set(this);
		return _command;
	}
}
