using System;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Decoded Buffer Data
	/// </summary>
	public class DecodedData
	{
		/// <summary>
		/// The holder stores the reference without copying it. Length is given separately from the
		/// array length.
		/// </summary>
		private byte[] _data;
		private int _len;

		/// <summary>
		/// Decoded Buffer Data
		/// </summary>
		/// <param name="data">Buffer Data</param>
		/// <param name="len">Data Length</param>
		public DecodedData(byte[] data, int len)
		{
			_data = data;
			_len = len;
		}

		/// <summary>
		/// Buffer Data
		/// </summary>
		public byte[] Data
		{
			get { return _data; }
		}
		/// <summary>
		/// Data Length
		/// </summary>
		public int Length
		{
			get { return _len; }
		}
	}
}
