/*
 * Holds one node builder per map weather; Get returns the Cold, Wet or Battle builder for those
 * weathers and the Default builder for any other weather value.
 */
using System;
using ThePit.Logic.Battles;

[Serializable]
public class DungeonNodeBuilderByWeather
{
    public DungeonNodeBuilder Default = new DungeonNodeBuilder();
    public DungeonNodeBuilder Cold = new DungeonNodeBuilder();
    public DungeonNodeBuilder Wet = new DungeonNodeBuilder();
    public DungeonNodeBuilder Battle = new DungeonNodeBuilder();
    
    public DungeonNodeBuilder Get(MapWeather weather)
    {
        switch (weather)
        {
            case MapWeather.Cold: return Cold;
            case MapWeather.Wet: return Wet;
            case MapWeather.Battle: return Battle;
            default: return Default;
        }
    }
}
