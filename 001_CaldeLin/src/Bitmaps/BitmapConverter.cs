/*
 * Converts a RasterImage into a System.Drawing Bitmap. It picks a GDI+ pixel format from the
 * image's ImageMode, locks the bitmap's bits, and writes every byte with Marshal.WriteByte. Source
 * row i is read at i * stride and written to destination row i, or to the mirrored row when
 * UpsideDown is set. Destination rows are spaced by the 4-byte-aligned length from
 * GetAlignedLineBytes, except in the fallback branch, which uses data.Stride. Most branches
 * reorder each pixel's bytes for the target format and then copy any bytes after the last pixel
 * unchanged. Indexed and 8-bit gray results also get a palette after the bits are unlocked, and
 * finally the image's resolution is set in dots per inch.
 */
using System;

namespace Bitmaps
{
    using System.Runtime.InteropServices;
    using System.Drawing;
    using System.Drawing.Imaging;
    using CaldeLin.Imaging.Basic.Core;
    using CaldeLin.Imaging.Raster.Core;
    using Codecs;
    using Imaging.Resampling;
    using BitmapConversion;

    /// <summary>
    /// Has no state; ToBitmap is the only entry point, and it calls GetAlignedLineBytes for every
    /// branch except the fallback.
    /// </summary>
    internal class BitmapConverter
    {
        // calculate bmp line align bytes number
        private static int GetAlignedLineBytes(int width, int bpp)
        {
            // Rounds the row's bit count up to a whole number of 32-bit words and returns that in
            // bytes. Width 5 at 24 bpp gives (120 + 31) / 32 = 4 words, so 16 bytes. Width 10 at 1
            // bpp gives (10 + 31) / 32 = 1 word, so 4 bytes.
            return (((width * bpp) + 31) / 32) * 4;
        }
        
