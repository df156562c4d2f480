/*
 * Holds one player's account state and decides whether that player may perform each game action.
 * The constructor builds a set of per-player components, gives each one this player, and creates
 * either a server-side or a client-side mailbox. Most public members are Can* checks. Each runs
 * its conditions in a fixed order, returns false with the first failing condition's message in
 * errorMsg, or returns true with errorMsg null, and changes no state. The other members hold
 * guild, session and portrait data, raise OnChanged when a value changes, and choose which parts
 * of the player are sent to a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Network;
using ThePit.Logic.Quests;
using NUtility.Shared;
using NUtility.Shared.Network;
// ReSharper disable AssignNullToNotNullAttribute

namespace ThePit.Logic.Players
{
    /// <summary>
    /// A PitObject whose component objects all point back to this player. _superUser lets several
    /// checks skip ownership tests, and IsAI is derived from the faction rather than stored.
    /// </summary>
    public class PitPlayer : PitObject
    {
        /// <summary>
        /// Per-player components, each created in the constructor with this player as owner; the
        /// readonly references cannot be replaced after construction.
        /// </summary>
        public readonly PlayerMoney       Money;
        public readonly PlayerCaps        Caps;
        public readonly PlayerSocial      Social;
        public readonly PlayerTitles      Titles;
        public readonly PlayerKeychain    Keychain;
        public readonly PlayerItems       Items;
        public readonly PlayerFighters    Fighters;
        public readonly PlayerBattleStatus BattleStatus;
        public readonly PlayerOnlineStatus OnlineStatus;
        public readonly PlayerModStatus   ModStatus;
        public readonly PlayerSettings    Settings;
        public readonly PlayerMap         Map;
        public readonly PlayerChannels    Channels;
        public readonly PlayerStats       Stats;
        public readonly ServerPlayerMailbox ServerMailbox;
        public readonly ClientPlayerMailbox ClientMailbox;
        public readonly PlayerQuestTracker QuestTracker;

        /// <summary>
        /// Squads this player has deployed; CanDeploySquad reads its Count to cap deployments at
        /// five.
        /// </summary>
        public readonly HashSet<PitSquad> MySquads = new HashSet<PitSquad>();

        /// <summary>
        /// Current connection. Null means offline, which makes IsConnected false and turns every
        /// Send overload into a no-op.
        /// </summary>
        private IServerSession _mySession;
        /// <summary>
        /// Starts empty, so GetLastHeroPortraitUrl returns null until a file name is assigned.
        /// </summary>
        private string         _lastHeroPortraitFileName = string.Empty;
        /// <summary>
        /// Cached URL built from _lastHeroPortraitFileName; the setter of that name clears it.
        /// </summary>
        private string         _lastHeroPortraitUrl;
        private PitGuild       _guild;
        private GuildRankType  _guildRank;
        private string         _myTitle = string.Empty;
        private bool           _superUser;
        private bool           _ignoreGuildInvites;
        private byte           _level;
        private DireFaction    _faction;
        /// <summary>
        /// Lazily built caches that OnChanged clears, so the next call rebuilds them from the
        /// current Name.
        /// </summary>
        private string         _portraitUrl, _portraitFileName;
        private bool           _dungeonMaster;
        private bool           _pvPUnlocked;

        /// <summary>
        /// isServer picks the mailbox: on the server only ServerMailbox is set, on the client only
        /// ClientMailbox, and the other stays null, so callers must know their side before using
        /// either.
        /// </summary>
        public PitPlayer( bool isServer )//NOTE: CTOR
        {
            Money        = new PlayerMoney       ( this );
            Caps         = new PlayerCaps        ( this );
            Social       = new PlayerSocial      ( this );
            Items        = new PlayerItems       ( this );
            Fighters     = new PlayerFighters    ( this );
            BattleStatus = new PlayerBattleStatus( this );
            OnlineStatus = new PlayerOnlineStatus( this );
            Titles       = new PlayerTitles      ( this );
            Keychain     = new PlayerKeychain    ( this );
            ModStatus    = new PlayerModStatus   ( this );
            Settings     = new PlayerSettings    ( this );
            Map          = new PlayerMap         ( this );
            Channels     = new PlayerChannels    ( this );
            Stats        = new PlayerStats       ( this );

            ServerMailbox = isServer ? new ServerPlayerMailbox( this ) : null;
            ClientMailbox = isServer ? null : new ClientPlayerMailbox( this );
            QuestTracker = new PlayerQuestTracker( this );
        }

        public bool IsConnected => _mySession != null;

        public override IEnumerable<GameEventChannel> EventChannels => Channels.Values;

        /// <summary>
        /// Friendship must be mutual: each player's Social list has to contain the other.
        /// </summary>
        public bool IsSocialFriend( PitPlayer other ) => Social.IsFriend( other ) && other.Social.IsFriend( this );

        /// <summary>
        /// Chooses the tracker by quest type: solo progress from this player's tracker, guild
        /// progress from the guild's tracker, community progress from the quest itself.
        /// </summary>
        public IQuestProgress GetProgress( PitQuest quest )
        {
            switch( quest.QuestType )
            {
                // Any QuestType not handled below throws instead of returning a default.
                default:
                    throw new EnumValueException();

                case PitQuestType.Solo:
                    return QuestTracker.Get( quest );

                case PitQuestType.Guild:
                    // Yields null when the player has no guild, so callers must handle a null
                    // progress.
                    return _guild?.QuestTracker.Get( quest );
                
                case PitQuestType.Community:
                    return quest.CommunityTracker;
            }
        }

        /// <summary>
        /// Same dispatch as GetProgress but returns a bool; a guild quest counts as incomplete when
        /// the player has no guild, instead of failing on null.
        /// </summary>
        public bool IsQuestComplete( PitQuest quest )
        {
            switch( quest.QuestType )
            {
                default:
                    throw new EnumValueException();

                case PitQuestType.Solo:
                    return QuestTracker.IsComplete( quest );

                case PitQuestType.Guild:
                    return _guild != null && _guild.QuestTracker.IsComplete( quest );

                case PitQuestType.Community:
                    return quest.CommunityTracker.IsComplete;
            }
        }

        /// <summary>
        /// Decides whether this player can collect a mail's attachment, which may be an item,
        /// silvers or both.
        /// </summary>
        public bool CanTakeAttachment( MailItem mail, out string errorMsg )
        {
            if( mail == null )
            {
                errorMsg = "Mail is null!";
                return false;
            }
            if( !mail.HasAttachment )
            {
                errorMsg = "Mail does not have an attachment!";
                return false;
            }

            // Item rules apply only when an item is attached: it must still be in a mailbox and
            // the inventory must have room. Silver-only mail skips both.
            if( mail.AttachedItem != null )
            {
                if( !mail.AttachedItem.Location.InMailbox )
                {
                    errorMsg = "Attached item isn't in a mailbox!";
                    return false;
                }
                if( Items.IsFull )
                {
                    errorMsg = "Inventory is full!";
                    return false;
                }
            }

            // Silvers must be between 0 and SILVERS_MAX_AMT inclusive, or the whole mail is
            // refused.
            if( mail.Silvers < 0 || mail.Silvers > PitConstants.SILVERS_MAX_AMT )
            {
                errorMsg = "Invalid Silvers!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Also used by CanSendMail. The item must be out of the mailbox, in this player's own
        /// inventory, not listed for sale, not bound (NoDrop) and not a basic item.
        /// </summary>
        public bool CanAttachItemToMail( PitItem item, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            if( item.Location.Player != this )
            {
                errorMsg = "You do not own that item!";
                return false;
            }
            if( item.SalePrice > 0 )
            {
                errorMsg = "That item is marked 'For Sale'!\nCancel the sale first!";
                return false;
            }
            if( item.NoDrop )
            {
                errorMsg = "Bound items cannot be traded or sold!";
                return false;
            }
            if( item.BasicItem )
            {
                errorMsg = "Basic items cannot be traded or sold!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Guild mail costs the flat SEND_MAIL_FEE_GUILD, which must not exceed the player's money;
        /// no item or silvers are checked here.
        /// </summary>
        public bool CanSendGuildMail( PitGuild guild, out string errorMsg )
        {
            if( guild == null )
            {
                errorMsg = "Receiver is null!";
                return false;
            }
            if( guild.IsAI )
            {
                errorMsg = "You cannot send mail to the AI!";
                return false;
            }
            if( SilverCost.SEND_MAIL_FEE_GUILD > Money.Value )
            {
                errorMsg = "You do not have enough Silvers!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Checks in order: the receiver, the silver amount, the ignore list, the total cost, and
        /// finally the attached item.
        /// </summary>
        public bool CanSendMail( PitPlayer receiver, int silvers, PitItem item, out string errorMsg )
        {
            if( receiver == null )
            {
                errorMsg = "Receiver is null!";
                return false;
            }
            if( receiver == this )
            {
                errorMsg = "You cannot send mail to yourself!";
                return false;
            }
            if( receiver.IsAI )
            {
                errorMsg = "You cannot send mail to the AI!";
                return false;
            }
            if( silvers < 0 )
            {
                errorMsg = "Invalid Silvers amount";
                return false;
            }
            if( receiver.Social.IsIgnored( this ) )
            {
                errorMsg = receiver.Name + " is ignoring you!";
                return false;
            }

            // A staff receiver (super user or dungeon master) makes the mail free; otherwise the
            // fee depends on whether an item is attached.
            int fee = receiver.StaffMember ? 0 : (item == null ? SilverCost.SEND_MAIL_FEE_NO_ITEM : SilverCost.SEND_MAIL_FEE_WITH_ITEM);
            // Adding in long prevents overflow. For example, silvers = int.MaxValue plus any
            // positive fee would wrap to a negative int and pass the money test.
            long total = (long)silvers + fee;
            if( total > Money.Value )
            {
                errorMsg = "You do not have enough Silvers!";
                return false;
            }
            // The item check writes errorMsg directly, and that message goes straight back to the
            // caller.
            if( item != null && !CanAttachItemToMail( item, out errorMsg ) )
                return false;

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Search needs four things: a squad, on a node, controlled by this player, and idle; the
        /// squad's StatusText explains why it is busy.
        /// </summary>
        public bool CanSquadSearch( PitSquad mySquad, out string errorMsg )
        {
            if( mySquad == null )
            {
                errorMsg = "Squad is null!";
                return false;
            }
            DungeonNode node = mySquad.Node;
            if( node == null )
            {
                errorMsg = "Node is null!";
                return false;
            }
            if( mySquad.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }
            if( !mySquad.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Uses exactly the same four conditions as CanSquadSearch.
        /// </summary>
        public bool CanSquadExit( PitSquad mySquad, out string errorMsg )
        {
            if( mySquad == null )
            {
                errorMsg = "Squad is null!";
                return false;
            }
            DungeonNode node = mySquad.Node;
            if( node == null )
            {
                errorMsg = "Node is null!";
                return false;
            }
            if( mySquad.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }
            if( !mySquad.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Guarding adds territory, guild and PvP rules to the idle-squad checks; because the order
        /// is fixed, the message names the first rule broken.
        /// </summary>
        public bool CanSquadGuard( PitSquad mySquad, out string errorMsg )
        {
            if( mySquad == null )
            {
                errorMsg = "Squad is null!";
                return false;
            }
            DungeonNode node = mySquad.Node;
            if( node == null )
            {
                errorMsg = "Node is null!";
                return false;
            }
            if( mySquad.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }
            if( !mySquad.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + mySquad.State.StatusText;
                return false;
            }

            var dungeon = node.Dungeon;
            // A dungeon owned by a guild is a Guild Hall, and only that guild's members may guard
            // there; a dungeon with no guild is open to all.
            if( dungeon.Guild != null && dungeon.Guild != _guild )
            {
                errorMsg = "You cannot guard in an enemy Guild Hall!";
                return false;
            }
            // A node already controlled by another guild cannot be guarded; that guild's name is
            // shown in angle brackets.
            var nodeGuild = node.NodeGuildController;
            if( nodeGuild != null && nodeGuild != _guild )
            {
                errorMsg = "<" + nodeGuild.Name + "> is guarding this location!";
                return false;
            }
            // Any non-friendly squad on the node blocks guarding, whether AI or player.
            if( node.Squads.Values.Any( o => !mySquad.IsFriend( o ) ) )
            {
                errorMsg = "You cannot guard with an enemy nearby!";
                return false;
            }
            // These two tests concern the player rather than the squad, so they apply even when
            // the squad is AI.
            if( !PvPUnlocked )
            {
                errorMsg = "Player VS Player is not unlocked!";
                return false;
            }
            if( _guild == null )
            {
                errorMsg = "You must be in a guild to guard map locations!";
                return false;
            }
            if( node.IsProtected )
            {
                errorMsg = "Guarding is not allowed in protected checkpoints!";
                return false;
            }

            // Counts squads already guarding. With MaxSquadGuards of 2 and two guards present, 2
            // >= 2 refuses a third.
            int total = node.Squads.Values.Count( o => o.State.IsGuarding );
            int max = node.MaxSquadGuards;
            if( total >= max )
            {
                errorMsg = "There are already " + total + " guards here!\n(" + max + " max in " + node.Map.GetName() + ")";
                return false;
            }

            // AI squads skip the dungeon's item level cap and its PvP rule.
            if( !mySquad.IsAI )
            {
                if( !TestMaxItemLevel( node.Dungeon, mySquad, out errorMsg ) )
                    return false;
                if( !dungeon.IsPvPAllowed )
                {
                    errorMsg = PitConstants.NoPvPMsg;
                    return false;
                }
            }
            if( !node.CanSquadsGuard )
            {
                errorMsg = "This location cannot be guarded!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Decides whether the attacker squad may start a fight with a target squad on the same
        /// node.
        /// </summary>
        public bool CanSquadAttack( PitSquad attacker, PitSquad target, out string errorMsg )
        {
            if( attacker == null )
            {
                errorMsg = "You don't have a squad nearby!";
                return false;
            }
            if( target == null )
            {
                errorMsg = "Enemy is not nearby!";
                return false;
            }

            DungeonNode node = attacker.Node;
            if( node == null )
            {
                errorMsg = "Your squad is not nearby!";
                return false;
            }
            if( node.IsProtected )
            {
                errorMsg = "Combat is not allowed in protected checkpoints!";
                return false;
            }

            PitDungeon dungeon = node.Dungeon;
            // IsAI here is this player's, not the squad's; an AI player skips the item-level, PvP
            // and hall-guard checks entirely.
            if( !IsAI )
            {
                if( !TestMaxItemLevel( node.Dungeon, attacker, out errorMsg ) )
                    return false;
                // PvP rules matter only when the target is another player's squad; attacking an AI
                // target needs neither PvP unlocked nor a PvP dungeon.
                if( !target.IsAI )
                {
                    if( !PvPUnlocked )
                    {
                        errorMsg = "Player VS Player is not unlocked!";
                        return false;
                    }
                    if( !dungeon.IsPvPAllowed )
                    {
                        errorMsg = PitConstants.NoPvPMsg; 
                        return false;
                    }
                }
                // In another guild's hall, a target that is not guarding is shielded while any
                // other squad on the node is guarding and not already fighting.
                if( dungeon.Guild != null && dungeon.Guild != _guild && !target.State.IsGuarding )
                {
                    foreach( PitSquad o in node.Squads.Values )
                    {
                        if( o == target ) continue;
                        if( !o.State.IsGuarding || o.State.IsFighting ) continue;
                        errorMsg = target.Name + " is protected by guards!\nYou must kill the guards first!";
                        return false;
                    }
                }
            }

            // This node comparison comes after the guard scan, so that scan looked at the
            // attacker's node.
            if( node != target.Node )
            {
                errorMsg = "The enemy is not at this location!";
                return false;
            }
            if( attacker.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }

            if( attacker.IsFriend( target ) )
            {
                errorMsg = "You cannot attack a friend!";
                return false;
            }
            if( !attacker.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + attacker.State.StatusText;
                return false;
            }

            SquadState s = target.State;
            if( s.IsFighting )
            {
                errorMsg = "That enemy is already in a fight!";
                return false;
            }
            // Remaining time is rounded up by adding one and truncating: 0.4 s shows "1 Second",
            // 2.7 s shows "3 Seconds", and exactly 2.0 s also shows "3 Seconds".
            if( s.IsProtected )
            {
                float time = s.ProtectionTime.RemainingSeconds;
                int seconds = (int)(time + 1);
                errorMsg = seconds == 1
                    ? "That enemy is protected! (1 Second)"
                    : "That enemy is protected! (" + seconds + " Seconds)";
                return false;
            }

            // Only AI targets ranked above NULL and Minion can be shielded. They are shielded by
            // another AI squad on the node that is friendly to them and has a lower AiType value;
            // the attacker and target are excluded.
            if( target.AiType != FighterAiType.NULL && target.AiType != FighterAiType.Minion )
            {
                foreach( PitSquad o in node.Squads.Values )
                {
                    if( o == target || o == attacker ) continue;
                    if( !o.IsAI || !o.IsFriend( target ) ) continue;
                    if( o.AiType >= target.AiType ) continue;
                    errorMsg = target.Name + " is protected by minions!\nYou must kill their guards first!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Ownership comes from the item's inventory player, or, when that is null, from the
        /// fighter holding the item; super users pass either way.
        /// </summary>
        public bool CanScrapItem( PitItem item, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            PitPlayer owner = item.Location.Player;
            if( owner == null )
            {
                PitFighter f = item.Location.Fighter;
                // && binds tighter than ||, so this reads: no fighter, or the fighter belongs to
                // someone else and the caller is not a super user.
                if( f == null || f.Player != this && !_superUser )
                {
                    errorMsg = "You do not own that item!";
                    return false;
                }
            }
            else if( owner != this && !_superUser )
            {
                errorMsg = "You do not own that item!";
                return false;
            }
            // Tested after ownership, so AI items are refused even for super users.
            if( item.IsAI )
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Unbinding needs an unequipped, owned, bound (NoDrop) item that is neither basic nor AI;
        /// there is no super user bypass.
        /// </summary>
        public bool CanUnbindItem( PitItem item, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            if( item.Location.Fighter != null )
            {
                errorMsg = "Unequip the item first!";
                return false;
            }
            if( item.Location.Player != this )
            {
                errorMsg = "You do not own that item!";
                return false;
            }
            if( !item.NoDrop )
            {
                errorMsg = "Item is not bound to any account!";
                return false;
            }
            if( item.BasicItem )
            {
                errorMsg = "Basic items cannot be unbound!";
                return false;
            }
            if( item.IsAI )
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// A price above zero lists the fighter, and any other price skips the listing rules; a
        /// price equal to the current one is refused either way.
        /// </summary>
        public bool CanSetSalePrice( PitFighter fighter, int price, out string errorMsg )
        {
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            if( fighter.Type == FighterType.Hero )
            {
                errorMsg = "Heroes cannot be sold!";
                return false;
            }
            if( fighter.SalePrice == price )
            {
                errorMsg = "Price is already set to that!";
                return false;
            }
            if( fighter.Status != FighterStatusType.NULL )
            {
                errorMsg = "Fighter is busy! (" + fighter.Status.GetName() + ")";
                return false;
            }

            PitPlayer owner = fighter.Player;
            if( owner == null )
            {
                errorMsg = "Owner is null!";
                return false;
            }
            if( !_superUser && this != owner )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            // Listing rules are a minimum of 200 silvers, no equipment, and enough unlisted
            // fighters left.
            if( price > 0 )
            {
                if( price < 200 )
                {
                    errorMsg = "Minimum price must be " + 200.ToString( "#,0" ) + " Silvers!";
                    return false;
                }
                // The count of fighters with no sale price still includes this one. Four such
                // fighters allow the listing; three refuse it.
                int count = owner.Fighters.Values.Count( o => o.SalePrice <= 0 );
                if( count <= 3 )
                {
                    errorMsg = "You cannot own less than 3 fighters!\nHire another before selling this one.\n(or cancel other fighters for sale)";
                    return false;
                }
                if( fighter.Equipment.GetHasAny() )
                {
                    errorMsg = "Fighter cannot have any items equipped!";
                    return false;
                }
                // Only the combination of level below 5, Human race and rarity R2 or lower blocks
                // the sale; meeting just some of these allows it.
                if( fighter.Level < 5 &&
                    fighter.Race == RaceType.Human &&
                    fighter.Rarity <= RarityType.R2 )
                {
                    errorMsg = "Low-level Common Human fighters cannot be sold!";
                    return false;
                }
            }
            // The AI test comes last, so an AI fighter that fails an earlier rule gets that
            // earlier message.
            if( fighter.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Heroes cannot be renamed, and renaming another player's fighter needs super user rights.
        /// </summary>
        public bool CanRandomRename( PitFighter fighter, out string errorMsg )
        {
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            if( fighter.Type == FighterType.Hero )
            {
                errorMsg = "Heroes cannot be renamed!";
                return false;
            }
            if( !_superUser && this != fighter.Player )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Re-rolling needs control, no sale listing and no battle. Player heroes are refused, and
        /// AI fighters of any type reach the final AI test.
        /// </summary>
        public bool CanReRollStats( PitFighter fighter, out string errorMsg )
        {
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            if( !_superUser && this != fighter.Player )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }
            if( fighter.SalePrice > 0 )
            {
                errorMsg = "That fighter is marked 'For Hire'!\nCancel the sale first!";
                return false;
            }
            if( fighter.Status == FighterStatusType.InBattle )
            {
                errorMsg = "Fighter is in combat!";
                return false;
            }
            if( fighter.Type == FighterType.Hero && !fighter.IsAI )
            {
                errorMsg = "You cannot re-roll your hero's stats!";
                return false;
            }
            if( fighter.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Item version of the sale-price check; a price above zero lists the item and brings in
        /// the minimum price, bound and basic rules.
        /// </summary>
        public bool CanSetSalePrice( PitItem item, int price, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            if( item.SalePrice == price )
            {
                errorMsg = "Price is already set to that!";
                return false;
            }

            PitPlayer owner = item.Location.Player;
            // Because && binds tighter, an item with no owning player is always refused, even for
            // super users; otherwise super users may price anyone's item.
            if( owner == null || !_superUser && owner != this )
            {
                errorMsg = "You do not own that item!";
                return false;
            }

            if( price > 0 )
            {
                if( price < SilverCost.SELL_ITEM_MIN_PRICE )
                {
                    errorMsg = "Minimum price must be " + SilverCost.SELL_ITEM_MIN_PRICE.ToString( "#,0" ) + " Silvers!";
                    return false;
                }
                if( item.NoDrop )
                {
                    errorMsg = "Bound items cannot be traded or sold!";
                    return false;
                }
                if( item.BasicItem )
                {
                    errorMsg = "Basic items cannot be traded or sold!";
                    return false;
                }
            }

            if( item.IsAI )
            {
                errorMsg = "Cannot modify NPC";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Ascending requires max level and fewer than 10 earlier ascensions. It also requires
        /// control with no super user bypass, no battle, no sale listing and only level-1
        /// equipment.
        /// </summary>
        public bool CanAscend( PitFighter target, out string errorMsg )
        {
            if( target == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            if( target.Level < PitConstants.MAX_FIGHTER_LEVEL )
            {
                errorMsg = PitConstants.ASCEND_WARNING;
                return false;
            }
            if( target.AscendCount >= 10 )
            {
                errorMsg = "Fighters may only ascend 10 times!";
                return false;
            }
            if( this != target.Player )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }
            if( target.Status == FighterStatusType.InBattle )
            {
                errorMsg = "Fighter is in combat!";
                return false;
            }
            if( target.SalePrice > 0 )
            {
                errorMsg = "That fighter is marked 'For Hire'!\nCancel the sale first!";
                return false;
            }
            // The first equipped item above level 1 is named in the message; for example, a level
            // 3 item reports "Level 3" and must be removed.
            foreach( EquipmentItem e in target.Equipment.GetAll() )
            {
                if( e.Level > 1 )
                {
                    errorMsg = "[" + e.Name + "] is Level " + e.Level + "!\nYou must remove this item first!";
                    return false;
                }
            }
            if( target.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Relic enhancement of an equipped item. The relic must differ from the current bonus and
        /// not be weaker in the same stat. The owning squad must be idle on the relic's node with
        /// no hostile guard present.
        /// </summary>
        public bool CanEnhanceItem( EquipmentItem item, DungeonRelic relic, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( relic == null )
            {
                errorMsg = "Relic is null!";
                return false;
            }

            DungeonRelic itemRelic = item.Stats.RelicBonus;
            if( itemRelic == relic )
            {
                errorMsg = "Item is already enhanced with " + relic.BonusDescription + "!";
                return false;
            }
            // Replacement is blocked only when the current relic boosts the same stat at strictly
            // higher rarity; equal or lower rarity, or a different stat, may be replaced.
            if( itemRelic != null && itemRelic.Stat == relic.Stat && itemRelic.Rarity > relic.Rarity )
            {
                errorMsg = "Item is already enhanced with a better bonus!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            PitFighter f = item.Location.Fighter;
            if( f == null )
            {
                errorMsg = "That item is not equipped by a fighter!";
                return false;
            }
            if( f.Player != this )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }
            PitSquad squad = f.Squad;
            if( squad == null )
            {
                errorMsg = "That fighter is not in a squad!";
                return false;
            }
            if( squad.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }
            DungeonNode node = squad.Node;
            if( node == null || relic.Node != node )
            {
                errorMsg = "That fighter is not near the relic!";
                return false;
            }
            if( !squad.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + squad.State.StatusText;
                return false;
            }
            // The first non-friendly guarding squad blocks the enhancement; its guild name is
            // shown when it has one, otherwise its player's name.
            foreach( PitSquad o in node.Squads.Values )
            {
                if( o == squad || !o.State.IsGuarding || o.IsFriend( squad ) ) continue;
                if( o.Player.Guild == null )
                    errorMsg = o.Player.Name + " is guarding the relic!";
                else errorMsg = "<" + o.Player.Guild.Name + "> is guarding the relic!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Applies the CanEnhanceItem rules to the fighter's own relic bonus, minus the mailbox and
        /// equipped-item checks.
        /// </summary>
        public bool CanEnhanceFighter( PitFighter fighter, DungeonRelic relic, out string errorMsg )
        {
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            if( relic == null )
            {
                errorMsg = "Relic is null!";
                return false;
            }

            DungeonRelic itemRelic = fighter.Stats.RelicBonus;
            if( itemRelic == relic )
            {
                errorMsg = "Fighter is already enhanced with " + relic.BonusDescription + "!";
                return false;
            }
            if( itemRelic != null && itemRelic.Stat == relic.Stat && itemRelic.Rarity > relic.Rarity )
            {
                errorMsg = "Fighter is already enhanced with a better bonus!";
                return false;
            }
            if( fighter.Player != this )
            {
                errorMsg = "You do not control that fighter!";
                return false;
            }
            PitSquad squad = fighter.Squad;
            if( squad == null )
            {
                errorMsg = "That fighter is not in a squad!";
                return false;
            }
            if( squad.Player != this )
            {
                errorMsg = "You do not control that squad!";
                return false;
            }
            DungeonNode node = squad.Node;
            if( node == null || relic.Node != node )
            {
                errorMsg = "That fighter is not near the relic!";
                return false;
            }
            if( !squad.State.IsIdle )
            {
                errorMsg = "Your squad is busy!\n" + squad.State.StatusText;
                return false;
            }
            foreach( PitSquad o in node.Squads.Values )
            {
                if( o == squad || !o.State.IsGuarding || o.IsFriend( squad ) ) continue;
                if( o.Player.Guild == null )
                    errorMsg = o.Player.Name + " is guarding the relic!";
                else errorMsg = "<" + o.Player.Guild.Name + "> is guarding the relic!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Ownership, mailbox and sale checks run first, then the consumable's Target setting
        /// decides what kind of target is accepted.
        /// </summary>
        public bool CanUseItem( ConsumableItem item, PitObject target, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            if( item.Location.Player != this )
            {
                errorMsg = "You do not own that item!";
                return false;
            }
            if( item.SalePrice > 0 )
            {
                errorMsg = "That item is marked 'For Sale'!\nCancel the sale first!";
                return false;
            }
            switch( item.Target )
            {
                default:
                    throw new EnumValueException();

                // A self-targeted consumable must be given no target at all.
                case ConsumableTarget.Self:
                    if( target != null )
                    {
                        errorMsg = "Invalid target!";
                        return false;
                    }
                    errorMsg = null;
                    return true;

                // Only this player's own guild is accepted, so a player without a guild always
                // fails here.
                case ConsumableTarget.MyGuild:
                    if( target == null || target != _guild )
                    {
                        errorMsg = "Invalid target!";
                        return false;
                    }
                    errorMsg = null;
                    return true;

                // The as cast gives null when the target is some other kind, and the overload then
                // reports a null target.
                case ConsumableTarget.Fighter:
                    return CanUseItem( item, target as PitFighter, out errorMsg );

                case ConsumableTarget.Item:
                    return CanUseItem( item, target as PitItem, out errorMsg );
            }
        }

        /// <summary>
        /// Level rules depend on the consumable's type. Some types need the fighter at or above the
        /// item's level, others at or below; for example, a level 10 item that requires a higher
        /// target refuses a level 9 fighter.
        /// </summary>
        private bool CanUseItem( ConsumableItem item, PitFighter target, out string errorMsg )
        {
            if( target == null )
            {
                errorMsg = "Target fighter is null!";
                return false;
            }
            if( item.Type.RequireTargetHigherLevel() && target.Level < item.Level )
            {
                errorMsg = "Target fighter must be Level " + item.Level + " or above!";
                return false;
            }
            if( item.Type.RequireTargetLowerLevel() && target.Level > item.Level )
            {
                errorMsg = "Target fighter must be Level " + item.Level + " or below!";
                return false;
            }
            if( target.Status == FighterStatusType.InBattle )
            {
                errorMsg = "Fighter is in combat!";
                return false;
            }
            if( target.SalePrice > 0 )
            {
                errorMsg = "Target fighter is marked 'For Hire'!\nCancel the sale first!";
                return false;
            }
            if( target.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Validates a target item's kind, level, location and sale state.
        /// </summary>
        private bool CanUseItem( ConsumableItem item, PitItem target, out string errorMsg )
        {
            if( target == null )
            {
                errorMsg = "Target item is null!";
                return false;
            }
            if( target.IsAI )
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }
            // Consumables can never be targets of another consumable.
            if( target.ItemType == PitItemType.Consumable )
            {
                errorMsg = "That item is not a valid target!";
                return false;
            }
            if( item == target )
            {
                errorMsg = "You can't use an item on itself!";
                return false;
            }
            if( item.Type.RequireTargetHigherLevel() && target.Level < item.Level )
            {
                errorMsg = "Target item must be Level " + item.Level + " or above!";
                return false;
            }
            if( item.Type.RequireTargetLowerLevel() && target.Level > item.Level )
            {
                errorMsg = "Target item must be Level " + item.Level + " or below!";
                return false;
            }
            if( target.Location.InMailbox )
            {
                errorMsg = "Remove the target item from your mailbox first!";
                return false;
            }
            // Only items in a player's inventory or on a fighter can be targeted; any other
            // location is refused.
            switch( target.Location.Value )
            {
                default: errorMsg = "Target item cannot be used right now!"; return false;
                case ItemLocationType.Player:
                case ItemLocationType.Fighter:
                    if( target.SalePrice > 0 )
                    {
                        errorMsg = "Target item is marked 'For Sale'!\nCancel the sale first!";
                        return false;
                    }
                    errorMsg = null;
                    return true;
            }
        }

        /// <summary>
        /// Dismissal is limited to low-value humans: non-humans, ascended fighters and heroes are
        /// refused, and busy fighters are refused.
        /// </summary>
        public bool CanDismissFighter( PitFighter fighter, out string errorMsg )
        {
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }
            PitPlayer player = fighter.Player;
            if( player == null )
            {
                errorMsg = "Nobody controls that fighter!";
                return false;
            }
            if( fighter.Race != RaceType.Human )
            {
                errorMsg = "Cannot dismiss non-human fighters!";
                return false;
            }
            // Level 8 or above blocks only above R2 rarity: a level 9 R2 fighter may be dismissed,
            // a level 9 R3 one may not.
            if( fighter.Level >= 8 && fighter.Rarity > RarityType.R2 )
            {
                errorMsg = "Cannot dismiss fighters Level 8 and above!";
                return false;
            }
            if( fighter.AscendCount > 0 )
            {
                errorMsg = "Cannot dismiss ascended fighters!";
                return false;
            }
            if( fighter.Type == FighterType.Hero )
            {
                errorMsg = "Heroes cannot be dismissed!";
                return false;
            }
            if( fighter.Status != FighterStatusType.NULL )
            {
                errorMsg = "Fighter is busy! (" + fighter.Status.GetName() + ")";
                return false;
            }
            // Super users skip both the fighter-count floor and the ownership test. The count
            // works as in CanSetSalePrice and needs more than three unlisted fighters, this one
            // included.
            if( !_superUser )
            {
                int count = player.Fighters.Values.Count( o => o.SalePrice <= 0 );
                if( count <= 3 )
                {
                    errorMsg = "You cannot own less than 3 fighters!\nHire another before dismissing this one.\n(or cancel other fighters for sale)";
                    return false;
                }
                if( this != player )
                {
                    errorMsg = "You do not control that fighter!";
                    return false;
                }
            }
            if( fighter.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Validates a basic item request. The level must be 1 to 20, exactly one of weapon or
        /// armor type must be chosen, an enchantment is allowed only on weapon types that require
        /// one, and the inventory needs room.
        /// </summary>
        public bool CanGetBasicItem( int level, WeaponType weapon, ArmorType armor, EnchantType enchant, out string errorMsg )
        {
            if( level <= 0 || level > 20 )
            {
                errorMsg = "Invalid level! (" + level + ")";
                return false;
            }
            if( weapon != WeaponType.NULL && armor != ArmorType.NULL )
            {
                errorMsg = "Weapon and Armor types both selected! Pick one.";
                return false;
            }
            if( weapon == WeaponType.NULL && armor == ArmorType.NULL )
            {
                errorMsg = "Weapon and Armor types both NULL! Pick one.";
                return false;
            }
            if( enchant != EnchantType.NULL && !weapon.RequiresEnchant() )
            {
                errorMsg = "Cannot request enchanted non-magical items!";
                return false;
            }
            if( Items.IsFull )
            {
                errorMsg = "Inventory is full!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Checks equipping an item from inventory onto a fighter in the given slot.
        /// </summary>
        public bool CanEquipItemSwap( PitFighter fighter, EquipmentItem item, EquipmentSlot slot, out string errorMsg )
        {
            if( item == null )
            {
                errorMsg = "Item is null!";
                return false;
            }
            if( item.Location.InMailbox )
            {
                errorMsg = "Remove the item from your mailbox first!";
                return false;
            }
            if( fighter == null )
            {
                errorMsg = "Fighter is null!";
                return false;
            }

            // The item must sit in some player's inventory, so items without an inventory owner
            // are refused even for super users.
            if( item.Location.Player == null )
            {
                errorMsg = "Item not found in your inventory!";
                return false;
            }
            if( !_superUser )
            {
                if( this != fighter.Player )
                {
                    errorMsg = "You do not control that fighter!";
                    return false;
                }
                if( this != item.Location.Player )
                {
                    errorMsg = "Item not found in your inventory!";
                    return false;
                }
            }
            // Slot fit and fighter level apply to everyone; for example, a level 6 item needs a
            // fighter of level 6 or more.
            if( !item.CanGoInSlot( slot ) )
            {
                errorMsg = slot.GetEquipFailedMessage();
                return false;
            }
            if( item.Level > fighter.Level )
            {
                errorMsg = "Fighter must be at least Level " + item.Level + "!";
                return false;
            }
            if( fighter.Status == FighterStatusType.InBattle )
            {
                errorMsg = "Fighter is in combat!";
                return false;
            }
            if( fighter.SalePrice > 0 )
            {
                errorMsg = "That fighter is marked 'For Hire'!\nCancel the sale first!";
                return false;
            }
            if( item.SalePrice > 0 )
            {
                errorMsg = "That item is marked 'For Sale'!\nCancel the sale first!";
                return false;
            }
            if( fighter.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }
            if( item.IsAI )
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            // The cast follows ItemType, and the fighter class's ability to use the weapon or
            // armor type decides the result. Trinkets have no class limit.
            switch( item.ItemType )
            {
                default:
                    throw new EnumValueException();

                case PitItemType.Weapon:
                    var weaponItem = (WeaponItem)item;
                    if( fighter.Type.CanUse( weaponItem.Type, item.Enchant ) )
                        break;
                    string weaponTypeName = fighter.Type.GetName( fighter.Race );
                    errorMsg = weaponTypeName + " class cannot use " + weaponItem.Type.GetName( item.Enchant ) + "s!";
                    return false;

                case PitItemType.Armor:
                    var armorItem = (ArmorItem)item;
                    if( fighter.Type.CanUse( armorItem.Type ) )
                        break;
                    string armorTypeName = fighter.Type.GetName( fighter.Race );
                    errorMsg = armorTypeName + " class cannot use " + armorItem.Type + " Armor!";
                    return false;

                case PitItemType.Trinket:
                    break;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Also returns the equipped item through item, and item stays set even when a later check
        /// fails.
        /// </summary>
        public bool CanUnequipItem( PitFighter fighter, EquipmentSlot slot, out EquipmentItem item, out string errorMsg )
        {
            if( fighter == null )
            {
                item = null;
                errorMsg = "Fighter is null!";
                return false;
            }
            // An empty slot yields null and is reported with the slot's name.
            item = fighter.Equipment.Get( slot );
            if( item == null )
            {
                errorMsg = slot.GetName() + " slot is empty!";
                return false;
            }
            if( fighter.Status == FighterStatusType.InBattle )
            {
                errorMsg = "Fighter is in combat!";
                return false;
            }
            // Super users skip the ownership test and the inventory-space test.
            if( !_superUser )
            {
                if( this != fighter.Player )
                {
                    errorMsg = "You do not control that fighter!";
                    return false;
                }
                if( Items.IsFull )
                {
                    errorMsg = "Inventory is full!";
                    return false;
                }
            }
            if( fighter.IsAI )
            {
                errorMsg = "AI fighters cannot modify!";
                return false;
            }
            if( item.IsAI )
            {
                errorMsg = "AI items cannot modify!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Checks acting on another member's guild status. Officers and above may act only on
        /// lower-ranked members of their own guild.
        /// </summary>
        public bool CanGuildAction( PitPlayer target, out string errorMsg )
        {
            if( target == null )
            {
                errorMsg = "Target player is null!";
                return false;
            }
            if( target._guild == null )
            {
                errorMsg = "They are not in a guild!";
                return false;
            }

            // Super users skip all four rules below, including the ban on acting on themselves.
            if( !_superUser )
            {
                if( target == this )
                {
                    errorMsg = "You cannot modify your own guild status!";
                    return false;
                }
                if( _guild == null || _guildRank < GuildRankType.Officer )
                {
                    errorMsg = "You are not a guild officer!";
                    return false;
                }
                if( target._guild != _guild )
                {
                    errorMsg = "You are not in the same guild!";
                    return false;
                }
                // Equal ranks cannot act on each other, so an officer cannot modify another
                // officer.
                if( target._guildRank >= _guildRank )
                {
                    errorMsg = "You are not high enough rank to modify that member!";
                    return false;
                }
            }
            if( target.IsAI )
            {
                errorMsg = "Cannot modify AI!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// No super user bypass. The inviter must be officer or above in a guild with room, and the
        /// target must be guildless, accept invites, and not ignore this player.
        /// </summary>
        public bool CanGuildInvite( PitPlayer target, out string errorMsg )
        {
            if( target == null )
            {
                errorMsg = "Target player is null!";
                return false;
            }
            if( target._guild != null )
            {
                errorMsg = "They are already in a guild!";
                return false;
            }

            if( _guild == null || _guildRank < GuildRankType.Officer )
            {
                errorMsg = "You are not a guild officer!";
                return false;
            }
            // MemberMax appears in the message so the inviter sees the current limit.
            if( _guild.IsFull )
            {
                errorMsg = "Your guild is full! (" + _guild.MemberMax +
                           " Players Max)\nBuild a Guild Hall Barracks or kick someone first!";
                return false;
            }

            if( target.IgnoreGuildInvites )
            {
                errorMsg = target.Name + " is ignoring guild invites!\n" +
                           "(Toggled in Settings->Gameplay)";
                return false;
            }
            if( target.Social.IsIgnored( this ) )
            {
                errorMsg = target.Name + " is ignoring you!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Caps deployment at five squads; the checkpoint is only checked for null.
        /// </summary>
        public bool CanDeploySquad( DungeonNode checkpoint, out string errorMsg )
        {
            if( checkpoint == null )
            {
                errorMsg = "Checkpoint is null!";
                return false;
            }
            if( MySquads.Count >= 5 )
            {
                errorMsg = "You already have " + MySquads.Count + " squads deployed!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Lighter than CanDeployGuildHallServer: it checks commander rank and the dungeon's PvP
        /// and Guild Hall flags, but not portals or squads.
        /// </summary>
        public bool CanDeployGuildHallClient( DungeonNode publicNode, out string errorMsg )
        {
            if( publicNode == null )
            {
                errorMsg = "Node is null!";
                return false;
            }
            if( _guild == null || _guildRank < GuildRankType.Commander )
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }
            if( !publicNode.Dungeon.IsPvPAllowed )
            {
                errorMsg = PitConstants.NoPvPMsg;
                return false;
            }
            if( publicNode.Dungeon.BlockGuildHalls )
            {
                errorMsg = "Guild Halls cannot be placed in this dungeon!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Only a guild member of commander rank or above passes.
        /// </summary>
        public bool CanSetGuildMotd( out string errorMsg )
        {
            if( _guild == null || _guildRank < GuildRankType.Commander )
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The out nodes are cleared first so every early return leaves them null.
        /// PitUtility.CanDeployGuildHall fills them and may supply its own errorMsg.
        /// </summary>
        public bool CanDeployGuildHallServer( DungeonNode publicEntrancePortalNode,
                                              out DungeonNode entrancePortalDestinationNode,
                                              out DungeonNode guildExitPortalNode,
                                              out DungeonNode guildExitDestinationNode,
                                              out string errorMsg )
        {
            entrancePortalDestinationNode = guildExitPortalNode = guildExitDestinationNode = null;

            if( _guild == null || _guildRank < GuildRankType.Commander )
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            if( !PitUtility.CanDeployGuildHall( _guild.GuildHallDungeon, publicEntrancePortalNode,
                out entrancePortalDestinationNode, out guildExitPortalNode, out guildExitDestinationNode, out errorMsg ) )
                return false;

            // Checked only after the portal placement passed, so a missing squad is reported last.
            if( !publicEntrancePortalNode.Squads.Contains( this ) )
            {
                errorMsg = "You do not have a squad in that location!\n(" + publicEntrancePortalNode.FullName +
                           ")";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Same commander-rank rule as CanSetGuildMotd.
        /// </summary>
        public bool CanRecallGuildHall( out string errorMsg )
        {
            if( _guild == null || _guildRank < GuildRankType.Commander )
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// The direction test runs before the leader test, so an invalid direction is reported
        /// first.
        /// </summary>
        public bool CanEditGuildHall( DungeonNode node, GuildHallEdit edit, Direction dir, MapType map, out string errorMsg )
        {
            if( !dir.IsQuadDirection() )
            {
                errorMsg = dir.GetName() + " is not a valid direction!";
                return false;
            }
            if( _guild == null || _guildRank < GuildRankType.Commander )
            {
                errorMsg = "You are not a guild leader!";
                return false;
            }
            if( node == null )
            {
                errorMsg = "Node is null!";
                return false;
            }
            if( _guild.GuildHallDungeon != node.Dungeon )
            {
                errorMsg = "This is not your Guild Hall!";
                return false;
            }
            // The player needs a squad standing in the node being edited, inside their own guild's
            // hall.
            if( !node.Squads.Contains( this ) )
            {
                errorMsg = "You don't have a squad at this location!";
                return false;
            }

            // Only room destruction checks the neighbor in dir: it must exist, be enabled, have an
            // exit and allow guild hall edits.
            if( edit == GuildHallEdit.DestroyRoom )
            {
                DungeonNode neighbor = node.GetNeighbor( dir );
                if( neighbor == null || neighbor.IsDisabled || !neighbor.HasExit || !neighbor.CanGuildHallEdit )
                {
                    errorMsg = "You cannot modify that room!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Events about a fighter reach this player if the fighter is in this player's current
        /// battle; otherwise the decision falls to the fighter's owner.
        /// </summary>
        public bool CaresAboutEvents( PitFighter fighter )
        {
            if( BattleStatus.InBattle && fighter.IsInBattle( BattleStatus.BattleId ) )
                return true;
            return CaresAboutEvents( fighter.Player );
        }

        /// <summary>
        /// Compares battle ids directly, then falls back to the underlying fighter.
        /// </summary>
        public bool CaresAboutEvents( FighterInstance fighter )
        {
            if( BattleStatus.InBattle && BattleStatus.BattleId == fighter.Battle.Id )
                return true;
            return CaresAboutEvents( fighter.MyFighter );
        }

        /// <summary>
        /// AI players never receive events. Otherwise self, guildmates, and players in the same
        /// battle while this player is in one receive them, in that order. Other AI players are
        /// refused before the friend test.
        /// </summary>
        public bool CaresAboutEvents( PitPlayer other )
        {
            if( IsAI )
                return false;
            if( other == null )
                return false;
            if( other == this )
                return true;
            if( _guild != null && _guild == other._guild )
                return true;
            if( BattleStatus.InBattle && BattleStatus.BattleId == other.BattleStatus.BattleId )
                return true;
            if( other.IsAI )
                return false;
            return Social.IsFriend( other );
        }

        /// <summary>
        /// One command object is reused across sends; GetNetCommand refills it from this player
        /// each time.
        /// </summary>
        private CreatePlayerCommand _command;

        /// <summary>
        /// Creates the command on first use and refreshes it with Set before every return.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if( _command == null )
                _command = new CreatePlayerCommand();

            _command.Set( this );
            return _command;
        }

        /// <summary>
        /// Forwards the player's guild, if any, to the session using the same tested set.
        /// </summary>
        protected override void PreSendTo( ISbServerSession session, HashSet<ISbNetSendable> tested )
        {
            if( _guild != null )
                _guild.SendTo( session, tested );
        }

        /// <summary>
        /// Battle, online and stats parts go to every session. Money, caps, social, settings, mod
        /// status, map and quests go only to the session that owns this player.
        /// </summary>
        protected override void PostSendTo( ISbServerSession session, HashSet<ISbNetSendable> tested )
        {
            BattleStatus.SendTo( session, tested );
            OnlineStatus.SendTo( session, tested );
            Stats.SendTo( session, tested );

            if( session.IsOwner( this ) )
            {
                Money   .SendTo( session, tested );
                Caps    .SendTo( session, tested );
                Social  .SendTo( session, tested );
                Settings.SendTo( session, tested );
                ModStatus.SendTo( session, tested );
                Map     .SendTo( session, tested );
                QuestTracker.SendTo( session, tested );
            }
        }

        /// <summary>
        /// Clears the portrait caches so they rebuild from current data, then runs the base change
        /// handling.
        /// </summary>
        protected override void OnChanged()
        {
            _portraitUrl = null;
            _portraitFileName = null;
            base.OnChanged();
        }

        /// <summary>
        /// Wraps the text and up to three context objects in a chat command; it is dropped silently
        /// when there is no session.
        /// </summary>
        public void Send( ChatFilterType channel, string text,
                          ISbNetSendable contextA, ISbNetSendable contextB = null, ISbNetSendable contextC = null )
        {
            if( _mySession != null )
                _mySession.Send( ShowChatCommand.Get( channel, text, contextA, contextB, contextC ) );
        }

        /// <summary>
        /// Like the other Send overloads, this does nothing while offline.
        /// </summary>
        public void Send( ISbNetCommand command, HashSet<ISbNetSendable> tested )
        {
            if (_mySession != null)
                _mySession.Send( command, tested );
        }

        public void Send( ISbNetCommand command )
        {
            if (_mySession != null)
                _mySession.Send( command );
        }

        public void Send( ISbNetSendable value )
        {
            _mySession?.Send( value );
        }

        /// <summary>
        /// Most setters below skip OnChanged when the value is unchanged; GuildRank and SuperUser
        /// raise it on every assignment.
        /// </summary>
        public string MyTitle
        {
            get => _myTitle;
            set
            {
                if( string.Equals( _myTitle, value ) )
                    return;
                _myTitle = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Keeps the guild's member set in step by removing this player from the old guild and
        /// adding it to the new one. Setting null only leaves the old guild.
        /// </summary>
        public PitGuild Guild
        {
            get => _guild;
            set
            {
                if( _guild == value )
                    return;

                PitGuild before = _guild;
                _guild = value;

                before?.Members.Remove( this );
                _guild?.Members.Add( this );

                OnChanged();
            }
        }

        public GuildRankType GuildRank
        {
            get => _guildRank;
            set
            {
                _guildRank = value;
                OnChanged();
            }
        }

        /// <summary>
        /// True for super users or dungeon masters; CanSendMail waives the fee when the receiver is
        /// staff.
        /// </summary>
        public bool StaffMember => _superUser || _dungeonMaster;

        public bool SuperUser
        {
            get => _superUser;
            set
            {
                _superUser = value;
                OnChanged();
            }
        }

        public bool DungeonMaster
        {
            get => _dungeonMaster;
            set
            {
                if( _dungeonMaster == value )
                    return;
                _dungeonMaster = value;
                OnChanged();
            }
        }

        public bool IgnoreGuildInvites
        {
            get => _ignoreGuildInvites;
            set
            {
                if( _ignoreGuildInvites == value )
                    return;
                _ignoreGuildInvites = value;
                OnChanged();
            }
        }

        public byte Level
        {
            get => _level;
            set
            {
                if( _level == value )
                    return;
                _level = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Replacing the session disconnects the old one as Obsolete and links the new session back
        /// to this player. Assigning null disconnects without a replacement.
        /// </summary>
        public IServerSession MySession
        {
            get => _mySession;
            set
            {
                if( _mySession == value )
                    return;

                IServerSession sessionBefore = _mySession;
                _mySession = value;

                if( sessionBefore != null )
                    sessionBefore.Disconnect( SbNetDisconnectReason.Obsolete );

                if( _mySession != null )
                    _mySession.Player = this;
            }
        }

        /// <summary>
        /// Changing the file name drops the cached URL so the next call rebuilds it.
        /// </summary>
        public string LastHeroPortraitFileName
        {
            get => _lastHeroPortraitFileName;
            set
            {
                if( _lastHeroPortraitFileName == value ) return;
                _lastHeroPortraitFileName = value;
                _lastHeroPortraitUrl = null;
                OnChanged();
            }
        }

        /// <summary>
        /// Any faction other than NULL marks the player as AI, so Faction also controls every IsAI
        /// rule in the checks above.
        /// </summary>
        public bool IsAI => _faction != DireFaction.NULL;

        public DireFaction Faction
        {
            get => _faction;
            set
            {
                if( _faction == value )
                    return;
                _faction = value;
                OnChanged();
            }
        }

        public bool PvPUnlocked
        {
            get => _pvPUnlocked;
            set
            {
                if( _pvPUnlocked == value )
                    return;
                _pvPUnlocked = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Built once from Name, lower-cased and cached; a player named "Rook" gets
        /// "player_rook.jpg".
        /// </summary>
        public string GetPortraitFileName()
        {
            if( string.IsNullOrEmpty( _portraitFileName ) )
                _portraitFileName = ("player_"+Name+".jpg").ToLower();
            return _portraitFileName;
        }

        /// <summary>
        /// Cached result joining a fixed portrait base address, the server id and
        /// GetPortraitFileName.
        /// </summary>
        public string GetPortraitUrl()
        {
            if( !string.IsNullOrEmpty( _portraitUrl ) )
                return _portraitUrl;

            string file = GetPortraitFileName();

            _portraitUrl = "https://www.gamehost.example/dire/portraits/" + PitConstants.ServerId + "/" + file;
            return _portraitUrl;
        }

        /// <summary>
        /// Returns null while no hero portrait name is set; otherwise builds and caches the URL the
        /// same way as GetPortraitUrl.
        /// </summary>
        public string GetLastHeroPortraitUrl()
        {
            if( string.IsNullOrEmpty( _lastHeroPortraitFileName ) )
                return null;

            if( !string.IsNullOrEmpty( _lastHeroPortraitUrl ) )
                return _lastHeroPortraitUrl;

            _lastHeroPortraitUrl = "https://www.gamehost.example/dire/portraits/" + PitConstants.ServerId + "/" +
                                   _lastHeroPortraitFileName;
            return _lastHeroPortraitUrl;
        }

        /// <summary>
        /// Fails on the first equipped item, of any fighter in the squad, whose level exceeds the
        /// dungeon's MaxItemLevel. With a cap of 10, a level 10 item passes and a level 11 item
        /// fails.
        /// </summary>
        private static bool TestMaxItemLevel( PitDungeon dungeon, PitSquad squad, out string errorMsg )
        {
            int level = dungeon.MaxItemLevel;
            foreach( PitFighter f in squad.Fighters )
            {
                foreach( EquipmentItem e in f.Equipment.GetAll() )
                {
                    if( e.Level <= level )
                        continue;
                    errorMsg = "[" + e.Name + "] is Level " + e.Level + "!\n" + f.Name + " has an item too powerful for this dungeon!\n(Level " + level + " Max)";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }
    }
}
