/*
 * Models a guild as a network-sendable object that owns its members, stats, money, channels and
 * quest tracker, each built in the constructor with a link back to the guild. Most setters compare
 * before writing and call OnChanged only on a real change. OnChanged drops the lazily built
 * portrait URL and file name so they are rebuilt from current state. Guild chat goes through Send,
 * which keeps a bounded history and pushes each message to connected members. When the guild is
 * sent to a session, its stats and money follow, and its quest tracker follows only for a session
 * that owns the guild.
 */
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Guilds;

public class PitGuild : PitObject
{
	public readonly GuildMembers         Members;
	public readonly GuildStats           Stats;
	public readonly GuildMoney           Money;
	public readonly GuildChannels        Channels;
	public readonly GuildQuestTracker    QuestTracker;
	/// <summary>
	/// Newest entry is last; Send drops the oldest once the count passes CHAT_HISTORY_LINES_MAX.
	/// </summary>
	public readonly List<ShowChatCommand> LastChatCommands = new List<ShowChatCommand>();

	private bool         _openRecruitment;
	private PitDungeon   _guildHallDungeon;
	private string       _portraitUrl;
	private string       _portraitFileName;
	private DungeonNode  _publicGuildHallEntrance;
	private DireFaction  _faction;

	private string _publicMotd  = string.Empty;
	private string _privateMotd = string.Empty;

	private CreateGuildCommand _command;
	/// <summary>
	/// These two cached MOTD commands are built on demand and kept until the PrivateMotd setter
	/// clears them.
	/// </summary>
	private SetGuildPrivateMotdCommand _setPrivateMotdCommand;
	private ShowChatCommand _ShowMotdChatCommand;

	public override IEnumerable<GameEventChannel> EventChannels
	{
		get { return Channels.Values; }
	}

	public string PortraitUrl
	{
		get
		{
			// Built once from the guild and reused until OnChanged clears it.
			if (string.IsNullOrEmpty(_portraitUrl))
				_portraitUrl = ArmoryUrlHelper.GetPortrait(this);

			return _portraitUrl;
		}
	}

	public string PortraitFileName
	{
		get
		{
			if (!string.IsNullOrEmpty(_portraitFileName))
				return _portraitFileName;

			// For a stripped name of IronFist this yields guild_ironfist.jpg, which is cached
			// until OnChanged.
			string safeName = RegexHelper.StripToAlphaNumeric(Name);
			_portraitFileName = $"guild_{safeName}.jpg".ToLower();
			return _portraitFileName;
		}
	}

	public bool OpenRecruitment
	{
		get { return _openRecruitment; }
		set
		{
			if (_openRecruitment == value) return;
			_openRecruitment = value;
			OnChanged();
		}
	}

	public int MemberMax
	{
		get
		{
			// Base cap plus a bonus per barracks, clamped to GUILD_MEMBER_MAX; with two barracks
			// it is MIN plus twice PER_BARRACKS, unless that reaches the maximum.
			int max = PitConstants.GUILD_MEMBER_CAP_MIN + PitConstants.GUILD_MEMBER_CAP_PER_BARRACKS * Stats.GuildHallCountBarracks;
			return (max >= PitConstants.GUILD_MEMBER_MAX) ? PitConstants.GUILD_MEMBER_MAX : max;
		}
	}

	public bool IsFull
	{
		// Uses Stats.MemberCount, not Members.Count, for both IsFull and IsEmpty.
		get { return Stats.MemberCount >= MemberMax; }
	}
	
	public bool IsEmpty
	{
		get { return Stats.MemberCount <= 0; }
	}

	public PitDungeon GuildHallDungeon
	{
		get { return _guildHallDungeon; }
		set
		{
			if (_guildHallDungeon == value) return;
			// The field is set before the dungeons' Guild links change. The old dungeon is
			// unlinked only if it still points at this guild, so a hall already claimed by another
			// guild keeps that link.
			PitDungeon dung = _guildHallDungeon;
			_guildHallDungeon = value;

			if (dung != null && dung.Guild == this)
				dung.Guild = null;
					
			if (_guildHallDungeon != null)
				_guildHallDungeon.Guild = this;
		}
	}

