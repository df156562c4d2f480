/*
 * Result that carries nothing but the request id, marking that the request went through.
 */
using System;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudResultSuccess : SbCloudRequestResult 
	{
		public SbCloudResultSuccess(int requestId) : base(requestId) 
		{

		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId;
		}
	}
}
