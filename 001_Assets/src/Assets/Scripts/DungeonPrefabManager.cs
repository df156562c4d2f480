/*
 * Scene-wide holder of the prefab references used to draw a dungeon map: node collider, movement
 * and guard icons, highlight rings, mounts, portals, squads, and a per-weather builder set for
 * each map type. Its lifecycle hooks are empty, so what it does itself is the lookups below.
 * GetNodeBuilder picks the DungeonNodeBuilder for a node. It returns the unexplored look for nodes
 * still Encountered, otherwise the map's builder for the node's weather. It returns DefaultNode
 * when that builder is missing or has no grounds. A new MapType needs both a field here and a case
 * in InternalGetNodeBuilder, or the lookup throws.
 */
using Brarator.Unity;
using UnityEngine;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using NUtility.Shared;

public class DireDungeonPrefabManager : SbManager<DireDungeonPrefabManager>
{
	public GameObject NodeColliderPrefab;

	/// <summary>
	/// Per-direction icon prefabs; only the IsMoving set below is chosen by direction in this
	/// class.
	/// </summary>
	public GameObject IconCanMoveNPrefab;
	public GameObject IconCanMoveSPrefab;
	public GameObject IconCanMoveEPrefab;
	public GameObject IconCanMoveWPrefab;

	/// <summary>
	/// Returned by GetIsMovingIcon for N, S, E and W respectively.
	/// </summary>
	public GameObject IconIsMovingNPrefab;
	public GameObject IconIsMovingSPrefab;
	public GameObject IconIsMovingEPrefab;
	public GameObject IconIsMovingWPrefab;

	public GameObject IconGuardAllyPrefab;
	public GameObject IconGuardEnemyPrefab;

	/// <summary>
	/// Squad ring prefabs in four colours, held as plain references for other code to read.
	/// </summary>
	public GameObject SquadHighlightRingRed;
	public GameObject SquadHighlightRingBlue;
	public GameObject SquadHighlightRingGreen;
	public GameObject SquadHighlightRingYellow;

	/// <summary>
	/// Typed as DungeonNodeHighlight rather than GameObject, so only a prefab carrying that
	/// component can be assigned.
	/// </summary>
	public DungeonNodeHighlight NodeProtectedHighlightPrefab;

	public GameObject RelicPrefab;

	public GameObject FogOfWarPrefab;


	/// <summary>
	/// Boat and horse prefabs, each paired below with a scale and offset vector for the highlight
	/// ring.
	/// </summary>
	public GameObject SquadBoatPrefab;
	public GameObject SquadHorsePrefab;

	public Vector3 SquadBoatHighlightRingScale;
	public Vector3 SquadBoatHighlightRingOffset;

	public Vector3 SquadHorseHighlightRingScale;
	public Vector3 SquadHorseHighlightRingOffset;


	/// <summary>
	/// Initialized inline so each field holds an object even before any data is assigned in the
	/// inspector; Portals backs GetPortal.
	/// </summary>
	public DungeonSquadPositions SquadPositions = new DungeonSquadPositions();
	public DungeonPortalPrefabs Portals = new DungeonPortalPrefabs();
	public DungeonSquadsByRace Squads = new DungeonSquadsByRace();

	/// <summary>
	/// DefaultNode is the fallback for any map or weather without usable grounds; UnexploredNode is
	/// returned for every Encountered node, whatever its map or weather.
	/// </summary>
	public DungeonNodeBuilder DefaultNode = new DungeonNodeBuilder();
	public DungeonNodeBuilder UnexploredNode = new DungeonNodeBuilder();

	/// <summary>
	/// One field per MapType case in InternalGetNodeBuilder; each holds builders per weather,
	/// picked by node.Weather in GetNodeBuilder.
	/// </summary>
	public DungeonNodeBuilderByWeather Arena = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Forest = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Graveyard = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Dungeon = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather CityMarket = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather CityDock = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather CityAlley = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather CityGates = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Island = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Village = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Road = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Tavern = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Castle = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Sewer = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Swamp = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Mountain = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Cave = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Battleground = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Desert = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Church = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Boat = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Ocean = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Shoal = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Shoreline = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Grassland = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Cellar = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Bridge = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Underworld = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Jungle = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Crypt = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Prison = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Heaven = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Hills = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Mines = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Theater = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Farm = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather DirtRoad = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather CobblestoneRoad = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather MountainPass = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Garden = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Labyrinth = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather River = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather Barge = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallBarracks = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallCorridor = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallEntrance = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallReliquary = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallForge = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallLibrary = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallGallery = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallCasino = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallArena = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallPrison = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallShrine = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallGauntlet = new DungeonNodeBuilderByWeather();
	public DungeonNodeBuilderByWeather GuildHallVault = new DungeonNodeBuilderByWeather();

	/// <summary>
	/// Overrides left empty: the manager does no setup, teardown or per-frame work of its own.
	/// </summary>
	protected override void OnManagerAwake()
	{
	}

	protected override void OnManagerStart()
	{
	}

	protected override void OnManagerDestroy()
	{
	}

