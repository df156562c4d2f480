using UnityEngine;

namespace Brarator.Unity.SbWww
{
	/// <summary>
	/// One download run by the SbWebRequestJobQueue: started, polled each frame, retried after an error.
	/// The queue keys its jobs by uri, so the uri is the job id.
	/// </summary>
	public abstract class SbWebRequestJob : ISbWebRequestJob
	{
		private ISbDownloadRequest _request;

		protected SbWebRequestJob(string uri)
		{
			this.uri = uri;
		}

		public string jobId { get { return uri; } }
		public string uri { get; private set; }
		public bool isDone { get; private set; }
		public bool isError { get; private set; }
		public string error { get; private set; }
		public int tryCount { get; private set; }
		public float tryAfterTime { get; private set; }

		protected abstract ISbWebRequest CreateWebRequest();

		protected abstract void OnJobComplete(ISbWebRequest request);

		public void Start()
		{
			isDone = false;
			isError = false;
			error = null;
			tryCount++;

			_request = CreateWebRequest() as ISbDownloadRequest;
			if (_request == null)
			{
				isError = true;
				error = "Could not create a download request for " + uri;
				return;
			}

			_request.Send();
		}

		public void OnUpdate()
		{
			if (_request == null || !_request.isDone || isDone || isError)
			{
				return;
			}

			if (_request.isError)
			{
				isError = true;
				error = _request.error;
			}
			else
			{
				isDone = true;
			}
		}

		public void OnComplete()
		{
			if (_request == null)
			{
				return;
			}

			OnJobComplete(_request);
			DisposeRequest();
		}

		public void OnError()
		{
			Debug.Log(SbUnityLogger.LogFormat(nameof(SbWebRequestJob) + "." + nameof(OnError), jobId + ": " + error));
			DisposeRequest();
		}

		public void OnAbort(string reason)
		{
			Debug.Log(SbUnityLogger.LogFormat(nameof(SbWebRequestJob) + "." + nameof(OnAbort), jobId + ": " + reason));
			if (!isDone)
			{
				isError = true;
				error = reason;
				DisposeRequest();
			}
		}

		public void OnRetry(float delay)
		{
			DisposeRequest();
			tryAfterTime = Time.unscaledTime + delay;
		}

		private void DisposeRequest()
		{
			if (_request != null)
			{
				_request.Dispose();
				_request = null;
			}
		}
	}
}
