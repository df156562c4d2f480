/*
 * Request that posts an integer Value for a named score under a cloud key, together with a secret;
 * it keeps no result of its own.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestSetScore : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public string CloudKey;
		public int Value;
		public string Secret;

		public SbCloudRequestSetScore(int requestId, string gameName, string scoreName, string cloudKey, int value, string secret) 
			: base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
            CloudKey = cloudKey;
            Value = value;
            Secret = secret;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		/// <summary>
		/// Value is not checked, so zero and negative scores pass.
		/// </summary>
		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
			ValidateCloudKey(CloudKey);
			ValidateSecret(Secret);
		}
		
		/// <summary>
		/// Empty: the outcome is known only from the result Execute returns.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{ }


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' KEY='" + CloudKey + "' VALUE='" + Value + "' SECRET='" + Secret + "'";
		}
	}

}
