/*
 * Three deflate strategy choices, numbered 0 to 2 in declaration order.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Compress.Zip.Compression
{
	internal enum DeflateStrategy
	{
		Default,
		Filtered,
		HuffmanOnly
	}
}
