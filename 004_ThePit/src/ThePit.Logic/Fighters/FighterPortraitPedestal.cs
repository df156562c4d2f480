/*
 * Pedestal choices for fighter portraits, as passed to DoFighterApplyVisualChanges.
 */
namespace ThePit.Logic.Fighters
{
    public enum FighterPortraitPedestal
    {
        NULL,
        Good,
        Evil,
        Fire,
        Ice,
        Lightning,
        Nature,
        Battle
    }
}
