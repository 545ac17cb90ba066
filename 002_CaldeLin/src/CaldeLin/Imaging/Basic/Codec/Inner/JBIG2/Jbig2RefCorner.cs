/*
 * Four reference corners, numbered 0 to 3 in declaration order.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum Jbig2RefCorner
	{
		JBIG2_CORNER_BOTTOMLEFT,
		JBIG2_CORNER_TOPLEFT,
		JBIG2_CORNER_BOTTOMRIGHT,
		JBIG2_CORNER_TOPRIGHT
	}
}
