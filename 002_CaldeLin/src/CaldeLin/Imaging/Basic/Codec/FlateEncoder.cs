using System;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Flate Encoder
	/// </summary>
	public class FlateEncoder : BaseEncoder
	{
		/// <summary>
		/// Flate Encoder
		/// </summary>
		public FlateEncoder() : base("Flate") { }
		/// <summary>
		/// Apply (Encode)
		/// </summary>
		/// <param name="buf">Buffer Data</param>
		/// <param name="maxSize">Max Size</param>
		/// <returns>Encoded Data</returns>
		public static EncodedData Apply(byte[] buf, int maxSize)
		{
			if (buf == null || buf.Length <= 0) return null;
			try
			{
				Deflater deflater = new Deflater(9);
				deflater.Reset();
				deflater.SetInput(buf);
				deflater.Finish();
				deflater.SetLevel(9);
				// Output space starts at the input size plus 1000 and doubles whenever less than a
				// piece is left. Written in pieces of up to 5000 bytes, and the loop ends when a
				// call writes nothing.
				byte[] t = new byte[buf.Length + 1000]; int counter = 0, len = 0;
				do
				{
					if (t.Length - len < 5000) Array.Resize(ref t, t.Length * 2);
					counter = deflater.Deflate(t, len, 5000);
					len += counter;
					deflater.Flush();
				}
				while (counter > 0);
				byte[] t1 = new byte[len];
				Array.Copy(t, 0, t1, 0, len);
				return new EncodedData(t1, t1.Length);
			}
			catch (Exception ex) { }
			return null;
		}
	}
}
