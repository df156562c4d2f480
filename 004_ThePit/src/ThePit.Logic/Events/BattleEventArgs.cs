/*
 * Base for event arguments tied to one battle, kept as readonly.
 */
using ThePit.Logic.Battles;

namespace ThePit.Logic.Events
{
	public abstract class BattleEventArgs : GameEventArgs
	{
		public readonly PitBattle Battle;

		protected BattleEventArgs(PitBattle battle)
		{
			Battle = battle;
		}
	}
}
