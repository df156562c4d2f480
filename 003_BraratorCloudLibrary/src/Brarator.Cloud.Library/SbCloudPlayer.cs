/*
 * Serializable pair of a numeric player Id and a display Name, with a readable dump for logging.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudPlayer 
	{
		public int Id;
		public string Name;


		public override string ToString() 
		{
			return GetType().Name + " NAME='" + Name + "' ID=" + Id;
		}
	}
}
