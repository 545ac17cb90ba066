using System;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// Class for LZW algorithm encoder.
    /// </summary>
    public class LZWEncoder : BaseEncoder
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public LZWEncoder()
            : base("LZW")
        {
        }

        /// <summary>
        /// Encode the byte array with the LZW algorithm.
        /// </summary>
        /// <param name="buf">Specify the byte array to be encoded.</param>
        /// <returns>Return the encoded data.</returns>
        public static EncodedData Apply(byte[] buf)
        {
            // This overload does no null check and has no try block, so a null buffer or a codec
            // failure throws to the caller, unlike the ranged overload, which returns null.
            int[] outlen = new int[1];
            outlen[0] = buf.Length;
            byte[] destBytes = Lzw.LzwCodec.EncodeCore(buf, outlen);

            if (outlen[0] <= 0)
            {
                return new EncodedData(new byte[0], 0);
            }
            // The result is trimmed to the length the codec reports, dropping any unused space at
            // the end of its buffer.
            byte[] dest = new byte[outlen[0]];
            Array.Copy(destBytes, 0, dest, 0, outlen[0]);

            return new EncodedData(dest, dest.Length);
        }

        /// <summary>
        /// Encode the part of byte array with the LZW algorithm.
        /// </summary>
        /// <param name="buf">Specify the byte array to be encoded.</param>
        /// <param name="offset">Specify the index to start encoding.</param>
        /// <param name="length">Specify the length to be encoded.</param>
        /// <returns>Return the encoded data. Return null if exception is catched.</returns>
        public static EncodedData Apply(byte[] buf, int offset, int length)
        {
            if (buf == null)
            {
                return null;
            }
            // An offset at or past the end gives null even when length is zero.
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
                // The slice length is passed in, not the whole buffer's length.
                outlen[0] = src.Length;
                byte[] destBytes = Lzw.LzwCodec.EncodeCore(src, outlen);

                if (outlen[0] <= 0)
                {
                    return new EncodedData(new byte[0], 0);
                }
                byte[] dest = new byte[outlen[0]];
                Array.Copy(destBytes, 0, dest, 0, outlen[0]);

                return new EncodedData(dest, dest.Length);
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
