/*
 * Holds one map's reference strings by weather: Get returns the weather-specific string, or Normal
 * when that string is null or empty, and throws for an unknown weather.
 */
using System;
using ThePit.Logic.Battles;
using NUtility.Shared;

[Serializable]
public class MapRefByWeather
{
	public string Normal;
	public string Cold;
	public string Wet;
	public string Battle;
	
	public string Get(MapWeather weather)
	{
		switch (weather)
		{
			default:
				throw new EnumValueException();
			case MapWeather.Normal:
				return this.Normal;
			case MapWeather.Cold:
				return !String.IsNullOrEmpty(this.Cold) ? this.Cold : this.Normal;
				case MapWeather.Wet:
				return !String.IsNullOrEmpty(this.Wet) ? this.Wet : this.Normal;
				case MapWeather.Battle:
				return !String.IsNullOrEmpty(this.Battle) ? this.Battle : this.Normal;
		}
	}
}
