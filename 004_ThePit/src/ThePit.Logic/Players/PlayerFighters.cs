using System.Collections.Generic;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Players;

/// <summary>
/// Same as <see cref="PlayerBattles"/>
/// </summary>
public class PlayerFighters
{
	public readonly PitPlayer Player;

	private PitFighter _myHero;
	private readonly HashSet<PitFighter> _values = new HashSet<PitFighter>();

	public int Count
	{
		get { return _values.Count; }
	}

	public bool IsFull
	{
		// Fighters at or above the player's cap count as full.
		get { return _values.Count >= Player.Caps.Fighters; }
	}

	public IEnumerable<PitFighter> Values
	{
		get { return _values; }
	}

	/// <summary>
	/// Should always have a value. But, this will be null
	/// temporarily when creating/destroying your hero.
	/// </summary>
	public PitFighter MyHero
	{
		get { return _myHero; }
	}

	public PlayerFighters(PitPlayer player)
	{
		Player = player;
	}

	internal bool Remove(PitFighter value)
	{
		// Cleared first so MyHero never points at a fighter no longer in the set.
		if (value == _myHero)
			_myHero = null;

		return _values.Remove(value);
	}

	internal void Add(PitFighter value)
	{
		// A later hero replaces MyHero but the earlier one stays in the set.
		if (value.Type == FighterType.Hero)
		{
			_myHero = value;
			if (value.Visuals.HasActivePortrait)
				Player.LastHeroPortraitFileName = value.Visuals.GetActivePortraitName();
		}

		_values.Add(value);
	}
}
