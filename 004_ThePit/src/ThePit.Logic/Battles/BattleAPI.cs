/*
 * Static extension methods on MapType, MapTravelType, FighterAction and Direction that hold fixed
 * lookup tables for battle maps and fighter actions. The map tables give display names, a travel
 * type with a speed modifier, guard caps, and the guild hall rules: per-room stat bonus, room
 * count limits and description text. GetGuildHallRoomDescription reads
 * GetGuildHallStatBonusPerRoom, and GetMoveAction, GetDirection and GetMoveDistance together turn
 * a direction or action into a move. Lookups that only make sense for a subset of values throw
 * EnumValueException outside it. The rest fall back to a default ("NULL", 0, Normal, 1f, true or
 * false), so an unlisted value gets that default instead of an error.
 */
using NUtility;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Battles
{
    public static class Extensions
    {
        /// <summary>
        /// Maps each MapType to its display text, adding spaces to multi-word names such as
        /// CityMarket becoming "City Market" and GuildHallForge becoming "Guild Hall Forge". A new
        /// MapType value with no case here falls through to the "NULL" return below instead of
        /// throwing.
        /// </summary>
        public static string GetName(this MapType map)
        {
            switch (map)
            {
                case MapType.Arena:            return "Arena";            
                case MapType.Forest:           return "Forest";           
                case MapType.Graveyard:        return "Graveyard";        
                case MapType.Dungeon:          return "Dungeon";          
                case MapType.CityMarket:       return "City Market";      
                case MapType.CityDock:         return "City Docks";       
                case MapType.CityAlley:        return "City Alley";       
                case MapType.CityGates:        return "City Gates";       
                case MapType.Island:           return "Island";           
                case MapType.Village:          return "Village";          
                case MapType.Road:             return "Road";             
                case MapType.Tavern:           return "Tavern";           
                case MapType.Castle:           return "Castle";           
                case MapType.Sewer:            return "Sewer";            
                case MapType.Swamp:            return "Swamp";            
                case MapType.Mountain:         return "Mountain";         
                case MapType.Cave:             return "Cave";             
                case MapType.Ocean:            return "Ocean";            
                case MapType.Battleground:     return "Battleground";     
                case MapType.Church:           return "Church";           
                case MapType.Desert:           return "Desert";           
                case MapType.Boat:             return "Boat";             
                case MapType.Shoal:            return "Shoal";            
                case MapType.Shoreline:        return "Shoreline";        
                case MapType.Grassland:        return "Grassland";        
                case MapType.Cellar:           return "Cellar";           
                case MapType.Bridge:           return "Bridge";           
                case MapType.Underworld:       return "Underworld";       
                case MapType.Jungle:           return "Jungle";           
                case MapType.Crypt:            return "Crypt";            
                case MapType.Prison:           return "Prison";           
                case MapType.Heaven:           return "Heaven";           
                case MapType.Hills:            return "Hills";            
                case MapType.Mines:            return "Mines";            
                case MapType.Theater:          return "Theater";          
                case MapType.Farm:             return "Farm";             
                case MapType.DirtRoad:         return "Dirt Road";        
                case MapType.CobblestoneRoad:  return "Cobblestone Road"; 
                case MapType.MountainPass:     return "Mountain Pass";    
                case MapType.Garden:           return "Garden";           
                case MapType.Labyrinth:        return "Labyrinth";        
                case MapType.River:            return "River";            
                case MapType.Barge:            return "Barge";            
                case MapType.GuildHallBarracks:return "Guild Hall Barracks";
                case MapType.GuildHallCorridor:return "Guild Hall Corridor";
                case MapType.GuildHallEntrance:return "Guild Hall Entrance";
                case MapType.GuildHallReliquary:return "Guild Hall Reliquary";
                case MapType.GuildHallForge:   return "Guild Hall Forge";
                case MapType.GuildHallLibrary: return "Guild Hall Library";
                case MapType.GuildHallGallery: return "Guild Hall Gallery";
                case MapType.GuildHallCasino:  return "Guild Hall Casino";
                case MapType.GuildHallArena:   return "Guild Hall Arena";
                case MapType.GuildHallPrison:  return "Guild Hall Prison";
                case MapType.GuildHallShrine:  return "Guild Hall Shrine";
                case MapType.GuildHallGauntlet:return "Guild Hall Gauntlet";
                case MapType.GuildHallVault:   return "Guild Hall Vault";
            }

            // Sentinel text for any value with no case above. Callers get a string back in every
            // case and never an exception.
            return "NULL";
        }

        /// <summary>
        /// Fills both out values on every path. The eight stat rooms each give 0.1 to one stat,
        /// except the Shrine, which gives a flat 10 to MaxHealth. Every other map, including the
        /// Barracks, Corridor, Entrance, Reliquary and Vault rooms, gets StatType.NULL and 0, so a
        /// caller can detect "no bonus" by checking for StatType.NULL.
        /// </summary>
        public static void GetGuildHallStatBonusPerRoom(this MapType type, out StatType stat, out float value)
        {
            switch (type)
            {
                case MapType.GuildHallForge:    stat = StatType.Defense;   value = 0.1f; return;
                case MapType.GuildHallLibrary:  stat = StatType.Magic;     value = 0.1f; return;
                case MapType.GuildHallGallery:  stat = StatType.Aim;       value = 0.1f; return;
                case MapType.GuildHallCasino:   stat = StatType.Luck;      value = 0.1f; return;
                case MapType.GuildHallArena:    stat = StatType.Attack;    value = 0.1f; return;
                case MapType.GuildHallPrison:   stat = StatType.Evasion;   value = 0.1f; return;
                case MapType.GuildHallShrine:   stat = StatType.MaxHealth; value = 10f;  return;
                case MapType.GuildHallGauntlet: stat = StatType.Deflect;   value = 0.1f; return;
                // Covers non-stat guild hall rooms and ordinary maps alike. Both out parameters
                // must still be assigned here, or the method would not compile.
                default:
                    stat = StatType.NULL;
                    value = 0f;
                    return;
            }
        }

        /// <summary>
        /// Maximum number of each guild hall room type. The Barracks allow 7, the Vault 5, the
        /// Entrance 2 and the Casino 1, and the remaining stat rooms and the Reliquary share 4. The
        /// Corridor returns 0 explicitly, and any map that is not a guild hall room also returns 0
        /// from the fallback, so the result alone cannot tell the Corridor apart from a
        /// non-guild-hall map.
        /// </summary>
        public static int GetGuildHallCountMax(this MapType type)
        {
            switch (type)
            {
                case MapType.GuildHallBarracks:
                    return 7;
                case MapType.GuildHallCorridor:
                    return 0;
                case MapType.GuildHallEntrance:
                    return 2;
                case MapType.GuildHallCasino:
                    return 1;
                case MapType.GuildHallReliquary:
                case MapType.GuildHallForge:
                case MapType.GuildHallLibrary:
                case MapType.GuildHallGallery:
                case MapType.GuildHallArena:
                case MapType.GuildHallPrison:
                case MapType.GuildHallShrine:
                case MapType.GuildHallGauntlet:
                    return 4;
                case MapType.GuildHallVault:
                    return 5;
            }
            return 0;
        }

        /// <summary>
        /// Builds the text shown for a guild hall room. The eight stat rooms reuse
        /// GetGuildHallStatBonusPerRoom, so their text always matches the bonus actually granted.
        /// The other five rooms return fixed text, and any map outside the guild hall throws.
        /// </summary>
        public static string GetGuildHallRoomDescription(this MapType type)
        {
            switch (type)
            {
                case MapType.GuildHallForge:
                case MapType.GuildHallLibrary:
                case MapType.GuildHallGallery:
                case MapType.GuildHallCasino:
                case MapType.GuildHallArena:
                case MapType.GuildHallPrison:
                case MapType.GuildHallShrine:
                case MapType.GuildHallGauntlet:
                    GetGuildHallStatBonusPerRoom(type, out var stat, out var value);
                    // MaxHealth uses the whole-number format because its bonus is 10, giving "+10
                    // Fighter " followed by the stat's name. The other stats use one decimal
                    // place, so a 0.1 bonus reads "+0.1 Fighter " followed by the stat's name
                    // instead of rounding to "+0".
                    return "+" + value.ToString(stat == StatType.MaxHealth ? "0" : "0.0") + " Fighter " + stat.GetName();
                case MapType.GuildHallBarracks:
                    // The Barracks text comes from the shared PitConstants value, so it changes if
                    // that constant changes.
                    return "+" + PitConstants.GUILD_MEMBER_CAP_PER_BARRACKS + " guild member cap";
                case MapType.GuildHallCorridor:
                    return "Required for guards to block movement";
                case MapType.GuildHallEntrance:
                    return "Entrance to the Guild Hall";
                case MapType.GuildHallReliquary:
                    return "Capture additional relics";
                case MapType.GuildHallVault:
                    return "Capture additional treasures";
            }
            // Reached only for maps that are not guild hall rooms, because every guild hall value
            // returns above.
            throw new EnumValueException();
        }

        /// <summary>
        /// Groups maps into four travel types. Swamp, Mountain, Jungle and Labyrinth are Dense; the
        /// four road maps are Road; Boat, River, Barge and Ocean are Water. Every other map, guild
        /// hall rooms included, is Normal. Feed the result into GetMoveSpeedMod to get the numeric
        /// modifier.
        /// </summary>
        public static MapTravelType GetTravelType(this MapType type)
        {
            switch (type)
            {
                case MapType.Swamp:
                case MapType.Mountain:
                case MapType.Jungle:
                case MapType.Labyrinth:
                    return MapTravelType.Dense;
                case MapType.Road:
                case MapType.DirtRoad:
                case MapType.CobblestoneRoad:
                case MapType.MountainPass:
                    return MapTravelType.Road;
                case MapType.Boat:
                case MapType.River:
                case MapType.Barge:
                case MapType.Ocean:
                    return MapTravelType.Water;
            }
            return MapTravelType.Normal;
        }

        /// <summary>
        /// Guard limit for a squad on a map. The default label is listed first, but C# chooses it
        /// only when no other label matches, so its position does not matter. Ordinary maps allow
        /// 4, the Entrance 2, and most guild hall rooms 3. The Reliquary and Vault return 4
        /// explicitly, the same as the default.
        /// </summary>
        public static int GetMaxSquadGuards(this MapType type)
        {
            switch (type)
            {
                default:
                    return 4;
                case MapType.GuildHallEntrance:
                    return 2;
                case MapType.GuildHallBarracks:
                case MapType.GuildHallCorridor:
                case MapType.GuildHallForge:
                case MapType.GuildHallLibrary:
                case MapType.GuildHallGallery:
                case MapType.GuildHallCasino:
                case MapType.GuildHallArena:
                case MapType.GuildHallPrison:
                case MapType.GuildHallShrine:
                case MapType.GuildHallGauntlet:
                    return 3;
                case MapType.GuildHallReliquary:
                case MapType.GuildHallVault:
                    return 4;
            }
        }

        /// <summary>
        /// Multiplier for each travel type. Road is 0.8, Dense 1.1, Water 1.2, and Normal or any
        /// unlisted value 1. For example, MapType.River gives Water from GetTravelType and then 1.2
        /// here.
        /// </summary>
        public static float GetMoveSpeedMod(this MapTravelType travelType)
        {
            switch (travelType)
            {
                default: return 1f;
                case MapTravelType.Road: return 0.8f;
                case MapTravelType.Water: return 1.2f;
                case MapTravelType.Dense: return 1.1f;
            }
        }

        /// <summary>
        /// Checks whether a fighter type may use an action. Only ShadowStep, Taunt, Blink, Evade
        /// and Dash4 have a fighter check, and Dash4 is limited to Warrior. Every other action,
        /// including Dash1 to Dash3, Dash5, moves, turns, rests and guards, falls to the default
        /// and is allowed for any fighter.
        /// </summary>
        public static bool CanDoAction(this FighterAction value, FighterType fighter)
        {
            switch (value)
            {
                case FighterAction.ShadowStepN:case FighterAction.ShadowStepS:case FighterAction.ShadowStepE:case FighterAction.ShadowStepW:
                    return fighter.CanShadowStep();
                case FighterAction.TauntN:    case FighterAction.TauntS:    case FighterAction.TauntE:    case FighterAction.TauntW:
                    return fighter.CanTaunt();
                case FighterAction.Dash4:
                    return fighter == FighterType.Warrior;
                case FighterAction.BlinkN2:   case FighterAction.BlinkN3:   case FighterAction.BlinkN4:   case FighterAction.BlinkN5:
                case FighterAction.BlinkS2:   case FighterAction.BlinkS3:   case FighterAction.BlinkS4:   case FighterAction.BlinkS5:
                case FighterAction.BlinkE2:   case FighterAction.BlinkE3:   case FighterAction.BlinkE4:   case FighterAction.BlinkE5:
                case FighterAction.BlinkW2:   case FighterAction.BlinkW3:   case FighterAction.BlinkW4:   case FighterAction.BlinkW5:
                    return fighter.CanCombatBlink();
                case FighterAction.EvadeN:case FighterAction.EvadeS:case FighterAction.EvadeE:case FighterAction.EvadeW:
                    return fighter.CanCombatEvade();
                default:
                    return true;
            }
        }

        /// <summary>
        /// Converts a compass direction into the one-tile move action. Any Direction value other
        /// than N, S, E or W throws.
        /// </summary>
        public static FighterAction GetMoveAction(this Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return FighterAction.MoveN;
                case Direction.S: return FighterAction.MoveS;
                case Direction.E: return FighterAction.MoveE;
                case Direction.W: return FighterAction.MoveW;
            }
            throw new EnumValueException();
        }

        /// <summary>
        /// Gives the direction a directional action travels in. The N, S, E and W variants of Move,
        /// ShadowStep, Taunt, Evade and Blink map to their letter. Dash actions carry no direction
        /// of their own, so they return the caller's current facing.
        /// </summary>
        public static Direction GetDirection(this FighterAction value, Direction myFacing)
        {
            switch (value)
            {
                case FighterAction.MoveN:
                case FighterAction.ShadowStepN:
                case FighterAction.TauntN:
                case FighterAction.EvadeN:
                case FighterAction.BlinkN2:
                case FighterAction.BlinkN3:
                case FighterAction.BlinkN4:
                case FighterAction.BlinkN5:
                    return Direction.N;
                case FighterAction.MoveS:
                case FighterAction.ShadowStepS:
                case FighterAction.TauntS:
                case FighterAction.EvadeS:
                case FighterAction.BlinkS2:
                case FighterAction.BlinkS3:
                case FighterAction.BlinkS4:
                case FighterAction.BlinkS5:
                    return Direction.S;
                case FighterAction.MoveE:
                case FighterAction.ShadowStepE:
                case FighterAction.TauntE:
                case FighterAction.EvadeE:
                case FighterAction.BlinkE2:
                case FighterAction.BlinkE3:
                case FighterAction.BlinkE4:
                case FighterAction.BlinkE5:
                    return Direction.E;
                case FighterAction.MoveW:
                case FighterAction.ShadowStepW:
                case FighterAction.TauntW:
                case FighterAction.EvadeW:
                case FighterAction.BlinkW2:
                case FighterAction.BlinkW3:
                case FighterAction.BlinkW4:
                case FighterAction.BlinkW5:
                    return Direction.W;
                
                case FighterAction.Dash1:
                case FighterAction.Dash2:
                case FighterAction.Dash3:
                case FighterAction.Dash4:
                case FighterAction.Dash5:
                    // A dash always goes forward, so the direction comes from the myFacing
                    // argument rather than the action.
                    return myFacing;
            }
            // Actions with no direction, such as turns, rests and guards, reach this throw.
            throw new EnumValueException();
        }

        /// <summary>
        /// Number of tiles covered by an action. Move and Dash1 are 1, Evade is always 2, and for
        /// Dash and Blink the trailing digit is the distance, so BlinkE4 and Dash4 both give 4.
        /// Only Move, Evade, Dash and Blink actions have a case here.
        /// </summary>
        public static int GetMoveDistance(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.MoveN:
                case FighterAction.MoveS:
                case FighterAction.MoveE:
                case FighterAction.MoveW:
                case FighterAction.Dash1:
                    return 1;
                case FighterAction.EvadeN:
                case FighterAction.EvadeS:
                case FighterAction.EvadeE:
                case FighterAction.EvadeW:
                case FighterAction.Dash2:
                case FighterAction.BlinkN2:
                case FighterAction.BlinkS2:
                case FighterAction.BlinkE2:
                case FighterAction.BlinkW2:
                    return 2;
                case FighterAction.Dash3:
                case FighterAction.BlinkN3:
                case FighterAction.BlinkS3:
                case FighterAction.BlinkE3:
                case FighterAction.BlinkW3:
                    return 3;
                case FighterAction.Dash4:
                case FighterAction.BlinkN4:
                case FighterAction.BlinkS4:
                case FighterAction.BlinkE4:
                case FighterAction.BlinkW4:
                    return 4;
                case FighterAction.Dash5:
                case FighterAction.BlinkN5:
                case FighterAction.BlinkS5:
                case FighterAction.BlinkE5:
                case FighterAction.BlinkW5:
                    return 5;
            }
            // Any action without a case above, ShadowStep and Taunt included, throws rather than
            // returning a distance.
            throw new EnumValueException();
        }

        /// <summary>
        /// True for Move, ShadowStep, Evade, Dash and Blink in every direction and length. Taunts,
        /// turns, rests and guards are false.
        /// </summary>
        public static bool IsMovement(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.MoveN:
                case FighterAction.MoveS:
                case FighterAction.MoveE:
                case FighterAction.MoveW:
                case FighterAction.ShadowStepN:
                case FighterAction.ShadowStepS:
                case FighterAction.ShadowStepE:
                case FighterAction.ShadowStepW:
                case FighterAction.EvadeN:
                case FighterAction.EvadeS:
                case FighterAction.EvadeE:
                case FighterAction.EvadeW:
                case FighterAction.Dash1:
                case FighterAction.Dash2:
                case FighterAction.Dash3:
                case FighterAction.Dash4:
                case FighterAction.Dash5:
                case FighterAction.BlinkN2:
                case FighterAction.BlinkN3:
                case FighterAction.BlinkN4:
                case FighterAction.BlinkN5:
                case FighterAction.BlinkS2:
                case FighterAction.BlinkS3:
                case FighterAction.BlinkS4:
                case FighterAction.BlinkS5:
                case FighterAction.BlinkE2:
                case FighterAction.BlinkE3:
                case FighterAction.BlinkE4:
                case FighterAction.BlinkE5:
                case FighterAction.BlinkW2:
                case FighterAction.BlinkW3:
                case FighterAction.BlinkW4:
                case FighterAction.BlinkW5:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same set as IsMovement plus the four Taunt actions. Turns, rests, guards and any other
        /// action return false.
        /// </summary>
        public static bool IsBattleAction(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.MoveN:
                case FighterAction.MoveS:
                case FighterAction.MoveE:
                case FighterAction.MoveW:
                case FighterAction.ShadowStepN:
                case FighterAction.ShadowStepS:
                case FighterAction.ShadowStepE:
                case FighterAction.ShadowStepW:
                case FighterAction.TauntN:
                case FighterAction.TauntS:
                case FighterAction.TauntE:
                case FighterAction.TauntW:
                case FighterAction.EvadeN:
                case FighterAction.EvadeS:
                case FighterAction.EvadeE:
                case FighterAction.EvadeW:
                case FighterAction.Dash1:
                case FighterAction.Dash2:
                case FighterAction.Dash3:
                case FighterAction.Dash4:
                case FighterAction.Dash5:
                case FighterAction.BlinkN2:
                case FighterAction.BlinkN3:
                case FighterAction.BlinkN4:
                case FighterAction.BlinkN5:
                case FighterAction.BlinkS2:
                case FighterAction.BlinkS3:
                case FighterAction.BlinkS4:
                case FighterAction.BlinkS5:
                case FighterAction.BlinkE2:
                case FighterAction.BlinkE3:
                case FighterAction.BlinkE4:
                case FighterAction.BlinkE5:
                case FighterAction.BlinkW2:
                case FighterAction.BlinkW3:
                case FighterAction.BlinkW4:
                case FighterAction.BlinkW5:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for TurnLeft and TurnRight.
        /// </summary>
        public static bool IsTurn(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.TurnLeft:
                case FighterAction.TurnRight:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for Dash1 through Dash5. Use GetMoveDistance for the length and GetDirection with
        /// the facing for the heading.
        /// </summary>
        public static bool IsDash(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.Dash1:
                case FighterAction.Dash2:
                case FighterAction.Dash3:
                case FighterAction.Dash4:
                case FighterAction.Dash5:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for all sixteen Blink actions, four directions times lengths 2 to 5.
        /// </summary>
        public static bool IsBlink(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.BlinkN2: case FighterAction.BlinkN3: case FighterAction.BlinkN4: case FighterAction.BlinkN5:
                case FighterAction.BlinkS2: case FighterAction.BlinkS3: case FighterAction.BlinkS4: case FighterAction.BlinkS5:
                case FighterAction.BlinkE2: case FighterAction.BlinkE3: case FighterAction.BlinkE4: case FighterAction.BlinkE5:
                case FighterAction.BlinkW2: case FighterAction.BlinkW3: case FighterAction.BlinkW4: case FighterAction.BlinkW5:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the four Evade directions, each of which GetMoveDistance gives as 2 tiles.
        /// </summary>
        public static bool IsEvade(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.EvadeN:
                case FighterAction.EvadeS:
                case FighterAction.EvadeE:
                case FighterAction.EvadeW:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the four ShadowStep directions.
        /// </summary>
        public static bool IsShadowStep(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.ShadowStepN:
                case FighterAction.ShadowStepS:
                case FighterAction.ShadowStepE:
                case FighterAction.ShadowStepW:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for the four Taunt directions. These count as battle actions but not as movement.
        /// </summary>
        public static bool IsTaunt(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.TauntN:
                case FighterAction.TauntS:
                case FighterAction.TauntE:
                case FighterAction.TauntW:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Length of a rest: Rest5 gives 5 and Rest10 gives 10. Call it only with a rest action,
        /// because any other action throws.
        /// </summary>
        public static int GetRestDuration(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.Rest5:  return 5;
                case FighterAction.Rest10: return 10;
            }
            throw new EnumValueException();
        }

        /// <summary>
        /// Length of a guard: Guard5 gives 5 and Guard10 gives 10. Any other action throws, so
        /// check the action first.
        /// </summary>
        public static int GetGuardDuration(this FighterAction value)
        {
            switch (value)
            {
                case FighterAction.Guard5:  return 5;
                case FighterAction.Guard10: return 10;
            }
            throw new EnumValueException();
        }
    }
}
