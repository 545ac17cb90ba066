/*
 * Public TIFF color space choice: RGB is 0 and YCbCr is 1.
 */
namespace CaldeLin.Imaging.Basic.Codec
{
	public enum TIFFColorSpace
	{
		RGB,
		YCbCr
	}
}
