using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Brarator.Unity.SbWww
{
	public interface ISbWebRequest
	{
		string uri { get; }
	}

	public interface ISbDownloadRequest : ISbWebRequest, IDisposable
	{
		bool isDone { get; }
		bool isError { get; }
		string error { get; }

		void Send();
		void SetTimeout(int seconds);
		byte[] GetData();
		AssetBundle GetAssetBundle();
	}

	/// <summary>
	/// Creates the downloads of the SbWww layer over UnityWebRequest.
	/// </summary>
	public static class SbWebRequest
	{
		public static ISbDownloadRequest Get(string uri, bool useHttpContinue)
		{
			return new SbDownloadRequest(uri, UnityWebRequest.Get(uri), useHttpContinue);
		}

		public static ISbDownloadRequest GetAssetBundle(string uri, bool useHttpContinue)
		{
			return new SbDownloadRequest(uri, UnityWebRequestAssetBundle.GetAssetBundle(uri), useHttpContinue);
		}

		public static ISbDownloadRequest GetAssetBundle(string uri, Hash128 hash, uint crc, bool useHttpContinue)
		{
			return new SbDownloadRequest(uri, UnityWebRequestAssetBundle.GetAssetBundle(uri, hash, crc), useHttpContinue);
		}

		private class SbDownloadRequest : ISbDownloadRequest
		{
			private readonly UnityWebRequest _request;

			public SbDownloadRequest(string uri, UnityWebRequest request, bool useHttpContinue)
			{
				this.uri = uri;
				_request = request;
				_request.useHttpContinue = useHttpContinue;
			}

			public string uri { get; private set; }
			public bool isDone { get { return _request.isDone; } }
			public bool isError { get { return _request.isDone && _request.result != UnityWebRequest.Result.Success; } }
			public string error { get { return _request.error; } }

			public void Send()
			{
				_request.SendWebRequest();
			}

			public void SetTimeout(int seconds)
			{
				_request.timeout = seconds;
			}

			public byte[] GetData()
			{
				return _request.downloadHandler.data;
			}

			public AssetBundle GetAssetBundle()
			{
				return DownloadHandlerAssetBundle.GetContent(_request);
			}

			public void Dispose()
			{
				_request.Dispose();
			}
		}
	}
}
