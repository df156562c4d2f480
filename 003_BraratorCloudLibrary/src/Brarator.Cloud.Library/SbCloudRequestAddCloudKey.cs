/*
 * Request that sends an existing cloud key, a new key and a secret for a game. All four strings
 * are validated, and the server's reply is not stored.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestAddCloudKey : SbCloudRequest 
	{
		public string GameName;
		public string ExistingCloudKey;
		public string NewCloudKey;
		public string Secret;

		public SbCloudRequestAddCloudKey(int requestId, string gameName, string existingCloudKey, string newCloudKey, string secret) : base(requestId)
		{
			GameName = gameName; 
			ExistingCloudKey = existingCloudKey;
			NewCloudKey = newCloudKey;
			Secret = secret;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateCloudKey(ExistingCloudKey);
			ValidateCloudKey(NewCloudKey);
			ValidateSecret(Secret);
		}
		
		/// <summary>
		/// Empty, so this class has no Result; the outcome is known only from the value Execute
		/// returns.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{ }


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' EXISTING_KEY='" + ExistingCloudKey + "' NEW_KEY='" + NewCloudKey + "' SECRET='" + Secret + "'";
		}
	}

}
