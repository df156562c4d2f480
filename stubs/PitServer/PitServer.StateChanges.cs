// Stand-in for the game server's state changes (stubs/PitServer): the requests that would change the
// world reach these handlers after PitServer.Dispatch has printed them with their fields. They are not played, but for
// a hire and a search of the player's squad: answered with the new fighter or the found item, as the client shows them.
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Network;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network.Requests;

namespace ThePit.Stubs.Server
{
    public partial class PitServer
    {
        #region Hire and search (answered)

        // The new fighter (with its owner, so the price paid), then NewFighterPanel.
        public void Execute(IServerSession session, FighterHireRequest request)
        {
            PitFighter fighter = _world.HireFighter(session.Player, request.Type, request.IsHardcore);
            session.Player.Money.Value -= request.IsHardcore ? SilverCost.HIRE_HARDCORE_FIGHTER : SilverCost.HIRE_NORMAL_FIGHTER;
            session.Send(fighter);
            session.Send(ShowNewFighterCommand.Get(fighter));
        }

        // The item found (with its owner, so the silvers found), then NewItemPanel.
        public void Execute(IServerSession session, SquadSearchRequest request)
        {
            if (!_world.Squads.TryGetValue(request.SquadId, out PitSquad squad) || squad.Player != session.Player)
            {
                return;
            }
            PitItem item = _world.FindLoot(squad);
            int silvers = 10 * squad.MyDungeon.Level;
            session.Player.Money.Value += silvers;
            session.Send(item);
            session.Send(ShowNewItemCommand.Get(item, silvers));
        }

        #endregion

        #region State changes (printed, not played)

        public void Execute(IServerSession session, SubmitPromoCodeRequest request)
        {
        }

        public void Execute(IServerSession session, SubmitMagicalSpellRequest request)
        {
        }

        public void Execute(IServerSession session, UnlockPvPRequest request)
        {
        }

        public void Execute(IServerSession session, SetSettingsRequest request)
        {
        }

        public void Execute(IServerSession session, PlayerFriendRequest request)
        {
        }

        public void Execute(IServerSession session, PlayerIgnoreRequest request)
        {
        }

        public void Execute(IServerSession session, CreateBasicItemRequest request)
        {
        }

        public void Execute(IServerSession session, ItemUnequipRequest request)
        {
        }

        public void Execute(IServerSession session, ItemEquipSwapRequest request)
        {
        }

        public void Execute(IServerSession session, ItemSetSalePriceRequest request)
        {
        }

        public void Execute(IServerSession session, ItemScrapRequest request)
        {
        }

        public void Execute(IServerSession session, ItemBuyRequest request)
        {
        }

        public void Execute(IServerSession session, ItemRepairRequest request)
        {
        }

        public void Execute(IServerSession session, ItemUnbindRequest request)
        {
        }

        public void Execute(IServerSession session, ItemConsumeRequest request)
        {
        }

        public void Execute(IServerSession session, ItemEnhanceRequest request)
        {
        }

        public void Execute(IServerSession session, FighterRepairRequest request)
        {
        }

        public void Execute(IServerSession session, FighterReRollStatsRequest request)
        {
        }

        public void Execute(IServerSession session, FighterDismissRequest request)
        {
        }

        public void Execute(IServerSession session, FighterBuyRequest request)
        {
        }

        public void Execute(IServerSession session, FighterSetSalePriceRequest request)
        {
        }

        public void Execute(IServerSession session, FighterSetVisualsRequest request)
        {
        }

        public void Execute(IServerSession session, FighterSetPortraitRequest request)
        {
        }

        public void Execute(IServerSession session, FighterToggleHelmRequest request)
        {
        }

        public void Execute(IServerSession session, FighterToggleSexRequest request)
        {
        }

        public void Execute(IServerSession session, FighterToggleAiRequest request)
        {
        }

        public void Execute(IServerSession session, FighterToggleVanityRequest request)
        {
        }

        public void Execute(IServerSession session, FighterRandomNameRequest request)
        {
        }

        public void Execute(IServerSession session, FighterAscendRequest request)
        {
        }

