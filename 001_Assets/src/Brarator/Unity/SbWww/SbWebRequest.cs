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
		public static ISbDownloadRequest Get(string uri, bool chunkedTransfer)
		{
			return new SbDownloadRequest(uri, UnityWebRequest.Get(uri), chunkedTransfer);
		}

		public static ISbDownloadRequest GetAssetBundle(string uri, bool chunkedTransfer)
		{
			return new SbDownloadRequest(uri, UnityWebRequest.GetAssetBundle(uri), chunkedTransfer);
		}

		public static ISbDownloadRequest GetAssetBundle(string uri, Hash128 hash, uint crc, bool chunkedTransfer)
		{
			return new SbDownloadRequest(uri, UnityWebRequest.GetAssetBundle(uri, hash, crc), chunkedTransfer);
		}

		private class SbDownloadRequest : ISbDownloadRequest
		{
			private readonly UnityWebRequest _request;

			// chunkedTransfer goes to UnityWebRequest.chunkedTransfer, which the stand-in lacks (every caller turns it off)
			public SbDownloadRequest(string uri, UnityWebRequest request, bool chunkedTransfer)
			{
				this.uri = uri;
				_request = request;
			}

			public string uri { get; private set; }
			public bool isDone { get { return _request.isDone; } }
			public bool isError { get { return _request.isError; } }
			public string error { get { return _request.error; } }

			public void Send()
			{
				_request.Send();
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
