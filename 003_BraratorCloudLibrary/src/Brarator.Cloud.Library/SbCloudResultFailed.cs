/*
 * Result that reports a failed request, with a free-text Reason alongside the request's id.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{	
	[Serializable]
	public class SbCloudResultFailed : SbCloudRequestResult 
	{
		public string Reason;


		public SbCloudResultFailed(int requestId, string reason) : base(requestId)
		{
			Reason = reason;
		}

		public override string ToString() 
		{
			return GetType().Name + " REQUEST_ID=" + RequestId + " REASON='" + Reason + "'";
		}
	}
}
