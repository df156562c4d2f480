/*
 * Holds a quest's shared progress counts per fighter AI type plus a completion flag, and publishes
 * each real change through OnChanged. GetNetCommand packages the current values into a
 * SetQuestCommunityTrackerCommand, and PreSendTo sends the owning quest along so the client can
 * find it by QuestId.
 */
using System.Collections.Generic;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Quests
{
    public class CommunityQuestTracker : SbNetSendable, IQuestProgress
    {
        public readonly PitQuest Quest;
        private int _minion;
        private int _officer;
        private int _leader;
        private int _deity;
        private bool _completed;

        /// <summary>
        /// Created on first use and refilled from the current values on every GetNetCommand call.
        /// </summary>
        private SetQuestCommunityTrackerCommand _command;

        public int QuestId
        {
            get => this.Quest.Id;
            // The id always comes from the owning quest; assignments, such as the one made by
            // CopyFrom, are ignored.
            set { }
        }
        public int Minion
        {
            get => this._minion;
            set
            {
                // Equal values return early so no change is raised; the other setters follow the
                // same rule.
                if (this._minion == value)
                {
                    return;
                }

                this._minion = value;
                this.OnChanged();
            }
        }
        public int Officer
        {
            get => this._officer;
            set
            {
                if (this._officer == value)
                {
                    return;
                }

                this._officer = value;
                this.OnChanged();
            }
        }
        public int Leader
        {
            get => this._leader;
            set
            {
                if (this._leader == value)
                {
                    return;
                }

                this._leader = value;
                this.OnChanged();
            }
        }
        public int Deity
        {
            get => this._deity;
            set
            {
                if (this._deity == value)
                {
                    return;
                }

                this._deity = value;
                this.OnChanged();
            }
        }
        public bool IsComplete
        {
            get => this._completed;
            set
            {
                if (this._completed == value)
                {
                    return;
                }

                this._completed = value;
                this.OnChanged();
            }
        }

        /// <summary>
        /// The quest is fixed for the tracker's lifetime.
        /// </summary>
        public CommunityQuestTracker(PitQuest quest)
        {
            this.Quest = quest;
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // Sends the quest with the same tested set; SetQuestCommunityTrackerCommand.Execute
            // looks that quest up on the client.
            this.Quest.SendTo(session, tested);
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {

        }
        protected override ISbNetCommand GetNetCommand()
        {
            if(_command == null)
            {
                _command = new SetQuestCommunityTrackerCommand();
            }
            _command.Set(this);
            return _command;
        }
    }
}
