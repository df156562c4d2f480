/*
 * Declares the client-side game contract: connection state, a logger and network session, the
 * local player's current player, dungeon and battle, and cached collections of fighters, players,
 * items, guilds, dungeons, squads and quests. Because IPitClient extends IPitConsumer, every
 * client also receives game events through FireEvent. OnUpdate is documented as running every
 * 100ms, so background work belongs there. The remaining methods are requests grouped by area:
 * account, social, mail, squads, battles, items, fighters, guilds, Super-prefixed actions, visuals
 * and shop searches. Some requests return bool and the rest return void.
 */
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Quests;
using ThePit.Logic.Battles;
using ThePit.Logic.Network;

using NUtility.Shared.Network;
using NUtility.Shared.Logging;
using ThePit.Logic.Events;

namespace ThePit.Logic.Client
{
    public interface IPitClient : IPitConsumer
    {
        bool IsConnected { get; }

        IBraratorLogger Logger { get; }

        ISbNetSession Net { get; }

        /// <summary>
        /// MyPlayer, MyDungeon and MyBattle have setters, unlike the collections below, so the
        /// current player, dungeon and battle can be replaced while the collection objects stay
        /// fixed.
        /// </summary>
        PitPlayer MyPlayer { get; set; }
        
        PitDungeon MyDungeon { get; set; }

        PitBattle MyBattle { get; set; }

        /// <summary>
        /// Fighters, items, guilds, dungeons, squads and quests share the generic
        /// PitClientDictionary; players use the separate PitClientPlayerDictionary type.
        /// </summary>
        PitClientDictionary<PitFighter> Fighters { get; }

        PitClientPlayerDictionary Players { get; }

        PitClientDictionary<PitItem> Items { get; }

        PitClientDictionary<PitGuild> Guilds { get; }

        PitClientDictionary<PitDungeon> Dungeons { get; }

        PitClientDictionary<PitSquad> Squads { get; }

        PitClientDictionary<PitQuest> Quests { get; }

        /// <summary>
        /// Retrieves a player, possibly cached, based on the player name.
        /// </summary>
        PitPlayer GetPlayer(string name);

        /// <summary>
        /// Called at a 100ms rate, this must be implemented to have a background update process.
        /// </summary>
        void OnUpdate();

        /// <summary>
        /// Requests disconnection from the server. Optionally provides a disconnect reason to ensure our local client is aware of any disconnect actions.
        /// NOTE: This must close it's own connecting sockets.
        /// </summary>
        void Disconnect(SbNetDisconnectReason reason);

        /// <summary>
        /// Shows a 'not enough money' popup error event.
        /// </summary>
        void ShowNotEnoughMoney(string title, int cost, string text = null);

        /// <summary>
        /// Shows a 'unlock pvp' popup error event. This also must flip the current player flag to allow PvP.
        /// </summary>
        void ShowUnlockPvPPopup();

        /// <summary>
        /// Displays a simple modal UI (Only a single button of 'Okay').
        /// </summary>
        void ShowPopup(string title, string text);

        /// <summary>
        /// Displays a modal with a Yes and a No button associated with the a client request. The cost specifies if there's potentially a cost to the request
        /// if the user wants to continue.
        /// </summary>
        void ShowAcceptDecline(int cost, string title, string text, ClientRequest acceptRequest, ClientRequest declineRequest = null);

        /// <summary>
        /// Login, account creation and password reset each carry device and info strings alongside
        /// the credentials; reset identifies the account by email alone.
        /// </summary>
        void DoLogin(string name, string password, string device, string info);
        void DoCreateAccount(string name, string password, string email, string device, string info);
        void DoResetPassword(string email, string device, string info);
        void DoPromoCode(string promoCode);
        void DoMagicalSpell(string magicalSpell);
        void DoUnlockPvP();
        void InspectPlayer(PitPlayer player);
        void InspectGuildMembers(PitGuild guild);
        void InspectSquad(PitSquad squad);
        void InspectQuest(PitQuest quest);
        void ToggleIgnore(PitPlayer player);
        void ToggleFriend(PitPlayer player);
        void DoSaveSettings();
        void DoQueryPlayers(string filter, int page);
        /// <summary>
        /// showOnlyOnSuccess defaults to false for both cap increases, so callers that omit it get
        /// the default behaviour.
        /// </summary>
        void DoIncreaseCapItems(bool showOnlyOnSuccess = false);
        void DoIncreaseCapFighters(bool showOnlyOnSuccess = false);

