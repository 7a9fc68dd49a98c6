/*
 * Zlib flush modes, numbered from zero as None up to Finish at four.
 */
namespace BestHTTP.Decompression.Zlib
{
	public enum FlushType
	{
		None,
		Partial,
		Sync,
		Full,
		Finish
	}
}
