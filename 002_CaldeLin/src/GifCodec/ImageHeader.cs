/*
 * Holds plain per-image data: three flag bytes, arrays of eight and three bytes, two counts and
 * strip bytes.
 */
namespace GifCodec
{
	internal class ImageHeader
	{
		internal ImageHeader()
		{
			this.ScaleFactors = new byte[8];
			this.OffsetValues = new byte[3];
		}

		internal byte FirstFlag;

		internal byte SecondFlag;

		internal byte ThirdFlag;

		internal byte[] ScaleFactors;

		internal byte[] OffsetValues;

		internal int StripCount;

		internal int RowCount;

		internal byte[] StripData;
	}
}
