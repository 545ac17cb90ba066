/*
 * Plain field holder for Huffman data; its empty constructor leaves every array field null.
 */
namespace Compression {
	internal class HuffmanData
	{
		internal int SegmentStart;
		internal int SegmentLength;
		internal int TableCount;
		internal byte[] RawData;
		internal int DataSize;
		internal byte[][] DcCodes;
		internal byte[][] AcCodes;

		internal HuffmanData()
		{
		}
	}
}
