/*
 * LZW string slot: last byte, prefix code (-1 at root), string length.
 */
namespace GifCodec
{
	internal class LzwEntry
	{
		internal byte Suffix;
		
		
		internal int Prefix;
		
		
		internal int Length;
	}
}
