/*
 * Tracks one battle's map, fighters and per-player shot clocks. Each player's stored seconds sit
 * in _shotClockSeconds, but only the active fighter's player is counted down, by subtracting the
 * time since SetActiveFighter last stamped _lastShotClockSetTimeUtc. In PvP a separate 30-second
 * deadline is reset on every change of active fighter. ForceGameEnd turns true two hours after
 * construction, or once every stored clock is below one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles {
	public class PitBattle : SbHashedObject {
		public readonly int Id;
		public readonly string Name;
		public readonly bool IsTutorial;
		public readonly DateTime StartTimeUtc;
		public readonly DateTime EndTimeUtc;
		public readonly BattleMap Map;
		private DateTime _lastShotClockSetTimeUtc;
		private FighterInstance _activeFighter;
		public FighterInstance ActiveFighter { get { return _activeFighter; } }
		public float ActivePlayerShotClock { get { return GetRemainingShotClock(_activeFighter); } }

		public bool IsActiveShotClockExpired {
			// A null active fighter or an unknown player yields float.MinValue, so those cases
			// also count as expired.
			get { return GetRemainingShotClock(_activeFighter) < 1; }
		}

		public bool IsPvPShotClockExpired {
			get { return DateTime.UtcNow >= _pvpShotClockExpireTimeUtc; }
		}

		public bool ForceGameEnd {
			get {
				// All returns true on an empty dictionary, so a battle with no clocks set reports
				// ForceGameEnd.
				return DateTime.UtcNow >= EndTimeUtc ||
					_shotClockSeconds.Values.All(o => o < 1);
			}
		}

		public bool IsPvP { get { return Fighters.IsPvP; } }
		public readonly PitBattleFighters Fighters = new PitBattleFighters();

		public int MyTeamId = int.MinValue;
		private readonly Dictionary<PitPlayer, float> _shotClockSeconds = new Dictionary<PitPlayer, float>();

		private DateTime _pvpShotClockExpireTimeUtc = DateTime.MaxValue;

		public PitBattle(int id, string name, BattleMap map, bool isTutorial) {
			Id = id;
			Name = name;
			Map = map;
			IsTutorial = isTutorial;
			StartTimeUtc = DateTime.UtcNow;
			EndTimeUtc = StartTimeUtc.AddHours(2);
		}

		protected void SetShotClock(PitPlayer player, float seconds) {
			_shotClockSeconds[player] = seconds;
		}

		/// <summary>
		/// Fighters.Set must run before SetActiveFighter, since IsPvP reads Fighters to decide the
		/// PvP deadline.
		/// </summary>
		public void SetCurrentFighters(List<FighterInstance> fighters, int activeFighterId, float activePlayerShotClock) {
			Fighters.Set(fighters);
			var activeFighter = Fighters.Get(activeFighterId);
			SetActiveFighter(activeFighter, activePlayerShotClock);
		}

		/// <summary>
		/// The fighter must not be null, since its members are used straight away.
		/// </summary>
		public void SetActiveFighter(FighterInstance fighter, float activePlayerShotClock) {
			_activeFighter = fighter;
			_activeFighter.SetIsGuarding(false);
			_activeFighter.FreeTurnMoveAction = true;
			// The time stamp restarts the countdown, so the stored seconds act as the budget left
			// at this moment.
			_lastShotClockSetTimeUtc = DateTime.UtcNow;
			_pvpShotClockExpireTimeUtc = IsPvP ?
				_lastShotClockSetTimeUtc.AddSeconds(30) : DateTime.MaxValue;
			_shotClockSeconds[fighter.Player] = activePlayerShotClock;
		}

		public float GetRemainingShotClock(int fighterId) {
			return GetRemainingShotClock(Fighters.Get(fighterId));
		}

		public float GetRemainingShotClock(FighterInstance fighter) {
			return fighter == null ? float.MinValue : GetRemainingShotClock(fighter.Player);
		}

		public float GetRemainingShotClock(PitPlayer player) {
			if (player == null) {
				return float.MinValue;
			}
			float totalSeconds;
			if (!_shotClockSeconds.TryGetValue(player, out totalSeconds)) {
				return float.MinValue;
			}
			// Players who are not active keep a frozen clock equal to their stored value.
			if (_activeFighter == null || _activeFighter.Player != player) {
				return totalSeconds;
			}
			// Stored 60 seconds with 12 seconds elapsed since the stamp returns 48; the value can
			// go negative once time runs out.
			return (float)(totalSeconds - (DateTime.UtcNow - _lastShotClockSetTimeUtc).TotalSeconds);
		}

		public override string ToString() {
			return GetType().Name + ":" + Id + " (" + Name + ")";
		}

		public static bool IsBlocked(BattleNode node) {
			return node == null || node.IsBlocked;
		}
	}
}
