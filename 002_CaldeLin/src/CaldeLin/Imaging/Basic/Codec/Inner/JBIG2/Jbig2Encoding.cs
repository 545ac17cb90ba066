/*
 * Two text encodings: ASCII is 0 and UCS16 is 1.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum Jbig2Encoding
	{
		JBIG2_ENCODING_ASCII,
		JBIG2_ENCODING_UCS16
	}
}
