/*
 * Holds one numbered blob of bytes with an index and a last id, and replaces its Data in place
 * with the compressed or decompressed form produced by the supplied provider.
 */
using System;
using NUtility.Shared;

namespace Brarator.Cloud.Library
{
	[Serializable]
	public class SbCloudBlob 
	{
		public int Index;
		public byte[] Data;
		public int LastId;
		
		public void Compress(INCompressionProvider compression) 
		{
			Data = compression.Compress(Data);
		}

		public void Decompress(INCompressionProvider compression) 
		{
			Data = compression.Decompress(Data);
		}

		public override string ToString() 
		{
			return GetType().Name + " INDEX=" + Index + " LAST_ID=" + LastId + " DATA_LENGTH=" + Data.Length;
		}
	}
}