        // RasterImage convert to Bitmap
        internal static Bitmap ToBitmap(RasterImage image)
        {
            // A null image is rejected before any Bitmap is created, so nothing is left to dispose
            // on this path.
            if (image == null)
                throw new ImageFormatException(ErrorCodes.NullObject);

            // Source and destination rows can have different lengths, so each branch computes two
            // offsets: i * stride into buffer, and the destination row times dataLength into the
            // locked bits.
            int iWidth = (int)image.Width;
            int iHeight = (int)image.Height;
            Rectangle rect = new Rectangle(0, 0, iWidth, iHeight);
            byte[] buffer = image.GetData();
            int stride = (int)image.GetRowStride();
            Bitmap loadedImage = null;

            // Both 24-bit modes produce Format24bppRgb, whose pixels sit in memory as three bytes
            // in blue, green, red order.
            if (image.ImageMode == ImageMode.RGB888 || image.ImageMode == ImageMode.BGR888)
            {
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);
                // The whole image is locked read-write, and each branch releases the lock with
                // UnlockBits before any palette or resolution is set on the bitmap.
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                // Destination rows in this branch and most others are addressed with this computed
                // length, not with data.Stride from the lock.
                int dataLength = GetAlignedLineBytes(iWidth, 24);
                // BGR888 needs no per-pixel reordering, so each row is copied byte for byte.
                if (image.ImageMode == ImageMode.BGR888)
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        // With UpsideDown set, source row i goes to destination row height - 1 -
                        // i, so for height 3 rows 0, 1, 2 land in rows 2, 1, 0. Without it, rows
                        // keep their positions. Every branch below uses the same rule.
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // The bound Math.Min(stride, dataLength) stops at the shorter of the
                        // source row and the destination row, so the copy stays inside both.
                        for (int j = 0; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // Swaps the first and third byte of each 3-byte pixel and keeps the middle
                        // one, so source bytes 10, 20, 30 are written as 30, 20, 10.
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 3, buffer[i * stride + j * 3 + 2]);
                            Marshal.WriteByte(scan0, index + j * 3 + 1, buffer[i * stride + j * 3 + 1]);
                            Marshal.WriteByte(scan0, index + j * 3 + 2, buffer[i * stride + j * 3]);
                        }
                        // Copies the bytes after the last pixel unchanged, from 3 * width up to
                        // the shorter row length. For width 5 with both lengths 16, that is byte
                        // 15 alone.
                        for (int j = iWidth * 3; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.ABGR8888 ||
                     image.ImageMode == ImageMode.ARGB8888 ||
                     image.ImageMode == ImageMode.BGRA8888 ||
                     image.ImageMode == ImageMode.RGBA8888)
            {
                // All four alpha modes produce Format32bppArgb; the branches below differ only in
                // how each pixel's four bytes are permuted.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                // At 32 bpp the aligned length is exactly 4 * width. The tail loops in this group
                // therefore start at 4 * width and never run.
                int dataLength = GetAlignedLineBytes(iWidth, 32);
                if (image.ImageMode == ImageMode.ABGR8888)// Bitmap argb
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // Moves the first byte of each pixel to the end and shifts the other three
                        // down one place: source bytes a, b, c, d are written as b, c, d, a.
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4, buffer[i * stride + j * 4 + 1]);
                            Marshal.WriteByte(scan0, index + j * 4 + 1, buffer[i * stride + j * 4 + 2]);
                            Marshal.WriteByte(scan0, index + j * 4 + 2, buffer[i * stride + j * 4 + 3]);
                            Marshal.WriteByte(scan0, index + j * 4 + 3, buffer[i * stride + j * 4]);
                        }
                        for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else if (image.ImageMode == ImageMode.ARGB8888)//Bitmap bgra
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // Reverses each 4-byte pixel: a, b, c, d is written as d, c, b, a.
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4, buffer[i * stride + j * 4 + 3]);
                            Marshal.WriteByte(scan0, index + j * 4 + 1, buffer[i * stride + j * 4 + 2]);
                            Marshal.WriteByte(scan0, index + j * 4 + 2, buffer[i * stride + j * 4 + 1]);
                            Marshal.WriteByte(scan0, index + j * 4 + 3, buffer[i * stride + j * 4]);
                        }
                        for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else if (image.ImageMode == ImageMode.BGRA8888)
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // No reordering for BGRA8888; rows are copied byte for byte.
                        for (int j = 0; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        // This branch is reached only for RGBA8888. It swaps the first and third
                        // byte and keeps the second and fourth: a, b, c, d becomes c, b, a, d.
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4, buffer[i * stride + j * 4 + 2]);
                            Marshal.WriteByte(scan0, index + j * 4 + 1, buffer[i * stride + j * 4 + 1]);
                            Marshal.WriteByte(scan0, index + j * 4 + 2, buffer[i * stride + j * 4]);
                            Marshal.WriteByte(scan0, index + j * 4 + 3, buffer[i * stride + j * 4 + 3]);
                        }
                        for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.Indexed1bpp ||
                     image.ImageMode == ImageMode.Indexed4bpp ||
                     image.ImageMode == ImageMode.Indexed8bpp)
            {
                // The bit depth sets both the indexed format and the row length. At 1 bpp, width
                // 10 needs only 2 bytes of index bits, but the row is padded to 4.
                int dataLength = 0;
                if (image.ImageMode == ImageMode.Indexed1bpp)
                {
                    loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format1bppIndexed);
                    dataLength = GetAlignedLineBytes(iWidth, 1);
                }
                else if (image.ImageMode == ImageMode.Indexed4bpp)
                {
                    loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format4bppIndexed);
                    dataLength = GetAlignedLineBytes(iWidth, 4);
                }
                else if (image.ImageMode == ImageMode.Indexed8bpp)
                {
                    loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format8bppIndexed);
                    dataLength = GetAlignedLineBytes(iWidth, 8);
                }
                else // this is an error point
                {
                    // The enclosing condition admits only the three indexed modes handled above,
                    // so this throw is hit only if that condition and these branches stop
                    // matching.
                    throw new Exception("unreachable location");
                }
                // Packed index bits are copied row by row as whole bytes, with no bit or byte
                // reordering.
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int index, ptr_index;
                for (index = 0; index < image.Height; index++)
                {
                    ptr_index = (image.UpsideDown ? (int)image.Height - index - 1 : index) * dataLength;
                    for (int j = 0; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, ptr_index + j, buffer[index * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);

                // The palette is replaced only when the image reports at least one color;
                // otherwise the bitmap keeps the palette it was created with. Alpha is forced to
                // 255 for every entry, so any alpha in the source palette is dropped.
                RColor[] colors = image.GetPaletteColors();
                if (image.Palette.NumberOfColors > 0)
                {
                    // The Palette getter returns a copy, so the edited entries take effect only
                    // once that copy is assigned back to loadedImage.Palette.
                    ColorPalette colorPalette = loadedImage.Palette;
                    for (int index1 = 0; index1 < colors.Length; index1++)
                    {
                        colorPalette.Entries[index1] = Color.FromArgb(255, colors[index1].R, colors[index1].G, colors[index1].B);
                    }
                    loadedImage.Palette = colorPalette;
                }    
            }
            else if (image.ImageMode == ImageMode.GrayScale8bpp)
            {
                int dataLength = 0;
                // 8-bit gray is stored as Format8bppIndexed. Each byte is copied unchanged and
                // becomes a palette index.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format8bppIndexed);
                dataLength = GetAlignedLineBytes(iWidth, 8);     
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int index, ptr_index;
                for (index = 0; index < image.Height; index++)
                {
                    ptr_index = (image.UpsideDown ? (int)image.Height - index - 1 : index) * dataLength;
                    for (int j = 0; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, ptr_index + j, buffer[index * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);

                ColorPalette colorPalette = loadedImage.Palette;
                // Builds a 256-entry ramp where entry n is (n, n, n), so each stored byte shows
                // its own gray level: byte 128 displays as RGB 128, 128, 128.
                for (int index1 = 0; index1 < 256; index1++)
                {
                    colorPalette.Entries[index1] = Color.FromArgb(255, index1, index1, index1);
                }// build gray palette
                loadedImage.Palette = colorPalette;
            }
            else if (image.ImageMode == ImageMode.XRGB8888 ||
                     image.ImageMode == ImageMode.XBGR8888 ||
                     image.ImageMode == ImageMode.RGB0888)
            {
                // The three modes with an unused byte produce Format32bppRgb, which ignores the
                // fourth byte of each pixel.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppRgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 32);
                // XBGR8888 uses the same rotation as ABGR8888 (a, b, c, d to b, c, d, a). XRGB8888
                // and RGB0888 both take the else branch, which reverses the four bytes.
                if (image.ImageMode == ImageMode.XBGR8888)// Bitmap argb
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4, buffer[i * stride + j * 4 + 1]);
                            Marshal.WriteByte(scan0, index + j * 4 + 1, buffer[i * stride + j * 4 + 2]);
                            Marshal.WriteByte(scan0, index + j * 4 + 2, buffer[i * stride + j * 4 + 3]);
                            Marshal.WriteByte(scan0, index + j * 4 + 3, buffer[i * stride + j * 4]);
                        }
                        for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        for (int j = 0; j < iWidth; j++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4, buffer[i * stride + j * 4 + 3]);
                            Marshal.WriteByte(scan0, index + j * 4 + 1, buffer[i * stride + j * 4 + 2]);
                            Marshal.WriteByte(scan0, index + j * 4 + 2, buffer[i * stride + j * 4 + 1]);
                            Marshal.WriteByte(scan0, index + j * 4 + 3, buffer[i * stride + j * 4]);
                        }
                        for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.RGB565 || image.ImageMode == ImageMode.BGR565)
            {
                // Both 565 modes produce Format16bppRgb565 and read each source pixel as two
                // bytes.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format16bppRgb565);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 16);
                if (image.ImageMode == ImageMode.BGR565)
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        for (int j = 0; j < iWidth; j++)
                        {
                            byte low = buffer[i * stride + j * 2];
                            byte high = buffer[i * stride + j * 2 + 1];
                            // Reads the pixel as a 16-bit value with the first byte high and
                            // writes it low byte first. The top and bottom 5-bit fields trade
                            // places and the middle 6 bits stay. With low 0xF8 and high 0x00, the
                            // output is 0x1F then 0x00.
                            Marshal.WriteByte(scan0, index + j * 2, (byte)(((low & 0xf8) >> 3) | (high & 0xe0)));
                            Marshal.WriteByte(scan0, index + j * 2 + 1, (byte)((low & 0x7) | ((high & 0x1f) << 3)));
                        }
                        for (int j = iWidth * 2; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < iHeight; i++)
                    {
                        int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                        for (int j = 0; j < iWidth; j++)
                        {
                            // Swaps the two bytes of every pixel, so the pair 0x12, 0x34 is
                            // written as 0x34, 0x12.
                            Marshal.WriteByte(scan0, index + j * 2, buffer[i * stride + j * 2 + 1]);
                            Marshal.WriteByte(scan0, index + j * 2 + 1, buffer[i * stride + j * 2]);
                        }
                        for (int j = iWidth * 2; j < Math.Min(stride, dataLength); j++)
                        {
                            Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                        }
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.RGB555)
            {
                // Uses the same two-byte swap as RGB565, written into Format16bppRgb555.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format16bppRgb555);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 16);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        Marshal.WriteByte(scan0, index + j * 2, buffer[i * stride + j * 2 + 1]);
                        Marshal.WriteByte(scan0, index + j * 2 + 1, buffer[i * stride + j * 2]);
                    }
                    for (int j = iWidth * 2; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.ARGB1555)
            {
                // Uses the same two-byte swap, written into Format16bppArgb1555; the bits are not
                // rearranged.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format16bppArgb1555);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 16);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        Marshal.WriteByte(scan0, index + j * 2, buffer[i * stride + j * 2 + 1]);
                        Marshal.WriteByte(scan0, index + j * 2 + 1, buffer[i * stride + j * 2]);
                    }
                    for (int j = iWidth * 2; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.GrayScale16bpp)
            {
                // Uses the same two-byte swap, written into Format16bppGrayScale.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format16bppGrayScale);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 16);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        Marshal.WriteByte(scan0, index + j * 2, buffer[i * stride + j * 2 + 1]);
                        Marshal.WriteByte(scan0, index + j * 2 + 1, buffer[i * stride + j * 2]);
                    }
                    for (int j = iWidth * 2; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.ARGB4444)
            {
                // Expands each 2-byte ARGB4444 pixel into a 4-byte Format32bppArgb pixel. Because
                // 32-bit rows have no padding, no tail copy follows.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 32);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        byte low = buffer[i * stride + j * 2];
                        byte high = buffer[i * stride + j * 2 + 1];
                        // Each 4-bit field moves to the high nibble of its own output byte and the
                        // low nibble is zero, so 15 becomes 240, not 255. For high byte 0x3C,
                        // output bytes 0 and 1 are 0xC0 and 0x30, and the low byte fills bytes 2
                        // and 3 the same way.
                        Marshal.WriteByte(scan0, index + j * 4, (byte)((high << 4) & 0xf0));
                        Marshal.WriteByte(scan0, index + j * 4 + 1, (byte)((high) & 0xf0));
                        Marshal.WriteByte(scan0, index + j * 4 + 2, (byte)((low << 4) & 0xf0));
                        Marshal.WriteByte(scan0, index + j * 4 + 3, (byte)((low) & 0xf0));
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.RGB48bpp)
            {
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format48bppRgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                // For width 3 the row is (144 + 31) / 32 = 5 words, so 20 bytes. The pixels take
                // 18 of them, and the tail loop copies bytes 18 and 19 when stride is at least 20.
                int dataLength = GetAlignedLineBytes(iWidth, 48);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            // Writes each 6-byte pixel in reverse order, source byte 5 first. This
                            // reverses the order of the three 16-bit channels and also swaps the
                            // two bytes inside each channel.
                            Marshal.WriteByte(scan0, index + j * 6 + k, buffer[i * stride + j * 6 + 5 - k]);
                        }
                    }
                    for (int j = iWidth * 6; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.ARGB64bpp)
            {
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format64bppArgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 64);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        for (int k = 0; k < 8; k++)
                        {
                            // Reverses all 8 bytes of each pixel, which reverses the four 16-bit
                            // channels and the byte pair within each one.
                            Marshal.WriteByte(scan0, index + j * 8 + k, buffer[i * stride + j * 8 + 7 - k]);
                        }
                    }
                    for (int j = iWidth * 8; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.PARGB8888)
            {
                // Uses the same byte reversal as ARGB8888, but the target is the premultiplied
                // format, so GDI+ treats the color bytes as already scaled by alpha.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppPArgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 32);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            Marshal.WriteByte(scan0, index + j * 4 + k, buffer[i * stride + j * 4 + 3 - k]);
                        }
                    }
                    for (int j = iWidth * 4; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else if (image.ImageMode == ImageMode.PARGB64bpp)
            {
                // Uses the same 8-byte reversal as ARGB64bpp, written into the premultiplied
                // 64-bit format.
                loadedImage = new Bitmap(iWidth, iHeight, PixelFormat.Format64bppPArgb);
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = GetAlignedLineBytes(iWidth, 64);
                for (int i = 0; i < iHeight; i++)
                {
                    int index = (image.UpsideDown ? iHeight - i - 1 : i) * dataLength;
                    for (int j = 0; j < iWidth; j++)
                    {
                        for (int k = 0; k < 8; k++)
                        {
                            Marshal.WriteByte(scan0, index + j * 8 + k, buffer[i * stride + j * 8 + 7 - k]);
                        }
                    }
                    for (int j = iWidth * 8; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, index + j, buffer[i * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);
            }
            else
            {
                // Any remaining mode takes its format from PixelFormatMap.PixelFormats. Rows are
                // copied unchanged, and here they are spaced by the locked bitmap's own
                // data.Stride rather than a computed length.
                loadedImage = new Bitmap(iWidth, iHeight, (PixelFormat)(PixelFormatMap.PixelFormats[image.ImageMode]));
                BitmapData data = loadedImage.LockBits(rect, ImageLockMode.ReadWrite, loadedImage.PixelFormat);
                IntPtr scan0 = data.Scan0;
                int dataLength = data.Stride;
                int index, ptr_index;
                for (index = 0; index < image.Height; index++)
                {
                    ptr_index = (image.UpsideDown ? (int)image.Height - index - 1 : index) * dataLength;
                    for (int j = 0; j < Math.Min(stride, dataLength); j++)
                    {
                        Marshal.WriteByte(scan0, ptr_index + j, buffer[index * stride + j]);
                    }
                }
                loadedImage.UnlockBits(data);

                RColor[] colors = image.GetPaletteColors();
                // Follows the same palette rule as the indexed branch: entries are copied with
                // alpha 255, and only when the image reports colors.
                if (image.Palette.NumberOfColors > 0)
                {
                    ColorPalette colorPalette = loadedImage.Palette;
                    for (int index1 = 0; index1 < colors.Length; index1++)
                    {
                        colorPalette.Entries[index1] = Color.FromArgb(255, colors[index1].R, colors[index1].G, colors[index1].B);
                    }
                    loadedImage.Palette = colorPalette;
                }
            }
            // Resolution is read in inches because SetResolution takes dots per inch. An image
            // with no Resolution object leaves the bitmap at its default resolution.
            if (loadedImage != null && image.Resolution != null)
            {
                float horizontalRes = image.Resolution.GetX(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch);
                float verticalRes = image.Resolution.GetY(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch);
                loadedImage.SetResolution(horizontalRes, verticalRes);
            }

            return loadedImage;
        }
    }
}
