public enum FighterStatsDisplayMode
{
    Base,
    Gear,
    Guild,
    Total
}
