/*
 * Indexes a battle's fighter instances by id, team, player and squad so that each lookup is a
 * single dictionary read. Set takes a snapshot of the roster, rebuilds every index from that
 * snapshot, and then recomputes IsPvP from the finished team sets. The getters hand out the live
 * HashSets stored in the indexes, or null when the key is absent. Until Set has been called, every
 * lookup misses, Count is 0 and IsPvP is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    public partial class PitBattleFighters
    {
        /// <summary>
        /// Each player maps to the very same set that _playersByTeamId holds for their team, so all
        /// teammates share one set instance.
        /// </summary>
        private readonly Dictionary<PitPlayer, HashSet<PitPlayer>> _playersByTeamMember = new Dictionary<PitPlayer, HashSet<PitPlayer>>();
        private readonly Dictionary<int, HashSet<PitPlayer>> _playersByTeamId = new Dictionary<int, HashSet<PitPlayer>>();
        private readonly Dictionary<int, HashSet<FighterInstance>> _fightersByTeamId = new Dictionary<int, HashSet<FighterInstance>>();
        private readonly Dictionary<int, HashSet<PitSquad>> _squadsByTeamId = new Dictionary<int, HashSet<PitSquad>>();
        private readonly Dictionary<PitPlayer, HashSet<FighterInstance>> _fightersByPlayer = new Dictionary<PitPlayer, HashSet<FighterInstance>>();

        private readonly Dictionary<int, FighterInstance> _fightersById = new Dictionary<int, FighterInstance>();
        private readonly Dictionary<PitSquad, HashSet<FighterInstance>> _fightersBySquad = new Dictionary<PitSquad, HashSet<FighterInstance>>();
        /// <summary>
        /// Starts as an empty array so Count and Values work before the first Set.
        /// </summary>
        private FighterInstance[] _values = new FighterInstance[0];
    }

    public partial class PitBattleFighters
    {
        public int Count => _values.Length;

        public IEnumerable<FighterInstance> Values => _values;

        public IEnumerable<PitSquad> Squads => _fightersBySquad.Keys;

        public void Set(IEnumerable<FighterInstance> fighters)
        {
            // ToArray takes a snapshot, so later changes to the caller's sequence do not reach the
            // indexes.
            _values = fighters.ToArray();

            // Every index is cleared before the rebuild; otherwise entries from the previous
            // roster would remain alongside the new one.
            _playersByTeamMember.Clear();
            _playersByTeamId.Clear();
            _fightersByTeamId.Clear();
            _fightersByPlayer.Clear();
            _fightersById.Clear();
            _fightersBySquad.Clear();
            _squadsByTeamId.Clear();

            foreach (var o in _values)
            {
                // If two instances share an Id, the later one wins here, while _values still holds
                // both.
                _fightersById[o.Id] = o;

                var teamId = o.TeamId;
                var player = o.Player;
                var fighter = o.MyFighter;

                if (!_fightersByTeamId.TryGetValue(teamId, out var teamFighters))
                {
                    teamFighters = new HashSet<FighterInstance>();
                    _fightersByTeamId[teamId] = teamFighters;
                }

                teamFighters.Add(o);

                // The team's player set is created here, but the player is only added to it
                // further down, after the squad handling.
                if (!_playersByTeamId.TryGetValue(teamId, out var teamPlayers))
                {
                    teamPlayers = new HashSet<PitPlayer>();
                    _playersByTeamId[teamId] = teamPlayers;
                }

                if (!_fightersByPlayer.TryGetValue(player, out var myFighters))
                {
                    myFighters = new HashSet<FighterInstance>();
                    _fightersByPlayer[player] = myFighters;
                }

                // Fighters whose Squad is null are left out of both squad indexes and never appear
                // in Squads.
                var squad = fighter.Squad;
                if (squad != null)
                {
                    if (!_fightersBySquad.TryGetValue(squad, out var squadFighters))
                    {
                        squadFighters = new HashSet<FighterInstance>();
                        _fightersBySquad[squad] = squadFighters;
                    }
                    squadFighters.Add(o);

                    if (!_squadsByTeamId.TryGetValue(teamId, out var teamSquads))
                    {
                        teamSquads = new HashSet<PitSquad>();
                        _squadsByTeamId[teamId] = teamSquads;
                    }

                    teamSquads.Add(squad);
                }

                // If one player has fighters on two teams, the player is added to both team sets,
                // but the last fighter processed decides which set this entry points to.
                _playersByTeamMember[player] = teamPlayers;

                teamPlayers.Add(player);

                myFighters.Add(o);
            }

            // This runs after the loop because it needs every team's player set to be complete.
            IsPvP = GetIsPvP();
        }

        private bool GetIsPvP()
        {
            // Counts the teams that have at least one non-AI player, and reports PvP when there
            // are two or more. For example, a human team against an AI team gives 1, so false;
            // humans on two different teams give 2, so true.
            return _playersByTeamId.Values.Count(team => team.Any(player => !player.IsAI)) > 1;
        }

        /// <summary>
        /// Set overwrites this on every call, so any value assigned within the assembly lasts only
        /// until the next Set.
        /// </summary>
        public bool IsPvP { get; internal set; }

        public bool Contains(FighterInstance fighter)
        {
            return fighter != null && _fightersById.ContainsKey(fighter.Id);
        }

        public bool Contains(PitFighter fighter)
        {
            // The PitFighter's Id is looked up in the same table, whose keys come from
            // FighterInstance.Id.
            return fighter != null && _fightersById.ContainsKey(fighter.Id);
        }

        public bool HasActiveFighters(PitPlayer player)
        {
            if (player == null) return false;

            // An unknown player yields a null set, ?. turns that into null, and == true turns null
            // into false.
            return GetFightersByPlayer(player)?.Any(o => o.IsCombatActive) == true;
        }

        /// <summary>
        /// TryGetValue leaves team null on a miss. The returned set is the live index set, so
        /// changing it changes the index. A null player throws ArgumentNullException from the
        /// dictionary.
        /// </summary>
        public HashSet<PitPlayer> GetPlayersOnTeam(PitPlayer player)
        {
            _playersByTeamMember.TryGetValue(player, out var team);
            return team;
        }

        public HashSet<PitPlayer> GetPlayersOnTeam(int teamId)
        {
            _playersByTeamId.TryGetValue(teamId, out var team);
            return team;
        }

        public HashSet<FighterInstance> GetFightersOnTeam(int teamId)
        {
            _fightersByTeamId.TryGetValue(teamId, out var team);
            return team;
        }

        public HashSet<PitSquad> GetSquadsOnTeam(int teamId)
        {
            _squadsByTeamId.TryGetValue(teamId, out var team);
            return team;
        }

        public HashSet<FighterInstance> GetFightersByPlayer(PitPlayer player)
        {
            _fightersByPlayer.TryGetValue(player, out var team);
            return team;
        }

        public HashSet<FighterInstance> GetFightersBySquad(PitSquad squad)
        {
            _fightersBySquad.TryGetValue(squad, out var team);
            return team;
        }

        /// <summary>
        /// Returns null for an id that is not in the current roster.
        /// </summary>
        public FighterInstance Get(int id)
        {
            _fightersById.TryGetValue(id, out var fighter);
            return fighter;
        }
    }
}
