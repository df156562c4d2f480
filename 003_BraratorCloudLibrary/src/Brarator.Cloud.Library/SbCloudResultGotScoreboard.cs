/*
 * Result holding a score name and its list of player scores, returned to the three scoreboard
 * requests; SbCloudPlayerScore's comparison can sort that list highest first.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudResultGotScoreboard : SbCloudRequestResult 
	{
		public string ScoreName;
		public List<SbCloudPlayerScore> Scores;


		public SbCloudResultGotScoreboard(int requestId, string scoreName, List<SbCloudPlayerScore> scores) : base(requestId) 
		{
			ScoreName = scoreName;
			Scores = scores;
        }

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " SCORE_NAME='" + ScoreName + "' SCORES_COUNT=" + Scores.Count;
		}
	}

}
