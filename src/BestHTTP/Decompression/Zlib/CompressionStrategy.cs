/*
 * Zlib compression strategies: default, filtered, or Huffman-only encoding of the data.
 */
namespace BestHTTP.Decompression.Zlib
{
	public enum CompressionStrategy
	{
		Default,
		Filtered,
		HuffmanOnly
	}
}
