/*
 * Converts a raster image into a PixelImage and passes it to ImageFileWriter.Write for output.
 * EncodeImage casts the input to REImage. ToPixelImage then picks a per-format converter by
 * ImageMode, and any other mode goes to ImageConverter.FromRasterImage. Every converter follows
 * the same steps: allocate a buffer through ImageFactory, walk each source row at the image's
 * RowStride, reorder or expand each pixel, and write it to a target row that is flipped when
 * UpsideDown is set. Opaque formats become three-byte Rgb pixels and formats with alpha become
 * four-byte Argb32 pixels.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;
using ImageConversion;
using ImageModel;
using JpegDecoder;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// This is the class for PNG Encoding.<br />
	/// 用于PNG编码的类。
	/// </summary>
	public class PNGEncoder : ImageEncoder
	{
		/// <summary>
		/// Name passed to the ImageEncoder base constructor.
		/// </summary>
		internal const string EncoderName = "PNGEncoder";

		/// <summary>
		/// Constructor.<br />
		/// 构造函数。
		/// </summary>
		public PNGEncoder()
			: base(EncoderName)
		{
		}

		/// <summary>
		/// Encoding.<br />
		/// 编码。
		/// </summary>
		/// <param name="image">Source image / 源图像</param>
		/// <param name="fileIOMgr">Output / 输出</param>
		public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
		{
			try
			{
				// The cast through object compiles for any BaseImage and throws
				// InvalidCastException at run time if image is not an REImage. Each converter
				// either returns an image or throws, so a null result can only come from the
				// fallback conversion.
				PixelImage pixelImage = ToPixelImage((REImage)(object)image);
				if (pixelImage == null)
				{
					throw new Exception("Unsupported Image Mode");
				}
				// Writing starts only after the whole image has been converted in memory.
				ImageFileWriter.Write(pixelImage, fileIOMgr);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Each converter checks the mode again and throws on a mismatch, so the mode sets tested
		/// here must match those checks. Any mode not listed goes to
		/// ImageConverter.FromRasterImage, and EncodeImage checks that result for null.
		/// </summary>
		private static PixelImage ToPixelImage(REImage image)
		{
			PixelImage result = null;
			ImageMode mode = image.GetImageMode();
			if (mode == ImageMode.Gray8)
			{
				result = ConvertGray8(image);
			}
			else if (mode == ImageMode.Gray16)
			{
				// Gray16 is routed to the converter that reads two 4-bit palette indices per byte.
				result = ConvertIndexed4(image);
			}
			else if (mode == ImageMode.Indexed8)
			{
				result = ConvertIndexed8(image);
			}
			else if (mode == ImageMode.Bgr24)
			{
				result = ConvertBgr24(image);
			}
			else if (mode == ImageMode.Abgr32 || mode == ImageMode.Bgra32 || mode == ImageMode.Argb32 || mode == ImageMode.Rgba32)
			{
				result = ConvertAlpha32(image);
			}
			else if (mode == ImageMode.Xrgb32 || mode == ImageMode.Bgrx32 || mode == ImageMode.Rgb32)
			{
				result = ConvertOpaque32(image);
			}
			else if (mode == ImageMode.Rgb555 || mode == ImageMode.Rgb565 || mode == ImageMode.Bgr565)
			{
				result = Convert16Bit(image);
			}
			else if (mode == ImageMode.Argb1555)
			{
				result = ConvertArgb1555(image);
			}
			else
			{
				result = ImageConverter.FromRasterImage(image);
			}
			return result;
		}

		/// <summary>
		/// Copies each 8-bit gray sample into all three bytes of an Rgb pixel, so gray 0x80 becomes
		/// 0x80, 0x80, 0x80.
		/// </summary>
		private static PixelImage ConvertGray8(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Gray8)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			// Rgb target rows are padded to a multiple of four bytes: width 5 gives 15 bytes, and
			// (15 + 3) / 4 * 4 = 16.
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				// When UpsideDown is set, source row y lands on target row height - 1 - y, so with
				// height 4 row 0 is written to row 3. Source rows are always read top to bottom.
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					buffer.Values[targetRow + x * 3] = source[sourceRow + x];
					buffer.Values[targetRow + x * 3 + 1] = source[sourceRow + x];
					buffer.Values[targetRow + x * 3 + 2] = source[sourceRow + x];
				}
			}
			// No color map is attached because every pixel now carries its own RGB bytes.
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Expands packed 4-bit palette indices through the image palette into Rgb pixels.
		/// </summary>
		private static PixelImage ConvertIndexed4(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Gray16)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			RColor[] palette = image.GetColorPalette();
			// A palette is required; a null or empty one throws before any pixel is written.
			if (palette == null || palette.Length == 0)
			{
				throw new Exception("Missing Palette in Image Mode " + image.GetImageMode().ToString());
			}
			int sourceStride = image.RowStride;
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					int index = 0;
					// Even columns take the high nibble and odd columns the low one, both from
					// byte x / 2 of the row: byte 0xA3 gives index 10 at x = 0 and 3 at x = 1.
					if (x % 2 == 0)
					{
						index = source[sourceRow + x / 2] >> 4 & 15;
					}
					else
					{
						index = source[sourceRow + x / 2] & 15;
					}
					// An index past the end of the palette leaves that target pixel as
					// CreateImageData produced it, without throwing.
					if (index < palette.Length)
					{
						buffer.Values[targetRow + x * 3] = palette[index].R;
						buffer.Values[targetRow + x * 3 + 1] = palette[index].G;
						buffer.Values[targetRow + x * 3 + 2] = palette[index].B;
					}
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Expands one 8-bit palette index per pixel into the palette entry's R, G and B bytes.
		/// </summary>
		private static PixelImage ConvertIndexed8(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Indexed8)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			RColor[] palette = image.GetColorPalette();
			if (palette == null || palette.Length == 0)
			{
				throw new Exception("Missing Palette in Image Mode " + image.GetImageMode().ToString());
			}
			int sourceStride = image.RowStride;
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					// Here the index can reach 255, so with a short palette any pixel with a
					// higher index stays unwritten.
					int index = source[sourceRow + x];
					if (index < palette.Length)
					{
						buffer.Values[targetRow + x * 3] = palette[index].R;
						buffer.Values[targetRow + x * 3 + 1] = palette[index].G;
						buffer.Values[targetRow + x * 3 + 2] = palette[index].B;
					}
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		private static PixelImage ConvertBgr24(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Bgr24)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					// The three bytes are reversed: source s, s+1, s+2 go to target t+2, t+1, t.
					buffer.Values[targetRow + x * 3] = source[sourceRow + x * 3 + 2];
					buffer.Values[targetRow + x * 3 + 1] = source[sourceRow + x * 3 + 1];
					buffer.Values[targetRow + x * 3 + 2] = source[sourceRow + x * 3];
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Converts the four 32-bit modes with alpha to Argb32. Each case permutes the source bytes
		/// into the order that the Argb32 case copies unchanged; for Rgba32, the byte at s+3 moves
		/// to t and the other three move up by one.
		/// </summary>
		private static PixelImage ConvertAlpha32(REImage image)
		{
			ImageMode mode = image.GetImageMode();
			if (mode != ImageMode.Argb32 && mode != ImageMode.Abgr32 && mode != ImageMode.Bgra32 && mode != ImageMode.Rgba32)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Argb32;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			// Argb32 rows use exactly four bytes per pixel with no padding, unlike the Rgb
			// converters.
			int targetStride = width * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					int s = sourceRow + x * 4;
					int t = targetRow + x * 4;
					switch (mode)
					{
						case ImageMode.Argb32:
							buffer.Values[t] = source[s];
							buffer.Values[t + 1] = source[s + 1];
							buffer.Values[t + 2] = source[s + 2];
							buffer.Values[t + 3] = source[s + 3];
							break;
						case ImageMode.Abgr32:
							buffer.Values[t] = source[s];
							buffer.Values[t + 1] = source[s + 3];
							buffer.Values[t + 2] = source[s + 2];
							buffer.Values[t + 3] = source[s + 1];
							break;
						case ImageMode.Rgba32:
							buffer.Values[t] = source[s + 3];
							buffer.Values[t + 1] = source[s];
							buffer.Values[t + 2] = source[s + 1];
							buffer.Values[t + 3] = source[s + 2];
							break;
						case ImageMode.Bgra32:
							buffer.Values[t] = source[s + 3];
							buffer.Values[t + 1] = source[s + 2];
							buffer.Values[t + 2] = source[s + 1];
							buffer.Values[t + 3] = source[s];
							break;
					}
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Converts the 32-bit modes without alpha to Rgb, dropping one byte per pixel.
		/// </summary>
		private static PixelImage ConvertOpaque32(REImage image)
		{
			ImageMode mode = image.GetImageMode();
			if (mode != ImageMode.Xrgb32 && mode != ImageMode.Bgrx32 && mode != ImageMode.Rgb32)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					int s = sourceRow + x * 4;
					int t = targetRow + x * 3;
					switch (mode)
					{
						// Rgb32 and Xrgb32 are handled the same way: the byte at s is dropped and
						// s+1 through s+3 are copied in order.
						case ImageMode.Rgb32:
						case ImageMode.Xrgb32:
							buffer.Values[t] = source[s + 1];
							buffer.Values[t + 1] = source[s + 2];
							buffer.Values[t + 2] = source[s + 3];
							break;
						// Bgrx32 also drops the byte at s and writes the other three in reverse
						// order.
						case ImageMode.Bgrx32:
							buffer.Values[t] = source[s + 3];
							buffer.Values[t + 1] = source[s + 2];
							buffer.Values[t + 2] = source[s + 1];
							break;
					}
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Expands 16-bit packed pixels to Rgb through the ColorLookup tables.
		/// </summary>
		private static PixelImage Convert16Bit(REImage image)
		{
			ImageMode mode = image.GetImageMode();
			if (mode != ImageMode.Bgr565 && mode != ImageMode.Rgb555 && mode != ImageMode.Rgb565)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Rgb;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			int targetStride = (width * 3 + 3) / 4 * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					// The byte at the lower address becomes the high byte of the 16-bit value, so
					// bytes 0x7C, 0x00 give 0x7C00.
					ushort pixel = (ushort)(source[sourceRow + x * 2 + 1] + (source[sourceRow + x * 2] << 8));
					int t = targetRow + x * 3;
					switch (mode)
					{
						// Bits 10-14 fill the first target byte, bits 5-9 the second and bits 0-4
						// the third. For 0x7C00 the first field is 31 and the other two are 0.
						case ImageMode.Rgb555:
							buffer.Values[t] = ColorLookup.Expand5To8[pixel >> 10 & 31];
							buffer.Values[t + 1] = ColorLookup.Expand5To8[pixel >> 5 & 31];
							buffer.Values[t + 2] = ColorLookup.Expand5To8[pixel & 31];
							break;
						// Rgb565 has a 6-bit middle field, which is masked with 63 and expanded
						// with Expand6To8.
						case ImageMode.Rgb565:
							buffer.Values[t] = ColorLookup.Expand5To8[pixel >> 11 & 31];
							buffer.Values[t + 1] = ColorLookup.Expand6To8[pixel >> 5 & 63];
							buffer.Values[t + 2] = ColorLookup.Expand5To8[pixel & 31];
							break;
						// Bgr565 uses the same bit fields as Rgb565 but writes the low field first
						// and the high field last.
						case ImageMode.Bgr565:
							buffer.Values[t] = ColorLookup.Expand5To8[pixel & 31];
							buffer.Values[t + 1] = ColorLookup.Expand6To8[pixel >> 5 & 63];
							buffer.Values[t + 2] = ColorLookup.Expand5To8[pixel >> 11 & 31];
							break;
					}
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}

		/// <summary>
		/// Converts Argb1555 to Argb32. The top bit becomes full or zero alpha and the three 5-bit
		/// fields are expanded through Expand5To8.
		/// </summary>
		private static PixelImage ConvertArgb1555(REImage image)
		{
			if (image.GetImageMode() != ImageMode.Argb1555)
			{
				throw new Exception("Unmatched Image Mode: " + image.GetImageMode().ToString());
			}
			ImageMode targetMode = ImageMode.Argb32;
			int width = image.GetWidth();
			int height = image.GetHeight();
			byte[] source = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(targetMode, ByteOrder.LittleEndian);
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			int sourceStride = image.RowStride;
			int targetStride = width * 4;
			for (int y = 0; y < height; y++)
			{
				int sourceRow = y * sourceStride;
				int targetRow = (image.UpsideDown ? height - 1 - y : y) * targetStride;
				for (int x = 0; x < width; x++)
				{
					// Uses the same high-byte-first read as Convert16Bit.
					ushort pixel = (ushort)(source[sourceRow + x * 2 + 1] + (source[sourceRow + x * 2] << 8));
					// Alpha is all or nothing: bit 15 set gives 255 and clear gives 0. So 0x8000
					// is an opaque pixel whose color fields are all zero.
					buffer.Values[targetRow + x * 4] = (pixel & 32768) != 0 ? (byte)255 : (byte)0;
					buffer.Values[targetRow + x * 4 + 1] = ColorLookup.Expand5To8[pixel >> 10 & 31];
					buffer.Values[targetRow + x * 4 + 2] = ColorLookup.Expand5To8[pixel >> 5 & 31];
					buffer.Values[targetRow + x * 4 + 3] = ColorLookup.Expand5To8[pixel & 31];
				}
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, true, false, (ColorMap)null, buffer);
		}
	}
}
