/*
 * Defines the base of every cloud request, plus the score and scoreboard queries built on it. Each
 * request carries a RequestId and checks its own fields in Validate, throwing an Exception on the
 * first bad one. Execute passes this to server.Execute, so the compiler picks the server overload
 * for the concrete request type. The returned SbCloudRequestResult comes back through SetResult;
 * most subclasses cast it to the type they expect and keep it in a non-serialized field behind
 * Result. Status and ErrorMessage are also kept out of serialization and change only through the
 * protected internal setters.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public abstract class SbCloudRequest 
	{
		/// <summary>
		/// Upper bounds, in characters, for the string checks below; the blob bound is in bytes.
		/// </summary>
		private const int GAME_NAME_MAX_LENGTH = 32;
		private const int SCORE_NAME_MAX_LENGTH = 32;
		private const int ACHIEVEMENT_NAME_MAX_LENGTH = 32;
		private const int PLAYER_NAME_MAX_LENGTH = 12;
		private const int CLOUD_KEY_MAX_LENGTH = 1024;
		private const int SECRET_MAX_LENGTH = 1024;
		private const int BLOB_MAX_LENGTH = 102400;

		public int RequestId;
		/// <summary>
		/// Status and error are not serialized, so they stay with the local object; a newly
		/// constructed request starts as Pending.
		/// </summary>
		[NonSerialized] private SbCloudRequestStatus _status = SbCloudRequestStatus.Pending;
		[NonSerialized] private string _errorMessage;

		public SbCloudRequestStatus Status 
		{
			get { return _status; }
		}
		
		public string ErrorMessage 
		{
			get { return _errorMessage; }	
		}
	
		protected SbCloudRequest(int requestId) 
		{
			RequestId = requestId;
		}

		/// <summary>
		/// Protected internal, so only code in this assembly or a subclass can change status and
		/// error; other callers can only read them.
		/// </summary>
		protected internal void SetStatus(SbCloudRequestStatus status) 
		{
			_status = status;
		}

		protected internal void SetErrorMessage(string error) {
			_errorMessage = error;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId;
		}

		/// <summary>
		/// Each subclass implements this as server.Execute(session, this), so a new request type
		/// also needs a server overload that accepts it.
		/// </summary>
		public abstract SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session);
		public abstract void Validate();
		/// <summary>
		/// Receives whatever result came back; each subclass decides what, if anything, to keep
		/// from it.
		/// </summary>
		protected internal abstract void SetResult(SbCloudRequestResult result);

		
		/// <summary>
		/// Null, empty or longer than 32 characters throws: a 32-character name passes and a
		/// 33-character one fails.
		/// </summary>
		protected static void ValidateGameName(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > GAME_NAME_MAX_LENGTH)
				throw new Exception("Bad Game Name: " + value);
		}
		
		protected static void ValidateScoreName(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > SCORE_NAME_MAX_LENGTH)
				throw new Exception("Bad Score Name: " + value);
		}

		protected static void ValidateAchievementName(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > ACHIEVEMENT_NAME_MAX_LENGTH)
				throw new Exception("Bad Achievement Name: " + value);
		}

		/// <summary>
		/// Player names have the tightest limit: 12 characters pass and 13 throw.
		/// </summary>
		protected static void ValidatePlayerName(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > PLAYER_NAME_MAX_LENGTH)
				throw new Exception("Bad Player Name: " + value);
		}

		protected static void ValidateCloudKey(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > CLOUD_KEY_MAX_LENGTH)
				throw new Exception("Bad CloudKey: " + value);
		}

		protected static void ValidateSecret(string value) 
		{
			if (string.IsNullOrEmpty(value) || value.Length > SECRET_MAX_LENGTH)
				throw new Exception("Bad Secret: " + value);
		}

		/// <summary>
		/// Only null and size are checked: an empty array passes, 102400 bytes pass and 102401
		/// throw.
		/// </summary>
		protected static void ValidateBlob(byte[] blob) 
		{
			if (blob == null || blob.Length > BLOB_MAX_LENGTH)
				throw new Exception("Bad Blob Length");
		}

		/// <summary>
		/// Accepts 1 to 100 ids. The id values themselves are not examined, so duplicates pass.
		/// </summary>
		protected static void ValidatePlayerIds(int[] playerIds) 
		{
			if (playerIds == null || playerIds.Length == 0)
				throw new Exception("Empty PlayerIDs");
			
			if (playerIds.Length > 100)
				throw new Exception("Request too large: 100 Max");
		}

		/// <summary>
		/// Accepts 1 to 100 keys, then checks each one with ValidateCloudKey, so the first null,
		/// empty or overlong key stops validation with its exception.
		/// </summary>
		protected static void ValidateCloudKeys(string[] cloudKeys) 
		{
			if (cloudKeys == null || cloudKeys.Length == 0)
				throw new Exception("Empty CloudKeys");

			if (cloudKeys.Length > 100)
				throw new Exception("Request too large: 100 Max");

			foreach (var key in cloudKeys) 
			{
				ValidateCloudKey(key);
			}
		}
	}

	/// <summary>
	/// Asks for one named score of the player behind CloudKey; all three strings are validated.
	/// </summary>
	[Serializable]
	public class SbCloudRequestScoreByCloudKey : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public string CloudKey;
		[NonSerialized] private SbCloudResultGotScore _result;

		public SbCloudResultGotScore Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoreByCloudKey(int requestId, string gameName, string scoreName, string cloudKey) : base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
            CloudKey = cloudKey;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
			ValidateCloudKey(CloudKey);
		}
		

		/// <summary>
		/// A result of any other type, such as SbCloudResultFailed, makes the as cast yield null,
		/// so Result becomes null.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScore;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' KEY='" + CloudKey + "'";
		}
	}


	/// <summary>
	/// The same single-score query keyed by PlayerId instead; Validate checks the two names but not
	/// the id.
	/// </summary>
	[Serializable]
	public class SbCloudRequestScoreByPlayer : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public int PlayerId;
		[NonSerialized] private SbCloudResultGotScore _result;

		public SbCloudResultGotScore Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoreByPlayer(int requestId, string gameName, string scoreName, int playerId) : base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
            PlayerId = playerId;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
		}

		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScore;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' PLAYER_ID=" + PlayerId;
		}
	}


	/// <summary>
	/// Asks for all scores of the player behind CloudKey in one game, so no score name is sent or
	/// checked.
	/// </summary>
	[Serializable]
	public class SbCloudRequestScoresByCloudKey : SbCloudRequest 
	{
		public string GameName;
		public string CloudKey;
		[NonSerialized] private SbCloudResultGotScores _result;

		public SbCloudResultGotScores Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoresByCloudKey(int requestId, string gameName, string cloudKey) : base(requestId) 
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
			_result = result as SbCloudResultGotScores;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' KEY='" + CloudKey + "'";
		}
	}


	/// <summary>
	/// Asks for one named score across a list of player ids; Validate limits the list to 1 to 100
	/// entries.
	/// </summary>
	[Serializable]
	public class SbCloudRequestScoreboardByPlayers : SbCloudRequest 
	{
		public string GameName;
		public string ScoreName;
		public int[] PlayerIds;
		[NonSerialized] private SbCloudResultGotScoreboard _result;

		public SbCloudResultGotScoreboard Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoreboardByPlayers(int requestId, string gameName, string scoreName, int[] playerIds) : base(requestId) 
		{
			GameName = gameName; 
			ScoreName = scoreName;
            PlayerIds = playerIds;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateScoreName(ScoreName);
			ValidatePlayerIds(PlayerIds);
		}
		

		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScoreboard;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' SCORE_NAME='" + ScoreName + "' PLAYER_IDS_LENGTH=" + PlayerIds.Length;
		}
	}


	/// <summary>
	/// Asks for every score of one player by id; only GameName is validated.
	/// </summary>
	[Serializable]
	public class SbCloudRequestScoresByPlayer : SbCloudRequest 
	{
		public string GameName;
		public int PlayerId;
		[NonSerialized] private SbCloudResultGotScores _result;

		public SbCloudResultGotScores Result 
		{
			get { return _result; }
		}

		public SbCloudRequestScoresByPlayer(int requestId, string gameName, int playerId) : base(requestId) 
		{
			GameName = gameName; 
            PlayerId = playerId;
		}

		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
		}
		
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotScores;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' PLAYER_ID=" + PlayerId;
		}
	}
}
