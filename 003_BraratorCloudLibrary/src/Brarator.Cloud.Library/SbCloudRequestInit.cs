/*
 * Request that registers a player name under a game and cloud key; it cleans the name inside
 * Validate and keeps the player the server returns.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestInit : SbCloudRequest 
	{
		public string GameName;
		public string CloudKey;
		public string PlayerName;
		public string Secret;
		[NonSerialized] private SbCloudPlayer _myPlayer;

		public SbCloudPlayer MyPlayer 
		{
			get { return _myPlayer; }
		}

		public SbCloudRequestInit(int requestId, string gameName, string cloudKey, string playerName, string secret) : base(requestId)
		{
			GameName = gameName; 
            CloudKey = cloudKey;
			PlayerName = playerName;
			Secret = secret;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			// Runs before the checks, so the 12-character limit applies to the cleaned, trimmed
			// name, and the request keeps that cleaned value for sending and for ToString.
			PlayerName = RegexHelper.GetAlphaNumeric(PlayerName, true).Trim();
			ValidateGameName(GameName);
			ValidateCloudKey(CloudKey);
			ValidatePlayerName(PlayerName);
			ValidateSecret(Secret);
		}
		
		/// <summary>
		/// Only a SbCloudResultGotPlayer replaces MyPlayer; any other result leaves the previous
		/// value, which is null on a new request.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			SbCloudResultGotPlayer r = result as SbCloudResultGotPlayer;
			if (r != null) 
			{
				_myPlayer = r.Player;
			}
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' KEY='" + CloudKey + "' PLAYER_NAME='" + PlayerName + "' SECRET='" + Secret + "'";
		}
	}
}
