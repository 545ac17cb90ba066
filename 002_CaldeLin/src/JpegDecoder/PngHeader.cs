/*
 * Plain holder for width, height, bit depth and color type; every field starts at zero.
 */
namespace JpegDecoder
{
	internal class PngHeader
	{
		internal int Width;

		internal int Height;

		internal byte BitDepth;

		internal int ColorType;

		internal PngHeader()
		{
		}
	}
}
