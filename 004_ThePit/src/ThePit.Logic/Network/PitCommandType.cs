/*
 * Maps each network command type byte to a new command object. Every type is a byte constant, and
 * CreateFromByte switches on the byte to build the matching command, with ShowChatCommand obtained
 * through its static GetNew. An unknown byte throws. The nested PitCommandFactory exposes the same
 * lookup through the ISbCommandFactory interface.
 */
using System;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Network {
	public static class PitCommandType {
		/// <summary>
		/// Each value must fit in a byte and be unique, because the switch below uses them as case
		/// labels and duplicates would not compile. Leading zeros do not mean octal in C#, so 099
		/// is 99 and 0104 is 104. The list is not in numeric order and leaves gaps such as 2, 4 and
		/// 6. Adding a command takes both a constant here and a case in CreateFromByte; otherwise
		/// that byte throws.
		/// </summary>
		public const byte
			CommandSync = 001,

			CommandAuthFailed = 003,
			CommandAuthSuccess = 005,
			CommandLoginSuccess = 007,
			CommandSetSquadBattleStatus = 009,
			CommandSetFighterStats = 099,
			CommandSetFighterVisuals = 011,
			CommandSetFighterEquipment = 013,
			CommandSetPlayerMoney = 015,
			CommandSetPlayerStats = 017,
			CommandSetPlayerCaps = 031,
			CommandSetPlayerQuestTracker = 032,
			CommandSetQuestCommunityTracker = 034,
			CommandSetPlayerSettings = 021,
			CommandSetMailboxPage = 022,
			CommandShowMail = 020,
			CommandClearMailbox = 026,
			CommandSetPlayerTitles = 023,
			CommandSetPlayerKeychain = 024,
			CommandSetPlayerMap = 025,
			CommandSetPlayerBattleStatus = 027,
			CommandSetPlayerOnlineStatus = 029,
			CommandSetPlayerSocial = 019,
			CommandSetPlayerModStatus = 033,

			CommandCreateDungeon = 035,
			CommandCreatePlayer = 037,
			CommandCreateSquad = 039,
			CommandCreateQuest = 040,
			CommandSetSquadState = 041,
			CommandSetSquadStateFollowTarget = 042,
			CommandSetSquadStateMoveTarget = 044,
			CommandSetSquadNode = 043,
			CommandSetSquadHidden = 045,
			CommandShowSquadMove = 047,
			CommandCreateFighter = 049,

			CommandSetDungeonNode = 145,

			CommandCreateGuild = 051,
			CommandSetGuildMoney = 052,
			CommandSetGuildStats = 053,
			CommandSetGuildQuestTracker = 050,
			CommandSetGuildPrivateMotd = 054,

			CommandSetItemLocation = 056,

			CommandCreateWeaponItem = 055,
			CommandCreateArmorItem = 057,
			CommandCreateTrinketItem = 059,
			CommandCreateConsumableItem = 061,

			CommandShowQuestStory = 063,
			CommandDeleteItem = 065,
			CommandDeleteSquad = 067,

			CommandShowPopup = 069,
			CommandShowJimmy = 070,
			CommandShowChat = 071,
			CommandShowUnlockPvPPopup = 073,
			CommandShowNewItem = 075,
			CommandShowNewFighter = 077,
			CommandShowFighterEditor = 079,
			CommandShowFighterList = 081,
			CommandShowBattleJoinPrompt = 083,

			CommandSetBattle = 085,
			CommandSetBattleFighters = 087,
			CommandSetBattleActiveFighter = 135,
			CommandBattleEnter = 089,
			CommandBattleExit = 091,

			CommandDungeonEnter = 093,
			CommandDungeonExit = 095,

			CommandSearchResultPlayers = 137,
			CommandSearchResultItems = 139,
			CommandSearchResultFighters = 141,
			CommandSearchResultNull = 143,

			CommandSetEquipmentStats = 097,

			CommandShowGuildInvite = 101,
			CommandShowBattleReport = 0104,
			CommandBattleAttackMissed = 105,
			CommandBattleAttackMissedTarget = 107,
			CommandBattleAttackHealedTarget = 109,
			CommandBattleAttackHastedTarget = 111,

			CommandBattleAttackDamagedTarget = 113,
			CommandBattleFighterTaunted = 114,
			CommandBattleFighterMoved = 115,
			CommandBattleFighterTurned = 117,
			CommandBattleFighterKnockback = 119,
			CommandBattleFighterDashed = 121,
			CommandBattleFighterPushed = 123,
			CommandBattleFighterWait = 125,
			CommandBattleFighterRest = 127,
			CommandBattleFighterGuard = 129,
			CommandBattleFighterExit = 133;

		/// <exception cref="Exception">typeByte not recognized</exception>
		public static SbNetCommand CreateFromByte(byte typeByte) {
			// Matching is by value, so the order of the cases has no effect on dispatch. Every
			// case except ShowChat constructs a fresh object, so each byte read gets its own
			// instance for Deserialize to fill.
			switch (typeByte) {
				case CommandSync:
					return new SyncCommand();

				// Auth and login replies use odd values 3, 5 and 7, while the fighter stats type
				// sits apart at 99.
				case CommandAuthFailed:
					return new AuthFailedCommand();
				case CommandAuthSuccess:
					return new AuthSuccessCommand();
				case CommandLoginSuccess:
					return new LoginSuccessCommand();
				case CommandSetSquadBattleStatus:
					return new SetSquadBattleStatusCommand();
				case CommandSetFighterStats:
					return new SetFighterStatsCommand();
				case CommandSetFighterVisuals:
					return new SetFighterVisualsCommand();
				case CommandSetFighterEquipment:
					return new SetFighterEquipmentCommand();
				case CommandSetPlayerMoney:
					return new SetPlayerMoneyCommand();
				case CommandSetPlayerStats:
					return new SetPlayerStatsCommand();
				// The quest tracker bytes 32 and 34 are even values placed among mostly odd
				// player-related codes.
				case CommandSetPlayerCaps:
					return new SetPlayerCapsCommand();
				case CommandSetPlayerQuestTracker:
					return new SetPlayerQuestTrackerCommand();
				case CommandSetQuestCommunityTracker:
					return new SetQuestCommunityTrackerCommand();
				case CommandSetPlayerSettings:
					return new SetPlayerSettingsCommand();
				case CommandSetMailboxPage:
					return new SetMailboxPageCommand();
				case CommandShowMail:
					return new ShowMailCommand();
				case CommandClearMailbox:
					return new ClearMailboxCommand();
				case CommandSetPlayerMap:
					return new SetPlayerMapCommand();
				case CommandSetPlayerTitles:
					return new SetPlayerTitlesCommand();
				case CommandSetPlayerKeychain:
					return new SetPlayerKeychainCommand();
				case CommandSetPlayerBattleStatus:
					return new SetPlayerBattleStatusCommand();
				case CommandSetPlayerOnlineStatus:
					return new SetPlayerOnlineStatusCommand();
				case CommandSetPlayerSocial:
					return new SetPlayerSocialCommand();
				case CommandSetPlayerModStatus:
					return new SetPlayerModStatusCommand();

				// The quest story byte 63 is listed among the create and squad cases, but its
				// value lies with the item codes.
				case CommandShowQuestStory:
					return new ShowQuestStoryCommand();
				case CommandCreateDungeon:
					return new CreateDungeonCommand();
				case CommandCreatePlayer:
					return new CreatePlayerCommand();
				case CommandCreateSquad:
					return new CreateSquadCommand();
				case CommandCreateQuest:
					return new CreateQuestCommand();
				case CommandSetSquadState:
					return new SetSquadStateCommand();
				case CommandSetSquadStateFollowTarget:
					return new SetSquadStateFollowTargetCommand();
				case CommandSetSquadStateMoveTarget:
					return new SetSquadStateMoveTargetCommand();
				case CommandSetSquadNode:
					return new SetSquadNodeCommand();
				case CommandCreateFighter:
					return new CreateFighterCommand();

				// Squad hidden (45) and show move (47) sit after the fighter create case (49),
				// which has no bearing on matching.
				case CommandSetSquadHidden:
					return new SetSquadHiddenCommand();
				case CommandShowSquadMove:
					return new ShowSquadMoveCommand();

				// Guild codes span 50 to 54. The quest tracker value 50 is lower than the guild
				// create value 51.
				case CommandCreateGuild:
					return new CreateGuildCommand();
				case CommandSetGuildStats:
					return new SetGuildStatsCommand();
				case CommandSetGuildMoney:
					return new SetGuildMoneyCommand();
				case CommandSetGuildQuestTracker:
					return new SetGuildQuestTrackerCommand();
				case CommandSetGuildPrivateMotd:
					return new SetGuildPrivateMotdCommand();

				case CommandSetEquipmentStats:
					return new SetEquipmentStatsCommand();

				// Item location is 56, which falls between the weapon (55) and armor (57) create
				// codes.
				case CommandSetItemLocation:
					return new SetItemLocationCommand();

				case CommandCreateConsumableItem:
					return new CreateConsumableItemCommand();
				case CommandCreateArmorItem:
					return new CreateArmorItemCommand();
				case CommandCreateTrinketItem:
					return new CreateTrinketItemCommand();
				case CommandCreateWeaponItem:
					return new CreateWeaponItemCommand();
				case CommandDeleteItem:
					return new DeleteItemCommand();

				case CommandDeleteSquad:
					return new DeleteSquadCommand();

				case CommandShowPopup:
					return new ShowPopupCommand();
				case CommandShowJimmy:
					return new ShowJimmyCommand();
				case CommandShowChat:
					// This is the only case built through a static GetNew instead of a
					// constructor.
					return ShowChatCommand.GetNew();
				case CommandShowUnlockPvPPopup:
					return new ShowUnlockPvPPopupCommand();
				case CommandShowNewItem:
					return new ShowNewItemCommand();
				case CommandShowNewFighter:
					return new ShowNewFighterCommand();
				case CommandShowFighterEditor:
					return new ShowFighterEditorCommand();
				case CommandShowFighterList:
					return new ShowFighterListCommand();
				case CommandShowBattleJoinPrompt:
					return new ShowBattleJoinPromptCommand();
				case CommandShowGuildInvite:
					return new ShowGuildInviteCommand();
				// The battle report type is the 0104 constant, read as decimal 104.
				case CommandShowBattleReport:
					return new ShowBattleReportCommand();

				// Battle and dungeon enter and exit use the odd values 85 to 95, and the active
				// fighter type 135 is grouped with the battle attack cases below.
				case CommandSetBattle:
					return new SetBattleCommand();
				case CommandSetBattleFighters:
					return new SetBattleFightersCommand();
				case CommandBattleEnter:
					return new BattleEnterCommand();
				case CommandBattleExit:
					return new BattleExitCommand();
				case CommandDungeonEnter:
					return new DungeonEnterCommand();
				case CommandDungeonExit:
					return new DungeonExitCommand();

				// The battle action results run from 105 to 133, mostly odd, with the taunt result
				// at 114.
				case CommandBattleAttackMissed:
					return new BattleAttackMissedCommand();
				case CommandBattleAttackMissedTarget:
					return new BattleAttackMissedTargetCommand();
				case CommandBattleAttackHealedTarget:
					return new BattleAttackHealedTargetCommand();
				case CommandBattleAttackHastedTarget:
					return new BattleAttackHastedTargetCommand();
				case CommandBattleAttackDamagedTarget:
					return new BattleAttackDamagedTargetCommand();
				case CommandBattleFighterTaunted:
					return new BattleFighterTauntedCommand();
				case CommandBattleFighterMoved:
					return new BattleFighterMovedCommand();
				case CommandBattleFighterTurned:
					return new BattleFighterTurnedCommand();
				case CommandBattleFighterKnockback:
					return new BattleFighterKnockbackCommand();
				case CommandBattleFighterDashed:
					return new BattleFighterDashedCommand();
				case CommandBattleFighterPushed:
					return new BattleFighterPushedCommand();
				case CommandBattleFighterWait:
					return new BattleFighterWaitCommand();
				case CommandBattleFighterGuard:
					return new BattleFighterGuardCommand();
				case CommandBattleFighterRest:
					return new BattleFighterRestCommand();
				case CommandBattleFighterExit:
					return new BattleFighterExitCommand();
				case CommandSetBattleActiveFighter:
					return new SetBattleActiveFighterCommand();

				// The search result types use the odd values 137 to 143.
				case CommandSearchResultPlayers:
					return new SearchResultPlayersCommand();
				case CommandSearchResultItems:
					return new SearchResultItemsCommand();
				case CommandSearchResultFighters:
					return new SearchResultFightersCommand();
				case CommandSearchResultNull:
					return new SearchResultNullCommand();

				// Dungeon node is 145, the highest value in the table, and is checked last only by
				// position.
				case CommandSetDungeonNode:
					return new SetDungeonNodeCommand();
			}

			// For example, byte 2 has no constant and ends here with the message "Unrecognized
			// PitCommandType typeByte: 2".
			throw new Exception("Unrecognized PitCommandType typeByte: " + typeByte);
		}

		/// <summary>
		/// Adapts the static CreateFromByte to ISbCommandFactory, so its result and exception match
		/// CreateFromByte exactly.
		/// </summary>
		public class PitCommandFactory : ISbCommandFactory {
			public SbNetCommand Create(byte typeByte) {
				return CreateFromByte(typeByte);
			}
		}
	}
}
