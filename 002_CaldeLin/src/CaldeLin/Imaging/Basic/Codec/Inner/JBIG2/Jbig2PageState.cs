/*
 * Five page states numbered 0 to 4, in order from FREE to RELEASED.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum Jbig2PageState
	{
		JBIG2_PAGE_FREE,
		JBIG2_PAGE_NEW,
		JBIG2_PAGE_COMPLETE,
		JBIG2_PAGE_RETURNED,
		JBIG2_PAGE_RELEASED
	}
}
