namespace ThePit.Logic
{
    /// <summary>
    /// A fighter AI type designates the intelligence level of the fighters AI. Each level represents a bunch of advanced behaviors that increase the battle potential of the enemy fighter.
    /// </summary>
    public enum FighterAiType
    {
        /// <summary>
        /// NULL is zero. The named levels follow, listed from Minion to Deity.
        /// </summary>
        NULL,
        Minion,
        Officer,
        Leader,
        Deity
    }
}
