using System;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Raster.Core;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// BMP Decoder
	/// </summary>
	public class BMPDecoder : ImageDecoder
	{

        internal const string CodecName = "BMPDecoder";
        /// <summary>
        /// BMP Decoder
        /// </summary>
        public BMPDecoder() : base("BMPDecoder") { }

		/// <summary>
		/// Decode Image
		/// </summary>
		/// <param name="fileIOMgr">IO File manager</param>
		/// <returns>BaseImage</returns>
		public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
		{
			// Any failure in reading or converting is rethrown as RECodecException with only the
			// message kept. The original exception type and stack trace are lost.
			try
			{
				BitmapConversion.RasterImage bitmap = Bitmaps.BmpReader.ReadImage(fileIOMgr);
				// Returns null, not an exception, when the reader produces no image.
				if (bitmap == null) { return null; }
				return new REImage(bitmap);
			}
			catch (Exception ex) { throw new RECodecException("Fail to decode the image: " + ex.Message); }
		}
		/// <summary>
		/// The method is not supported in this version.
		/// </summary>
		/// <param name="fileIOMgr">IO File manager</param>
		/// <returns>BasicMetadata</returns>
		public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
		{
			// Calling this always throws, so callers should not query BMP metadata through this
			// decoder.
			throw new RECodecException("The method or operation is not supported for BMP decoder.");
		}
		/// <summary>
		/// The method is not supported in this version.
		/// </summary>
		/// <param name="fileIOMgr">IO File manager</param>
		/// <returns>XMP string</returns>
		public override String GetXMPMetadata(FileIOMgr fileIOMgr)
		{
			throw new RECodecException("The method or operation is not supported for BMP decoder.");
		}
	}
}
