/*
 * Reads a BMP file from the file manager into a RasterImage. ReadImage parses the file header and
 * then either the 12-byte core header or a longer info header. It checks the dimensions and
 * compression, reads the colour table for images of 8 bits or fewer, and picks the pixel layout
 * and palette. It then allocates the image data, seeks to the header's data offset and hands over
 * to ReadPixelData, which copies the padded rows in file order or reversed. For 32-bit images the
 * fourth byte of each pixel is then overwritten.
 */
namespace Bitmaps
{
	internal class BmpReader
	{
		internal static BitmapConversion.RasterImage ReadImage(CaldeLin.Imaging.Basic.IO.FileIOMgr fileIO)
		{
			bool topDown = false;
			fileIO.SeekBegin(0L);
			FileHeader fileHeader = new FileHeader();
			fileHeader.Type = fileIO.ReadUInt16();
			fileHeader.FileSize = fileIO.ReadUInt32(false);
			fileHeader.Reserved1 = fileIO.ReadUInt16(false);
			fileHeader.Reserved2 = fileIO.ReadUInt16(false);
			fileHeader.DataOffset = fileIO.ReadUInt32(false);
			BitmapContainer bitmap = new BitmapContainer();
			bitmap.Header = new InfoHeader();
			bitmap.Header.Size = fileIO.ReadUInt32(false);
			// The original size is kept because the core branch rewrites Header.Size to 40, and
			// the seek past the header and the colour-table entry format both need the size as it
			// was read.
			int headerSize = (int)bitmap.Header.Size;
			if (bitmap.Header.Size == 12u)
			{
				bitmap.Header.Width = fileIO.ReadUInt16(false);
				bitmap.Header.Height = fileIO.ReadUInt16(false);
				bitmap.Header.Planes = fileIO.ReadUInt16(false);
				bitmap.Header.BitCount = fileIO.ReadUInt16(false);
				bitmap.Header.Size = 40u;
				bitmap.Header.Compression = 0u;
				// With the core header there is no stored image size, so it is derived from the
				// row layout. For example, a 3-pixel, 24-bit row pads to 12 bytes, so a height of
				// 2 gives 24.
				bitmap.Header.ImageSize = (uint)(BitmapUtils.GetPaddedRowBytesFor((int)bitmap.Header.Width, (int)bitmap.Header.BitCount) * (long)((ulong)bitmap.Header.Height));
				bitmap.Header.XPixelsPerMeter = 0u;
				bitmap.Header.YPixelsPerMeter = 0u;
				bitmap.Header.ColorsUsed = 0u;
				bitmap.Header.ColorsImportant = 0u;
			}
			else
			{
				bitmap.Header.Width = fileIO.ReadUInt32(false);
				int height = fileIO.ReadInt32(false);
				// A negative height marks rows stored top to bottom. The magnitude is taken, so -5
				// becomes 5. int.MinValue becomes 2147483648, which the dimension check below
				// rejects.
				if (height < 0)
				{
					bitmap.Header.Height = (uint)(-(uint)height);
					topDown = true;
				}
				else
				{
					bitmap.Header.Height = (uint)height;
				}
				bitmap.Header.Planes = fileIO.ReadUInt16(false);
				bitmap.Header.BitCount = fileIO.ReadUInt16(false);
				bitmap.Header.Compression = fileIO.ReadUInt32(false);
				bitmap.Header.ImageSize = fileIO.ReadUInt32(false);
				bitmap.Header.XPixelsPerMeter = fileIO.ReadUInt32(false);
				bitmap.Header.YPixelsPerMeter = fileIO.ReadUInt32(false);
				bitmap.Header.ColorsUsed = fileIO.ReadUInt32(false);
				bitmap.Header.ColorsImportant = fileIO.ReadUInt32(false);
			}
			// Each row is rounded up to a multiple of 32 bits. For example, width 3 at 24 bits
			// gives (72+31)/32*4 = 12 bytes.
			long paddedRowBytes = ((long)bitmap.Header.Width * (long)bitmap.Header.BitCount + 31L) / 32L * 4L;
			// All values are computed in long, so the checks cannot overflow. They keep width,
			// height, row bytes and total pixel bytes within int range, which the int casts later
			// rely on.
			if (bitmap.Header.Width > (uint)int.MaxValue || bitmap.Header.Height > (uint)int.MaxValue || paddedRowBytes > (long)int.MaxValue || paddedRowBytes * (long)((ulong)bitmap.Header.Height) > (long)int.MaxValue)
			{
				throw new System.Exception("Invalid Bitmap Dimensions: Width = " + bitmap.Header.Width + ", Height = " + bitmap.Header.Height + ", Bits per Pixel = " + bitmap.Header.BitCount);
			}
			// A 32-bit file whose bit fields are the masks of plain B,G,R bytes reads as plain rows;
			// the masks follow the 40 header bytes read above.
			bool plainBitFields = bitmap.Header.Compression == InfoHeader.CompressionBitFields && bitmap.Header.BitCount == 32
				&& fileIO.ReadUInt32(false) == 0x00FF0000u && fileIO.ReadUInt32(false) == 0x0000FF00u && fileIO.ReadUInt32(false) == 0x000000FFu;
			if (bitmap.Header.Compression != InfoHeader.CompressionRgb && !plainBitFields)
			{
				throw new System.Exception("Feature Unsupported: Compression = " + bitmap.Header.Compression);
			}
			// The seek is needed because the bit-field check may have read mask words past the
			// header. It lands just after the header as originally sized, where the colour table
			// starts.
			fileIO.SeekBegin((long)(FileHeader.HeaderSize + headerSize));
			if (bitmap.Header.BitCount <= 8)
			{
				// The table size follows only the bit count, so 1, 4 and 8 bits give 2, 16 and 256
				// entries. ColorsUsed is not consulted.
				bitmap.ColorTable = new PaletteEntry[1 << (int)bitmap.Header.BitCount];
				for (int i = 0; i < bitmap.ColorTable.Length; i++)
				{
					bitmap.ColorTable[i] = new PaletteEntry();
				}
				// Core-header tables hold three bytes per entry, and the longer headers hold four.
				if (headerSize == 12)
				{
					for (int j = 0; j < bitmap.ColorTable.Length; j++)
					{
						bitmap.ColorTable[j].Alpha = fileIO.ReadByte();
						bitmap.ColorTable[j].Red = fileIO.ReadByte();
						bitmap.ColorTable[j].Green = fileIO.ReadByte();
					}
				}
				else
				{
					for (int k = 0; k < bitmap.ColorTable.Length; k++)
					{
						bitmap.ColorTable[k].Alpha = fileIO.ReadByte();
						bitmap.ColorTable[k].Red = fileIO.ReadByte();
						bitmap.ColorTable[k].Green = fileIO.ReadByte();
						bitmap.ColorTable[k].Blue = fileIO.ReadByte();
					}
				}
			}
			else if (bitmap.Header.BitCount == 16)
			{
				// Sixteen-bit images get a 256-entry grey table from BitmapUtils instead of one
				// read from the file.
				bitmap.ColorTable = new PaletteEntry[256];
				for (int l = 0; l < bitmap.ColorTable.Length; l++)
				{
					bitmap.ColorTable[l] = new PaletteEntry();
				}
				BitmapUtils.SetGrayscalePalette(bitmap);
			}
			BitmapConversion.RasterImage image = new BitmapConversion.RasterImage();
			image.Width = bitmap.Header.Width;
			image.Height = bitmap.Header.Height;
			if (bitmap.ColorTable != null && bitmap.ColorTable.Length > 0)
			{
				if (bitmap.Header.BitCount == 1)
				{
					image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed1bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
					image.Palette = BitmapConversion.BitmapConverter.CreatePalette(CaldeLin.Imaging.Raster.Core.ImageMode.RGB888, 2);
					// Component 0 takes the entry's Green field, component 1 its Red field and
					// component 2 its Alpha field. These are the first, second and third bytes
					// read for the entry.
					image.Palette.SetComponent(0, 0, (int)bitmap.ColorTable[0].Green);
					image.Palette.SetComponent(0, 1, (int)bitmap.ColorTable[0].Red);
					image.Palette.SetComponent(0, 2, (int)bitmap.ColorTable[0].Alpha);
					image.Palette.SetComponent(1, 0, (int)bitmap.ColorTable[1].Green);
					image.Palette.SetComponent(1, 1, (int)bitmap.ColorTable[1].Red);
					image.Palette.SetComponent(1, 2, (int)bitmap.ColorTable[1].Alpha);
				}
				else if (bitmap.Header.BitCount == 4)
				{
					image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed4bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
					image.Palette = BitmapConversion.BitmapConverter.CreatePalette(CaldeLin.Imaging.Raster.Core.ImageMode.RGB888, 16);
					for (int m = 0; m < 16; m++)
					{
						image.Palette.SetComponent(m, 0, (int)bitmap.ColorTable[m].Green);
						image.Palette.SetComponent(m, 1, (int)bitmap.ColorTable[m].Red);
						image.Palette.SetComponent(m, 2, (int)bitmap.ColorTable[m].Alpha);
					}
				}
				else if (bitmap.Header.BitCount == 8)
				{
					image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed8bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
					image.Palette = BitmapConversion.BitmapConverter.CreatePalette(CaldeLin.Imaging.Raster.Core.ImageMode.RGB888, 256);
					for (int n = 0; n < 256; n++)
					{
						image.Palette.SetComponent(n, 0, (int)bitmap.ColorTable[n].Green);
						image.Palette.SetComponent(n, 1, (int)bitmap.ColorTable[n].Red);
						image.Palette.SetComponent(n, 2, (int)bitmap.ColorTable[n].Alpha);
					}
				}
				else
				{
					throw new System.Exception("Feature Unsupported: Bits per Pixel = " + bitmap.Header.BitCount);
				}
				// Palette.Values is also filled directly, three bytes per entry in the same
				// component order as SetComponent.
				for (int index = 0; index < bitmap.ColorTable.Length; index++)
				{
					image.Palette.Values[index * 3] = bitmap.ColorTable[index].Green;
					image.Palette.Values[index * 3 + 1] = bitmap.ColorTable[index].Red;
					image.Palette.Values[index * 3 + 2] = bitmap.ColorTable[index].Alpha;
				}
			}
			else if (bitmap.Header.BitCount == 1)
			{
				image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed1bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
			}
			else if (bitmap.Header.BitCount == 8)
			{
				image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale8bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
			}
			else if (bitmap.Header.BitCount == 24)
			{
				image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.BGR888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
			}
			else
			{
				if (bitmap.Header.BitCount != 32)
				{
					throw new System.Exception("Feature Unsupported: Bits per Pixel = " + bitmap.Header.BitCount);
				}
				image.PixelStyle = BitmapConversion.BitmapConverter.CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.BGRA8888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
			}
			// The resolution stays in pixels per metre. Core headers always give 0 here.
			image.Resolution = new BitmapConversion.Resolution();
			image.Resolution.Unit = CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Meter;
			image.Resolution.X = (float)bitmap.Header.XPixelsPerMeter;
			image.Resolution.Y = (float)bitmap.Header.YPixelsPerMeter;
			// The data buffer must exist before ReadPixelData writes rows into it.
			image.AllocateData();
			long dataOffset = (long)((ulong)fileHeader.DataOffset);
			// Pixels start at the offset stored in the file header, not necessarily straight after
			// the colour table.
			fileIO.SeekBegin(dataOffset);
			BmpReader.ReadPixelData(bitmap, fileIO, image, topDown);
			// The fourth byte of a 32-bit pixel is unused, so the pixels are made opaque.
			if (bitmap.Header.BitCount == 32)
			{
				// This runs after the rows are copied, so it replaces whatever the file held in
				// bytes 3, 7, 11 and so on.
				byte[] data = image.GetData();
				for (int i = 3; i < data.Length; i += 4)
				{
					data[i] = 255;
				}
			}
			return image;
		}

