/*
 * Defines the event argument types the client raises for battle waits, search results, inspection
 * screens, money and equipment changes and level-ups. Each type overrides Filter to choose the
 * chat category it appears under, and GetLogMessage to append a one-line text to the supplied
 * builder. None of them reads the client argument. All are tagged Debug except combat text
 * (BattleEvent) and fighter level (MajorEvent), and the PvP unlock popup and the quest story write
 * no log text at all.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
	/// <summary>
	/// Battle, fighter and action time come from the base class; this type adds only the log
	/// wording and the Debug filter.
	/// </summary>
	public class FighterWaitsEventArgs : FighterBattleActionEventArgs
	{
		public override ChatFilterType Filter => ChatFilterType.Debug;

		public FighterWaitsEventArgs(PitBattle battle, PitFighter fighter, int actionTime)
			: base(battle, fighter, actionTime)
		{
		}

		/// <summary>
		/// With an ActionTime of 25, the message is the fighter followed by " waits... (+25 T)".
		/// </summary>
		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append(Fighter);
			sb.Append(" waits... (+");
			sb.Append(ActionTime);
			sb.Append(" T)");
		}
	}

	public class SearchResultPlayersEventArgs : GameEventArgs
	{
		/// <summary>
		/// Players must not be null, because GetLogMessage reads its Length.
		/// </summary>
		public readonly PitPlayer[] Players;
		public readonly int Page;
		public readonly int MaxPage;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public SearchResultPlayersEventArgs(PitPlayer[] players, int page, int maxPage)
		{
			Players = players;
			Page = page;
			MaxPage = maxPage;
		}

		/// <summary>
		/// Ten players on page 2 of 5 give "Search Result: 10 Players (Page 2 / 5)".
		/// </summary>
		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Search Result: ");
			sb.Append(Players.Length);
			sb.Append(" Players (Page ");
			sb.Append(Page);
			sb.Append(" / ");
			sb.Append(MaxPage);
			sb.Append(")");
		}
	}

	/// <summary>
	/// Carries only the page number, for a search that produced no result array.
	/// </summary>
	public class SearchResultNullEventArgs : GameEventArgs
	{
		public readonly int Page;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public SearchResultNullEventArgs(int page)
		{
			Page = page;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Search Result: NULL (Page ");
			sb.Append(Page);
			sb.Append(")");
		}
	}

	public class ShowCombatTextEventArgs : GameEventArgs
	{
		/// <summary>
		/// Stored as given and appended verbatim as the log message, so any formatting must already
		/// be in the string.
		/// </summary>
		public readonly string OriginalText;

		public override ChatFilterType Filter => ChatFilterType.BattleEvent;

		public ShowCombatTextEventArgs(string text)
		{
			OriginalText = text;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append(OriginalText);
		}
	}

	public class ShowPlayerMoneyChangeEventArgs : GameEventArgs
	{
		public readonly PitPlayer Player;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowPlayerMoneyChangeEventArgs(PitPlayer player)
		{
			Player = player;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append(Player);
			sb.Append("'s money changed");
		}
	}

	public class ShowFighterEquipmentChangeEventArgs : GameEventArgs
	{
		public readonly PitFighter Fighter;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowFighterEquipmentChangeEventArgs(PitFighter fighter)
		{
			Fighter = fighter;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append(Fighter);
			sb.Append("'s equipment changed");
		}
	}

	public class ShowFighterListEventArgs : GameEventArgs
	{
		public readonly PitFighter[] Fighters;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowFighterListEventArgs(PitFighter[] fighters)
		{
			Fighters = fighters;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Show Fighters (");
			sb.Append(Fighters.Length);
			sb.Append(")");
		}
	}

	public class ShowUnlockPvPPopupEventArgs : GameEventArgs
	{
		public override ChatFilterType Filter => ChatFilterType.Debug;

		/// <summary>
		/// Appends nothing, so this event contributes an empty log line.
		/// </summary>
		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
		}
	}

	public class ShowFighterEditorEventArgs : GameEventArgs
	{
		public readonly PitFighter Fighter;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowFighterEditorEventArgs(PitFighter fighter)
		{
			Fighter = fighter;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Show Editor: ");
			sb.Append(Fighter);
		}
	}

	public class ShowNewFighterEventArgs : GameEventArgs
	{
		public readonly PitFighter Fighter;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowNewFighterEventArgs(PitFighter fighter)
		{
			Fighter = fighter;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Inspect ");
			sb.Append(Fighter);
		}
	}

	public class ShowNewItemEventArgs : GameEventArgs
	{
		public readonly PitItem Item;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowNewItemEventArgs(PitItem item)
		{
			Item = item;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Inspect ");
			sb.Append(Item);
		}
	}

	public class ShowQuestStoryEventArgs : GameEventArgs
	{
		/// <summary>
		/// Kept for whoever handles the event; GetLogMessage does not append it.
		/// </summary>
		public readonly string Story;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public ShowQuestStoryEventArgs(string story)
		{
			Story = story;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
		}
	}

	/// <summary>
	/// Unlike the player search result, this carries no maximum page, so its message shows only the
	/// current page. Fighters must not be null, because its Length is logged.
	/// </summary>
	public class SearchResultFightersEventArgs : GameEventArgs
	{
		public readonly int Page;
		public readonly PitFighter[] Fighters;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public SearchResultFightersEventArgs(int page, PitFighter[] fighters)
		{
			Page = page;
			Fighters = fighters;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Search Result: ");
			sb.Append(Fighters.Length);
			sb.Append(" Fighters (Page ");
			sb.Append(Page);
			sb.Append(")");
		}
	}

	/// <summary>
	/// Items must not be null, because its Length is logged; the message has the same shape as the
	/// fighter search result.
	/// </summary>
	public class SearchResultItemsEventArgs : GameEventArgs
	{
		public readonly int Page;
		public readonly PitItem[] Items;

		public override ChatFilterType Filter => ChatFilterType.Debug;

		public SearchResultItemsEventArgs(int page, PitItem[] items)
		{
			Page = page;
			Items = items;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Search Result: ");
			sb.Append(Items.Length);
			sb.Append(" Items (Page ");
			sb.Append(Page);
			sb.Append(")");
		}
	}

	public class ShowFighterLevelEventArgs : GameEventArgs
	{
		public readonly PitFighter Fighter;
		public readonly int Level;

		/// <summary>
		/// Apart from combat text, this is the only event here not tagged Debug, so level-ups reach
		/// a different chat category from the other notices.
		/// </summary>
		public override ChatFilterType Filter => ChatFilterType.MajorEvent;

		public ShowFighterLevelEventArgs(PitFighter fighter, int level)
		{
			Fighter = fighter;
			Level = level;
		}

		/// <summary>
		/// A fighter reaching level 5 logs as the fighter followed by " is Level 5!".
		/// </summary>
		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append(Fighter);
			sb.Append(" is Level ");
			sb.Append(Level);
			sb.Append("!");
		}
	}
}
