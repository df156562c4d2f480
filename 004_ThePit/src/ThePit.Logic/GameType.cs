namespace ThePit.Logic
{
    /// <summary>
    /// A game type designates a type of online environment in the game.
    /// </summary>
    public enum GameType
    {
        /// <summary>
        /// HOD is the only member and the zero value, so default(GameType) is HOD.
        /// </summary>
        HOD /* HAND OF DEATH */
    }
}
