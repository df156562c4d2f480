/*
 * Kinds of target a consumable can apply to; Self is 0, the default.
 */
namespace ThePit.Logic.Items
{
    public enum ConsumableTarget
    {
        Self,
        Fighter,
        Item,
        MyGuild
    }
}
