/*
 * A combat event in which one fighter applies haste to a target with a weapon. It records the
 * haste amount and the target's health. The log text gives the action time, the roll breakdown and
 * the haste gained.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Events
{
    public class FighterHastedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        public readonly int Haste;
        public readonly int TargetHealth;

        /// <summary>
        /// Flank, defense, evasion and resist are passed as 0, so FinalRoll is simply baseRoll +
        /// hitChanceMod + luckMod. The parameter order differs from the base: luckMod goes before
        /// hitChanceMod in the base call.
        /// </summary>
        public FighterHastedTargetEventArgs(PitBattle battle, PitFighter attacker, PitFighter target, WeaponItem weapon, int haste, int baseRoll, float luckMod, float hitChanceMod, int actionTime, int targetHealth) : base(battle, attacker, weapon, baseRoll, luckMod, 0, hitChanceMod, 0, 0, 0, actionTime)
        {
            this.Target = target;
            this.Haste = haste;
            this.TargetHealth = targetHealth;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Fighter);
            sb.Append(" hasted ");
            sb.Append(this.Target);
            sb.Append(" with ");
            sb.Append(this.Weapon);
            sb.Append("! (+");
            sb.Append(this.ActionTime);
            // The newline and indent put the roll line, which AppendRoll itself also indents,
            // under the header line.
            sb.Append(" T)\n  ");
            this.AppendRoll(sb);
            // Appears after the roll, on its own indented line.
            sb.Append("\n     ...Haste +");
            sb.Append(this.Haste);
            sb.Append("!");
        }
    }
}
