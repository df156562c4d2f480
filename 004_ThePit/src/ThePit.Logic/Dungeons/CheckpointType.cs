/*
 * Distinguishes quick-travel checkpoints from respawn checkpoints; NULL is the zero default.
 */
namespace ThePit.Logic.Dungeons
{
    public enum CheckpointType
    {
        NULL,
        QuickTravel,
        Respawn
    }
}
