/*
 * Result of a blob upload that carries a BlobId from the server, along with the id of the request
 * it answers.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudResultSetBlob : SbCloudRequestResult 
	{
		public int BlobId;
		
		public SbCloudResultSetBlob(int requestId, int blobId) : base(requestId) 
		{
			BlobId = blobId;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " BLOB_ID=" + BlobId;
		}
	}
}
