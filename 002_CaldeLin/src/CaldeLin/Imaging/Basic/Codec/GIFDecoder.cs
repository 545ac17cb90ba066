using System;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// GIF Decoder
	/// </summary>
	public class GIFDecoder : ImageDecoder
	{
        internal const string CodecName = "GIFDecoder";
        /// <summary>
        /// GIF Decoder
        /// </summary>
        public GIFDecoder() : base("GIFDecoder") { }
		/// <summary>
		/// Decode Image
		/// </summary>
		/// <param name="fileIOMgr">IO File</param>
		/// <returns>Decoded Base Image</returns>
		public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
		{
			try
			{
				// Like BMP, failures come back as RECodecException carrying only the message.
				ImageModel.PixelImage bitmap = GifCodec.GifDecoder.ReadImage(fileIOMgr);
				if (bitmap == null) { return null; }
				return ImageConversion.ImageConverter.ToRasterImage(bitmap);
			}
			catch (Exception ex) { throw new RECodecException("Fail to decode the image: " + ex.Message); }
		}
		/// <summary>
		/// The method is not supported in this version.
		/// </summary>
		/// <param name="fileIOMgr">IO File</param>
		/// <returns>Metadata</returns>
		public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
		{
			throw new RECodecException("The method or operation is not supported for GIF decoder.");
		}
		/// <summary>
		/// Get XMP Metadata
		/// </summary>
		/// <param name="fileIOMgr">IO File</param>
		/// <returns>XMP String</returns>
		public override String GetXMPMetadata(FileIOMgr fileIOMgr)
		{
			try
			{
				// Unlike BMP, GIF supports XMP. Any failure returns null instead of throwing.
				return XmpExtraction.XmpExtractor.ReadGifXmp(fileIOMgr);
			}
			catch (Exception ex) { }
			return null;
		}
	}
}