	protected override void OnManagerUpdate()
	{
	}

	/// <summary>
	/// Maps N, S, E, W to the matching IsMoving prefab; any other Direction value throws
	/// EnumValueException. An unassigned field comes back as null.
	/// </summary>
	public GameObject GetIsMovingIcon(Direction dir)
	{
		switch (dir)
		{
			case Direction.N:
				return IconIsMovingNPrefab;
			case Direction.S:
				return IconIsMovingSPrefab;
			case Direction.E:
				return IconIsMovingEPrefab;
			case Direction.W:
				return IconIsMovingWPrefab;
			default:
				throw new EnumValueException();
		}
	}

	/// <summary>
	/// Delegates to Portals, keyed by the node's current portal type.
	/// </summary>
	public GameObject GetPortal(DungeonNode node)
	{
		return Portals.Get(node.CurrentPortalType);
	}

	/// <summary>
	/// The order of checks matters. A null node gives null. Encountered status wins before the map
	/// is consulted, so unexplored nodes never reach the map table or its exception. Only then are
	/// the map and weather used.
	/// </summary>
	public DungeonNodeBuilder GetNodeBuilder(DungeonNode node)
	{
		if (node == null)
		{
			return null;
		}
		// node.Client is dereferenced here, so it must be set for any non-null node.
		if (node.Client.Status == DungeonNodeStatus.Encountered)
		{
			return UnexploredNode;
		}

		var result = InternalGetNodeBuilder(node.Map);

		// Reached only if a map field has been set to null, since each is initialized inline.
		if (result == null)
		{
			return DefaultNode;
		}
		
		// The weather-specific builder is taken only if it has at least one ground; for example, a
		// Forest node whose weather entry has no grounds gets DefaultNode.
		var byWeather = result.Get(node.Weather);

		if (byWeather == null || byWeather.Grounds.Length == 0)
		{
			return DefaultNode;
		}
		
		return byWeather;
	}

	/// <summary>
	/// The default case catches only values with no case below. It throws rather than returning
	/// null, so GetNodeBuilder's DefaultNode fallback does not cover an unmapped MapType.
	/// </summary>
	private DungeonNodeBuilderByWeather InternalGetNodeBuilder(MapType map)
	{
		switch (map)
		{
			default: throw new EnumValueException();
			case MapType.Arena: return Arena;
			case MapType.Forest: return Forest;
			case MapType.Graveyard: return Graveyard;
			case MapType.Dungeon: return Dungeon;
			case MapType.CityMarket: return CityMarket;
			case MapType.CityDock: return CityDock;
			case MapType.CityAlley: return CityAlley;
			case MapType.CityGates: return CityGates;
			case MapType.Island: return Island;
			case MapType.Village: return Village;
			case MapType.Road: return Road;
			case MapType.Tavern: return Tavern;
			case MapType.Castle: return Castle;
			case MapType.Sewer: return Sewer;
			case MapType.Swamp: return Swamp;
			case MapType.Mountain: return Mountain;
			case MapType.Cave: return Cave;
			case MapType.Battleground: return Battleground;
			case MapType.Desert: return Desert;
			case MapType.Church: return Church;
			case MapType.Boat: return Boat;
			case MapType.Ocean: return Ocean;
			case MapType.Shoal: return Shoal;
			case MapType.Shoreline: return Shoreline;
			case MapType.Grassland: return Grassland;
			case MapType.Cellar: return Cellar;
			case MapType.Bridge: return Bridge;
			case MapType.Underworld: return Underworld;
			case MapType.Jungle: return Jungle;
			case MapType.Crypt: return Crypt;
			case MapType.Prison: return Prison;
			case MapType.Heaven: return Heaven;
			case MapType.Hills: return Hills;
			case MapType.Mines: return Mines;
			case MapType.Theater: return Theater;
			case MapType.Farm: return Farm;
			case MapType.DirtRoad: return DirtRoad;
			case MapType.CobblestoneRoad: return CobblestoneRoad;
			case MapType.MountainPass: return MountainPass;
			case MapType.Garden: return Garden;
			case MapType.Labyrinth: return Labyrinth;
			case MapType.River: return River;
			case MapType.Barge: return Barge;
			case MapType.GuildHallBarracks: return GuildHallBarracks;
			case MapType.GuildHallCorridor: return GuildHallCorridor;
			case MapType.GuildHallEntrance: return GuildHallEntrance;
			case MapType.GuildHallReliquary: return GuildHallReliquary;
			case MapType.GuildHallForge: return GuildHallForge;
			case MapType.GuildHallLibrary: return GuildHallLibrary;
			case MapType.GuildHallGallery: return GuildHallGallery;
			case MapType.GuildHallCasino: return GuildHallCasino;
			case MapType.GuildHallArena: return GuildHallArena;
			case MapType.GuildHallPrison: return GuildHallPrison;
			case MapType.GuildHallShrine: return GuildHallShrine;
			case MapType.GuildHallGauntlet: return GuildHallGauntlet;
			case MapType.GuildHallVault: return GuildHallVault;
		}
	}
}
