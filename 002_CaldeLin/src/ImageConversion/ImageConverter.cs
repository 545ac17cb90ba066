/*
 * Converts images between the PixelImage and REImage models and writes text dumps of either to a
 * file. ToRasterImage hands pixel bytes, palette, row padding and orientation to a new REImage.
 * FromRasterImage rebuilds a PixelImage from an REImage's size, mode, palette, resolution and
 * bytes, using a little-endian pixel format. Both dump methods create or truncate the target file
 * and catch every exception, so no failure reaches the caller.
 */
using ImageModel;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using System;
using System.IO;

namespace ImageConversion
{
	internal class ImageConverter
	{
		private static ImageMode GetImageMode(PixelImage image)
		{
			return image.ImageMode;
		}

		internal static REImage ToRasterImage(PixelImage image)
		{
			int width = (int)image.Width;
			int height = (int)image.Height;
			ImageMode imageMode = ImageConverter.GetImageMode(image);
			REImage result;
			// An Undefined mode yields a blank RGB image of the same size, and the source bytes
			// and palette are not carried over.
			if (imageMode == ImageMode.Undefined)
			{
				result = new REImage(width, height, ImageMode.RGB);
			}
			else
			{
				byte[] bytes = image.GetDataBytes();
				result = new REImage(width, height, imageMode, bytes, image.GetPaletteColors(), false, image.RowPadding, image.UpsideDown);
			}
			return result;
		}

		internal static PixelImage FromRasterImage(REImage image)
		{
			BaseImage baseImage = image;
			int width = baseImage.GetWidth();
			int height = baseImage.GetHeight();
			ImageMode imageMode = image.GetImageMode();
			RColor[] colorPalette = image.GetColorPalette();
			byte[] imageDataBytes = image.GetImageDataBytes();
			PixelFormat format = ImageFactory.CreatePixelFormat(imageMode, ByteOrder.LittleEndian);
			ColorMap colorMap = null;
			// Each palette entry becomes one map entry with three components in R, G, B order. A
			// null or an empty palette gives a default ColorMap.
			if (colorPalette != null)
			{
				if (colorPalette.Length > 0)
				{
					colorMap = new ColorMap(ImageMode.Rgb, colorPalette.Length);
					for (int i = 0; i < colorPalette.Length; i++)
					{
						colorMap.SetComponent(i, 0, colorPalette[i].R);
						colorMap.SetComponent(i, 1, colorPalette[i].G);
						colorMap.SetComponent(i, 2, colorPalette[i].B);
					}
				}
				else
				{
					colorMap = new ColorMap();
				}
			}
			else
			{
				colorMap = new ColorMap();
			}
			Resolution resolution = new Resolution(image.GetResolutionHori(), image.GetResolutionVert());
			PixelBuffer buffer = null;
			// Without source bytes, a new buffer is allocated for this size and format. Otherwise
			// the returned byte array is assigned to the buffer's Values.
			if (imageDataBytes == null)
			{
				buffer = ImageFactory.CreateImageData((uint)width, (uint)height, format, true);
			}
			else
			{
				buffer = new PixelBuffer();
				buffer.Values = imageDataBytes;
			}
			return new PixelImage((uint)width, (uint)height, format, resolution, image.RowPadding, image.UpsideDown, colorMap, buffer);
		}

		internal static void DumpDataToFile(PixelImage image, string path)
		{
			try
			{
				FileStream stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite);
				StreamWriter streamWriter = new StreamWriter(stream);
				try
				{
					// DescribeImage is called once before the written call, and only the second result is
					// written.
					image.DescribeImage(true);
					streamWriter.WriteLine(image.DescribeImage(true));
				}
				catch (Exception)
				{
					streamWriter.WriteLine("[Fail to Dump]");
				}
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch (Exception)
			{
			}
		}

		internal static void DumpImageToFile(REImage image, string path)
		{
			try
			{
				FileStream stream = File.Open(path, FileMode.Create, FileAccess.ReadWrite);
				StreamWriter streamWriter = new StreamWriter(stream);
				streamWriter.WriteLine(image.ToString());
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
