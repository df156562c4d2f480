/*
 * Starts a new battle on the client from its id, name, tutorial flag and map. The map serializes
 * itself after the simple fields and is rebuilt by the BattleMap constructor from the same buffer,
 * so it must stay last in both methods. Execute detaches every client fighter from its previous
 * battle instance before replacing MyBattle.
 */
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Network.Commands
{
  public class SetBattleCommand : ServerCommand
	{
		public int BattleId;
		public string Name;
		public bool IsTutorial;
		public BattleMap Map;
    public override byte TypeIdentityByte => PitCommandType.CommandSetBattle;
	  protected override int GetCacheBufferSize() => 1 + 4 + Name.Length + 1 + 412;
	  public void Set(PitBattle battle)
		{
			Cache = null;
	    BattleId = battle.Id;
	    Name = battle.Name;
	    IsTutorial = battle.IsTutorial;
			Map = battle.Map;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(BattleId);
			data.Write(Name);
			data.Write(IsTutorial);
			Map.Serialize(data);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
		  BattleId = data.GetInt();
			Name = data.GetString();
		  IsTutorial = data.GetBool();
			Map = new BattleMap(data);
		}


		public override void Execute(IPitClient client)
		{
			// wipe out all current battle references
			foreach (var fighter in client.Fighters.Values)
			{
				// Clearing these stops fighters from still pointing at instances that belong to
				// the battle being replaced.
				fighter.Instance = null;
			}

			client.MyBattle = new PitBattle(BattleId, Name, Map, IsTutorial);
		}
	}
}
