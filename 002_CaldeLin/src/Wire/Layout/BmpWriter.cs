using System;
using Bitmaps;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;
using ImageModel;

namespace Wire.Layout
{
    /// <summary>
    /// Writes a PixelImage as an uncompressed BMP file: the 14-byte file header, a 40-byte
    /// BITMAPINFOHEADER, a B,G,R,0 colour table for 8 bits per pixel or fewer, then the rows
    /// bottom-up, each padded to 4 bytes. 24- and 32-bit pixels are written B,G,R(,A), whatever
    /// the image's byte order.
    /// </summary>
    internal static class BmpWriter
    {
        internal static void Write(PixelImage image, FileIOMgr file)
        {
            InfoHeader info = new InfoHeader();
            info.Size = InfoHeader.InfoHeaderSize;
            info.Width = image.Width;
            info.Height = image.Height;
            info.Planes = 1;
            info.BitCount = (ushort)image.PixelStyle.BitsPerPixel;
            info.Compression = InfoHeader.CompressionRgb;
            int rowBytes = BitmapUtils.GetPaddedRowBytes(info);
            info.ImageSize = (uint)(rowBytes * image.Height);
            info.XPixelsPerMeter = (uint)Math.Round(image.Resolution.GetXInUnit(ResolutionUnit.Meter));
            info.YPixelsPerMeter = (uint)Math.Round(image.Resolution.GetYInUnit(ResolutionUnit.Meter));
            int paletteSize = info.BitCount <= 8 ? BitmapUtils.GetPaletteSize(info) : 0;

            FileHeader header = new FileHeader();
            header.Type = 0x4D42; // "BM"
            header.DataOffset = (uint)(FileHeader.HeaderSize + info.Size + paletteSize);
            header.FileSize = header.DataOffset + info.ImageSize;

            file.WriteUInt16(header.Type, false);
            file.WriteUInt32(header.FileSize, false);
            file.WriteUInt16(header.Reserved1, false);
            file.WriteUInt16(header.Reserved2, false);
            file.WriteUInt32(header.DataOffset, false);
            file.WriteUInt32(info.Size, false);
            file.WriteUInt32(info.Width, false);
            file.WriteUInt32(info.Height, false);
            file.WriteUInt16(info.Planes, false);
            file.WriteUInt16(info.BitCount, false);
            file.WriteUInt32(info.Compression, false);
            file.WriteUInt32(info.ImageSize, false);
            file.WriteUInt32(info.XPixelsPerMeter, false);
            file.WriteUInt32(info.YPixelsPerMeter, false);
            file.WriteUInt32(info.ColorsUsed, false);
            file.WriteUInt32(info.ColorsImportant, false);

            // Entries past the image's own palette are written black.
            byte[] palette = new byte[paletteSize];
            for (int i = 0; i < paletteSize / 4; i++)
            {
                palette[i * 4] = image.Palette.GetComponent(i, 2);
                palette[i * 4 + 1] = image.Palette.GetComponent(i, 1);
                palette[i * 4 + 2] = image.Palette.GetComponent(i, 0);
            }
            file.WriteBytes(palette, 0, palette.Length);

            // For each B,G,R(,A) byte, the pixel byte it comes from; null where the image holds
            // them so already (BGR888, BGRA8888) or has no colour bytes.
            int[] order = null;
            if (image.ImageMode == ImageMode.RGB888)
            {
                order = new int[] { 2, 1, 0 };
            }
            else if (image.ImageMode == ImageMode.ARGB8888 || image.ImageMode == ImageMode.XRGB8888 || image.ImageMode == ImageMode.RGB0888)
            {
                order = new int[] { 3, 2, 1, 0 };
            }
            else if (image.ImageMode == ImageMode.ABGR8888 || image.ImageMode == ImageMode.XBGR8888)
            {
                order = new int[] { 1, 2, 3, 0 };
            }
            else if (image.ImageMode == ImageMode.RGBA8888)
            {
                order = new int[] { 2, 1, 0, 3 };
            }
            byte[] row = new byte[rowBytes];
            byte[] pixel = new byte[4];
            for (int r = (int)image.Height - 1; r >= 0; r--)
            {
                image.ReadRawData(row, r, rowBytes);
                for (int x = 0; order != null && x < image.Width; x++)
                {
                    Array.Copy(row, x * order.Length, pixel, 0, order.Length);
                    for (int k = 0; k < order.Length; k++)
                    {
                        row[x * order.Length + k] = pixel[order[k]];
                    }
                }
                file.WriteBytes(row, 0, rowBytes);
            }
        }
    }
}
