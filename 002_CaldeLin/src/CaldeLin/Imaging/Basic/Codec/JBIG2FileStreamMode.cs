/*
 * Public stream mode with two values: NORMAL is 0 and EMBEDDED is 1.
 */
namespace CaldeLin.Imaging.Basic.Codec
{
	public enum JBIG2FileStreamMode
	{
		NORMAL,
		EMBEDDED
	}
}
