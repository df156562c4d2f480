/*
 * Request that looks up the player behind a cloud key in one game. Validate checks both strings,
 * and SetResult keeps the reply only when it is a SbCloudResultGotPlayer; otherwise Result becomes
 * null.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestPlayerByCloudKey : SbCloudRequest 
	{
		public string GameName;
		public string CloudKey;
		[NonSerialized] private SbCloudResultGotPlayer _result;

		public SbCloudResultGotPlayer Result 
		{
			get { return _result; }
		}

		public SbCloudRequestPlayerByCloudKey(int requestId, string gameName, string cloudKey) : base(requestId) 
		{
			GameName = gameName; 
            CloudKey = cloudKey;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateCloudKey(CloudKey);
		}
		

		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotPlayer;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' KEY='" + CloudKey + "'";
		}
	}

}
