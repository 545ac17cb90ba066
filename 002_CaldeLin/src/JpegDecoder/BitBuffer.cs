/*
 * Holds a byte array beside an integer bit count, with no methods.
 */
namespace JpegDecoder
{
    internal class BitBuffer
    {
        internal int BitCount;
        internal byte[] Bytes;
    }
}
