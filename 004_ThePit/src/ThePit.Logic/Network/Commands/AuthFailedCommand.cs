/*
 * Carries an authentication failure message from server to client, where Execute turns it into an
 * AuthFailedEventArgs event.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands;

/// <summary>
/// Same as <see cref="AlertedCommand"/>
/// </summary>
public class AuthFailedCommand : ServerCommand
{
	public string Message;

	public override byte TypeIdentityByte
	{
		get { return PitCommandType.CommandAuthFailed; }
	}

	protected override int GetCacheBufferSize()
	{
		// One byte plus the message length; for "Bad login" that is 10.
		return 1 + Message.Length;
	}

	public override void Serialize(IBinaryBuffer data)
	{
		data.Write(Message);
	}

	public override void Deserialize(IBinaryBuffer data)
	{
		Message = data.GetString();
	}

	public override void Execute(IPitClient client)
	{
		AuthFailedEventArgs eventArgs = new AuthFailedEventArgs(Message);
		client.FireEvent(eventArgs);
	}

	private static readonly Dictionary<string, AuthFailedCommand> _cache = new Dictionary<string, AuthFailedCommand>();
	/// <summary>
	/// Keeps one command per distinct message text and returns the same instance on later calls
	/// with that text.
	/// </summary>
	public static AuthFailedCommand Get(string message)
	{
		if (_cache.TryGetValue(message, out var cmd))
			return cmd;

		cmd = new AuthFailedCommand
		{
			Message = message
		};

		_cache[message] = cmd;

		return cmd;
	}
}
