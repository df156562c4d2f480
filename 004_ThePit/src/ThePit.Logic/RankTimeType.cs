namespace ThePit.Logic
{
    /// <summary>
    /// Designates what time span the HighScores will be using.
    /// </summary>
    public enum RankTimeType
    {
        /// <summary>
        /// Day is zero, so an unset time span reads as Day, not Lifetime.
        /// </summary>
        Day,
        Week,
        Month,
        Lifetime
    }
}
