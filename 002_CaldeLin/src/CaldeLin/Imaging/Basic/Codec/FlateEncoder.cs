using System;
using System.Text;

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
				ac.Deflater deflater = new ac.Deflater(9);
				deflater.kx();
				deflater.la(buf);
				deflater.bvo();
				deflater.lb(9);
				// Output space is the input size plus 1000. Written in pieces of up to 5000 bytes,
				// and the loop ends when a call writes nothing.
				byte[] t = new byte[buf.Length + 1000]; int counter = 0, len = 0;
				do
				{
					counter = deflater.kx(t, len, 5000);
					len += counter;
					deflater.bvn();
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
