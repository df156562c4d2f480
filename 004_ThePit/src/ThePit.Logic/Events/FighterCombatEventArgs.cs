/*
 * Abstract base for attack-style battle events. It takes a base roll and a set of modifiers and
 * works out a final roll and its outcome band at construction. The event uses the battle-event
 * chat filter. AppendRoll writes the roll as an equation for subclasses to include in their log
 * messages.
 */
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
    public abstract class FighterCombatEventArgs : FighterBattleActionEventArgs
    {
        public readonly WeaponItem Weapon;
        public readonly int BaseRoll;
        public readonly float LuckMod;
        public readonly float FlankMod;
        public readonly float HitChanceMod;
        public readonly float DefenseMod;
        public readonly float EvasionMod;
        public readonly float ResistMod;
        public readonly float FinalRoll;
        public readonly bool IsCritical;
        public readonly bool IsGraze;

        public override ChatFilterType Filter => ChatFilterType.BattleEvent;

        protected FighterCombatEventArgs(PitBattle battle, PitFighter attacker, WeaponItem weapon, int baseRoll, float luckMod, float flankMod, float hitChanceMod, float defenseMod, float evasionMod, float resistMod, int actionTime) : base(battle, attacker, actionTime)
        {
            this.Weapon = weapon;

            this.BaseRoll = baseRoll;
            this.LuckMod = luckMod;
            this.FlankMod = flankMod;
            this.HitChanceMod = hitChanceMod;
            this.DefenseMod = defenseMod;
            this.EvasionMod = evasionMod;
            this.ResistMod = resistMod;
            // Attacker bonuses add and defender modifiers subtract. For example, base 60 + hit 20
            // + luck 5 + flank 10 - defense 15 - evasion 5 - resist 0 gives 75.
            this.FinalRoll = this.BaseRoll + this.HitChanceMod + this.LuckMod + this.FlankMod - this.DefenseMod - this.EvasionMod - this.ResistMod;
            // Bands: 0 or below misses, above 0 up to 10 grazes, 100 or more is critical, and
            // anything else is a bonus.
            this.IsCritical = this.FinalRoll >= 100.0f;
            this.IsGraze = this.FinalRoll > 0.0f && this.FinalRoll <= 10.0f;
        }

        /// <summary>
        /// Writes text such as "  Roll(60) + 20 Attack + 5 Luck + 10 Flank - 15 Defense - 5 Evade =
        /// 75.0% BONUS". Weapon must be non-null here.
        /// </summary>
        protected void AppendRoll(IGameEventStringBuilder sb)
        {
            sb.Append("  Roll(");
            sb.Append(this.BaseRoll);
            sb.Append(")");

            // The label follows the weapon: a magic-stat weapon shows "Magic", a ranged weapon
            // "Aim", and anything else "Attack".
            AppendStat(sb, Weapon.UsesMagicStat ? "Magic" : (Weapon.IsRanged ? "Aim" : "Attack"), this.HitChanceMod);
            AppendStat(sb, "Luck", this.LuckMod);
            // A negative flank value is labelled "Shield", and AppendStat prints it with a minus
            // sign.
            AppendStat(sb, this.FlankMod < 0.0f ? "Shield" : "Flank", this.FlankMod);
            // The defender modifiers are negated so they print with " - ", matching how FinalRoll
            // subtracts them.
            AppendStat(sb, Weapon.UsesMagicStat ? "Magic" : (Weapon.IsRanged ? "Deflect" : "Defense"), -this.DefenseMod);
            AppendStat(sb, "Evade", -this.EvasionMod);
            AppendStat(sb, "Resist", -this.ResistMod);

            sb.Append(" = ");
            sb.Append(this.FinalRoll.ToString("0.0"));

            // The MISS test comes first because it covers the values at or below zero that the
            // graze band leaves out.
            if (this.FinalRoll <= 0.0f)
            {
                sb.Append("% MISS");
            }
            else if (this.IsGraze)
            {
                sb.Append("% GRAZE");
            }
            else if (this.IsCritical)
            {
                sb.Append("% CRITICAL");
            }
            else
            {
                sb.Append("% BONUS");
            }
        }

        /// <summary>
        /// Near-zero values are left out entirely. Others print sign, magnitude and name, for
        /// example -4 as " - 4 Evade" and 2.5 as " + 2.5 Luck".
        /// </summary>
        public static void AppendStat(IGameEventStringBuilder sb, string name, float value)
        {
            if (NUtility.Shared.NFloat.IsNearZero(value)) return;
            sb.Append(value >= 0.0f ? " + " : " - ");
            sb.Append(Math.Abs(value).ToString("0.#"));
            sb.Append(" ");
            sb.Append(name);
        }
    }
}
