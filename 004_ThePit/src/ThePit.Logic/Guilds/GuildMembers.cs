/*
 * Keeps a guild's members in a HashSet, so adding a present player or removing an absent one
 * changes nothing and returns false. Only code in the same assembly can add or remove members;
 * anyone can read them.
 */
using System.Collections.Generic;
using ThePit.Logic.Players;

namespace ThePit.Logic.Guilds;

public class GuildMembers
{
	public readonly PitGuild Guild;
	
	public int Count
	{
		get { return _values.Count; }
	}

	public IEnumerable<PitPlayer> Values
	{
		get { return _values; }
	}

	private readonly HashSet<PitPlayer> _values = new HashSet<PitPlayer>();

	public GuildMembers(PitGuild guild)
	{
		Guild = guild;
	}

	public bool Contains(PitPlayer value)
	{
		return _values.Contains(value);
	}

	internal bool Add(PitPlayer value)
	{
		return _values.Add(value);
	}

	internal bool Remove(PitPlayer value)
	{
		return _values.Remove(value);
	}
}
