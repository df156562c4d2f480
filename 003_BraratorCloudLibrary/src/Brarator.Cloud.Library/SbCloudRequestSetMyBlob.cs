/*
 * Request that uploads Blob into slot BlobIndex for a cloud key with its secret, and stores the
 * SbCloudResultSetBlob the server returns.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudRequestSetBlob : SbCloudRequest 
	{
		public string GameName;
		public string CloudKey;
		public int BlobIndex;
		public byte[] Blob;
		public string Secret;
		[NonSerialized] private SbCloudResultSetBlob _result;

		public SbCloudResultSetBlob Result 
		{
			get { return _result; }
		}

		public SbCloudRequestSetBlob(int requestId, string gameName, string cloudKey, int blobIndex, byte[] blob, string secret) 
			: base(requestId) 
		{
			GameName = gameName;
            CloudKey = cloudKey;
			BlobIndex = blobIndex;
			Blob = blob;
			Secret = secret;
		}
		
		public override SbCloudRequestResult Execute(ISbCloudServer server, ISbCloudServerSession session) 
		{
			return server.Execute(session, this);
		}

		public override void Validate() 
		{
			ValidateGameName(GameName);
			ValidateCloudKey(CloudKey);
			// Blob must be non-null and at most 102400 bytes; BlobIndex is not checked.
			ValidateBlob(Blob);
			ValidateSecret(Secret);
		}


		/// <summary>
		/// A failure or any other result type leaves Result null, so no BlobId can be read from it.
		/// </summary>
		protected internal override void SetResult(SbCloudRequestResult result) 
		{
			_result = result as SbCloudResultSetBlob;
		}


		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " GAME_NAME='" + GameName + "' KEY='" + CloudKey + "' BLOB_INDEX=" + BlobIndex + " BLOB_LENGTH='" + Blob.Length + " SECRET='" + Secret + "'";
		}
	}
}
