using System;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Encoded Buffer Data
	/// </summary>
	public class EncodedData
	{
		/// <summary>
		/// Stores the array reference as given. Length is kept apart from the array size.
		/// </summary>
		private byte[] _data;
		private int _len;
		/// <summary>
		/// Encoded Buffer Data
		/// </summary>
		/// <param name="data">Buffer Data</param>
		/// <param name="len">Data Length</param>
		public EncodedData(byte[] data, int len)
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
