/*
 * Tells the client that its battle has ended. Execute detaches every fighter from its battle
 * instance, clears the client's current battle and then raises BattleExitEventArgs, so handlers
 * run only after that state is gone.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Commands
{
	public class BattleExitCommand : ServerCommand
	{
	    /// <summary>
	    /// The command has no fields, so one shared instance serves every send and Serialize writes
	    /// nothing.
	    /// </summary>
	    public static BattleExitCommand Get()
	    {
	        return _cache;
	    }

	    private static readonly BattleExitCommand _cache = new BattleExitCommand();
        public override byte TypeIdentityByte => PitCommandType.CommandBattleExit;
		protected override int GetCacheBufferSize()
		{
			return 1;
		}
		public override void Serialize(IBinaryBuffer data)
		{}
		public override void Deserialize(IBinaryBuffer data)
		{}
		public override void Execute(IPitClient client)
		{
			// Remove all fighter battle instances
			foreach(PitFighter f in client.Fighters.Values)
				f.Instance = null;

			// Remove current battle
			client.MyBattle = null;
            
			// Notify everyone
			BattleExitEventArgs args = new BattleExitEventArgs();
			client.FireEvent(args);
		}
	}
}