        /// <summary>
        /// Chat is addressed to a ChatFilterType channel rather than to a recipient.
        /// </summary>
        void DoChat(ChatFilterType channel, string text);

        /// <summary>
        /// The three send variants return bool, while read, delete and take-attachment return void.
        /// DoMailSend can carry both silvers and an item; the guild and everyone variants take an
        /// expiry in days instead, and the guild one also takes a minimum GuildRankType.
        /// </summary>
        bool DoMailSend(PitPlayer receiver, string subject, string body, int silvers, PitItem item);
        bool DoMailSendGuild(PitGuild guild, string subject, string body, GuildRankType minRank, int expireInDays);
        bool DoMailSendEveryone(string subject, string body, int expireInDays);
        /// <summary>
        /// Mailbox pages are indexed by a byte, so only page numbers 0 to 255 can be requested.
        /// </summary>
        MailItem[] GetMailboxPage(byte page);
        void DoMailRead(MailItem mail);
        void DoMailDelete(MailItem mail);
        void DoMailTakeAttachment(MailItem mail);

        void DoSquadSelect(PitSquad squad);
        /// <summary>
        /// Deployment always takes exactly three fighters plus the checkpoint node.
        /// </summary>
        void DoDeploySquad(DungeonNode checkpoint, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC);
        void DoSquadAttack(PitSquad mySquad, PitSquad enemy);
        void DoSquadExit(PitSquad mySquad);
        void DoSquadGuard(PitSquad mySquad);
        /// <summary>
        /// Move and follow return bool, unlike the other squad commands; moveRelic is passed
        /// together with the target node.
        /// </summary>
        bool DoSquadMove(PitSquad mySquad, DungeonNode target, bool moveRelic);
        bool DoSquadFollow(PitSquad mySquad, PitSquad target);
        void DoSquadSearch(PitSquad mySquad);
        void DoSquadCancelAction(PitSquad mySquad);

        /// <summary>
        /// Battles are joined by numeric id, each action is sent for one FighterInstance as a
        /// single FighterAction, and exiting can be flagged as giving up.
        /// </summary>
        void DoBattleJoin(int battleId);
        void DoBattleAction(FighterInstance fighter, FighterAction action);
        void DoBattleExit(bool giveUp);

        void DoDungeonExit();

        void DoCreateBasicItem(int level, WeaponType weapon, ArmorType armor, EnchantType enchant);
        /// <summary>
        /// Equip swap, unequip, scrap, unbind, repair and consume return bool; buy, set-sale-price
        /// and enhance return void.
        /// </summary>
        bool DoItemEquipSwap(PitFighter fighter, EquipmentItem item, EquipmentSlot slot);
        bool DoItemUnequip(PitFighter fighter, EquipmentSlot slot);
        void DoItemBuy(PitItem item);
        bool DoItemScrap(PitItem item);
        bool DoItemUnbind(PitItem item);
        void DoItemSetSalePrice(PitItem item, int price);
        bool DoItemRepair(PitItem item);
        /// <summary>
        /// The target is a general PitObject; ConsumableTarget lists Self, Fighter, Item and
        /// MyGuild as the kinds of target.
        /// </summary>
        bool DoItemConsume(ConsumableItem item, PitObject target);
        void DoItemEnhance(EquipmentItem item, DungeonRelic relic);

        void DoFighterRepairAll(PitFighter fighter);
        void DoFighterReRollStats(PitFighter fighter);
        void DoFighterHire(FighterType type, bool isHardcore);
        void DoFighterBuy(PitFighter fighter);
        /// <summary>
        /// Dismiss is the only fighter request that returns bool.
        /// </summary>
        bool DoFighterDismiss(PitFighter fighter);
        void DoFighterToggleHelm(PitFighter fighter);
        void DoFighterToggleVanity(PitFighter fighter);
        void DoFighterToggleSex(PitFighter fighter);
        void DoFighterToggleAi(PitFighter fighter);
        void DoFighterRename(PitFighter fighter);
        void DoFighterSetSalePrice(PitFighter fighter, int price);
        void DoFighterAscend(PitFighter fighter);
        /// <summary>
        /// The portrait is passed as a raw byte array.
        /// </summary>
        void DoFighterSetPortrait(PitFighter fighter, byte[] data);
        void DoFighterEnhance(PitFighter fighter, DungeonRelic relic);

