/*
 * Request that fetches the blob at BlobIndex for a cloud key, sending along the caller's
 * LastKnownBlobId, and stores the returned SbCloudResultGotBlob in Result.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestBlob : SbCloudRequest 
	{
		public string GameName;
		public string CloudKey;
		public string Secret;
		public int BlobIndex;
		public int LastKnownBlobId;

		[NonSerialized] private SbCloudResultGotBlob _result;

		public SbCloudResultGotBlob Result 
		{
			get { return _result; }
		}

		public SbCloudRequestBlob(int requestId, string gameName, string cloudKey, string secret, int blobIndex, int lastKnownBlobId) : base(requestId) 
		{
			GameName = gameName;
            CloudKey = cloudKey;
			Secret = secret;
			BlobIndex = blobIndex;
			LastKnownBlobId = lastKnownBlobId;
		}


		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		/// <summary>
		/// Checks only the three strings; BlobIndex and LastKnownBlobId go out unchecked, including
		/// negative values.
		/// </summary>
		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateCloudKey(CloudKey);
			ValidateSecret(Secret);
		}



		/// <summary>
		/// A non-blob result, such as a failure, sets Result to null.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultGotBlob;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' KEY='" + CloudKey + "' SECRET='" + Secret + "' BLOB_INDEX=" + BlobIndex + " LAST_KNOWN_BLOB_ID=" + LastKnownBlobId;
		}
	}
}
