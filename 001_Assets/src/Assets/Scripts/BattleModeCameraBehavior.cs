public enum BattleModeCameraBehavior
{
    Free,
    Snap,
    Spectate
}
