/*
 * Locations an item can be held in; NULL is the zero default.
 */
namespace ThePit.Logic.Items
{
    public enum ItemLocationType
    {
        NULL,
        Mailbox,
        Player,
        Fighter,
        Quest
    }
}
