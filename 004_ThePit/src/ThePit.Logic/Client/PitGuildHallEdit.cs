/*
 * The same four guild hall edit kinds as GuildHallEdit.
 */
namespace ThePit.Logic.Client
{
    public enum GuildHallEdit
    {
        TogglePath,
        SwapRoom,
        DestroyRoom,
        BuildRoom
    }
}
