/*
 * Models one fighter as a networked game object. It owns its stats, visuals, equipment and event
 * channels, and links itself to a player and a squad, keeping their membership lists in step from
 * its own setters. Most setters ignore unchanged values and otherwise call OnChanged, which also
 * clears the cached silver value so the next Value read recomputes it. Setting Xp derives the
 * fractional and whole level and, for a hero of a non-AI player, copies that level onto the
 * player. Stat and resist totals combine the fighter's base stats, race and rarity, gear and,
 * optionally, its player's guild.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared;
using NUtility.Shared.Network;

namespace ThePit.Logic.Fighters
{
    public class PitFighter : PitObject
    {
        #region Public Fields

        public readonly PitFighterServerComponent Server;

        public readonly FighterStats Stats;
        public readonly FighterVisuals Visuals;
        public readonly FighterEquipment Equipment;
        public readonly FighterChannels Channels;

        public FighterInstance Instance;

        #endregion

        #region Private Fields

        private FighterType _type;
        private int _xp;
        /// <summary>
        /// int.MinValue marks the cached value as stale; Value recomputes it on the next read and
        /// OnChanged puts the marker back.
        /// </summary>
        private int _value = int.MinValue;
        private int _salePrice;
        private PitPlayer _player;
        private bool _aiControl;
        private FighterAiType _aiType;
        private PitSquad _squad;
        private byte _ascendCount;
        private RarityType _rarity;
        private bool _isHardcore;

        /// <summary>
        /// Reused by GetNetCommand, so each send refills one command object instead of allocating a
        /// new one.
        /// </summary>
        private CreateFighterCommand _command;

        #endregion

        #region Public Properties

        /// <summary>
        /// Derived from the squad alone: no squad gives NULL, a squad in battle gives InBattle, and
        /// any other squad gives Deployed.
        /// </summary>
        public FighterStatusType Status
        {
            get
            {
                if (_squad == null)
                    return FighterStatusType.NULL;

                if (_squad.InBattle)
                    return FighterStatusType.InBattle;

                return FighterStatusType.Deployed;
            }
        }

        public override IEnumerable<GameEventChannel> EventChannels { get { return Channels.Values; } }

        /// <summary>
        /// Only a hero whose player exists and is not AI gets the player's title appended, as
        /// "Name, Title"; every other fighter shows the bare name.
        /// </summary>
        public string LongName
        {
            get
            {
                if (_type == FighterType.Hero && _player != null && !_player.IsAI)
                {
                    return Name + ", " + _player.MyTitle;
                }
                else
                {
                    return Name;
                }
            }
        }

        public string IconUrl { get { return ArmoryUrlHelper.GetIcon(this); } }

        public string IconFileName { get { return _type.GetIconFileName(); } }

        public double LevelAsDouble { get; private set; }

        public int Level { get; private set; }

        public PitDungeon MyDungeon
        {
            get
            {
                if (_squad != null)
                    return _squad.MyDungeon;
                else
                    return null;
            }
        }

        public DungeonNode Node
        {
            get
            {
                if (_squad != null)
                    return _squad.Node;
                else
                    return null;
            }
        }

        public RaceType Race { get { return Visuals.Race; } }

        public SexType Sex { get { return Visuals.Sex; } }

        public WeaponItem MainHand { get { return Equipment.MainHand; } }

        public WeaponItem Offhand { get { return Equipment.Offhand; } }

        public ArmorItem Armor { get { return Equipment.Armor; } }

        public TrinketItem Trinket { get { return Equipment.Trinket; } }

        public FighterType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                    return;

                _type = value;
                OnChanged();
            }
        }

        public int Xp
        {
            get { return _xp; }
            set
            {
                // Clamping happens before the equality check, so setting anything below 500 on a
                // fighter already at 500 changes nothing; until Xp is first assigned, the field
                // and both levels stay 0.
                if (value < 500)
                    value = 500;

                if (_xp == value)
                    return;

                _xp = value;

                LevelAsDouble = LevelHelper.GetLevelAsDouble(_xp);

                // Level is the capped value truncated: a helper result of 7.4 gives Level 7, and
                // GetLevelUpPercent then returns 0.4; any result above 20 gives exactly 20.
                if (LevelAsDouble > 20)
                    LevelAsDouble = 20;

                Level = (int)LevelAsDouble;

                // Pushes the new level onto the owning player, when this is a hero of a non-AI
                // player, within the same assignment.
                RefreshMyPlayerLevel();
                OnChanged();
            }
        }

        public int SalePrice
        {
            get { return _salePrice; }
            set
            {
                if (_salePrice == value)
                    return;

                _salePrice = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Computed lazily through SilverCost and cached; any change routed through OnChanged
        /// invalidates the cache.
        /// </summary>
        public int Value
        {
            get
            {
                if (_value == int.MinValue)
                    _value = SilverCost.GetFighterValue(this);

                return _value;
            }
        }

        public PitGuild Guild { get { if (_player != null) return _player.Guild; else return null; } }

        public bool IsAI { get { return _player == null || _player.IsAI; } }

        /// <summary>
        /// Keeps player fighter lists in step: the fighter leaves the previous player's list and
        /// joins the new one only when that player is not AI, so AI players never list it. The
        /// field is assigned first, so the fighter already reports its new owner while the lists
        /// change.
        /// </summary>
        public PitPlayer Player
        {
            get { return _player; }
            set
            {
                if (_player == value)
                    return;

                var prev = _player;

                _player = value;

                if (prev != null)
                    prev.Fighters.Remove(this);

                if (_player != null && !_player.IsAI)
                    _player.Fighters.Add(this);

                RefreshMyPlayerLevel();
                OnChanged();
            }
        }

        public bool AiControl
        {
            get { return _aiControl; }
            set
            {
                if (_aiControl == value)
                    return;

                _aiControl = value;
                OnChanged();
            }
        }

        public FighterAiType AiType
        {
            get { return _aiType; }
            set
            {
                if (_aiType == value)
                    return;

                _aiType = value;
                OnChanged();
            }
        }

        /// <summary>
        /// The field is assigned before Remove and Add run, so if Add sets this property back to
        /// the same squad, the equality check returns at once instead of recursing.
        /// </summary>
        public PitSquad Squad
        {
            get { return _squad; }
            set
            {
                if (_squad == value)
                    return;

                var prev = _squad;

                _squad = value;

                if (prev != null)
                    prev.Remove(this);

                if (_squad != null)
                    _squad.Add(this);

                OnChanged();
            }
        }

        public byte AscendCount
        {
            get { return _ascendCount; }
            set
            {
                if (_ascendCount == value)
                    return;

                _ascendCount = value;
                OnChanged();
            }
        }

        public RarityType Rarity
        {
            get { return _rarity; }
            set
            {
                if (_rarity == value)
                    return;

                _rarity = value;
                OnChanged();
            }
        }

        public bool IsHardcore
        {
            get { return _isHardcore; }
            set
            {
                if (_isHardcore == value)
                    return;

                _isHardcore = value;
                OnChanged();
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Each component is given this fighter as its owner; the server component exists only when
        /// isServer is true, so Server is null otherwise.
        /// </summary>
        public PitFighter(bool isServer)
        {
            Server = isServer ? new PitFighterServerComponent(this) : null;
            Stats = new FighterStats(this);
            Visuals = new FighterVisuals(this);
            Equipment = new FighterEquipment(this);
            Channels = new FighterChannels(this);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Passes the same session and the shared tested set on to the squad and player this
        /// fighter refers to.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (_squad != null)
                _squad.SendTo(session, tested);

            if (_player != null)
                _player.SendTo(session, tested);
        }

        /// <summary>
        /// The post-send hook passes the fighter's stats, visuals and equipment the same session
        /// and tested set.
        /// </summary>
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Stats.SendTo(session, tested);
            Visuals.SendTo(session, tested);
            Equipment.SendTo(session, tested);
        }

        /// <summary>
        /// Returns the one reused command, refilled from the fighter's current state on every call.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new CreateFighterCommand();

            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// Resets the Value cache first, so a Value read during the base OnChanged already
        /// recomputes.
        /// </summary>
        protected override void OnChanged()
        {
            _value = int.MinValue;
            base.OnChanged();
        }

        #endregion

        #region Public Methods

        public bool IsInBattle(PitBattle battle)
        {
            return IsInBattle(battle.Id);
        }

        /// <summary>
        /// False when the fighter has no squad; otherwise compares the squad's current battle id.
        /// </summary>
        public bool IsInBattle(int battleId)
        {
            return _squad != null && _squad.BattleStatus.BattleId == battleId;
        }

        /// <summary>
        /// Skipped at Level 0, which holds until Xp is first set, and for non-heroes or for absent
        /// or AI players; the byte cast is safe because Xp caps Level at 20.
        /// </summary>
        private void RefreshMyPlayerLevel()
        {
            if (Level > 0 && _type == FighterType.Hero)
            {
                if (_player != null && !_player.IsAI)
                {
                    _player.Level = (byte)Level;
                }
            }
        }

        public string GetLogDescription()
        {
            return Name + " - Lvl " + Level + " " + Race.GetName() + " " + Type.GetName(Race) + (_isHardcore ? " (Hardcore)" : "");
        }

        public int GetNextLevelAtXp()
        {
            return LevelHelper.GetXp(Level + 1);
        }

        public int GetXpToLevel()
        {
            return GetNextLevelAtXp() - Xp;
        }

        public double GetLevelUpPercent()
        {
            return LevelAsDouble - (double)Level;
        }

        /// <summary>
        /// Only items with CanRepair count, and CanRepair excludes items at full condition, so the
        /// int.MaxValue cost that GetRepairConditionCost gives for those is never added. The
        /// repaired amount is discarded.
        /// </summary>
        public void GetRepairAllCost(out int totalCost, out int itemCount)
        {
            totalCost = 0;
            itemCount = 0;

            foreach (var item in Equipment.GetAll())
            {
                if (item.CanRepair)
                {
                    ++itemCount;

                    int itemCost, itemRepaired;
                    item.GetRepairConditionCost(out itemCost, out itemRepaired);

                    totalCost += itemCost;
                }
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins, so a race with both a major and a minor
        /// resist gets the major one. The rarity's numeric value feeds the result: with a value of
        /// 3, a major resist gives 6, a minor resist 3, a major vulnerability -11 and a minor
        /// vulnerability -5.
        /// </summary>
        public float GetResistBase(DamageType damage)
        {
            if (damage == DamageType.NULL)
                return 0;

            if (Visuals.Race.HasMajorResist(damage))
                return (float)_rarity * 2;

            if (Visuals.Race.HasMinorResist(damage))
                return (float)_rarity;

            if (Visuals.Race.HasMajorVulnerability(damage))
                return -14 + (float)_rarity;

            if (Visuals.Race.HasMinorVulnerability(damage))
                return -8 + (float)_rarity;

            return 0;
        }

        public float GetResistTotal(DamageType damage)
        {
            return GetResistBase(damage) + GetResistFromGear(damage);
        }

        public float GetResistFromGear(DamageType damage)
        {
            return Equipment.GetResist(damage);
        }

        /// <summary>
        /// Resist stats are answered by GetResistTotal and never get a guild bonus. Other stats add
        /// gear to base stats, plus the guild's stat only when includeGuild is set, SalePrice is
        /// not positive and the player has a guild.
        /// </summary>
        public float GetStatTotal(StatType stat, bool includeGuild)
        {
            if (stat.IsResist())
                return GetResistTotal(stat.GetDamage());

            var f = Stats.Get(stat) + GetStatFromGear(stat);

            if (!includeGuild || _salePrice > 0)
                return f;

            var guild = Guild;
            if (guild != null)
                return f + guild.Stats.Get(stat);

            return f;
        }

        /// <summary>
        /// Routes resist stats to the equipment's per-damage resist, so both kinds of stat can be
        /// asked for through one method.
        /// </summary>
        public float GetStatFromGear(StatType stat)
        {
            if (!stat.IsResist())
                return Equipment.GetStat(stat);

            return GetResistFromGear(stat.GetDamage());
        }

        #endregion
    }
}
