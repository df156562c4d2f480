/*
 * Event data for one fighter taunting another in a battle. It records the attacker, the target and
 * each side's display action time, all fixed at construction. Its Filter is Debug, so the event is
 * tagged for the debug chat filter.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Events
{
	public class FighterTauntedEventArgs : BattleEventArgs
	{
		public readonly PitFighter Attacker;
		public readonly PitFighter Target;
		public readonly int AttackerDisplayActionTime;
		public readonly int TargetDisplayActionTime;

		public override ChatFilterType Filter
		{
			get { return ChatFilterType.Debug; }
		}

		public FighterTauntedEventArgs(PitBattle battle, PitFighter attacker, PitFighter target,
			int attackerDisplayActionTime, int targetDisplayActionTime)
			: base(battle)
		{
			Attacker = attacker;
			Target = target;
			AttackerDisplayActionTime = attackerDisplayActionTime;
			TargetDisplayActionTime = targetDisplayActionTime;
		}

		public override void GetLogMessage(Client.IPitClient client, IGameEventStringBuilder sb)
		{
		}
	}
}
