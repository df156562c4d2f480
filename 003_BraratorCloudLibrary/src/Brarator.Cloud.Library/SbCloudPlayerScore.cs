/*
 * Ties a score Value, a rank and a UTC time to a player, and orders scores highest first, both as
 * a comparer and through its own comparison.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudPlayerScore : IComparer<SbCloudPlayerScore>, IComparable<SbCloudPlayerScore> 
	{
		public SbCloudPlayer Player;
		public int Value;
		public int Rank;
		public DateTime TimeUtc;

		/// <summary>
		/// Returns -1 when x is higher, so a sort puts 50 before 30. Equal values return 0, which
		/// leaves the order of ties to the sort.
		/// </summary>
		public int Compare(SbCloudPlayerScore x, SbCloudPlayerScore y) 
		{
			if (x.Value > y.Value) 
			{
				return -1;
			}
			else if (x.Value < y.Value) {
				return 1;
			}
			return 0;
		}

		public int CompareTo(SbCloudPlayerScore other) 
		{
			if (Value > other.Value) {
				return -1;
			}
			if (Value < other.Value) {
				return 1;
			}
			return 0;
		}


		public override string ToString() 
		{
			return "#" + Rank + " - " + Player.Name + " - " + Value + " (" + TimeUtc.ToLocalTime() + ")";
		}
	}
}
