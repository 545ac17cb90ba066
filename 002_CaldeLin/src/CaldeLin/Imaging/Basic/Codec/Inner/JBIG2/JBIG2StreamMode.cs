/*
 * Internal stream mode with two values: STANDALONE is 0 and EMBEDDED is 1.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum JBIG2StreamMode
	{
		STANDALONE,
		EMBEDDED
	}
}
