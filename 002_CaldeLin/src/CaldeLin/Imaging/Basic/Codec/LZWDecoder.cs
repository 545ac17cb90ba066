using System;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// Class for LZW algorithm decoder.
    /// </summary>
    public class LZWDecoder : BaseDecoder
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public LZWDecoder()
            : base("LZW")
        {
        }

        /// <summary>
        /// Decode the byte array with the LZW algorithm.
        /// </summary>
        /// <param name="buf">Specify the byte array to be decoded.</param>
        /// <returns>Return the decoded data. Return null if exception is catched.</returns>
        public static DecodedData Apply(byte[] buf)
        {
            if (buf == null || buf.Length <= 0)
            {
                return null;
            }

            try
            {
                // The one-element array lets the codec hand back the real output length, and its
                // starting value is the input length.
                int[] outlen = new int[1];
                outlen[0] = buf.Length;
                byte[] destBytes = Lzw.LzwCodec.DecodeLzw(buf, outlen);

                // A zero or negative reported length gives an empty result rather than null.
                if (outlen[0] <= 0)
                {
                    return new DecodedData(new byte[0], 0);
                }
                // Only the first outlen[0] bytes are kept, because the buffer the codec returns
                // may be larger than the real output.
                byte[] dest = new byte[outlen[0]];
                Array.Copy(destBytes, 0, dest, 0, outlen[0]);

                return new DecodedData(dest, dest.Length);
            }
            catch (Exception)
            {
            }

            return null;

        }

        /// <summary>
        /// Decode the part of byte array with the LZW algorithm.
        /// </summary>
        /// <param name="buf">Specify the byte array to be decoded.</param>
        /// <param name="offset">Specify the index to start decoding.</param>
        /// <param name="length">Specify the length to be decoded.</param>
        /// <returns>Return the decoded data. Return null if exception is catched.</returns>
        public static DecodedData Apply(byte[] buf, int offset, int length)
        {
            if (buf == null)
            {
                return null;
            }
            // An offset equal to the buffer length is rejected, so an empty buffer always gives
            // null here.
            if (offset < 0 || offset >= buf.Length)
            {
                return null;
            }
            if (length < 0 || (offset + length) > buf.Length)
            {
                return null;
            }

            try
            {
                byte[] src = new byte[length];
                Array.Copy(buf, offset, src, 0, length);

                int[] outlen = new int[1];
                // The length passed in is that of the slice being decoded.
                outlen[0] = length;
                byte[] destBytes = Lzw.LzwCodec.DecodeLzw(src, outlen);

                if (outlen[0] <= 0)
                {
                    return new DecodedData(new byte[0], 0);
                }
                byte[] dest = new byte[outlen[0]];
                Array.Copy(destBytes, 0, dest, 0, outlen[0]);

                return new DecodedData(dest, dest.Length);
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
