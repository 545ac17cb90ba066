/*
 * Builds the model's parts from a color mode: a PixelFormat with a fixed bit layout for each mode,
 * palettes, and a zero-filled pixel buffer. The buffer is sized from width, height, bits per pixel
 * and the row padding flag. Its size uses the same stride rule as PixelImage.GetStride, so a
 * buffer from CreateImageData holds exactly the height rows that PixelImage row offsets address.
 */
namespace ImageModel 
{
	using System;
	using CaldeLin.Imaging.Basic.Codec.Inner.Core;
	using CaldeLin.Imaging.Raster.Core;

	internal class ImageFactory
	{
		#region Bitmap Informaiton
		//make pixel format from ImageMode
		internal static PixelFormat CreatePixelFormat(ImageMode colorMode, ByteOrder pByteOrder)
		{
			try
			{
				PixelFormat refStyle = null;

				// Each case gives the total bits per pixel and the per-component widths. The
				// number of widths must match PixelFormat.GetComponentCount and their sum must not
				// exceed the total, or the PixelFormat constructor throws.
				switch (colorMode)
				{
					case ImageMode.BLACK_WHITE:
						refStyle = new PixelFormat(colorMode, 1, new int[]{1});
						break;
					case ImageMode.Gray16:
						refStyle = new PixelFormat(colorMode, 4, new int[]{4});
						break;
					case ImageMode.Gray:
						refStyle = new PixelFormat(colorMode, 8, new int[]{8});
						break;
					case ImageMode.Indexed8:
						refStyle = new PixelFormat(colorMode, 8, new int[]{8});
						break;
					case ImageMode.Indexed4 :
						refStyle = new PixelFormat(colorMode, 16, new int[]{16});
						break;
					case ImageMode.Rgb555:
						refStyle = new PixelFormat(colorMode, 16, new int[]{5,5,5});
						break;
					case ImageMode.Rgb565:
						refStyle = new PixelFormat(colorMode, 16, new int[]{5,6,5});
						break;
					case ImageMode.Rgb16:
						refStyle = new PixelFormat(colorMode, 16, new int[]{5,6,5});
						break;
					case ImageMode.Rgb:
						refStyle = new PixelFormat(colorMode, 24, new int[]{8,8,8});
						break;
					case ImageMode.Rgb24:
						refStyle = new PixelFormat(colorMode, 24, new int[]{8,8,8});
						break;
					case ImageMode.Xbgr32:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Rgb48:
						refStyle = new PixelFormat(colorMode, 48, new int[]{16,16,16});
						break;
					case ImageMode.Bgra:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Rgba:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Abgr:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Argb:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Rgba32:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Xrgb:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Bggr:
						refStyle = new PixelFormat(colorMode, 32, new int[]{8,8,8,8});
						break;
					case ImageMode.Rgba64:
						refStyle = new PixelFormat(colorMode, 64, new int[]{16,16,16,16});
						break;
					case ImageMode.Argb64:
						refStyle = new PixelFormat(colorMode, 64, new int[]{16,16,16,16});
						break;
					case ImageMode.Rgb555X:
						refStyle = new PixelFormat(colorMode, 16, new int[]{1,5,5,5});
						break;
					case ImageMode.Rgb4444:
						refStyle = new PixelFormat(colorMode, 16, new int[]{4,4,4,4});
						break;
					case ImageMode.Argb2101010:
						refStyle = new PixelFormat(colorMode, 32, new int[]{2,10,10,10});
						break;
					case ImageMode.Xrgb2101010:
						refStyle = new PixelFormat(colorMode, 32, new int[]{2,10,10,10});
						break;
					case ImageMode.Rgb332:
						refStyle = new PixelFormat(colorMode, 8, new int[]{3,3,2});
						break;
				}
				// A mode with no case leaves refStyle null, so this assignment throws and the
				// catch below rethrows it as "Invalid Pixel Format". An ArgumentException from the
				// constructor is wrapped the same way.
				refStyle.ByteOrder = pByteOrder;//LittleEndian, BigEndian
				return refStyle;
			}
			catch (Exception e)
			{
				// The new exception carries only the inner message text; the inner exception
				// itself is not attached.
				throw new Exception("Invalid Pixel Format: " + e.Message);
			}
		}

		//make ColorMap for 256 gray-level color parlette
		internal static ColorMap CreateGrayscalePalette()
		{
			ColorMap refPalette = new ColorMap();

			// Rgb mode is used because PixelImage.GetPaletteColor reads only Rgb palettes.
			refPalette.ColorMode = CaldeLin.Imaging.Raster.Core.ImageMode.Rgb;
			refPalette.NumberOfColors = 256;
			refPalette.NumberOfComponents = 3;
			refPalette.Values = new int[refPalette.NumberOfColors * refPalette.NumberOfComponents];
			// Entry i gets red, green and blue all equal to i, so entry 0 is black and entry 255
			// is white.
			for (int i = 0; i < refPalette.NumberOfColors; i ++)
			{
				refPalette.Values[i*refPalette.NumberOfComponents] = i;//red
				refPalette.Values[i*refPalette.NumberOfComponents+1] = i; //green
				refPalette.Values[i*refPalette.NumberOfComponents+2] = i; //blue
			}
			return refPalette;
		}

		//make ColorMap for custom color parlette
		internal static ColorMap CreatePalette(CaldeLin.Imaging.Raster.Core.ImageMode colorMode, int colorNumber)
		{
			// All values start at zero, and the width of each entry follows the mode. Example: Rgb
			// with 16 colors holds 48 ints.
			return new ColorMap(colorMode, colorNumber);
		}

		internal static PixelBuffer CreateImageData(uint width, uint height, PixelFormat pStyle, bool rowPadding)
		{
			// This is a bit count, computed in long so width times bits per pixel is not cut off
			// before rounding.
			long bpp = (long)width * pStyle.BitsPerPixel;
			// Padded rows round up to whole 32-bit words; unpadded rows round up to whole bytes.
			// Example: width 3 at 1 bit is 3 bits, giving 4 bytes padded or 1 unpadded. Width 10
			// at 24 bits is 240 bits, giving 32 bytes padded or 30 unpadded.
			uint bytesPerRow = rowPadding
				? (uint)(((bpp + 0x1F)/0x20) * 4)
				: (uint)(((bpp + 0x7) / 8));

			// The total is stride times height, and the new byte array starts zeroed.
			return new PixelBuffer(bytesPerRow*height);
		}
		#endregion
	}
}
