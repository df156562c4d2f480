using System;

namespace ThePit.Logic.Battles
{
    /// <summary>
    /// Used by AI Fighters to quickly organize stats they will change.
    /// </summary>
    public class StatsSnapshot : IPitStats
    {
        /// <summary>
        /// The max health
        /// </summary>
        public Single MaxHealth { get; set; }

        /// <summary>
        /// The Defense Chance
        /// </summary>
        public Single Defense { get; set; }

        /// <summary>
        /// The Magic Chance
        /// </summary>
        public Single Magic { get; set; }

        /// <summary>
        /// Luck
        /// </summary>
        public Single Luck { get; set; }

        /// <summary>
        /// The Attack Chance
        /// </summary>
        public Single Attack { get; set; }

        /// <summary>
        /// The Aim Chance
        /// </summary>
        public Single Aim { get; set; }

        /// <summary>
        /// The Deflect Chance
        /// </summary>
        public Single Deflect { get; set; }

        /// <summary>
        /// The Evasion Chance
        /// </summary>
        public Single Evasion { get; set; }
    }
}
