/*
 * Request for one named score across a list of cloud keys; it hands back a
 * SbCloudResultGotScoreboard.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestScoreboardByCloudKeys : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public string[] CloudKeys;
		[NonSerialized] private SbCloudResultGotScoreboard _result;

		public SbCloudResultGotScoreboard Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoreboardByCloudKeys(int requestId, string gameName, string scoreName, string[] cloudKeys) : base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
            CloudKeys = cloudKeys;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
			// Rejects a null or empty array or more than 100 keys, and then any single key that is
			// null, empty or over 1024 characters.
			ValidateCloudKeys(CloudKeys);
		}
		

		/// <summary>
		/// Any other result type leaves Result null.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScoreboard;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' CLOUD_KEYS_LENGTH=" + CloudKeys.Length;
		}
	}

}
