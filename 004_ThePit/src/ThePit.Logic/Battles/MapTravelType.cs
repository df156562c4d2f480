namespace ThePit.Logic.Battles
{
    /// <summary>
    /// A map travel type designates how easy a map is to traverse.
    /// </summary>
    public enum MapTravelType
    {
        /// <summary>
        /// Normal is first, so it is the zero default of an unset field.
        /// </summary>
        Normal,
        Road,
        Water,
        Dense
    }
}
