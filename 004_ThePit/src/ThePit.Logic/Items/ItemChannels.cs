/*
 * Builds one item's event channel set: the constructor hands the item to the base collection, then
 * adds four item channel types, from all to combat.
 */
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Items
{
    public class ItemChannels : GameEventChannelCollection<PitItem>
    {
        public ItemChannels(PitItem item) : base (item)
        {
            Add(GameEventChannelType.ItemAll);
            Add(GameEventChannelType.ItemMoney);
            Add(GameEventChannelType.ItemFighters);
            Add(GameEventChannelType.ItemCombat);
        }
    }
}