        void DoGuildCreate(string name);
        void DoGuildSetMotd(string publicMotd, string privateMotd);
        void DoGuildJoin(PitGuild guild);
        void DoGuildKick(PitPlayer player);
        void DoGuildInvite(PitPlayer player);
        void DoGuildPromote(PitPlayer player);
        void DoGuildDemote(PitPlayer player);
        void DoGuildHallDeploy(DungeonNode publicEntrancePortalNode);
        void DoGuildHallRecall();
        void DoGuildLeave();
        void DoGuildToggleSeeInvites();
        void DoGuildToggleRecruitment();
        /// <summary>
        /// One edit call combines a node, an edit kind, a Direction and a MapType.
        /// </summary>
        void DoGuildHallEdit(DungeonNode node, GuildHallEdit edit, Direction dir, MapType map);
        void DoGuildDeposit(int silvers);

        /// <summary>
        /// Super-prefixed methods act directly on other players, guilds, fighters and items.
        /// Several names are overloaded by target type, so the argument's static type picks the
        /// overload, as with DoSuperSetName for a guild, fighter or item.
        /// </summary>
        void DoSuperSetCaps(PitPlayer player, int fighters, int items);
        void DoSuperAddMoney(PitPlayer player, int amount);
        void DoSuperRemoveMoney(PitPlayer player, int amount);
        void DoSuperSilence(PitPlayer player);
        void DoSuperBan(PitPlayer player);
        void DoSuperAddTitle(PitPlayer player, string title);
        void DoSuperRemoveTitle(PitPlayer player, string title);
        void DoSuperJoinGuild(PitGuild guild);
        void DoSuperSetName(PitGuild guild, string name);
        void DoSuperClearMotd(PitGuild guild);
        void DoSuperSetName(PitFighter fighter, string name);
        void DoSuperSetName(PitItem item, string name);
        void DoSuperClone(PitFighter fighter);
        void DoSuperClone(PitItem item);
        void DoSuperEnhance(PitFighter fighter, DungeonRelic relic);
        void DoSuperEnhance(EquipmentItem item, DungeonRelic relic);
        void DoSuperMove(PitFighter fighter, string playerName);
        void DoSuperMove(PitItem item, string playerName);
        void DoSuperModType(PitFighter fighter, FighterType type, bool isHardcore);
        void DoSuperModRace(PitFighter fighter, RaceType race);
        /// <summary>
        /// Stat values are floats, matching the float properties of IPitStats.
        /// </summary>
        void DoSuperModStat(PitFighter fighter, StatType stat, float value);
        void DoSuperModLevel(PitFighter fighter, int level);
        void DoSuperModStat(EquipmentItem item, StatType stat, float value);
        void DoSuperModRarity(PitItem item, RarityType rarity);
        void DoSuperModRarity(PitFighter fighter, RarityType rarity);
        void DoSuperModLevel(PitItem item, int level);
        void DoSuperModEnchant(EquipmentItem item, EnchantType enchant);

        void DoSetTitle(PitPlayer player, string title);

        /// <summary>
        /// Hair type, hair colour, skin colour, pose and portrait background are each a byte, so
        /// each ranges from 0 to 255; the pedestal is a FighterPortraitPedestal.
        /// </summary>
        void DoFighterApplyVisualChanges(
            PitFighter fighter,
            byte hairType,
            byte hairColor,
            byte skinColor,
            FighterPortraitPedestal pedestal,
            byte pose,
            byte portraitBackground);

        /// <summary>
        /// Level and price filters are passed as min and max pairs; nonHumansOnly and hardcore
        /// further narrow the fighter search.
        /// </summary>
        void DoShopSearchFighters(
            SearchSortOrder sort,
            FighterType type,
            RarityType rarity,
            bool nonHumansOnly,
            int minLvl,
            int maxLvl,
            int minPrice,
            int maxPrice,
            bool hardcore
            );

        /// <summary>
        /// The item search has no hardcore flag and adds requirement filters on rarity, category,
        /// fighter type and stat instead.
        /// </summary>
        void DoShopSearchItems(
            SearchSortOrder sort,
            RarityType rarityRequirement,
            ItemCategory category,
            FighterType fighterRequirement,
            StatType statRequirement,
            int minLvl,
            int maxLvl,
            int minPrice,
            int maxPrice);

        /// <summary>
        /// Takes only a page number and no search criteria, so the criteria of the earlier search
        /// are not passed again.
        /// </summary>
        void DoShopSearchPage(int pageNumber);
    }
}