	public DungeonNode PublicGuildHallEntrance
	{
		get { return _publicGuildHallEntrance; }
	}

	public bool IsAI
	{
		// Any faction other than NULL makes the guild count as AI.
		get { return _faction != DireFaction.NULL; }
	}

	public DireFaction Faction
	{
		get { return _faction; }
		set
		{
			if (_faction == value) return;
			_faction = value;
			OnChanged();
		}
	}

	public string PublicMotd
	{
		get { return _publicMotd; }
		set
		{
			if (_publicMotd == value) return;
			_publicMotd = value;
			OnChanged();
		}
	}

	public string PrivateMotd
	{
		get { return _privateMotd; }
		set
		{
			// Unlike the other setters this raises no OnChanged; it drops both cached MOTD
			// commands so the next Get builds them from the new text.
			if (_privateMotd == value) return;
			_privateMotd = value;
			
			// Invalidate Last
			_setPrivateMotdCommand = null;
			_ShowMotdChatCommand   = null;
		}
	}

	public PitGuild()
	{
		Members      = new GuildMembers(this);
		Stats        = new GuildStats(this);
		Money        = new GuildMoney(this);
		Channels     = new GuildChannels(this);
		QuestTracker = new GuildQuestTracker(this);
	}

	internal void SetGuildHallEntrance(DungeonNode node)
	{
		_publicGuildHallEntrance = node;
	}

	public PitPlayer GetLeader()
	{
		// HashSet order is unspecified, so when several members hold Leader rank or above, any one
		// of them may be returned; returns null when none does.
		return Members.Values.FirstOrDefault(o => o.GuildRank >= GuildRankType.Leader);
	}

	public void Send(string text, ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null)
	{
		Send(ShowChatCommand.Get(ChatFilterType.Guild, text, contextA, contextB, contextC));
	}

	public void Send(ShowChatCommand command)
	{
		// One entry is added per call, so a single RemoveAt keeps the history at
		// CHAT_HISTORY_LINES_MAX at most.
		LastChatCommands.Add(command);
		if (LastChatCommands.Count > PitConstants.CHAT_HISTORY_LINES_MAX)
			LastChatCommands.RemoveAt(0);
		
		foreach (PitPlayer person in Members.Values)
		{
			// Members who are offline get nothing here.
			if (!person.IsConnected) continue;
			person.MySession.Send(command);
		}
	}

	protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{
		
	}

	protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
	{
		Stats.SendTo(session, tested);
		Money.SendTo(session, tested);
		
		// Stats and money go to every session, but quest progress only to a session that owns this
		// guild.
		if (session.IsOwner(this))
			QuestTracker.SendTo(session, tested);
	}

	protected override ISbNetCommand GetNetCommand()
	{
		// One command instance is reused and refilled with the current guild state on each call.
		if (_command == null)
			_command = new CreateGuildCommand();

		_command.Set(this);
		return _command;
	}

	public ShowChatCommand GetShowMotdChatCommand()
	{
		// The text is fixed when first built, e.g. "Private MOTD: Raid at eight", and reused until
		// PrivateMotd changes.
		return _ShowMotdChatCommand ??= ShowChatCommand.Get(ChatFilterType.Guild, "Private MOTD: " + PrivateMotd, null, null, null);
	}

	public SetGuildPrivateMotdCommand GetSetPrivateMotdCommand()
	{
		if (_setPrivateMotdCommand != null)
			return _setPrivateMotdCommand;
		
		_setPrivateMotdCommand = new SetGuildPrivateMotdCommand();
		_setPrivateMotdCommand.Set(this);
		return _setPrivateMotdCommand;
	}

	protected override void OnChanged()
	{
		// Caches are cleared before base.OnChanged, so anything that runs from it reads fresh
		// portrait values.
		_portraitUrl      = null;
		_portraitFileName = null;
		base.OnChanged();
	}
}
