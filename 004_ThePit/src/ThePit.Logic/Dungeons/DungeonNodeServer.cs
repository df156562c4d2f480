/*
 * Holds server-only state for one dungeon node: its spawn point, next respawn time, squads spawned
 * there, idle AI count and treasure-room flag.
 */
using System;
using System.Collections.Generic;

namespace ThePit.Logic.Dungeons
{
	public class DungeonNodeServerComponent
	{
		public readonly DungeonNode Node;
		public PitSpawnPoint Spawn;

		public DateTime NextRespawnAttemptUtc;
		public readonly HashSet<PitSquad> MySpawnSquads = new HashSet<PitSquad>();
		public int IdleAiSquadCount;
		public bool TreasureRoom;

		public DungeonNodeServerComponent(DungeonNode node)
		{
			Node = node;
		}
	}
}
