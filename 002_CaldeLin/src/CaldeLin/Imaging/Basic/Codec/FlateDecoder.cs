/*
 * Inflates deflate-compressed bytes with SharpZipLib's Inflater. The two-argument Apply decodes
 * into a buffer of a given size. The one-argument Apply calls it repeatedly with growing sizes
 * until the output fits. Both return null for empty input and for most failures.
 */
using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Flate Decoder
	/// </summary>
    public class FlateDecoder : BaseDecoder
    {
        #region Private Fileds
		private int _maxSize;
		#endregion
		/// <summary>
		/// Flate Decoder
		/// </summary>
		/// <param name="size">Maximum Decoded Data Size</param>
		public FlateDecoder(int size) : base("Flate")
		{
			_maxSize = size;
		}

		/// <summary>
		/// Apply to decode
		/// </summary>
		/// <param name="buf">Data buffer</param>
		/// <returns>Decoded data</returns>
        public static DecodedData Apply(byte[] buf)
        {
			if (buf == null || buf.Length <= 0) { return null; }
            try
            {
                // The first try is ten times the input size. For example, 200 input bytes try
                // 2000, then 20000, then 200000.
                int size = buf.Length * 10;
                DecodedData result = null;
                while (true)
                {
                    result = Apply(buf, size);
                    // An output that exactly fills the buffer may have been cut short, so decoding
                    // restarts with ten times the size. A shorter output is taken as complete. A
                    // null from the inner call makes result.Length throw, and the catch then
                    // returns null.
                    if (result.Length != size)
                    {
                        break;
                    }
                    else
                    {
                        size *= 10;
                    }
                }
                return result;
            }
            catch (Exception ex) { }
            return null;
        }

		/// <summary>
		/// Decode
		/// </summary>
		/// <param name="buf">Data Buffer</param>
		/// <param name="maxSize">Maximum Decoded Data Size</param>
		/// <returns>Decoded Data</returns>
        public static DecodedData Apply(byte[] buf, int maxSize)
        {
			if (buf == null || buf.Length <= 0) { return null; }
			// A non-positive size gives an empty result rather than null.
			if (maxSize <= 0) { return new DecodedData(new byte[0], 0); }

			byte[] outBuf = null;
			int counter = 50;
			// Allocation is tried up to 50 times, and each failure moves to the next try. If all
			// fail, outBuf stays null and the next line throws.
			while (counter-- > 0)
			{
				try { outBuf = new byte[maxSize]; }
				catch (Exception ex) { continue; }
				break;
			}
			if (outBuf == null || outBuf.Length != maxSize) { throw new OutOfMemoryException("Cannot allocate an array with size " + maxSize); }
			try
			{
				Inflater inflater = new Inflater();
				inflater.Reset();
				inflater.SetInput(buf, 0, buf.Length);
				// A single Inflate call writes at most maxSize bytes. Any further output stays
				// undecoded, and the one-argument overload detects this by the full length.
				int len = inflater.Inflate(outBuf);
				// Only the len bytes produced are kept, so Data.Length equals Length.
				byte[] t = new byte[len];
				Array.Copy(outBuf, 0, t, 0, len);
				return new DecodedData(t, t.Length);
			}
            catch (Exception ex) { }
			return null;
		}
	}
}
