using System;
using System.Text;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// JBIG2 Encoder
	/// </summary>
	public class JBIG2Encoder : BaseEncoder
	{
		/// <summary>
		/// JBIG2 Encoder
		/// </summary>
		public JBIG2Encoder() : base("JBIG2") { }

        /// <summary>
        /// Apply(Encode)
        /// </summary>
        /// <param name="buf">Buffer Data</param>
        /// <param name="width">Image Width</param>
        /// <param name="height">Image Height</param>
        /// <param name="inPDF">Is Embedded in PDF</param>
        /// <returns>JBIG2 Encoded Buffer Data</returns>
        public byte[] Apply(byte[] buf, int width, int height, bool inPDF)
		{
			try
			{
				int outLen = 0;
				// inPDF is inverted into the call. The 96 by 96 is fixed at every call.
				byte[] t = ImageConversion.Jbig2Compressor.EncodeBitmapData(buf, width, height, !inPDF, 96, 96, false, out outLen);
				// An empty or short result returns null, and so does any exception.
				if (t == null || outLen == 0 || t.Length < outLen) { return null; }
				// Trims to outLen, since the returned array may be longer.
				byte[] t1 = new byte[outLen];
				Array.Copy(t, 0, t1, 0, outLen);
				return t1;
			}
			catch (Exception ex) { }
			return null;
		}
	}
}
