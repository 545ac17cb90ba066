/*
 * Exposes a slice of a byte array as a DataStream whose GetNextUInt delegate returns the 4 bytes
 * at a position relative to start, big-endian.
 */
using CaldeLin.Imaging.Basic.IO;

namespace Jbig2Callbacks
{
    internal class ByteArrayDataStream : DataStream
    {
		private byte[] data;
		private int start;
		private int length;

		internal ByteArrayDataStream(byte[] data, int start, int length)
		{
			this.data = data;
			this.start = start;
			this.length = length;
			this.GetNextUInt = new GetNextUInt (this.ReadNextUInt);
		}
		/// <summary>
		/// Near the end of the slice, missing low bytes read as zero: with length 10, position 8
		/// puts bytes 8 and 9 in the top 16 bits, and a position at or past length gives 0.
		/// </summary>
		internal uint ReadNextUInt(DataStream stream, int position)
		{
			ByteArrayDataStream source = (ByteArrayDataStream)stream;
			int offset = source.start;
			uint result;
			if (position + 4 < source.length) {
				result = ((uint)source.data [offset + position] << 24 | (uint)source.data [offset + position + 1] << 16 | (uint)source.data [offset + position + 2] << 8 | (uint)source.data [offset + position + 3]);
			} else {
				if (position >= source.length) {
					return 0u;
				}
				result = 0u;
				for (int i = 0; i < source.length - position; i++) {
					result |= (uint)((uint)source.data [offset + position + i] << (3 - i << 3));
				}
			}
			return result;
		}
    }
}
