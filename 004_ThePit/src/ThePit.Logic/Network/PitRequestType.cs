/*
 * Defines the one-byte codes that identify each kind of client request on the wire, and turns a
 * received code back into an object of the matching request class. Each request class reports its
 * own constant through TypeIdentityByte, and CreateFromByte switches on the same constants to
 * build a new instance of that class with default fields. The request classes shown fill their
 * fields only in Deserialize or their Get helpers, so the object returned here carries no data
 * yet. The nested PitRequestFactory exposes the switch through NUtility's ISbCommandFactory
 * interface. A code that has no case ends in an exception rather than a null result.
 */
using System;
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Network
{
    /// <summary>
    /// Values are not contiguous and do not follow declaration order: 1, 3, 5 and 11, among others,
    /// have no constant, and while most neighbours differ by two, some differ by one. Only the
    /// numeric value matters, because both the sending class and CreateFromByte refer to each
    /// constant by name. As byte constants, every code lies in 0 to 255; the highest used is 210.
    /// </summary>
    public static class PitRequestType
    {
        /// <summary>
        /// Codes 0, 1, 3 and 5 are unassigned, so receiving any of them reaches the default branch
        /// of CreateFromByte.
        /// </summary>
        public const byte RequestAccountLogin = 2;

        public const byte RequestAccountCreate = 4;

        public const byte RequestAccountResetPassword = 6;
        /// <summary>
        /// 7 and 9 are odd values placed between the even codes 6, 8 and 10. Each still has its own
        /// case in the switch.
        /// </summary>
        public const byte RequestUnlockPvP = 7;

        public const byte RequestSubmitPromoCode = 8;
        public const byte RequestSubmitMagicalSpell = 9;

        /// <summary>
        /// The classes these two codes create are named SearchRequestFighters and
        /// SearchRequestItems, so the class for a code can't always be found by adding Request to
        /// the constant's name.
        /// </summary>
        public const byte RequestSearchFighters = 10;
        public const byte RequestSearchItems = 12;

        public const byte RequestPlayerSearch = 14;
        public const byte RequestPlayer = 16;

        /// <summary>
        /// The mail-sending codes are out of numeric order. Guild mail is 15, between
        /// RequestPlayerSearch (14) and RequestPlayer (16), and mail to everyone is 21, after the
        /// read, delete and attachment codes (18 to 20). A new constant must avoid every value
        /// already taken, because CreateFromByte uses them all as case labels and C# rejects
        /// duplicate case labels at compile time.
        /// </summary>
        public const byte RequestMailSend = 17;
        public const byte RequestMailSendGuild = 15;
        public const byte RequestMailSendEveryone = 21;

        public const byte RequestMailRead = 18;
        public const byte RequestMailDelete = 19;
        public const byte RequestMailTakeAttachment = 20;

        public const byte RequestPlayerIgnore = 24;

        public const byte RequestPlayerFriend = 26;

        public const byte RequestInspectPlayer = 28;

        public const byte RequestInspectGuildMembers = 30;

        public const byte RequestInspectSquad = 32;

        public const byte RequestBattleAction = 34;

        public const byte RequestCreateBasicItem = 36;

        public const byte RequestItemUnequip = 38;

        public const byte RequestItemEquipSwap = 40;

        public const byte RequestItemSetSalePrice = 42;

        public const byte RequestItemBuy = 44;

        public const byte RequestItemScrap = 46;

        public const byte RequestItemUnbind = 48;

        public const byte RequestItemRepair = 50;

        public const byte RequestItemConsume = 52;

        public const byte RequestItemEnhance = 54;

        public const byte RequestFighterRepair = 56;

        /// <summary>
        /// 57 sits between the repair (56) and dismiss (58) codes; FighterReRollStatsRequest
        /// returns it from TypeIdentityByte.
        /// </summary>
        public const byte RequestFighterReRollStats = 57;

        public const byte RequestFighterDismiss = 58;

        public const byte RequestFighterSetSalePrice = 60;

        public const byte RequestFighterSetPortrait = 62;

        public const byte RequestFighterSetVisuals = 64;

        public const byte RequestFighterBuy = 66;

        public const byte RequestFighterToggleHelm = 68;
        public const byte RequestFighterToggleVanity = 70;
        public const byte RequestFighterToggleSex = 72;
        public const byte RequestFighterToggleAi = 74;

        public const byte RequestFighterRandomName = 76;

        public const byte RequestFighterAscend = 78;

        public const byte RequestFighterEnhance = 80;

        public const byte RequestSetTitle = 82;

        public const byte RequestSetSettings = 84;

        public const byte RequestChat = 86;

        public const byte RequestSquadDeploy = 88;

        public const byte RequestSquadAttack = 90;

        public const byte RequestSquadGuard = 92;

        public const byte RequestSquadSearch = 94;

        public const byte RequestSquadMove = 96;
        public const byte RequestSquadFollow = 97;
        public const byte RequestSquadExit = 98;

        public const byte RequestSquadCancelAction = 100;

        public const byte RequestInspectQuest = 102;

        public const byte RequestFighterHire = 104;

        public const byte RequestBattleJoin = 106;
        public const byte RequestBattleExit = 108;

        /// <summary>
        /// This code creates SquadSelectRequest, whose name puts the words in the other order.
        /// </summary>
        public const byte RequestSelectSquad = 110;

        public const byte RequestDungeonExit = 112;

        public const byte RequestGuildCreate = 114;

        public const byte RequestGuildSetMotd = 115;

        public const byte RequestGuildJoin = 116;

        public const byte RequestGuildRecruitmentToggle = 118;

        public const byte RequestGuildInviteAccept = 120;
        public const byte RequestGuildInviteReject = 122;

        public const byte RequestGuildInvite = 124;

        public const byte RequestGuildLeave = 126;
        public const byte RequestGuildHallDeploy = 128;
        public const byte RequestGuildHallRecall = 130;
        /// <summary>
        /// 131 is one above RequestGuildHallRecall; GuildHallEditRequest returns it from
        /// TypeIdentityByte, and the switch lists its case before the recall case, which has no
        /// effect on matching.
        /// </summary>
        public const byte RequestGuildHallEdit = 131;

        public const byte RequestGuildPromote = 132;
        public const byte RequestGuildDemote = 134;
        public const byte RequestGuildKick = 136;

        public const byte RequestGuildToggleSeeInvites = 138;

        /// <summary>
        /// 139 fills the gap between 138 and 140; GuildDepositRequest returns it.
        /// </summary>
        public const byte RequestGuildDeposit = 139;

        public const byte RequestCapIncreaseItems = 140;
        public const byte RequestCapIncreaseFighters = 142;

        /// <summary>
        /// Codes 144 to 190 are the constants whose names start with Super. 149 and 159 are odd
        /// values placed among even ones.
        /// </summary>
        public const byte RequestSuperSilence = 144;

        public const byte RequestSuperBan = 146;

        public const byte RequestSuperJoinGuild = 148;
        public const byte RequestSuperSetCaps = 149;

        public const byte RequestSuperAddMoney = 150;
        public const byte RequestSuperRemoveMoney = 152;

        public const byte RequestSuperAddTitle = 154;
        public const byte RequestSuperRemoveTitle = 156;

        public const byte RequestSuperGuildSetName = 158;
        /// <summary>
        /// This constant maps to SuperGuildClearMotdRequest, whose name differs from the constant's
        /// name.
        /// </summary>
        public const byte RequestSuperClearMotd = 159;

        public const byte RequestSuperFighterSetName = 160;
        public const byte RequestSuperItemSetName = 162;

        public const byte RequestSuperFighterClone = 164;
        public const byte RequestSuperFighterEnhance = 166;
        public const byte RequestSuperFighterMove = 168;

        public const byte RequestSuperItemClone = 170;
        public const byte RequestSuperItemEnhance = 172;
        public const byte RequestSuperItemMove = 174;

        public const byte RequestSuperFighterModStat = 176;
        public const byte RequestSuperFighterModRarity = 177;
        public const byte RequestSuperFighterModType = 178;
        public const byte RequestSuperFighterModRace = 180;
        public const byte RequestSuperFighterModLevel = 182;

        public const byte RequestSuperItemModStat = 184;
        public const byte RequestSuperItemModRarity = 186;
        public const byte RequestSuperItemModLevel = 188;
        public const byte RequestSuperItemModEnchant = 190;

        /// <summary>
        /// 210 stands apart from the rest, so 191 to 209 and 211 to 255 are unassigned, and any of
        /// those bytes throws in CreateFromByte.
        /// </summary>
        public const byte RequestMailGetPage = 210;

        /// <summary>
        /// Each call constructs a fresh object, never a shared one, so the caller can fill and keep
        /// the result without affecting later calls. The static Get helpers on the request classes
        /// instead hand out one reused object per class. Example: typeByte 57 gives a
        /// FighterReRollStatsRequest whose FighterId is still 0, while typeByte 3 throws.
        /// </summary>
        public static SbNetCommand CreateFromByte(byte typeByte)
        {
            // Every constant declared above has exactly one case here, so constants and cases must
            // change together. A constant without a case throws on receipt. A case whose class
            // returns a different constant from TypeIdentityByte would build a class other than
            // the one that was sent.
            switch (typeByte)
            {
                case RequestAccountLogin:
                    return new AccountLoginRequest();

                case RequestAccountCreate:
                    return new AccountCreateRequest();

                case RequestAccountResetPassword:
                    return new AccountResetPasswordRequest();

                case RequestUnlockPvP:
                    return new UnlockPvPRequest();

                case RequestSubmitPromoCode:
                    return new SubmitPromoCodeRequest();

                case RequestSubmitMagicalSpell:
                    return new SubmitMagicalSpellRequest();

                case RequestPlayer:
                    return new PlayerRequest();

                case RequestMailSend:
                    return new MailSendRequest();

                case RequestMailSendGuild:
                    return new MailSendGuildRequest();

                case RequestMailSendEveryone:
                    return new MailSendEveryoneRequest();

                case RequestMailRead:
                    return new MailReadRequest();

                case RequestMailDelete:
                    return new MailDeleteRequest();

                case RequestMailTakeAttachment:
                    return new MailTakeAttachmentRequest();

                case RequestPlayerSearch:
                    return new PlayerSearchRequest();

                case RequestPlayerIgnore:
                    return new PlayerIgnoreRequest();

                case RequestPlayerFriend:
                    return new PlayerFriendRequest();

                case RequestSearchFighters:
                    return new SearchRequestFighters();

                case RequestSearchItems:
                    return new SearchRequestItems();

                case RequestInspectPlayer:
                    return new InspectPlayerRequest();

                case RequestInspectSquad:
                    return new InspectSquadRequest();

                case RequestInspectGuildMembers:
                    return new InspectGuildMembersRequest();

                case RequestBattleAction:
                    return new BattleActionRequest();

                case RequestCreateBasicItem:
                    return new CreateBasicItemRequest();

                case RequestItemUnequip:
                    return new ItemUnequipRequest();

                case RequestItemEquipSwap:
                    return new ItemEquipSwapRequest();

                case RequestItemSetSalePrice:
                    return new ItemSetSalePriceRequest();

                case RequestItemBuy:
                    return new ItemBuyRequest();

                case RequestItemScrap:
                    return new ItemScrapRequest();

                case RequestItemUnbind:
                    return new ItemUnbindRequest();

                case RequestItemRepair:
                    return new ItemRepairRequest();

                case RequestItemConsume:
                    return new ItemConsumeRequest();

                case RequestItemEnhance:
                    return new ItemEnhanceRequest();

                case RequestFighterRepair:
                    return new FighterRepairRequest();

                case RequestFighterReRollStats:
                    return new FighterReRollStatsRequest();

                case RequestFighterDismiss:
                    return new FighterDismissRequest();

                case RequestFighterSetSalePrice:
                    return new FighterSetSalePriceRequest();

                case RequestFighterSetPortrait:
                    return new FighterSetPortraitRequest();

                case RequestFighterSetVisuals:
                    return new FighterSetVisualsRequest();

                case RequestFighterBuy:
                    return new FighterBuyRequest();

                case RequestFighterToggleHelm:
                    return new FighterToggleHelmRequest();

                case RequestFighterToggleSex:
                    return new FighterToggleSexRequest();

                case RequestFighterToggleVanity:
                    return new FighterToggleVanityRequest();

                case RequestFighterToggleAi:
                    return new FighterToggleAiRequest();

                case RequestFighterRandomName:
                    return new FighterRandomNameRequest();

                case RequestFighterAscend:
                    return new FighterAscendRequest();

                case RequestFighterEnhance:
                    return new FighterEnhanceRequest();

                case RequestChat:
                    return new ChatRequest();
                    
                case RequestSquadDeploy:
                    return new SquadDeployRequest();

                case RequestSquadAttack:
                    return new SquadAttackRequest();

                case RequestSquadGuard:
                    return new SquadGuardRequest();

                case RequestSquadSearch:
                    return new SquadSearchRequest();

                case RequestSquadMove:
                    return new SquadMoveRequest();

                case RequestSquadFollow:
                    return new SquadFollowRequest();

                case RequestSquadExit:
                    return new SquadExitRequest();

                case RequestSquadCancelAction:
                    return new SquadCancelActionRequest();

                case RequestInspectQuest:
                    return new InspectQuestRequest();

                case RequestFighterHire:
                    return new FighterHireRequest();

                case RequestBattleJoin:
                    return new BattleJoinRequest();

                case RequestBattleExit:
                    return new BattleExitRequest();
                    
                case RequestSelectSquad:
                    return new SquadSelectRequest();

                case RequestDungeonExit:
                    return new DungeonExitRequest();

                case RequestGuildCreate:
                    return new GuildCreateRequest();

                case RequestGuildSetMotd:
                    return new GuildSetMotdRequest();

                case RequestGuildJoin:
                    return new GuildJoinRequest();

                case RequestGuildRecruitmentToggle:
                    return new GuildRecruitmentToggleRequest();

                case RequestGuildInviteAccept:
                    return new GuildInviteAcceptRequest();

                case RequestGuildInviteReject:
                    return new GuildInviteRejectRequest();

                case RequestGuildInvite:
                    return new GuildInviteRequest();

                case RequestGuildLeave:
                    return new GuildLeaveRequest();

                case RequestGuildHallDeploy:
                    return new GuildHallDeployRequest();

                case RequestGuildHallEdit:
                    return new GuildHallEditRequest();

                case RequestGuildHallRecall:
                    return new GuildHallRecallRequest();

                case RequestGuildPromote:
                    return new GuildPromoteRequest();

                case RequestGuildDemote:
                    return new GuildDemoteRequest();

                case RequestGuildKick:
                    return new GuildKickRequest();

                case RequestGuildToggleSeeInvites:
                    return new GuildToggleSeeInvitesRequest();

                case RequestGuildDeposit:
                    return new GuildDepositRequest();

                case RequestCapIncreaseItems:
                    return new CapIncreaseItemsRequest();

                case RequestCapIncreaseFighters:
                    return new CapIncreaseFightersRequest();

                case RequestSuperSilence:
                    return new SuperSilenceRequest();

                case RequestSuperBan:
                    return new SuperBanRequest();

                case RequestSuperJoinGuild:
                    return new SuperJoinGuildRequest();

                case RequestSuperSetCaps:
                    return new SuperSetCapsRequest();

                case RequestSuperAddMoney:
                    return new SuperAddMoneyRequest();

                case RequestSuperRemoveMoney:
                    return new SuperRemoveMoneyRequest();

                case RequestSuperAddTitle:
                    return new SuperAddTitleRequest();

                case RequestSuperRemoveTitle:
                    return new SuperRemoveTitleRequest();

                case RequestSetTitle:
                    return new SetTitleRequest();

                case RequestSetSettings:
                    return new SetSettingsRequest();

                case RequestSuperGuildSetName:
                    return new SuperGuildSetNameRequest();

                case RequestSuperClearMotd:
                    return new SuperGuildClearMotdRequest();

                case RequestSuperFighterSetName:
                    return new SuperFighterSetNameRequest();

                case RequestSuperItemSetName:
                    return new SuperItemSetNameRequest();

                case RequestSuperFighterClone:
                    return new SuperFighterCloneRequest();

                case RequestSuperFighterEnhance:
                    return new SuperFighterEnhanceRequest();

                case RequestSuperItemClone:
                    return new SuperItemCloneRequest();

                case RequestSuperItemEnhance:
                    return new SuperItemEnhanceRequest();

                case RequestSuperFighterMove:
                    return new SuperFighterMoveRequest();

                case RequestSuperItemMove:
                    return new SuperItemMoveRequest();

                case RequestSuperFighterModStat:
                    return new SuperFighterModStatRequest();

                case RequestSuperFighterModRarity:
                    return new SuperFighterModRarityRequest();

                case RequestSuperFighterModType:
                    return new SuperFighterModTypeRequest();

                case RequestSuperFighterModRace:
                    return new SuperFighterModRaceRequest();

                case RequestSuperFighterModLevel:
                    return new SuperFighterModLevelRequest();

                case RequestSuperItemModStat:
                    return new SuperItemModStatRequest();

                case RequestSuperItemModRarity:
                    return new SuperItemModRarityRequest();

                case RequestSuperItemModLevel:
                    return new SuperItemModLevelRequest();

                case RequestSuperItemModEnchant:
                    return new SuperItemModEnchantRequest();

                case RequestMailGetPage:
                    return new MailGetPageRequest();

                // Unknown codes raise a plain System.Exception carrying the byte value, for
                // example "Unrecognized PitRequestType typeByte: 3". No more specific exception
                // type is used, so callers can only catch it as Exception.
                default:
                    throw new Exception("Unrecognized PitRequestType typeByte: " + typeByte);
            }
        }

        /// <summary>
        /// Holds no state: Create forwards to CreateFromByte, so every instance behaves the same
        /// way, and the exception for unknown codes passes straight through.
        /// </summary>
        public class PitRequestFactory : ISbCommandFactory
        {
            public SbNetCommand Create(byte typeByte)
            {
                return PitRequestType.CreateFromByte(typeByte);
            }
        }
    }
}
