/*
 * Tells the client it has left its dungeon; there is no payload, so one shared instance serves
 * every call.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using NUtility.Shared.Network;
using NUtility.Shared;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
  public class DungeonExitCommand : ServerCommand
	{
		private static readonly DungeonExitCommand _cache = new DungeonExitCommand();
    public override byte TypeIdentityByte => PitCommandType.CommandDungeonExit;
    protected override int GetCacheBufferSize() => 1;

    public override void Serialize(IBinaryBuffer data)
    {
    }

    public override void Deserialize(IBinaryBuffer data)
    {
    }

    public override void Execute(IPitClient client)
    {
      // MyDungeon is cleared before the event fires, so handlers already see no current dungeon.
      client.MyDungeon = null;
      var e = new DungeonExitEventArgs();
      client.FireEvent(e);
    }

    public static DungeonExitCommand Get()
    {
      return _cache;
    }
	}
}
