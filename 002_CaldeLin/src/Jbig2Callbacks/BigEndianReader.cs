/*
 * Reads 16- and 32-bit integers stored most significant byte first, with no bounds check, so a
 * read near the end of the array throws. The signed versions wrap: bytes 255 and 254 read by
 * ReadInt16 give -2.
 */
namespace Jbig2Callbacks
{
    internal class BigEndianReader
    {
		internal static int ReadInt32(byte[] data, int offset)
		{
			return (int)data [offset] << 24 | (int)data [offset + 1] << 16 | (int)data [offset + 2] << 8 | (int)data [offset + 3];
		}
		internal static uint ReadUInt32(byte[] data, int offset)
		{
			return (uint)((uint)data [offset] << 24 | (uint)data [offset + 1] << 16 | (uint)data [offset + 2] << 8 | (uint)data [offset + 3]);
		}
		internal static short ReadInt16(byte[] data, int offset)
		{
			return (short)((int)data [offset] << 8 | (int)data [offset + 1]);
		}
		internal static ushort ReadUInt16(byte[] data, int offset)
		{
			return (ushort)((uint)data [offset] << 8 | (uint)data [offset + 1]);
		}
    }
}
