using System;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// GIF Encoder
	/// </summary>
	public class GIFEncoder : ImageEncoder
	{
        internal const string CodecName = "GIFEncoder";
        /// <summary>
        /// GIF Encoder
        /// </summary>
        public GIFEncoder() : base("GIFEncoder") { }
		/// <summary>
		/// Encode Image
		/// </summary>
		/// <param name="image">Base Image</param>
		/// <param name="fileIOMgr">IO File</param>
		public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
		{
			try
			{
				ImageMode format = ((REImage)image).GetImageMode();
				// Only these four modes are accepted. Others throw to the caller.
				if (format != ImageMode.Grayscale &&
					format != ImageMode.Indexed &&
					format != ImageMode.Palette8 &&
					format != ImageMode.Bitmap)
				{
					throw new Exception("Unsupported Image Mode");
				}
				ImageModel.PixelImage bitmap = ConvertToRawBitmap((REImage)image);
				if (bitmap == null) { throw new Exception("Unsupported Image Mode"); }
				GifCodec.GifEncoder.WriteImage(bitmap, fileIOMgr);
			}
			catch (Exception ex) { throw; }
		}
		private static ImageModel.PixelImage ConvertToRawBitmap(REImage image)
		{
			ImageModel.PixelImage bitmap = null;
			if (image.GetImageMode() == ImageMode.Bitmap)
			{
				bitmap = ConvertBitmapToRawBitmap(image);
			}
			else
			{
				bitmap = ImageConversion.ImageConverter.FromRasterImage(image);
			}
			return bitmap;
		}
		private static ImageModel.PixelImage ConvertBitmapToRawBitmap(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Bitmap)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			// Bitmap input is written as 8-bit palette data with a grey ramp, not as 1-bit data.
			ImageMode mode = ImageMode.Palette8;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] data = image.GetBottomUpPaddedBytes();
			ImageModel.PixelFormat format = ImageModel.ImageFactory.CreatePixelFormat(mode, ByteOrder.LittleEndian);
			ImageModel.ColorMap palette = new ImageModel.ColorMap(ImageMode.Rgb, 256);
			for (int i = 0; i < 256; i++)
			{
				palette.SetComponent(i, 0, i);
				palette.SetComponent(i, 1, i);
				palette.SetComponent(i, 2, i);
			}
			ImageModel.Resolution resolution = new ImageModel.Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			ImageModel.PixelBuffer pixelData = ImageModel.ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			// The rows were copied one by one, bottom-up and padded to 4 bytes, as the new buffer
			// holds them, whatever the image's own row layout.
			Array.Copy(data, 0, pixelData.Values, 0, pixelData.Values.Length);
			return new ImageModel.PixelImage((uint)width, (uint)height, format, resolution, true, true, palette, pixelData);
		}
	}
}
