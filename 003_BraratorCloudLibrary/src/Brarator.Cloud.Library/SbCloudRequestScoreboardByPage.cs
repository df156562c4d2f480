/*
 * Request for one page of a named scoreboard, given a start Index, a Count and a time filter.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestScoreboardByPage : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public int Index;
		public int Count;
		public CloudTimeFilter Filter;
		[NonSerialized] private SbCloudResultGotScoreboard _result;

		public SbCloudResultGotScoreboard Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoreboardByPage(int requestId, string gameName, string scoreName, int index, int count, CloudTimeFilter filter) : base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
			Index = index;
			Count = count;
			Filter = filter;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
			// Index must be 0 or more and Count from 1 to 100: Index 0 with Count 100 passes,
			// while Count 0 or 101 throws. Filter is not checked.
			if (Index < 0)
				throw new Exception("Invalid Index: " + Index);
			if (Count < 1)
				throw new Exception("Invalid Count: " + Count);
            if (Count > 100)
                throw new Exception("Count max is 100");
		}
		

		/// <summary>
		/// Result is null when the server returns anything other than a scoreboard.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScoreboard;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' INDEX=" + Index + " COUNT=" + Count + " FILTER=" + Filter;
		}
	}
}
