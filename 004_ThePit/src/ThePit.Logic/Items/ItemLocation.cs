/*
 * Tracks where one item currently lives: with a fighter, a player, a quest reward, in the mailbox,
 * or nowhere. Each Set overload first calls Remove, which clears every holder and detaches the
 * item from the old one, so at most one holder is recorded at a time. Remove publishes the change
 * through OnChanged, GetNetCommand turns the current state into a SetItemLocationCommand for
 * clients, and PreSendTo sends the item and its holder along.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Items
{
    public class ItemLocation : SbNetSendable
    {
        public readonly PitItem Item;
        private ItemLocationType _loc;
        private PitFighter _fighter;
        private PitPlayer _player;
        private PitQuest _quest;
        private bool _inMailbox;

        /// <summary>
        /// Reused for every send and refilled from the current state in GetNetCommand.
        /// </summary>
        private SetItemLocationCommand _command;

        public bool IsAI
        {
            // && binds before ||, so this is true when either the player holder or the fighter
            // holder is AI.
            get => _player != null && _player.IsAI || _fighter != null && _fighter.IsAI;
        }
        public bool SaveToDatabase
        {
            // Checked in order: mailbox items save, a player or fighter holder saves only when it
            // is not AI, a quest reward saves until the quest expires, and an item with no holder
            // does not save.
            get
            {
                if (this._inMailbox)
                {
                    return true;
                }

                if (this._player != null)
                {
                    return !this._player.IsAI;
                }

                if (this._fighter != null)
                {
                    return !this._fighter.IsAI;
                }

                if (this._quest != null)
                {
                    return !this._quest.IsExpired(DateTime.UtcNow);
                }

                return false;
            }
        }
        public ItemLocationType Value => this._loc;
        public PitFighter Fighter => this._fighter;
        public PitPlayer Player => this._player;
        public PitQuest Quest => this._quest;
        public bool InMailbox => this._inMailbox;

        public ItemLocation(PitItem item)
        {
            this.Item = item;
        }

        public void Set(PitFighter value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            // Setting the holder it already has does nothing, so Remove and its OnChanged are not
            // triggered.
            if (this._fighter == value) { return; }

            this.Remove();

            this._loc = ItemLocationType.Fighter;
            this._fighter = value;
        }
        public void Set(PitPlayer value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (this._player == value) { return; }

            this.Remove();

            this._loc = ItemLocationType.Player;
            this._player = value;

            // Only non-AI players list the item in Items; the location is recorded either way.
            if (!this._player.IsAI)
            {
                this._player.Items.Add(this.Item);
            }
        }
        public void Set(PitQuest value)
        {
            if (value == null) { throw new ArgumentNullException(nameof(value)); }
            if (this._quest == value) { return; }

            this.Remove();

            this._loc = ItemLocationType.Quest;
            this._quest = value;

            // The quest keeps a back-reference; Remove clears it only if it still points at this
            // item.
            this._quest.ItemReward = this.Item;
        }
        public void SetInMailbox()
        {
            if (this._inMailbox) { return; }

            this.Remove();

            this._loc = ItemLocationType.Mailbox;
            this._inMailbox = true;
        }
        public void Remove()
        {
            // Old holders are captured and all fields cleared before detaching, so anything
            // reacting to the detach already sees the NULL location.
            var fighter = this._fighter;
            var player = this._player;
            var quest = this._quest;

            this._loc = ItemLocationType.NULL;
            this._fighter = null;
            this._player = null;
            this._quest = null;
            this._inMailbox = false;

            if (fighter != null)
            {
                // The cast requires an item held by a fighter to be an EquipmentItem; otherwise it
                // throws InvalidCastException.
                fighter.Equipment.Remove((EquipmentItem)this.Item);
            }
            if (player != null)
            {
                player.Items.Remove(this.Item);
            }
            if (quest != null)
            {
                // Another item may have become the reward meanwhile; that reward is left in place.
                if (quest.ItemReward == this.Item)
                {
                    quest.ItemReward = null;
                }
            }

            this.OnChanged();
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // The item and the current holder go to the session with the shared tested set, so the
            // client can resolve the ids carried by SetItemLocationCommand.
            this.Item.SendTo(session, tested);

            if (this._fighter != null)
            {
                this._fighter.SendTo(session, tested);
            }
            if (this._player != null)
            {
                this._player.SendTo(session, tested);
            }
            if (this._quest != null)
            {
                this._quest.SendTo(session, tested);
            }
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }
        protected override ISbNetCommand GetNetCommand()
        {
            if(_command == null)
            {
                _command = new SetItemLocationCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}