        public void Execute(IServerSession session, FighterEnhanceRequest request)
        {
        }

        public void Execute(IServerSession session, SetTitleRequest request)
        {
        }

        public void Execute(IServerSession session, SquadDeployRequest request)
        {
        }

        public void Execute(IServerSession session, SquadAttackRequest request)
        {
        }

        public void Execute(IServerSession session, SquadExitRequest request)
        {
        }

        public void Execute(IServerSession session, SquadGuardRequest request)
        {
        }

        public void Execute(IServerSession session, SquadMoveRequest request)
        {
        }

        public void Execute(IServerSession session, SquadFollowRequest request)
        {
        }

        public void Execute(IServerSession session, SquadCancelActionRequest request)
        {
        }

        public void Execute(IServerSession session, DungeonExitRequest request)
        {
        }

        public void Execute(IServerSession session, BattleActionRequest request)
        {
        }

        public void Execute(IServerSession session, GuildCreateRequest request)
        {
        }

        public void Execute(IServerSession session, GuildSetMotdRequest request)
        {
        }

        public void Execute(IServerSession session, GuildJoinRequest request)
        {
        }

        public void Execute(IServerSession session, GuildRecruitmentToggleRequest request)
        {
        }

        public void Execute(IServerSession session, GuildInviteAcceptRequest request)
        {
        }

        public void Execute(IServerSession session, GuildInviteRejectRequest request)
        {
        }

        public void Execute(IServerSession session, GuildLeaveRequest request)
        {
        }

        public void Execute(IServerSession session, GuildKickRequest request)
        {
        }

        public void Execute(IServerSession session, GuildPromoteRequest request)
        {
        }

        public void Execute(IServerSession session, GuildDemoteRequest request)
        {
        }

        public void Execute(IServerSession session, GuildHallDeployRequest request)
        {
        }

        public void Execute(IServerSession session, GuildHallRecallRequest request)
        {
        }

        public void Execute(IServerSession session, GuildHallEditRequest request)
        {
        }

        public void Execute(IServerSession session, GuildToggleSeeInvitesRequest request)
        {
        }

        public void Execute(IServerSession session, GuildDepositRequest request)
        {
        }

        public void Execute(IServerSession session, CapIncreaseFightersRequest request)
        {
        }

        public void Execute(IServerSession session, CapIncreaseItemsRequest request)
        {
        }

        public void Execute(IServerSession session, SuperSilenceRequest request)
        {
        }

        public void Execute(IServerSession session, SuperBanRequest request)
        {
        }

        public void Execute(IServerSession session, SuperJoinGuildRequest request)
        {
        }

        public void Execute(IServerSession session, SuperSetCapsRequest request)
        {
        }

        public void Execute(IServerSession session, SuperAddMoneyRequest request)
        {
        }

        public void Execute(IServerSession session, SuperRemoveMoneyRequest request)
        {
        }

        public void Execute(IServerSession session, SuperAddTitleRequest request)
        {
        }

        public void Execute(IServerSession session, SuperRemoveTitleRequest request)
        {
        }

        public void Execute(IServerSession session, SuperGuildSetNameRequest request)
        {
        }

        public void Execute(IServerSession session, SuperGuildClearMotdRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterSetNameRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemSetNameRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterCloneRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemCloneRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterEnhanceRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemEnhanceRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterMoveRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemMoveRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterModStatRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterModRarityRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterModTypeRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterModRaceRequest request)
        {
        }

        public void Execute(IServerSession session, SuperFighterModLevelRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemModStatRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemModRarityRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemModLevelRequest request)
        {
        }

        public void Execute(IServerSession session, SuperItemModEnchantRequest request)
        {
        }

        public void Execute(IServerSession session, MailSendRequest request)
        {
        }

        public void Execute(IServerSession session, MailSendGuildRequest request)
        {
        }

        public void Execute(IServerSession session, MailSendEveryoneRequest request)
        {
        }

        public void Execute(IServerSession session, MailDeleteRequest request)
        {
        }

        public void Execute(IServerSession session, MailTakeAttachmentRequest request)
        {
        }

        #endregion
    }
}
