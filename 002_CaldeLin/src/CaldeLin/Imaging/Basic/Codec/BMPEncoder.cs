/*
 * Writes an image as BMP. EncodeImage turns the REImage into an ImageModel.PixelImage and passes
 * it, with the same FileIOMgr, to Wire.Layout.BmpWriter.Write. Bitmap-mode images are rebuilt by
 * ConvertBitmapToRawBitmap, which keeps their bytes and row-layout flags and adds a grey palette.
 * Every other mode goes through ImageConverter.FromRasterImage.
 */
using System;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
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
                ImageModel.PixelImage bitmap = null;
                // The image is cast to REImage here and below. Any other BaseImage type throws
                // InvalidCastException, which the catch rethrows.
                if (((REImage)image).GetImageMode() == ImageMode.Bitmap)
                {
                    bitmap = ConvertBitmapToRawBitmap((REImage)image);

                }
                else
                {
                    // Any mode other than Bitmap goes to the shared converter. A null result from
                    // it is turned into an exception just below.
                    bitmap = ImageConversion.ImageConverter.FromRasterImage((REImage)image);
                }

                // Anything thrown here, this included, reaches the caller. A failed encode may
                // leave the output partly written.
                if (bitmap == null) { throw new Exception("Unsupported Image Mode"); }
				Wire.Layout.BmpWriter.Write(bitmap, fileIOMgr);
			}
			catch (Exception ex) { throw; }
		}
        /// <summary>
        /// Builds the PixelImage around the image's own byte array. Row padding and bottom-up order
        /// come from the image's RowPadding and UpsideDown flags, so the bytes are not reordered.
        /// </summary>
        private static ImageModel.PixelImage ConvertBitmapToRawBitmap(REImage image)
        {
            if (image.GetImageMode() != ImageMode.Bitmap)
            {
                throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
            }
            ImageMode mode = ImageMode.Bitmap;
            REImage bitmap = image;
            int width = bitmap.GetWidth();
            int height = bitmap.GetHeight();
            byte[] data = bitmap.GetImageDataBytes();
            ImageModel.PixelFormat format = ImageModel.ImageFactory.CreatePixelFormat(mode, ByteOrder.LittleEndian);
            // Entry i gets i in all three RGB components, a linear grey ramp from 0 to 255 across
            // all 256 entries.
            ImageModel.ColorMap palette = new ImageModel.ColorMap(ImageMode.Rgb, 256);
            for (int i = 0; i < 256; i++)
            {
                palette.SetComponent(i, 0, i);
                palette.SetComponent(i, 1, i);
                palette.SetComponent(i, 2, i);
            }
            ImageModel.Resolution resolution = new ImageModel.Resolution(bitmap.GetResolutionHori(), bitmap.GetResolutionVert());
            ImageModel.PixelBuffer pixelData = null;
            // With no image bytes, the factory builds a buffer from the width, height and format
            // instead.
            if (data == null)
            {
                pixelData = ImageModel.ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
            }
            else
            {
                pixelData = new ImageModel.PixelBuffer();
                // The array from GetImageDataBytes is assigned here, not copied.
                pixelData.Values = data;
            }
            return new ImageModel.PixelImage((uint)width, (uint)height, format, resolution, bitmap.RowPadding, bitmap.UpsideDown, palette, pixelData);
        }
    }
}
