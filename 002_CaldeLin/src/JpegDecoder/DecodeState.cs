/*
 * Holds decoding state as plain fields; only the constructor does any work.
 */
namespace JpegDecoder
{
    internal class DecodeState
    {
        internal int Position;
        internal byte[] Codes;
        internal byte[] Lengths;
        internal int Depth;
        internal int Count;
        internal byte[] Values;

        /// <summary>
        /// Codes and Lengths start as four-byte arrays; Values stays null until assigned.
        /// </summary>
        internal DecodeState()
        {
            Codes = new byte[4];
            Lengths = new byte[4];
        }
    }
}
