/*
 * Picks a map node's asset name by weather: Cold, Wet and Battle have their own names, and any
 * other weather uses Default.
 */
using System;
using ThePit.Logic.Battles;
using Object = UnityEngine.Object;

[Serializable]
public class DungeonNodeBundleRef {
	public MapType map;
	public string bundleName;

	public string Default;
	public string Cold;
	public string Wet;
	public string Battle;

	public string Get(MapWeather weather) {
		if(weather == MapWeather.Cold)
			return Cold;
		if(weather == MapWeather.Wet)
			return Wet;
		if(weather == MapWeather.Battle)
			return Battle;
		
		return Default;
	}
}
