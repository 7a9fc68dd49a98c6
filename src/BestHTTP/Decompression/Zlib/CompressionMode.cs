/*
 * Chooses whether a zlib stream compresses or decompresses the data passing through it.
 */
namespace BestHTTP.Decompression.Zlib
{
	public enum CompressionMode
	{
		Compress,
		Decompress
	}
}
