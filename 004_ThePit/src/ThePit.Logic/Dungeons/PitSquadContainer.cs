/*
 * Holds the squads present on one parent object, keeping an ordered list, a set for fast
 * membership checks, and running AI totals overall and per faction for minions, officers and
 * leaders, with Deity squads counted as leaders. Add and Remove are the only writers and keep all
 * of these in step. Both call OnChanged, which drops a lazily built player-to-squads dictionary,
 * so the next player query rebuilds it from the list.
 */
using System.Collections.Generic;
using ThePit.Logic.Players;
using NUtility;
using NUtility.Shared;

namespace ThePit.Logic.Dungeons
{
    public class PitSquadContainer<TParent> : SbMutable
    {
        public readonly TParent Parent;

        private readonly List<PitSquad> _values = new List<PitSquad>();
        private readonly HashSet<PitSquad> _hash = new HashSet<PitSquad>();
        /// <summary>
        /// Indexed by the faction's integer value; sized one past PitConstants.Factions.Length.
        /// </summary>
        private readonly int[] _factionMinionCount = new int[PitConstants.Factions.Length + 1];
        private readonly int[] _factionOfficerCount = new int[PitConstants.Factions.Length + 1];
        private readonly int[] _factionLeaderCount = new int[PitConstants.Factions.Length + 1];
        /// <summary>
        /// Null until a player query needs it, and discarded again after every change.
        /// </summary>
        private Dictionary<PitPlayer, List<PitSquad>> _squadsByPlayer;

        public PitSquadContainer(TParent parent)
        {
            Parent = parent;
        }

        public int Count { get { return _values.Count; } }
        /// <summary>
        /// True when any squad is not AI, e.g. 5 squads with 3 AI gives true.
        /// </summary>
        public bool HasNonAi { get { return AiCount != _values.Count; } }
        public bool HasAi { get { return AiCount > 0; } }
        public bool HasAiMinions { get { return AiMinionCount > 0; } }
        public bool HasAiOfficers { get { return AiOfficerCount > 0; } }
        public bool HasAiLeaders { get { return AiLeaderCount > 0; } }

        public int PlayerSquadCount { get { return _values.Count - AiCount; } }
        public int AiCount { get; private set; }
        public int AiMinionCount { get; private set; }
        public int AiOfficerCount { get; private set; }
        public int AiLeaderCount { get; private set; }
        
        public IEnumerable<PitSquad> Values { get { return _values; } }
        /// <summary>
        /// Keys of the cached dictionary; a later Add or Remove replaces the cache, so an earlier
        /// sequence no longer tracks the container.
        /// </summary>
        public IEnumerable<PitPlayer> Players
        {
            get
            {
                TryInitPlayers();
                return _squadsByPlayer.Keys;
            }
        }

        /// <summary>
        /// Officers plus leaders (Deity included) of the given faction.
        /// </summary>
        public int GetNonMinionSquadCount(DireFaction faction)
        {
            return _factionOfficerCount[(int)faction] + _factionLeaderCount[(int)faction];
        }

        /// <summary>
        /// Leader and Deity share one counter; any other AI type throws.
        /// </summary>
        public int GetSquadCount(DireFaction faction, FighterAiType aiType)
        {
            switch (aiType)
            {
                case FighterAiType.Minion:
                    return _factionMinionCount[(int)faction];
                case FighterAiType.Officer:
                    return _factionOfficerCount[(int)faction];
                case FighterAiType.Leader:
                case FighterAiType.Deity:
                    return _factionLeaderCount[(int)faction];
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Returns null for a player with no squads here; the list belongs to the cache and is
        /// dropped on the next change.
        /// </summary>
        public List<PitSquad> GetSquads(PitPlayer player)
        {
            TryInitPlayers();
            List<PitSquad> result;
            _squadsByPlayer.TryGetValue(player, out result);
            return result;
        }

        public int GetSquadCount(PitPlayer player)
        {
            TryInitPlayers();
            List<PitSquad> squads;
            if (!_squadsByPlayer.TryGetValue(player, out squads))
                return 0;

            return squads.Count;
        }

        public bool Contains(PitSquad value)
        {
            if (value == null)
                return false;

            return _hash.Contains(value);
        }

        public bool Contains(PitPlayer value)
        {
            if (value == null)
                return false;

            TryInitPlayers();
            return _squadsByPlayer.ContainsKey(value);
        }
        
        /// <summary>
        /// Rejects null and duplicates by returning false without touching the counters. The
        /// counters use IsAI, AiType and Faction as they are at add time, so Remove stays balanced
        /// only if those have not changed in the meantime.
        /// </summary>
        internal bool Add(PitSquad value)
        {
            if (value == null)
                return false;
            if (!_hash.Add(value))
                return false;

            if (value.IsAI)
            {
                AiCount++;
                switch (value.AiType)
                {
                    case FighterAiType.Minion:
                        AiMinionCount++;
                        _factionMinionCount[(int)value.Faction]++;
                        break;
                    case FighterAiType.Officer:
                        AiOfficerCount++;
                        _factionOfficerCount[(int)value.Faction]++;
                        break;
                    case FighterAiType.Leader:
                    case FighterAiType.Deity:
                        AiLeaderCount++;
                        _factionLeaderCount[(int)value.Faction]++;
                        break;
                }
            }
            
            _values.Add(value);
            OnChanged();
            return true;
        }

        /// <summary>
        /// Only a squad actually removed from the set adjusts the counters, so removing an absent
        /// squad leaves the totals intact.
        /// </summary>
        internal bool Remove(PitSquad value)
        {
            if (value == null)
                return false;
            if (!_hash.Remove(value))
                return false;

            if (value.IsAI)
            {
                AiCount--;
                switch (value.AiType)
                {
                    case FighterAiType.Minion:
                        AiMinionCount--;
                        _factionMinionCount[(int)value.Faction]--;
                        break;
                    case FighterAiType.Officer:
                        AiOfficerCount--;
                        _factionOfficerCount[(int)value.Faction]--;
                        break;
                    case FighterAiType.Leader:
                    case FighterAiType.Deity:
                        AiLeaderCount--;
                        _factionLeaderCount[(int)value.Faction]--;
                        break;
                }
            }

            _values.Remove(value);
            OnChanged();
            return true;
        }

        public Dictionary<PitPlayer, List<PitSquad>> GetSquadsByPlayer()
        {
            TryInitPlayers();
            return _squadsByPlayer;
        }

        /// <summary>
        /// Groups squads by their Player; each player's list keeps the order in which the squads
        /// were added.
        /// </summary>
        private void TryInitPlayers()
        {
            if (_squadsByPlayer != null)
                return;

            var values = new Dictionary<PitPlayer, List<PitSquad>>();

            List<PitSquad> list;
            foreach (var squad in _values)
            {
                if (!values.TryGetValue(squad.Player, out list))
                {
                    list = new List<PitSquad>();
                    values[squad.Player] = list;
                }
                list.Add(squad);
            }

            _squadsByPlayer = values;
        }

        /// <summary>
        /// Clears the cache before calling the base, so the next query rebuilds it from the current
        /// list.
        /// </summary>
        protected override void OnChanged()
        {
            _squadsByPlayer = null;
            base.OnChanged();
        }
    }
}
