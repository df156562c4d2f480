/*
 * Carries an item's location change to clients: the item id, the location kind, and the holder id
 * when there is one. Set reads an ItemLocation, Serialize writes the holder id only for the
 * player, fighter and quest kinds, and Deserialize reads it back under the same rule. Execute
 * finds the client's item, creating a placeholder player, quest or fighter when the holder id is
 * unknown, then calls the matching ItemLocation method, which detaches the item from its previous
 * holder.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Network.Commands
{
    public class SetItemLocationCommand : ServerCommand
    {
        public int ItemId;
        public ItemLocationType Value;
        /// <summary>
        /// Holder id for player, fighter and quest locations; int.MinValue otherwise.
        /// </summary>
        public int LocId;

        public override byte TypeIdentityByte => PitCommandType.CommandSetItemLocation;

        protected override int GetCacheBufferSize()
            => sizeof(int) + 1 + sizeof(int);

        public void Set(ItemLocation value)
        {
            this.Cache = null;
            this.ItemId = value.Item.Id;
            this.Value = value.Value;
            switch (this.Value)
            {
                case ItemLocationType.NULL:
                case ItemLocationType.Mailbox:
                // Unknown kinds share the no-holder branch here, while Execute throws
                // EnumValueException for them.
                default:
                    this.LocId = int.MinValue;
                    break;

                case ItemLocationType.Player:
                    this.LocId = value.Player.Id;
                    break;

                case ItemLocationType.Fighter:
                    this.LocId = value.Fighter.Id;
                    break;

                case ItemLocationType.Quest:
                    this.LocId = value.Quest.Id;
                    break;
            }
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.ItemId);
            // The kind is written as one byte, so ItemLocationType values must fit 0 to 255.
            data.Write((byte)this.Value);
            switch (this.Value)
            {
                case ItemLocationType.NULL:
                case ItemLocationType.Mailbox:
                default:
                    break;

                case ItemLocationType.Player:
                case ItemLocationType.Fighter:
                case ItemLocationType.Quest:
                    data.Write(this.LocId);
                    break;
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.ItemId = data.GetInt();
            this.Value = (ItemLocationType)data.GetByte();
            switch (this.Value)
            {
                case ItemLocationType.NULL:
                case ItemLocationType.Mailbox:
                default:
                    this.LocId = int.MinValue;
                    break;

                case ItemLocationType.Player:
                case ItemLocationType.Fighter:
                case ItemLocationType.Quest:
                    this.LocId = data.GetInt();
                    break;
            }
        }

        public override void Execute(IPitClient client)
        {
            var item = client.Items.Get(ItemId);
            var loc = item.Location;

            switch (this.Value)
            {
                default: throw new EnumValueException();

                case ItemLocationType.NULL:
                    loc.Remove();
                    break;

                case ItemLocationType.Mailbox:
                    loc.SetInMailbox();
                    break;

                case ItemLocationType.Player:
                    {
                        var player = client.Players.Get(this.LocId);
                        if (player == null)
                        {
                            // A player that has not reached this client yet is created with just
                            // its id so the item can still be attached; quests and fighters below
                            // get the same treatment.
                            player = new PitPlayer(false)
                            {
                                Id = this.LocId,
                            };
                            client.Players.Add(player);
                        }
                        // Through ItemLocation.Set, the item is also added to the player's Items
                        // unless that player is AI.
                        loc.Set(player);
                    }
                    break;

                case ItemLocationType.Quest:
                    {
                        var quest = client.Quests.Get(this.LocId);
                        if (quest == null)
                        {
                            quest = new PitQuest()
                            {
                                Id = this.LocId,
                            };
                            client.Quests.Add(quest);
                        }
                        loc.Set(quest);
                    }
                    break;

                case ItemLocationType.Fighter:
                    {
                        var fighter = client.Fighters.Get(this.LocId);
                        if (fighter == null)
                        {
                            fighter = new PitFighter(false)
                            {
                                Id = this.LocId,
                            };
                            client.Fighters.Add(fighter);
                        }
                        // Unlike the player case, Set adds nothing to the fighter; only the
                        // location fields change.
                        loc.Set(fighter);
                    }
                    break;
            }
        }
    }
}
