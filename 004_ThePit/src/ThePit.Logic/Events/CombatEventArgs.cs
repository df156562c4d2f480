/*
 * Carries one heal action in a battle and turns it into a multi-line battle-log entry. The
 * constructor hands the shared combat values (battle, healer, weapon, roll, modifiers, action
 * time) to FighterCombatEventArgs with zeros in the other slots, and keeps the target, amount and
 * target health here. GetLogMessage then writes them through the string builder.
 */
namespace ThePit.Logic.Events
{
    using Battles;
    using Client;
    using Fighters;
    using Items;

    /// <summary>
    /// The inherited Fighter is the healer, and Damage holds the amount of health restored.
    /// </summary>
    public class FighterHealedTargetEventArgs : FighterCombatEventArgs
    {
        public readonly PitFighter Target;
        public readonly int Damage;
        public readonly int TargetHealth;

        public FighterHealedTargetEventArgs(
            PitBattle battle, 
            PitFighter attacker,
            PitFighter target,
            WeaponItem weapon,
            int damage,
            int baseRoll,
            float luckMod,
            float hitChanceMod,
            int actionTime,
            int targetHealth)
            : base(battle, attacker, weapon, baseRoll, luckMod, 0, hitChanceMod, 0, 0, 0, actionTime)
        {
            Target = target;
            Damage = damage;
            TargetHealth = targetHealth;
        }
        
        /// <summary>
        /// For example, A healing B with a staff for 12 at 5 time units writes "A healed B with
        /// staff! (+5 T)", then the roll line from AppendRoll, then "...Healed 12 damage!".
        /// </summary>
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(Fighter);
            sb.Append(" healed ");
            sb.Append(Target);
            sb.Append(" with ");
            sb.Append(Weapon);
            sb.Append("! (+");
            sb.Append(ActionTime);
            sb.Append(" T)\n  ");

            AppendRoll(sb);
            
            sb.Append("\n     ...Healed ");
            sb.Append(Damage);
            sb.Append(" damage!");
        }
    }
}
