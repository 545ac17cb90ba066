/*
 * Five output format choices numbered 0 to 4, with NONE last.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum OutputFormat
	{
		JBIG2,
		PBM,
		PNG,
		BMP,
		NONE
	}
}
