/*
 * Holder for three int arrays, which stay null until they are assigned.
 */
namespace JpegDecoder
{
	internal class ChannelTables
	{
		internal int[] FirstTable;

		internal int[] SecondTable;

		internal int[] ThirdTable;

		internal ChannelTables()
		{
		}
	}
}
