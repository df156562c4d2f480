/*
 * Groups the per-weather map references into named slots and maps each MapType to one slot. A map
 * and a weather are resolved in two steps: Get(map) picks a MapRefByWeather, then its Get(weather)
 * picks the string. Many map types share a slot, so a related map reuses another map's references
 * without needing fields of its own.
 */
using System;
using ThePit.Logic.Battles;
using NUtility.Shared;

[Serializable]
public class MapRefContainer
{
	/// <summary>
	/// Every slot starts as an empty MapRefByWeather, so Get returns an object rather than null.
	/// With no strings assigned, though, its Get yields null for every weather, because each
	/// fallback lands on an unset Normal.
	/// </summary>
	public MapRefByWeather Arena = new MapRefByWeather();
	public MapRefByWeather Forest = new MapRefByWeather();
   public MapRefByWeather Graveyard = new MapRefByWeather();
	public MapRefByWeather Dungeon = new MapRefByWeather();
    public MapRefByWeather CityMarket = new MapRefByWeather();
	public MapRefByWeather CityDock = new MapRefByWeather();
    public MapRefByWeather CityAlley = new MapRefByWeather();
	public MapRefByWeather CityGates = new MapRefByWeather();
	public MapRefByWeather Island = new MapRefByWeather();
	public MapRefByWeather Village = new MapRefByWeather();
	public MapRefByWeather Road = new MapRefByWeather();
	public MapRefByWeather Tavern = new MapRefByWeather();
	public MapRefByWeather Castle = new MapRefByWeather();
    public MapRefByWeather Sewer = new MapRefByWeather();
     public MapRefByWeather Swamp = new MapRefByWeather();
	public MapRefByWeather Mountain = new MapRefByWeather();
	public MapRefByWeather Cave = new MapRefByWeather();
	public MapRefByWeather Battleground = new MapRefByWeather();
	public MapRefByWeather Desert = new MapRefByWeather();
	public MapRefByWeather Church = new MapRefByWeather();
	public MapRefByWeather Boat = new MapRefByWeather();
	public MapRefByWeather GuildHallBarracks = new MapRefByWeather();
	public MapRefByWeather GuildHallCorridor = new MapRefByWeather();
	public MapRefByWeather GuildHallEntrance = new MapRefByWeather();
	public MapRefByWeather GuildHallReliquary = new MapRefByWeather();
	public MapRefByWeather GuildHallForge = new MapRefByWeather();
	public MapRefByWeather GuildHallLibrary = new MapRefByWeather();
	public MapRefByWeather GuildHallGallery = new MapRefByWeather();
	public MapRefByWeather GuildHallCasino = new MapRefByWeather();
	public MapRefByWeather GuildHallArena = new MapRefByWeather();
	public MapRefByWeather GuildHallPrison = new MapRefByWeather();
	public MapRefByWeather GuildHallShrine = new MapRefByWeather();
	public MapRefByWeather GuildHallGauntlet = new MapRefByWeather();
	public MapRefByWeather GuildHallVault = new MapRefByWeather();
	
	/// <summary>
	/// Worked example: Jungle and Garden both return Forest. So
	/// Get(MapType.Garden).Get(MapWeather.Wet) gives Forest's Wet string, or Forest's Normal if Wet
	/// is empty. Editing one slot changes every map type grouped under it.
	/// </summary>
	public MapRefByWeather Get(MapType map)
	{
		switch (map)
		{
			// Map types without a case throw EnumValueException; a new MapType needs a case here
			// even if it only reuses an existing slot.
			default:
				throw new EnumValueException();
			case MapType.Arena:
				return this.Arena;
			case MapType.Forest:
			case MapType.Jungle:
			case MapType.Garden:
				return this.Forest;
			case MapType.Graveyard:
				return this.Graveyard;
			case MapType.Dungeon:
			case MapType.Cellar:
			case MapType.Crypt:
			case MapType.Prison:
			case MapType.Labyrinth:
				return this.Dungeon;
			case MapType.CityMarket:
				return this.CityMarket;
			case MapType.CityDock:
				return this.CityDock;
			case MapType.CityAlley:
				return this.CityAlley;
			case MapType.CityGates:
				return this.CityGates;
			case MapType.Island:
			case MapType.Shoal:
			case MapType.Shoreline:
			case MapType.Ocean:
				return this.Island;
			case MapType.Village:
				return this.Village;
			case MapType.Road:
			case MapType.DirtRoad:
			case MapType.CobblestoneRoad:
			case MapType.Bridge:
				return this.Road;
			case MapType.Tavern:
			case MapType.Theater:
			case MapType.Farm:
				return this.Tavern;
			case MapType.Castle:
				return this.Castle;
         case MapType.Sewer:
			   return this.Sewer;
         case MapType.Swamp:
			   return this.Swamp;
			case MapType.Mountain:
			case MapType.MountainPass:
			case MapType.Hills:
				return this.Mountain;
			case MapType.Cave:
			case MapType.Mines:
				return this.Cave;
			case MapType.Battleground:
			case MapType.Grassland:
			// Underworld shares the Battleground slot with Grassland, and Heaven shares Church
			// below; grouping comes only from these case labels.
			case MapType.Underworld:
				return this.Battleground;
			case MapType.Desert:
				return this.Desert;
			case MapType.Church:
			case MapType.Heaven:
				return this.Church;
			case MapType.Boat:
			case MapType.Barge:
			case MapType.River:
				return this.Boat;
			// Each guild hall map type has its own slot, with no sharing between them.
			case MapType.GuildHallBarracks: return this.GuildHallBarracks;
			case MapType.GuildHallCorridor: return this.GuildHallCorridor;
			case MapType.GuildHallEntrance: return this.GuildHallEntrance;
			case MapType.GuildHallReliquary: return this.GuildHallReliquary;
			case MapType.GuildHallForge: return this.GuildHallForge;
			case MapType.GuildHallLibrary: return this.GuildHallLibrary;
			case MapType.GuildHallGallery: return this.GuildHallGallery;
			case MapType.GuildHallCasino: return this.GuildHallCasino;
			case MapType.GuildHallArena: return this.GuildHallArena;
			case MapType.GuildHallPrison: return this.GuildHallPrison;
			case MapType.GuildHallShrine: return this.GuildHallShrine;
			case MapType.GuildHallGauntlet: return this.GuildHallGauntlet;
			case MapType.GuildHallVault: return this.GuildHallVault;
		}
	}
}
