/*
 * Tracks a time window as UTC start and end points, for timed states. Both points start at
 * DateTime.MinValue, which reads as inactive and complete. The Set overloads fix the window from
 * durations or absolute times. The read-only properties compute the total length, the remaining
 * time and the fraction done against the current UTC clock on each read.
 */
using System;
using ThePit.Logic.Players;

namespace ThePit.Logic
{
    public class PitTimeComponent
    {
        private DateTime _startTimeUtc = DateTime.MinValue;
        private DateTime _endTimeUtc = DateTime.MinValue;

        /// <summary>
        /// Compares only against the end, so a window whose start lies in the future still counts
        /// as active.
        /// </summary>
        public bool IsActive => DateTime.UtcNow < _endTimeUtc;

        public DateTime StartTimeUtc => this._startTimeUtc;

        public DateTime EndTimeUtc => this._endTimeUtc;

        /// <summary>
        /// After Reset both points are MinValue, so this is 0.
        /// </summary>
        public float TotalSeconds => (float)(this._endTimeUtc - this._startTimeUtc).TotalSeconds;

        public float RemainingSeconds
        {
            get
            {
                var utcNow = DateTime.UtcNow;
                // Clamps to 0 once the end has passed instead of going negative.
                if (utcNow >= this._endTimeUtc) return 0.0f;
                return (float)(this._endTimeUtc - utcNow).TotalSeconds;
            }
        }

        public float PercentComplete
        {
            get
            {
                var totalSeconds = this.TotalSeconds;
                // A zero-length window, such as after Reset, reads as fully complete.
                if (totalSeconds <= 0.000001f) return 1.0f;

                var remainingSeconds = this.RemainingSeconds;
                if (remainingSeconds <= 0.000001f) return 1.0f;

                // For example, a total of 60 s with 15 s remaining gives 1 - 15/60 = 0.75.
                return 1.0f - (remainingSeconds / totalSeconds);
            }
        }

        internal void Reset()
        {
            this._startTimeUtc = DateTime.MinValue;
            this._endTimeUtc = DateTime.MinValue;
        }

        internal void Set(double totalSeconds)
        {
            this.Set(totalSeconds, totalSeconds);
        }

        internal void Set(double totalSeconds, double remainingSeconds)
        {
            // Durations under a tenth of a second clear the timer rather than set a near-empty
            // window.
            if (totalSeconds < 0.1 || remainingSeconds < 0.1)
            {
                this.Reset();
                return;
            }

            // The end is measured from now, and the start is placed back from it. For example, a
            // total of 60 with 45 remaining means the window started 15 s ago.
            this._endTimeUtc = DateTime.UtcNow.AddSeconds(remainingSeconds);
            this._startTimeUtc = this._endTimeUtc.AddSeconds(-totalSeconds);
        }

        internal void Set(DateTime startTimeUtc, double totalSeconds)
        {
            // A short duration clears the timer, as in the overload above.
            if (totalSeconds < 0.1)
            {
                this.Reset();
                return;
            }

            this._startTimeUtc = startTimeUtc;
            this._endTimeUtc = startTimeUtc.AddSeconds(totalSeconds);
        }

        /// <summary>
        /// The values are stored as given, with no minimum length and no check that the start comes
        /// before the end.
        /// </summary>
        internal void Set(DateTime startTimeUtc, DateTime endTimeUtc)
        {
            this._startTimeUtc = startTimeUtc;
            this._endTimeUtc = endTimeUtc;
        }
    }
}
