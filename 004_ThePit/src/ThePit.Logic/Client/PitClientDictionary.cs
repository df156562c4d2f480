/*
 * Keeps game objects of one type keyed by their Id, with a cached array for enumeration that Add
 * and Remove discard and the next Values read rebuilds. Subclasses use OnAdd and OnRemove to
 * maintain extra indexes, as the player dictionary does with a lowercase name lookup.
 */
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Players;

namespace ThePit.Logic.Client
{
	public class PitClientDictionary<T> where T : PitObject
	{
		private readonly Dictionary<int, T> _values = new Dictionary<int, T>();
		private T[] _externalValues;

		public IEnumerable<T> Values
		{
			// The array is a separate copy built lazily, so a caller enumerating Values is not
			// disturbed when Add or Remove later runs.
			get { return (_externalValues = _externalValues ?? _values.Values.ToArray()); }
		}

		public bool Contains(int id)
		{
			return _values.ContainsKey(id);
		}

		public T Get(int id)
		{
			T value;
			_values.TryGetValue(id, out value);
			return value;
		}

		public bool TryGetValue(int id, out T value)
		{
			return _values.TryGetValue(id, out value);
		}

		public void Add(T value)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException("value");
			}

			// Assigning through the indexer replaces an entry with the same Id instead of
			// throwing, and OnAdd still runs.
			_values[value.Id] = value;
			_externalValues = null;
			OnAdd(value);
		}

		public T Remove(int id)
		{
			T value;
			if (!_values.TryGetValue(id, out value))
			{
				// An unknown id returns null without calling OnRemove.
				return null;
			}

			_values.Remove(id);
			_externalValues = null;
			OnRemove(value);
			return value;
		}

		protected virtual void OnAdd(T value)
		{

		}

		protected virtual void OnRemove(T value)
		{

		}
	}

	public class PitClientPlayerDictionary : PitClientDictionary<PitPlayer>
	{
		private readonly Dictionary<string, PitPlayer> _byName = new Dictionary<string, PitPlayer>();

		public PitPlayer GetByName(string name)
		{
			PitPlayer value;
			_byName.TryGetValue(PrepareName(name), out value);
			return value;
		}

		public bool TryGetByName(string name, out PitPlayer value)
		{
			return _byName.TryGetValue(PrepareName(name), out value);
		}

		protected override void OnAdd(PitPlayer value)
		{
			_byName[PrepareName(value.Name)] = value;
		}

		protected override void OnRemove(PitPlayer value)
		{
			_byName.Remove(PrepareName(value.Name));
		}

		/// <summary>
		/// Keys are lowercased then trimmed, so "  Bob " and "bob" find the same player.
		/// </summary>
		public static string PrepareName(string name)
		{
			return name.ToLower().Trim();
		}
	}
}
