/*
 * Internal deflate variants, numbered from zero: stored, fast and slow compression.
 */
namespace BestHTTP.Decompression.Zlib
{
	internal enum DeflateFlavor
	{
		Store,
		Fast,
		Slow
	}
}
