using System;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.Codec.Inner.Basic;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// BMP Encoder
	/// </summary>
	public class BMPEncoder : ImageEncoder
	{
		internal const string CodecName = "BMPEncoder";
		/// <summary>
		/// BMP Encoder
		/// </summary>
		public BMPEncoder() : base("BMPEncoder") { }

		/// <summary>
		/// Encode Image
		/// </summary>
		/// <param name="image">Base Image</param>
		/// <param name="fileIOMgr">IO File Manager</param>
		public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
		{
			try
			{
                ae.PixelImage bitmap = null;
                // Bitmap mode goes through a local conversion, and every other mode goes through
                // the shared raster converter.
                if (((REImage)image).GetImageMode() == ImageMode.Bitmap)
                {
                    bitmap = ConvertBitmapToRawBitmap((REImage)image);

                }
                else
                {
                    bitmap = ImageConversion.ImageConverter.FromRasterImage((REImage)image);
                }

                // Anything thrown here, this included, is swallowed by the empty catch below. A
                // failed encode gives no signal and may leave the output partly written.
                if (bitmap == null) { throw new Exception("Unsupported Image Mode"); }
				Wire.Layout.BmpWriter.arm(bitmap, fileIOMgr);
			}
			catch (Exception ex) { }
		}
        /// <summary>
        /// Builds a raw image from a Bitmap-mode REImage, with a 256-entry grey palette and the
        /// image's own row padding and orientation.
        /// </summary>
        private static ae.PixelImage ConvertBitmapToRawBitmap(REImage image)
        {
            if (image.GetImageMode() != ImageMode.Bitmap)
            {
                throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
            }
            ImageMode mode = ImageMode.Bitmap;
            REImage bitmap = (REImage)(image);
            int width = bitmap.GetWidth();
            int height = bitmap.GetHeight();
            byte[] data = bitmap.GetImageDataBytes();
            ae.PixelFormat format = ae.ImageFactory.tz(mode, ByteOrder.LittleEndian);
            ae.ColorMap palette = new ae.ColorMap(ImageMode.Rgb, 256);
            // Entry i is (i, i, i), so index 0 is black and index 255 is white.
            for (int i = 0; i < 256; i++)
            {
                palette.sv(i, 0, i);
                palette.sv(i, 1, i);
                palette.sv(i, 2, i);
            }
            ae.Resolution resolution = new ae.Resolution(bitmap.GetResolutionHori(), bitmap.GetResolutionVert());
            ae.PixelBuffer pixelData = null;
            // With no pixel data, a fresh buffer sized for width by height is allocated. Otherwise
            // the image's byte array is used as the pixel values.
            if (data == null)
            {
                pixelData = ae.ImageFactory.tz((uint)width, (uint)height, format, true);
            }
            else
            {
                pixelData = new ae.PixelBuffer();
                pixelData.Values = data;
            }
            return new ae.PixelImage((uint)width, (uint)height, format, resolution, bitmap.RowPadding, bitmap.UpsideDown, palette, pixelData);
        }
    }
}
