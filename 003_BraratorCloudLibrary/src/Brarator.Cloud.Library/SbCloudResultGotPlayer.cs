/*
 * Result that wraps one SbCloudPlayer; the init and player-by-key requests read it in their
 * SetResult.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudResultGotPlayer : SbCloudRequestResult 
	{
		public SbCloudPlayer Player;


		public SbCloudResultGotPlayer(int requestId, SbCloudPlayer player) : base(requestId) 
		{
			Player = player;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + "  PLAYER=" + Player;
		}
	}
}
