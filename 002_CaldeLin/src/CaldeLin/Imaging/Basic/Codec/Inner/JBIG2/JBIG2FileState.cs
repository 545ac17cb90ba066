/*
 * Six file states, numbered 0 to 5 in declaration order.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum JBIG2FileState
	{
		FILE_HEADER,
		SEQUENTIAL_SEGMENT_HEADER,
		SEQUENTIAL_SEGMENT_DATA,
		RANDOM_SEGMENT_HEADERS,
		RANDOM_SEGMENT_DATA,
		END_OF_FILE
	}
}
