/*
 * Models a quest with a reward item, an optional dungeon, an expiry time, a faction and four tier
 * requirements. Each setter calls OnChanged when its value changes, except Story, which only drops
 * the cached story command. Level, category and credit range come from the dungeon when one is set
 * and otherwise from the reward item. Progress is judged by summing the four tier requirements and
 * comparing them against an IQuestProgress. When sent, the reward item and any dungeon go out
 * before the CreateQuestCommand, and a community quest's tracker follows after it.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;


namespace ThePit.Logic.Quests
{
	public class PitQuest : PitObject
	{
		private PitQuestType _questType;
		private PitDungeon _dungeon;
		private DireFaction _faction;
		private DateTime _expireTimeUtc;
		private PitItem _itemReward;
		private int _silversReward;
		private int _requiredMinion;
		private int _requiredOfficer;
		private int _requiredLeader;
		private int _requiredDeity;
		private string _story;

		private CreateQuestCommand _command;
		private ShowQuestStoryCommand _storyCommand;




		public readonly QuestChannels Channels;
		public readonly HashSet<int> ActivePlayerIds = new HashSet<int>();
		public readonly CommunityQuestTracker CommunityTracker;


		public override IEnumerable<GameEventChannel> EventChannels {
			get {
				return Channels.Values;
			}
		}

		public string Category
			{ get { return GetCategory(_questType, _dungeon == null); } }
		/// <summary>
		/// Needs a reward item: with _itemReward null, this getter, Level without a dungeon and the
		/// credit range all throw.
		/// </summary>
		public RarityType Rarity
			{ get { return _itemReward.Rarity; } }
		/// <summary>
		/// The dungeon's level takes priority whenever a dungeon is set.
		/// </summary>
		public int Level
			{ get { return _dungeon == null ? _itemReward.Level : _dungeon.Level; } }
		public int QuestCreditMinLevel {
			get {
				if(_dungeon != null) {
					return _dungeon.Level;
				}
				// Without a dungeon the credit range is the reward level plus or minus 3, with a
				// floor of 1: level 3 gives 1 to 6, and level 10 gives 7 to 13. With a dungeon
				// both bounds equal the dungeon level.
				return _itemReward.Level <= 3 ? 1 : _itemReward.Level - 3;
			}
		}
		public int QuestCreditMaxLevel {
			get {
				if(_dungeon != null) {
					return _dungeon.Level;
				}
				return _itemReward.Level + 3;
			}
		}

		public PitQuestType QuestType {
			get {
				return _questType;
			}
			set {
				if (_questType == value) {
					return;
				}
				_questType = value;
				OnChanged();
			}
		}

		public PitDungeon Dungeon {
			get {
				return _dungeon;
			}
			set {
				if (_dungeon == value) {
					return;
				}
				_dungeon = value;
				OnChanged();
			}
		}

		public DireFaction Faction {
			get {
				return _faction;
			}
			set {
				if (_faction == value) {
					return;
				}
				_faction = value;
				OnChanged();
			}
		}

		public float ExpireTimeDays {
			get {
				DateTime now = DateTime.UtcNow;
				// An expired quest returns 0 rather than a negative span; the seconds and hours
				// getters clamp the same way.
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalDays;
			}
		}

		public float ExpireTimeSeconds {
			get {
				DateTime now = DateTime.UtcNow;
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalSeconds;
			}
		}

		public float ExpireTimeHours {
			get {
				DateTime now = DateTime.UtcNow;
				return now >= _expireTimeUtc ? 0f : (float)(_expireTimeUtc - now).TotalHours;
			}
		}

		public DateTime ExpireTimeUtc {
			get {
				return _expireTimeUtc;
			}
			set {
				if (_expireTimeUtc == value) {
					return;
				}
				_expireTimeUtc = value;
				OnChanged();
			}
		}

		public PitItem ItemReward {
			get {
				return _itemReward;
			}
			set {
				if (_itemReward == value) {
					return;
				}
				PitItem old = _itemReward;
				_itemReward = value;
				// The old reward is detached only if its location still points at this quest, so
				// an item already moved elsewhere is left alone.
				if(old != null && old.Location.Quest == this) {
					old.Location.Remove();
				}
				if(_itemReward != null) {
					// Points the new reward's location at this quest.
					_itemReward.Location.Set(this);
				}
				OnChanged();
			}
		}

		public int SilversReward {
			get {
				return _silversReward;
			}
			set {
				if (_silversReward == value) {
					return;
				}
				_silversReward = value;
				OnChanged();
			}
		}

		public int RequiredMinion {
			get {
				return _requiredMinion;
			}
			set {
				if (_requiredMinion == value) {
					return;
				}
				_requiredMinion = value;
				OnChanged();
			}
		}

		public int RequiredOfficer {
			get {
				return _requiredOfficer;
			}
			set {
				if (_requiredOfficer == value) {
					return;
				}
				_requiredOfficer = value;
				OnChanged();
			}
		}

		public int RequiredLeader {
			get {
				return _requiredLeader;
			}
			set {
				if (_requiredLeader == value) {
					return;
				}
				_requiredLeader = value;
				OnChanged();
			}
		}

		public int RequiredDeity {
			get {
				return _requiredDeity;
			}
			set {
				if (_requiredDeity == value) {
					return;
				}
				_requiredDeity = value;
				OnChanged();
			}
		}

		public string Story {
			get {
				return _story;
			}
			set {
				if (_story == value) {
					return;
				}
				_story = value;
				// Story changes do not call OnChanged; clearing the cached command makes
				// GetStoryCommand rebuild it with the new text.
				_storyCommand = null;
			}
		}



		public PitQuest()
		{
			// Both helpers receive this quest while it is still being constructed.
			Channels = new QuestChannels(this);
			CommunityTracker = new CommunityQuestTracker(this);
		}


		public float GetPercentComplete(IQuestProgress progress)
		{
			if(progress == null) {
				return 0f;
			}
			if(progress.IsComplete) {
				return 100f;
			}
			// Requirements and progress are each summed across all four tiers, so a surplus in one
			// tier counts toward another here. Example: requirements 5+3+1+1 = 10 with progress 4
			// gives 40%.
			float requirement =
				_requiredMinion +
				_requiredOfficer +
				_requiredLeader +
				_requiredDeity;
			float current =
				progress.Minion +
				progress.Officer +
				progress.Leader +
				progress.Deity;
			// A total requirement of zero or less counts as complete, which also avoids dividing
			// by zero; otherwise the result is capped at 100.
			if(requirement <= 0f || current >= requirement) {
				return 100f;
			}
			return current * 100f / requirement;
		}

		public int GetRequirement(FighterAiType aiType)
		{
			switch(aiType) {
			case FighterAiType.Minion:
				return _requiredMinion;
			case FighterAiType.Officer:
				return _requiredOfficer;
			case FighterAiType.Leader:
				return _requiredLeader;
			case FighterAiType.Deity:
				return _requiredDeity;
			default:
				// Any aiType other than the four tiers throws.
				throw new EnumValueException();
			}
		}

		public bool HasRequirements(IQuestProgress progress)
		{
			return Extensions.HasRequirements(progress, this);
		}


		public bool IsExpired(DateTime utcNow)
		{
			// A time equal to the expiry already counts as expired, matching the 0 returned by the
			// ExpireTime getters.
			return utcNow >= _expireTimeUtc;
		}


		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// _itemReward must be set before sending, while the dungeon is optional.
			_itemReward.SendTo(session, tested);
			if(_dungeon != null) {
				_dungeon.SendTo(session, tested);
			}
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// Only community quests send their tracker, and only after the quest itself.
			if(_questType == PitQuestType.Community) {
				CommunityTracker.SendTo(session, tested);
			}
		}

		protected override ISbNetCommand GetNetCommand()
		{
			if(_command == null) {
				_command = new CreateQuestCommand();
			}
			// The same command object is refilled from the current fields on every call.
			_command.Set(this);
			return _command;
		}

		public ShowQuestStoryCommand GetStoryCommand()
		{
			// Built on first use and kept until Story changes; it captures Id and Story at the
			// moment it is built.
			return _storyCommand ?? (_storyCommand = new ShowQuestStoryCommand {
				QuestId = Id,
				Story = _story
			});
		}


		public static string GetCategory(PitQuestType type, bool isDungeonNull)
		{
			// Gives six categories: each quest type has one name without a dungeon and another
			// with one, and any other type throws.
			switch(type) {
			case PitQuestType.Solo:
				return isDungeonNull ? "Invasion" : "Skirmish";
			case PitQuestType.Community:
				return isDungeonNull ? "Crusade" : "Assault";
			case PitQuestType.Guild:
				return isDungeonNull ? "Conquest" : "Raid";
			default:
				throw new EnumValueException();
			}
		}
	}
}
