/*
 * A plain holder of settable values with no logic: seconds elapsed, the last id handed out for
 * each kind of game object, and the UTC time of the last save.
 */
using System;
using NUtility.Shared;

namespace ThePit.Logic
{
    public class GameVariables
    {
        #region Ctor

        public GameVariables()
        {
        }

        #endregion

        #region Public Properties

        public int ElapsedSeconds { get; set; }

        public int LastDungeonId { get; set; }

        public int LastItemId { get; set; }

        public int LastPlayerId { get; set; }

        public int LastFighterId { get; set; }

        public int LastGuildId { get; set; }

        public int LastBattleId { get; set; }

        public int LastSquadId { get; set; }

        public int LastMailId { get; set; }

        public int LastQuestId { get; set; }

        public DateTime LastSaveTimeUtc { get; set; }

        #endregion
    }
}
