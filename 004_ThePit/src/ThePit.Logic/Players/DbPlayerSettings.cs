/*
 * Per-player option flags: chat timestamps default off, the other three on.
 */
namespace ThePit.Logic.Players
{
    public class DbPlayerSettings
    {
        public bool ChatTimestamps = false;
        public bool ProfanityFilter = true;
        public bool DungeonCameraSnapback = true;
        public bool AutoJoinBattles = true;
    }
}
