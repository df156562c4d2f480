/*
 * Base class for server replies, plus the single-score and multi-score result types. Each result
 * carries the RequestId it was built with, which lets it be matched to the request with the same
 * id, and ToString gives a one-line log form.
 */
using System;
using System.Collections.Generic;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public abstract class SbCloudRequestResult 
	{
		public int RequestId;

		protected SbCloudRequestResult(int requestId) 
		{
			RequestId = requestId;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId;
		}
	}



	[Serializable]
	public class SbCloudResultGotScore : SbCloudRequestResult 
	{
		public string ScoreName;
		public SbCloudPlayerScore Score;


		public SbCloudResultGotScore(int requestId, string scoreName, SbCloudPlayerScore score) : base(requestId) 
		{
			ScoreName = scoreName;
			Score = score;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " SCORE_NAME='" + ScoreName + "' " + Score;
		}
	}



	[Serializable]
	public class SbCloudResultGotScores : SbCloudRequestResult 
	{
		/// <summary>
		/// Two separate lists of score names and scores. ToString prints their counts
		/// independently, and nothing here ties one list to the other.
		/// </summary>
		public List<string> ScoreNames;
		public List<SbCloudPlayerScore> Scores;


		public SbCloudResultGotScores(int requestId, List<string> scoreNames, List<SbCloudPlayerScore> scores) : base(requestId) 
		{
			ScoreNames = scoreNames;
			Scores = scores;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " SCORE_NAMES_COUNT=" + ScoreNames.Count + " SCORES_COUNT=" + Scores.Count;
		}
	}

}
