using System;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// CCITT Encoder
	/// </summary>
	public class CCITTEncoder : BaseEncoder
	{
		#region Private Fields
		private CCITTConfig _config;
		#endregion
		/// <summary>
		/// CCITT Encoder
		/// </summary>
		public CCITTEncoder() : base("CCITT")
		{
			_config = new CCITTConfig(CCITTType.G31D, true, 0, 0);
			// K only matters for G32D. The default type here is G31D, so K takes effect only after
			// Init gives a G32D config.
			_config.K = 2;
		}
		/// <summary>
		/// Init With CCITT Config
		/// </summary>
		/// <param name="config">CCITT Config</param>
		public void Init(CCITTConfig config)
		{
			_config = config;
		}
		/// <summary>
		/// Apply (Encode an Image)
		/// </summary>
		/// <param name="buf">Buffer</param>
		/// <returns>Encoded Buffer Data</returns>
		public byte[] Apply(byte[] buf)
		{
			// Null or empty input returns null instead of throwing.
			if (buf == null || buf.Length == 0) { return null; }
			// The size comes entirely from the config, so the buffer must match BitsPerRow by
			// RowCount.
			Ccitt.BitmapInfo imageSize = new Ccitt.BitmapInfo(_config.BitsPerRow, _config.RowCount, _config.BlackIsZero);
			switch (_config.Type)
			{
				case CCITTType.G31D:
					return Ccitt.CcittEncoder.Encode1D(buf, imageSize, _config.EncodedByteAlign, _config.EndOfLine);
				case CCITTType.G32D:
					return Ccitt.CcittEncoder.EncodeMixed(buf, imageSize, _config.K, _config.EncodedByteAlign);
				case CCITTType.G42D:
					return Ccitt.CcittEncoder.Encode2D(buf, imageSize, _config.EncodedByteAlign, _config.EndOfLine);
				default:
					throw new RECodecException("Invalid CCITT Compression Mode");
			}
		}
	}
}
