/*
 * Tells the client it has entered a dungeon, sending only the dungeon id. Get keeps one command
 * per dungeon id in a static dictionary, so every entry into the same dungeon reuses the same
 * object, whose id never changes after creation.
 */
using System.Collections.Generic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using NUtility.Shared.Network;
using NUtility.Shared;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Events;

namespace ThePit.Logic.Network.Commands
{
  public class DungeonEnterCommand : ServerCommand
	{
		private static readonly Dictionary<int, DungeonEnterCommand> _cache = new Dictionary<int, DungeonEnterCommand>();
    public override byte TypeIdentityByte => PitCommandType.CommandDungeonEnter;
    protected override int GetCacheBufferSize() => 4;
    public int DungeonId;

		public override void Serialize(IBinaryBuffer data)
    {
      data.Write(DungeonId);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
      DungeonId = data.GetInt();
    }

    public override void Execute(IPitClient client)
    {
      // The id is resolved through the client's dungeon collection, so the dungeon is looked up
      // from what CreateDungeonCommand has already added there.
      client.MyDungeon = client.Dungeons.Get(DungeonId);
      var e = new DungeonEnterEventArgs(client.MyDungeon);
      client.FireEvent(e);
    }

    public static DungeonEnterCommand Get(PitDungeon dungeon)
    {
      if (_cache.TryGetValue(dungeon.Id, out var result)) return result;
      result = new DungeonEnterCommand { DungeonId = dungeon.Id };
      _cache[dungeon.Id] = result;
      return result;
    }
	}
}
