namespace Brarator.Unity.SbWww
{
	public interface ISbWebRequestJob
	{
		string jobId { get; }
		string uri { get; }
		bool isDone { get; }
		bool isError { get; }
		string error { get; }
		int tryCount { get; }
		float tryAfterTime { get; }

		void Start();
		void OnUpdate();
		void OnComplete();
		void OnError();
		void OnAbort(string reason);
		void OnRetry(float delay);
	}

	/// <summary>
	/// What the caller of a download keeps: the job's state and, once done, its result.
	/// </summary>
	public interface ISbWwwDownloadJobHandle<T>
	{
		bool isDone { get; }
		bool isError { get; }
		T data { get; }
	}
}
