public enum ClientGameMode
{
    NULL,
    Motd,
    Main,
    Dungeon,
    Battle,
    EditFighter
}