		/// <summary>
		/// Returns -1 without reading when the padded row size is zero or less, for example when
		/// the width is 0. Otherwise it returns 0.
		/// </summary>
		private static int ReadPixelData(BitmapContainer bitmap, CaldeLin.Imaging.Basic.IO.FileIOMgr fileIOMgr, BitmapConversion.RasterImage image, bool needReverse)
		{
			int rowBytes = BitmapUtils.GetPaddedRowBytesFor((int)bitmap.Header.Width, (int)bitmap.Header.BitCount);
			if (rowBytes <= 0)
			{
				return -1;
			}
			// One row-sized buffer is reused for every row, and each row is written to the image
			// as soon as it is read.
			byte[] array = new byte[rowBytes];
			// Top-down files are copied in file order, so file row 0 becomes image row 0.
			if (needReverse)
			{
				long row = 0L;
				while ((long)((ulong)bitmap.Header.Height) > row)
				{
					fileIOMgr.ReadBytes(array, 0, array.Length);
					image.WriteData(array, (int)row, array.Length);
					row += 1L;
				}
			}
			else
			{
				// Bottom-up files store the last image row first, so rows are written from
				// Height-1 down to 0. With a height of 0 the unchecked cast yields -1, and no row
				// is read.
				for (int i = (int)(bitmap.Header.Height - 1u); i >= 0; i--)
				{
					fileIOMgr.ReadBytes(array, 0, array.Length);
					image.WriteData(array, i, array.Length);
				}
			}
			return 0;
		}
	}
}
