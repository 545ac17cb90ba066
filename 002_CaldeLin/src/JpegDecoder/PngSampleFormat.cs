/*
 * Plain holder of two byte fields, both zero after construction.
 */
namespace JpegDecoder
{
	internal class PngSampleFormat
	{
		internal byte SampleSize;

		internal byte ChannelCount;

		internal PngSampleFormat()
		{
		}
	}
}
