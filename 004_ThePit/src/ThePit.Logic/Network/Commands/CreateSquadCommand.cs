/*
 * Creates or updates a squad on the client: id, name, owning player, dungeon, AI type, leader race
 * and sex, and a display name override. Set reads the player and dungeon ids from the squad, and
 * Serialize and Deserialize use the same field order. Execute resolves those ids through the
 * client's player and dungeon collections before assigning them.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Commands
{
  public class CreateSquadCommand : ServerCommand
	{
		public int Id;
		public string Name;
		public int PlayerId;
		public int DungeonId;
		public FighterAiType AiType;
		public RaceType LeaderRace;
		public SexType LeaderSex;
		public string DisplayNameOverride;
    public override byte TypeIdentityByte => PitCommandType.CommandCreateSquad;
    /// <summary>
    /// For example, the name "Rats" with an empty override gives 3+4+4+4+1+1+1+4+0 = 22.
    /// </summary>
    protected override int GetCacheBufferSize() => 3 + Name.Length + 4 + 4 + 1 + 1 + 1 + 4 + DisplayNameOverride.Length;
		public void Set(PitSquad value)
		{
			Cache = null;
			Id = value.Id;
			Name = value.Name;
			// The squad must have both a player and a dungeon, because their ids are read
			// directly.
			PlayerId = value.Player.Id;
			DungeonId = value.MyDungeon.Id;
		  AiType = value.AiType;
		  LeaderRace = value.LeaderRace;
		  LeaderSex = value.LeaderSex;
			DisplayNameOverride = value.DisplayNameOverride;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Id);
			data.Write(Name);
			data.Write(PlayerId);
			data.Write(DungeonId);
		  // AI type, race and sex each go out as one byte and are cast back in Deserialize.
		  data.Write((byte) AiType);
		  data.Write((byte) LeaderRace);
		  data.Write((byte) LeaderSex);
			data.Write(DisplayNameOverride);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			Id = data.GetInt();
			Name = data.GetString();
			PlayerId = data.GetInt();
      DungeonId = data.GetInt();
		  AiType = (FighterAiType) data.GetByte();
		  LeaderRace = (RaceType) data.GetByte();
		  LeaderSex = (SexType) data.GetByte();
			DisplayNameOverride = data.GetString();
		}

		public override void Execute(IPitClient client)
		{
			if (!client.Squads.TryGetValue(Id, out var squad))
			{
			  squad = new PitSquad(false) { Id = Id };
        client.Squads.Add(squad);
			}
			squad.Name = Name;
			squad.Player = client.Players.Get(PlayerId);
      squad.SetDungeon(client.Dungeons.Get(DungeonId));
		  squad.AiType = AiType;
		  squad.LeaderRace= LeaderRace;
		  squad.LeaderSex= LeaderSex;
			// The override is taken only when the client's squad has none, so an override already
			// on the client is kept through later updates.
			if (string.IsNullOrEmpty(squad.DisplayNameOverride)) squad.DisplayNameOverride = DisplayNameOverride;
		}
	}
}
