using System;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// CCITT Fax Decoder
	/// </summary>
	public class CCITTDecoder : BaseDecoder
	{
		#region Private Fields
		private CCITTConfig _config;
		#endregion
		/// <summary>
		/// CCITT decoder
		/// </summary>
		public CCITTDecoder() : base("CCITT")
		{
			// The default is G31D, black-is-zero, with zero size and fill order 0. Init must
			// supply the real dimensions before Apply is useful.
			_config = new CCITTConfig(CCITTType.G31D, true, 0, 0, 0);
		}
		/// <summary>
		/// Decode image with the specified config
		/// </summary>
		/// <param name="config">CCITT Config</param>
		public void Init(CCITTConfig config)
		{
			_config = config;
		}
		/// <summary>
		/// Apply (Decode an Image)
		/// </summary>
		/// <param name="buf">Buffer</param>
		/// <returns>Decoded Buffer</returns>
		public byte[] Apply(byte[] buf)
		{
			if (buf == null || buf.Length == 0) { return null; }
			// Fill order 1 reverses the bits of every byte in place before decoding. This changes
			// the caller's array.
			if (_config.FillOrder == 1)
			{
				for (int i = 0; i < buf.Length; i++) { buf[i] = ChangeBitOrder(buf[i]); }
			}
			switch (_config.Type)
			{
				case CCITTType.G31D:
					return Ccitt.CcittDecompressor.att(buf, _config.BlackIsZero, _config.BitsPerRow, _config.RowCount, _config.FillOrder == 1, _config.EncodedByteAlign);
				case CCITTType.G32D:
					// A K of 1 or less uses the overload without K. A larger K is passed through
					// to the mixed decoder.
					if (_config.K <= 1)
					{
						return Ccitt.CcittDecompressor.atu(buf, _config.BlackIsZero, _config.BitsPerRow, _config.RowCount, _config.FillOrder == 1);
					}
					else
					{
						return Ccitt.CcittDecompressor.att(buf, _config.BlackIsZero, _config.BitsPerRow, _config.RowCount, _config.K, _config.FillOrder == 1);
					}
				case CCITTType.G42D:
					return Ccitt.CcittDecompressor.att(buf, _config.BlackIsZero, _config.BitsPerRow, _config.RowCount, _config.EncodedByteAlign);
				default:
					throw new RECodecException("Invalid CCITT Compression Mode");
			}
		}

		/// <summary>
		/// Change Bit Order to Make a Reversed Bit Order
		/// </summary>
		private byte ChangeBitOrder(byte b)
		{
			// Mirrors the bits, so bit 0 becomes bit 7 and so on. For example, 0x01 becomes 0x80
			// and 0xB0 becomes 0x0D.
			return (byte)((b << 7 & 128) | (b << 5 & 64) | (b << 3 & 32) | (b << 1 & 16) | (b >> 1 & 8) | (b >> 3 & 4) | (b >> 5 & 2) | (b >> 7 & 1));
		}
	}
}
