using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using ThePit.Logic.Client.BattleReports;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic.Battles
{
    public class FighterInstance
    {
        public const byte DefaultStartingSpecialActions = 3;
        public const int GUARD_MODE_BONUS = 10;

        private readonly FighterInstanceData _state = new FighterInstanceData();

        /// <summary>
        /// The <see cref="BattleReportFighter" /> that will be added to the <see cref="BattleReport" /> for the
        /// client after this battle has concluded. This <see cref="BattleReportFighter" /> belongs to THIS
        /// <see cref="FighterInstance" />
        /// </summary>
        public readonly BattleReportFighter MyBattleReport;

        /// <summary>
        /// The <see cref="PitBattle" /> this instance belongs to
        /// </summary>
        public readonly PitBattle Battle;

        /// <summary>
        /// True if the parent <see cref="ISimpleFighter" /> is AI
        /// </summary>
        public readonly bool IsParentAI;

        /// <summary>
        /// True if the parent <see cref="ISimpleFighter" /> is hardcore
        /// </summary>
        public readonly bool IsHardcore;

        /// <summary>
        /// The AI control profile for this fighter
        /// </summary>
        public readonly FighterAiType AiType;

        /// <summary>
        /// The unique identifier for this fighter
        /// </summary>
        public readonly int Id;

        /// <summary>
        /// The name of this fighter
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// The type of this fighter
        /// </summary>
        public readonly FighterType Type;

        /// <summary>
        /// The race of this fighter
        /// </summary>
        public readonly RaceType Race;

        /// <summary>
        /// The level of this fighter
        /// </summary>
        public readonly int Level;

        /// <summary>
        /// The experience level of this fighter. 1d with 0.00d decimal place. Eg 3.84d
        /// </summary>
        public readonly double LevelAsDouble;

        /// <summary>
        /// The player who owns this fighter
        /// </summary>
        public readonly PitPlayer Player;

        /// <summary>
        /// The guild this fighter belongs to
        /// </summary>
        public readonly PitGuild Guild;

        /// <summary>
        /// The team index of this fighter. All fighter at a given
        /// location should have the same index.
        /// </summary>
        public readonly int TeamId;

        /// <summary>
        /// The slot index of this fighter inside the obstacle map
        /// </summary>
        public readonly int FighterIndex;

        /// <summary>
        /// The main hand weapon used by this fighter
        /// </summary>
        public readonly WeaponItem MainHand;

        /// <summary>
        /// The offhand weapon used by this fighter
        /// </summary>
        public readonly WeaponItem Offhand;

        /// <summary>
        /// The armor used by this fighter
        /// </summary>
        public readonly ArmorItem Armor;

        /// <summary>
        /// The trinket equipped by this fighter
        /// </summary>
        public readonly TrinketItem Trinket;

        /// <summary>
        /// The attack speed of this fighter. This value may change
        /// for block/evade/attack commands.
        /// </summary>
        public int ActionTime { get; private set; }

        /// <summary>
        /// Specials actions remaining
        /// </summary>
        public byte SpecialActionsRemaining = DefaultStartingSpecialActions;

        /// <summary>
        /// True if the action time has run out, this fighter is alive
        /// and no client action is pending.
        /// </summary>
        public bool CanTakeAction { get { return ActionTime <= 0 && Health > 0 && !ClientActionIsPending; } }

        /// <summary>
        /// The maximum health of this fighter
        /// </summary>
        public readonly int MaxHealth;

        /// <summary>
        /// The defense chance
        /// </summary>
        public readonly float Defense;

        /// <summary>
        /// The magic chance
        /// </summary>
        public readonly float Magic;

        /// <summary>
        /// The luck stat
        /// </summary>
        public readonly float Luck;

        /// <summary>
        /// The attack chance
        /// </summary>
        public readonly float Attack;

        /// <summary>
        /// The aiming chance
        /// </summary>
        public readonly float Aim;

        /// <summary>
        /// The deflection chance
        /// </summary>
        public readonly float Deflect;

        /// <summary>
        /// The evasion chance
        /// </summary>
        public readonly float Evasion;

        /// <summary>
        /// The distance in nodes this fighter can move every
        /// MOVE action.
        /// </summary>
        public int MoveSpeed { get { return Armor.MoveSpeed; } }

        /// <summary>
        /// The fire resistance of this fighter
        /// </summary>
        public readonly float ResistFire;
        /// <summary>
        /// The frost resistance of this fighter
        /// </summary>
        public readonly float ResistFrost;
        /// <summary>
        /// The lightning resistance of this fighter
        /// </summary>
        public readonly float ResistLightning;
        /// <summary>
        /// The poison resistance of this fighter
        /// </summary>
        public readonly float ResistPoison;
        /// <summary>
        /// The disease resistance of this fighter
        /// </summary>
        public readonly float ResistDisease;
        /// <summary>
        /// The holy resistance of this fighter
        /// </summary>
        public readonly float ResistHoly;

        /// <summary>
        /// The rest bonus of this fighter's weapons
        /// </summary>
        public readonly int RestBonus;

        /// <summary>
        /// The shield bonus of this fighter's weapons
        /// </summary>
        public readonly int ShieldBonus;

        /// <summary>
        /// The current health of this fighter
        /// </summary>
        public int Health { get; private set; }

        /// <summary>
        /// The health (from 0 to 100) this fighter currently has
        /// </summary>
        public int HealthPercent { get; private set; }

        /// <summary>
        /// True if this fighter is guarding
        /// </summary>
        public bool IsGuarding { get; private set; }

        /// <summary>
        /// True if this fighter is hurt enough to be healed by other fighters
        /// </summary>
        public bool NeedsHealingOther { get { return HealthPercent <= 85; } }

        /// <summary>
        /// True if this fighter is hurt enough to heal itself
        /// </summary>
        public bool NeedsHealingSelf { get { return HealthPercent <= 70; } }

        /// <summary>
        /// True if this fighter has at least 2 ticks of action time left
        /// </summary>
        public bool NeedsHaste { get { return ActionTime >= 2; } }

        /// <summary>
        /// The maximum number of steps that this fighter can dash in melee
        /// </summary>
        public int MaxDashSteps { get { return Type == FighterType.Warrior ? 4 : 3; } }

        /// <summary>
        /// Returns true if this Fighter is still standing
        /// </summary>
        public bool IsCombatActive { get { return Health > 0; } }

        /// <summary>
        /// True if this fighter is dead
        /// </summary>
        public bool IsDead { get { return Health <= 0; } }

        /// <summary>
        /// True if this fighter has been hurt
        /// </summary>
        public bool IsHurt { get { return Health < MaxHealth; } }

        /// <summary>
        /// True if this Fighter has either CanHaste because of it's MainHand or it's OffHand weapon
        /// </summary>
        public bool CanHaste { get { return CanHasteMainHand || CanHasteOffhand; } }

        /// <summary>
        /// True if this fighter has a healing weapon in their main hand
        /// </summary>
        public bool MainWeaponHeal { get { return MainWeaponMeleeHeal || MainWeaponRangedHeal; } }

        /// <summary>
        /// True if this fighter has a healing weapon in the offhand
        /// </summary>
        public bool OffhandHeal { get { return OffhandMeleeHeal || OffhandRangedHeal; } }

        /// <summary>
        /// True if this fighter has any healing weapon
        /// </summary>
        public bool CanHeal { get { return MainWeaponHeal || OffhandHeal; } }

        /// <summary>
        /// True if this fighter can dash for their MainHand weapon
        /// </summary>
        public readonly bool CanCombatDashMain;

        /// <summary>
        /// True if this fighter can dash for their OffHand weapon
        /// </summary>
        public readonly bool CanCombatDashOffhand;

        /// <summary>
        /// True if this fighter can haste for their MainHand weapon
        /// </summary>
        public readonly bool CanHasteMainHand;

        /// <summary>
        /// True if this fighter can haste for their OffHand weapon
        /// </summary>
        public readonly bool CanHasteOffhand;

        /// <summary>
        /// True if this fighter can do a dual wield attack
        /// </summary>
        public readonly bool CanDualWieldAttack;

        /// <summary>
        /// True if this fighter can do a shadow step
        /// </summary>
        public readonly bool CanShadowStep;

        /// <summary>
        /// True if this fighter has a ranged damaging weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponRangedDamage;

        /// <summary>
        /// True if this fighter has a ranged healing weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponRangedHeal;

        /// <summary>
        /// True if this fighter has a ranged magic weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponRangedMagic;

        /// <summary>
        /// True if this fighter has a ranged non-magic weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponRangedNonMagic;

        /// <summary>
        /// True if this fighter has a melee healing weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponMeleeHeal;

        /// <summary>
        /// True if this fighter has a melee damaging weapon in their main hand
        /// </summary>
        public readonly bool MainWeaponMeleeDamage;

        /// <summary>
        /// True if this fighter has a ranged weapon in the offhand
        /// </summary>
        public readonly bool OffhandRangedDamage;

        /// <summary>
        /// True if this fighter has a ranged healing weapon in the offhand
        /// </summary>
        public readonly bool OffhandRangedHeal;

        /// <summary>
        /// True if this fighter has a melee healing weapon the offhand
        /// </summary>
        public readonly bool OffhandMeleeHeal;

        /// <summary>
        /// True if this fighter has a melee weapon the offhand
        /// </summary>
        public readonly bool OffhandMeleeDamage;

        /// <summary>
        /// True if the main hand weapon is ranged
        /// </summary>
        public readonly bool MainWeaponRanged;

        /// <summary>
        /// True if the offhand weapon exists and is ranged
        /// </summary>
        public readonly bool OffhandWeaponRanged;

        /// <summary>
        /// True if the main weapon can knock stun opponents
        /// </summary>
        public readonly bool CanKnockbackMain;

        /// <summary>
        /// True if the offhand weapon can knock stun opponents
        /// </summary>
        public readonly bool CanKnockbackOffhand;

        /// <summary>
        /// True if this fighter has melee healing weapons and no ranged heal weapons
        /// </summary>
        public readonly bool IsMeleeHealer;

        /// <summary>
        /// Extra penalty applied when using dual wield attacks
        /// </summary>
        public int DualWieldPenalty
        {
            get
            {
                if (AiType > FighterAiType.NULL) return 0; // AI mode
                if (Type == FighterType.Warrior || Type == FighterType.Rogue) return 15;
                return 25;
            }
        }

        /// <summary>
        /// Extra penalty applied when using volley attacks
        /// </summary>
        public int VolleyPenalty { get { return AiType <= FighterAiType.NULL ? 35 : 0; } }

        /// <summary>
        /// Attack range used by the AI, in nodes
        /// </summary>
        public readonly int Ai_AttackRange;

        /// <summary>
        /// Extra penalty applied when using ranged attacks point blank
        /// </summary>
        public int PointBlankPenalty
        {
            get
            {
                if (AiType > FighterAiType.NULL) return 0; // AI mode
                if (Type == FighterType.Archer) return 15;
                return 25;
            }
        }

        /// <summary>
        /// Best primary weapon
        /// </summary>
        public readonly WeaponItem AiPrimaryWeapon;
        /// <summary>
        /// Best secondary weapon
        /// </summary>
        public readonly WeaponItem AiSecondaryWeapon;
        /// <summary>
        /// A weapon that can counter attack; Or null if none of the equipped weapons can counter attack
        /// </summary>
        public readonly WeaponItem CounterAttackWeapon;

        /// <summary>
        /// True if this fighter has a ranged damage weapon that can volley
        /// </summary>
        public readonly bool CanVolleyDamage;

        /// <summary>
        /// A list of equipment used by this fighter
        /// </summary>
        public IEnumerable<EquipmentItem> Equipment
        {
            get
            {
                if (MainHand != null) yield return MainHand;
                if (Offhand != null) yield return Offhand;
                if (Armor != null) yield return Armor;
                if (Trinket != null) yield return Trinket;
            }
        }

        /// <summary>
        /// The location of this fighter
        /// </summary>
        public BattleNode MyLoc;

        /// <summary>
        /// The direction this fighter is facing
        /// </summary>
        public Direction Facing;

        /// <summary>
        /// Set to true if this fighter has not yet taken a move action
        /// this turn
        /// </summary>
        public bool FreeTurnMoveAction;

        public bool ClientActionIsPending;

        /// <summary>
        /// Returns the <see cref="PitFighter" /> who this fighter belongs to.
        /// </summary>
        public PitFighter MyFighter { get { return _myFighter; } }

        private readonly PitFighter _myFighter;

        public FighterInstance(PitFighter myFighter, PitPlayer myPlayer, PitGuild myGuild, PitBattle battle, int teamId, int fighterIndex, WeaponItem mainHand, WeaponItem offhand,
            ArmorItem armor, TrinketItem trinket, int maxHealth, float defense, float magic, float luck, float attack, float aim, float deflect, float evasion,
            float resistFire, float resistFrost, float resistLightning, float resistPoison, float resistDisease, float resistHoly)
        {
            _myFighter = myFighter;
            Battle = battle;
            IsParentAI = myFighter.IsAI;
            IsHardcore = myFighter.IsHardcore;
            AiType = myFighter.AiType;
            Id = myFighter.Id;
            Name = myFighter.Name;
            Type = myFighter.Type;
            Race = myFighter.Race;
            Level = myFighter.Level;
            LevelAsDouble = myFighter.LevelAsDouble;
            Player = myPlayer;
            Guild = myGuild;
            TeamId = teamId;
            FighterIndex = fighterIndex;

            MyBattleReport =  new BattleReportFighter(Id) { Fighter = myFighter };
            MaxHealth = maxHealth;
            Defense = defense;
            Magic = magic;
            Luck = luck;
            Attack = attack;
            Aim = aim;
            Deflect = deflect;
            Evasion = evasion;

            ResistFire = resistFire;
            ResistFrost = resistFrost;
            ResistLightning = resistLightning;
            ResistPoison = resistPoison;
            ResistDisease = resistDisease;
            ResistHoly = resistHoly;

            MainHand = mainHand;
            Offhand = offhand;
            Armor = armor;
            Trinket = trinket;

            SetHealth(MaxHealth);

            RestBonus = MainHand.RestBonus + (Offhand == null ? 0 : Offhand.RestBonus);
            ShieldBonus = MainHand.ShieldBonus + (Offhand == null ? 0 : Offhand.ShieldBonus);
            CounterAttackWeapon = GetCounterAttackWeapon(MainHand, Offhand);
            GetBestWeapon(MainHand, Offhand, out AiPrimaryWeapon, out AiSecondaryWeapon);

            CanCombatDashMain = MainHand.CanCombatDash;
            CanCombatDashOffhand = Offhand != null && Offhand.CanCombatDash;
            CanHasteMainHand = MainHand.CanHaste;
            CanHasteOffhand = Offhand != null && Offhand.CanHaste;
            CanDualWieldAttack = Offhand != null && MainHand.CanDualWield && Offhand.CanDualWield;
            CanShadowStep = Type == FighterType.Rogue;
            MainWeaponRangedDamage = MainHand.IsRanged && !MainHand.CanHeal;
            MainWeaponRangedHeal = MainHand.IsRanged && MainHand.CanHeal;
            MainWeaponRangedMagic = MainHand.IsRanged && MainHand.UsesMagicStat;
            MainWeaponRangedNonMagic = MainHand.IsRanged && !MainHand.UsesMagicStat;
            MainWeaponMeleeHeal = !MainHand.IsRanged && MainHand.CanHeal;
            MainWeaponMeleeDamage = !MainHand.IsRanged && !MainHand.CanHeal;
            MainWeaponRanged = MainHand.IsRanged;
            OffhandRangedDamage = Offhand != null && Offhand.IsRanged && !Offhand.CanHeal;
            OffhandRangedHeal = Offhand != null && Offhand.IsRanged && Offhand.CanHeal;
            OffhandMeleeHeal = Offhand != null && !Offhand.IsRanged && Offhand.CanHeal;
            OffhandMeleeDamage = Offhand != null && !Offhand.IsRanged && !Offhand.CanHeal;
            OffhandWeaponRanged = Offhand != null && Offhand.IsRanged;
            CanKnockbackMain = MainHand.CanKnockback;
            CanKnockbackOffhand = Offhand != null && Offhand.CanKnockback;

            IsMeleeHealer = !MainWeaponRangedHeal && !OffhandRangedHeal && (OffhandMeleeHeal || MainWeaponMeleeHeal);
            CanVolleyDamage = (MainWeaponRangedDamage || OffhandRangedDamage) && (Type == FighterType.Archer || AiType > FighterAiType.NULL);

            if (MainWeaponRangedDamage || OffhandRangedDamage)
            {
                Ai_AttackRange = 99;
            }
            else
            {
                if (CanCombatDashMain || CanCombatDashOffhand)
                {
                    Ai_AttackRange = MaxDashSteps + 1;
                }
                else
                {
                    Ai_AttackRange = 1;
                }
            }
        }

        /// <summary>
        /// returns this fighter's attack speed for the given weapon
        /// </summary>
        public int GetAttackSpeed(WeaponItem weapon)
        {
            var rating = weapon.AttackSpeed;
            switch (AiType)
            {
                default:
                    return rating;

                case FighterAiType.Officer:
                    return rating > 3
                        ? rating - 1
                        : 2;

                case FighterAiType.Leader:
                    return rating > 5
                        ? rating - 3
                        : 2;

                case FighterAiType.Deity:
                    return rating > 7
                        ? rating - 5
                        : 2;
            }
        }

        /// <summary>
        /// Returns true if this fighter should be automated
        /// </summary>
        public bool GetIsAiControlled(bool testPlayerSession)
        {
            if (_myFighter.AiControl) return true; // automated fighter
            if (IsParentAI) return true; // AI fighter
            if (Player == null) return true; // NPC fighter

            // Tutorials are never automated
            if (Battle.IsTutorial) return false;

            // Only check the player's session when asked to
            if (!testPlayerSession) return false;

            // player is not online
            if (!Player.IsConnected) return true;

            // player in different battle
            if (Player.MySession.Battle != Battle) return true;

            return false;
        }

        /// <summary>
        /// Sets the Action Time on this Fighter to the given value.
        /// </summary>
        /// <param name="value"></param>
        public void SetActionTime(int value)
        {
            ActionTime = value;
        }

        /// <summary>
        /// Increments the number of ticks this fighter has to wait until the next action.
        /// Counts this time against the damage report, or the non-ai damage report equal to delta.
        /// </summary>
        public void AddActionTime(int delta)
        {
            ActionTime += delta;
            MyBattleReport.TotalActionTime += delta;
            if (GetIsAiControlled(true)) MyBattleReport.TotalAiActionTime += delta;
        }

        /// <summary>
        /// returns the amount of healing percent the rest action gives
        /// </summary>
        public int GetRestHealingPercent(FighterAction action)
        {
            switch (action)
            {
                case FighterAction.Rest5: return 5 + RestBonus;
                case FighterAction.Rest10: return 15 + RestBonus;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets IsGuarding
        /// </summary>
        /// <param name="value"></param>
        public void SetIsGuarding(bool value)
        {
            IsGuarding = value;
        }

        /// <summary>
        /// Sets this fighter's health
        /// </summary>
        public void SetHealth(int value)
        {
            Health = value > MaxHealth ? MaxHealth : value;
            HealthPercent = Health * 100 / MaxHealth;
        }

        /// <summary>
        /// Returns the hit chance of the given weapon
        /// </summary>
        public float GetHitChance(WeaponItem weapon)
        {
            if (weapon == null) throw new ArgumentNullException("weapon");
            if (weapon.UsesMagicStat) return Magic;
            if (weapon.IsRanged) return Aim;
            return Attack;
        }

        /// <summary>
        /// Returns the defense chance of the given weapon
        /// </summary>
        public float GetDefenseChance(WeaponItem weapon)
        {
            if (weapon == null) throw new ArgumentNullException("weapon");
            if (weapon.UsesMagicStat) return Magic;
            if (weapon.IsRanged) return Deflect;
            return Defense;
        }

        /// <summary>
        /// Returns true if the given fighter is on the same team as this fighter
        /// </summary>
        public bool IsFriend(FighterInstance other)
        {
            return TeamId == other.TeamId;
        }

        /// <summary>
        /// Returns true if the given fighter is NOT on the same team as this fighter
        /// </summary>
        public bool IsEnemy(FighterInstance other)
        {
            return TeamId != other.TeamId;
        }

        /// <summary>
        /// Get the FighterAction to use the given weapon
        /// </summary>
        public FighterAction GetUseWeapon(WeaponItem weapon, bool isAltAttack = false)
        {
            if (weapon == null) throw new ArgumentNullException("weapon");
            if (weapon == MainHand) return isAltAttack ? FighterAction.UseMainHand_Alt : FighterAction.UseMainHand;
            if (weapon == Offhand) return isAltAttack ? FighterAction.UseOffhand_Alt : FighterAction.UseOffhand;
            throw new Exception("Weapon not found on this fighter!");
        }

        /// <summary>
        /// Gets the final melee attack node that can be moved to
        /// in a combat dash given this fighter is facing <see cref="Facing"/>
        /// Returns null if there is no melee attack possible
        /// </summary>
        public BattleNode GetCombatDashTarget(out int steps)
        {
            if (MyLoc == null)
            {
                steps = 0;
                return null;
            }

            // attacking node MUST be free
            var node = MyLoc.GetNeighbor(Facing);
            if (node == null || node.IsBlocked)
            {
                steps = 0;
                return null;
            }

            var max = MaxDashSteps;
            steps = 1;
            for (; steps < max; ++steps)
            {
                var n = node.GetNeighbor(Facing);
                if (n == null || n.IsBlocked) break;
                node = n;
            }
            return node;
        }

        /// <summary>
        /// returns true if this fighter can do a combat dash with the given weapon
        /// </summary>
        public bool CanCombatDash(WeaponItem weapon)
        {
            if (weapon == null) throw new ArgumentNullException("weapon");
            if (weapon == MainHand) return CanCombatDashMain;
            if (weapon == Offhand) return CanCombatDashOffhand;
            throw new Exception("Invalid weapon");
        }

        /// <summary>
        /// Returns the flanking bonus of this fighter's attack vector
        /// </summary>
        public float GetFlankingBonus(FighterInstance target, bool isAttackMagical)
        {
            // attacking same direction as the opponent is facing
            if (target.Facing == Facing)
            {
                return Type == FighterType.Rogue ? 16f : 8f;
            }
            // negate some or all of the guard bonus
            float guardPenalty = isAttackMagical == false && target.IsGuarding ? GUARD_MODE_BONUS + target.ShieldBonus : target.ShieldBonus;
            // attacking from their front
            if (Facing.Inverse() == target.Facing) return -(guardPenalty);
            float backstabBonus = Type == FighterType.Rogue ? 8f : 4f;
            // attacking from their sides, negate some of the guard bonus
            return backstabBonus - guardPenalty / 2f;
        }

        /// <summary>
        /// returns the amount of elemental resistance this fighter has against the given spell enchant
        /// </summary>
        public float GetResist(EnchantType enchant)
        {
            switch (enchant)
            {
                default:
                    return 0;
                case EnchantType.Fire:
                    return ResistFire;
                case EnchantType.Frost:
                    return ResistFrost;
                case EnchantType.Lightning:
                    return ResistLightning;
                case EnchantType.Poison:
                    return ResistPoison;
                case EnchantType.Disease:
                    return ResistDisease;
                case EnchantType.Holy:
                    return ResistHoly;
            }
        }

        /// <summary>
        /// Returns true if this fighter can knockback on the given weapon
        /// </summary>
        public bool CanKnockback(WeaponItem weapon)
        {
            if (weapon == null) throw new ArgumentNullException("weapon");
            if (weapon == MainHand) return CanKnockbackMain;
            if (weapon == Offhand) return CanKnockbackOffhand;
            throw new Exception("Invalid weapon");
        }

        internal FighterInstanceData GetInstanceData()
        {
            _state.PopulateFrom(this);
            return _state;
        }

        private static WeaponItem GetCounterAttackWeapon(WeaponItem a, WeaponItem b)
        {
            if (a == null)
            {
                if (b != null && !b.IsRanged) return b;
                return null;
            }

            if (a.IsRanged)
            {
                if (b != null && !b.IsRanged) return b;
                return null;
            }

            if (b != null && !b.IsRanged)
            {
                return a.MaxDamage > b.MaxDamage ? a : b;
            }

            return a;
        }

        private static void GetBestWeapon(WeaponItem a, WeaponItem b, out WeaponItem wpn1, out WeaponItem wpn2)
        {
            if (a == null || b == null)
            {
                wpn1 = a ?? b;
                wpn2 = null;
            }
            else
            {
                wpn1 = a.Value >= b.Value ? a : b;
                wpn2 = a.Value >= b.Value ? b : a;
            }
        }
    }
}
