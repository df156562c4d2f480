/*
 * Result that wraps the fetched SbCloudBlob; ToString appends the blob's own index, last id and
 * data length.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudResultGotBlob : SbCloudRequestResult 
	{
		public SbCloudBlob Blob;

		public SbCloudResultGotBlob(int requestId, SbCloudBlob blob) : base(requestId) 
		{
			Blob = blob;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " " + Blob;
		}
	}
}
