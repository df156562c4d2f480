/*
 * Builds one player's event channel set: the constructor hands the player to the base collection,
 * then adds six player channel types, from all to combat.
 */
using ThePit.Logic.Events;

namespace ThePit.Logic.Players
{
    public class PlayerChannels : GameEventChannelCollection<PitPlayer>
    {
        public PlayerChannels(PitPlayer player) : base(player)
        {
            Add(GameEventChannelType.PlayerAll);
            Add(GameEventChannelType.PlayerGuild);
            Add(GameEventChannelType.PlayerMoney);
            Add(GameEventChannelType.PlayerItems);
            Add(GameEventChannelType.PlayerFighters);
            Add(GameEventChannelType.PlayerCombat);
        }
    }
}
