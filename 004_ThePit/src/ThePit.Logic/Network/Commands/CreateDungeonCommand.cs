/*
 * Creates or updates a dungeon on the client from its id, name, level, owning guild, region and
 * guild-hall flag. Set copies these from a PitDungeon, and Serialize and Deserialize write and
 * read them in the same order. Execute looks the dungeon up by id, adds a new one only if it is
 * absent, then overwrites every field.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
  public class CreateDungeonCommand : ServerCommand
	{
		public int Id;
		public string Name;
		public byte Level;
		public int GuildId;
		public string Region;
		public bool BlockGuildHalls;
    public override byte TypeIdentityByte => PitCommandType.CommandCreateDungeon;
    protected override int GetCacheBufferSize() => 3 + Name.Length + 1 + 4 + 3 + Region.Length + 1;
		public void Set(PitDungeon value)
		{
			Cache = null;
			Id = value.Id;
			Name = value.Name;
		  Level = value.Level;
		  // A dungeon without a guild is sent as int.MinValue, and Execute passes that value to
		  // client.Guilds.Get like any other id.
		  GuildId = value.Guild == null ? int.MinValue : value.Guild.Id;
		  Region = value.Region;
		  BlockGuildHalls = value.BlockGuildHalls;
    }

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Id);
			data.Write(Name);
		  data.Write(Level);
		  data.Write(GuildId);
		  data.Write(Region);
		  data.Write(BlockGuildHalls);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			Id = data.GetInt();
			Name = data.GetString();
		  Level = data.GetByte();
		  GuildId = data.GetInt();
		  Region = data.GetString();
		  BlockGuildHalls = data.GetBool();

		}

		public override void Execute(IPitClient client)
		{
			if (!client.Dungeons.TryGetValue(Id, out var dungeon))
			{
			  // An existing dungeon keeps its object, so references held elsewhere see the new
			  // values. Only an unknown id creates and adds a new one.
			  dungeon = new PitDungeon(false) { Id = Id };
        client.Dungeons.Add(dungeon);
			}
			dungeon.Name = Name;
		  dungeon.Level = Level;
		  dungeon.Guild = client.Guilds.Get(GuildId);
		  dungeon.Region = Region;
		  dungeon.BlockGuildHalls = BlockGuildHalls;
		}
	}
}
