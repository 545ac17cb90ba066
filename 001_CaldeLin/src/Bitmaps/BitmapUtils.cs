using System;
using CaldeLin.Imaging.Basic.Core;

namespace Bitmaps
{
    /// <summary>
    /// Bitmap-related utility functions.
    /// </summary>
    internal class BitmapUtils
    {
        /// <summary>
        /// Returns the number of bytes in one scanline of a DIB, padded to a 4-byte boundary.
        /// </summary>
        /// <param name="Header">The header describing the image.</param>
        /// <returns>Number of bytes in one padded scanline of a DIB.</returns>
        internal static int GetPaddedRowBytes(InfoHeader Header)
        {
            // Width and BitCount are cast to int, so a header width above int.MaxValue wraps
            // negative before the row size is computed.
            return GetPaddedRowBytesFor((int)Header.Width, (int)Header.BitCount);
        }

        /// <summary>
        /// Returns the row byte length of a bitmap image (this is row padding to 4-byte boundary).
        /// </summary>
        /// <param name="Width">Width of image in pixels.</param>
        /// <param name="BitsPerPixel">Bits per pixel of the image.</param>
        /// <returns>The row byte length of the image.</returns>
        internal static int GetPaddedRowBytesFor(int Width, int BitsPerPixel)
        {
            // Rounds the unpadded size up to the next multiple of 4, e.g. 10 pixels at 24 bpp
            // gives 30 bytes, then 32 bytes.
            int RowLength = BitmapUtils.GetUnpaddedRowBytes(Width, BitsPerPixel);
            while ((RowLength & 3) != 0)
                RowLength += 1;

            return RowLength;
        }

        /// <summary>
        /// Returns the number of bytes in one scanline of a DIB, without padding.
        /// </summary>
        /// <param name="Header">The header describing the image.</param>
        /// <returns>Number of bytes in one unpadded scanline of a DIB.</returns>
        internal static int GetRowBytes(InfoHeader Header)
        {
            return BitmapUtils.GetUnpaddedRowBytes((int)Header.Width, (int)Header.BitCount);

        }

        /// <summary>
        /// Returns the number of bytes needed to represent Width pixels at BitsPerPixel.
        /// Includes no 4-byte padding.
        /// </summary>
        /// <param name="Width">The pixel width.</param>
        /// <param name="BitsPerPixel">Bits per pixel.</param>
        /// <returns>Number of bytes needed to represent pixels of Width at BitsPerPixel.</returns>
        internal static int GetUnpaddedRowBytes(int Width, int BitsPerPixel)
        {
            // Any bit count not listed below, including 8, falls through as one byte per pixel.
            int RowBytes = Width;

            // Sub-byte depths round up so a partial last byte still counts, e.g. 10 pixels at 1
            // bpp gives 2 bytes and 5 pixels at 4 bpp gives 3 bytes.
            if (BitsPerPixel == 1)
                RowBytes = (Width + 7) / 8;
            else
            if (BitsPerPixel == 4)
                RowBytes = (Width + 1) / 2;
            else
            if (BitsPerPixel == 16)
                RowBytes = Width * 2;
            else
            if (BitsPerPixel == 24)
                RowBytes = Width * 3;
            else
            if (BitsPerPixel == 32)
                RowBytes = Width * 4;

            return RowBytes;
        }

        /// <summary>
        /// Verifies that a DIB has scanlines of padded rows.
        /// </summary>
        /// <param name="Header">The bitmap header describing the image.</param>
        /// <param name="DIBits">An array of bytes representing the DIBits.</param>
        /// <returns>true if the data length matches the padded dimensions, false otherwise.</returns>
        internal static bool IsDataLengthValid(InfoHeader Header, byte[] DIBits)
        {
            // The product is widened to long so a large width times height is compared without int
            // overflow.
            return DIBits.Length == GetPaddedRowBytes(Header) * (long) Header.Height;
        }

        /// <summary>
        /// Reverses the order of the rows of a padded image.
        /// </summary>
        /// <param name="Header">The bitmap header describing the dimensions.</param>
        /// <param name="DIBits">The image whose rows are reversed.</param>
        /// <returns>The image with its rows in reverse order.</returns>
        internal static byte[] FlipRows(InfoHeader Header, byte[] DIBits)
        {
            // Make sure we have a valid image
            if (!IsDataLengthValid(Header, DIBits))
                return null;

            // A zero-height or zero-width image passes the length check with an empty array, so it
            // is returned as a fresh empty array.
            if (DIBits.Length == 0)
                return new byte[0];

            // padded row length
            int UnpaddedRowLen = GetPaddedRowBytes(Header);

            // Rows keep their padding here, so the output has the same length as the input.
            byte[] UnpaddedDIBits = new byte[(int)(UnpaddedRowLen * (long) Header.Height)];

            // copy rows in reverse order
            int PaddedIndex = 0;
            // Writing starts at the last row of the output and moves up while reading moves down,
            // so row 0 of the input becomes the last output row.
            int UnpaddedIndex = UnpaddedDIBits.Length - UnpaddedRowLen;
            for (int i = 0; i < (int) Header.Height; i++)
            {
                // Each copy covers a whole padded row, so the padding bytes travel with the
                // pixels.
                System.Array.Copy(DIBits, PaddedIndex, UnpaddedDIBits, UnpaddedIndex, UnpaddedRowLen);

                PaddedIndex += UnpaddedRowLen;
                UnpaddedIndex -= UnpaddedRowLen;

            } // end for (int i = 0; i < Header.Height; i++)

            return UnpaddedDIBits;
        }

         /// <summary>
        /// Remove the row padding and reverse the order of the rows.
        /// </summary>
        /// <param name="Header">The bitmap header describing the dimensions.</param>
        /// <param name="DIBits">The padded image.</param>
        /// <returns>The unpadded image with its rows in reverse order.</returns>
        internal static byte[] FlipAndRemovePadding(InfoHeader Header, byte[] DIBits)
        {
            // Make sure we have a valid image
            if (!BitmapUtils.IsDataLengthValid(Header, DIBits))
                return null;

            if (DIBits.Length == 0)
                return new byte[0];

            // padded row length - the normal row length - includes padding
            int PaddedRowLen = GetPaddedRowBytes(Header);

            // unpadded row length
            int UnPaddedRowLen = 0;
            
        	// This repeats the GetUnpaddedRowBytes rules, except that any other bit count
        	// is rejected here rather than treated as one byte per pixel.
        	if( Header.BitCount == 1 )
				UnPaddedRowLen = (int)(Header.Width+7)/8;
			else if( Header.BitCount == 8 )
				UnPaddedRowLen = (int)Header.Width;
			else if( Header.BitCount == 4 )
				UnPaddedRowLen = (int)(Header.Width+1)/2;
			else if( Header.BitCount == 16 )
				UnPaddedRowLen = (int)Header.Width*2;
			else if( Header.BitCount == 24 )
				UnPaddedRowLen = (int)Header.Width*3;
			else if( Header.BitCount == 32 )
				UnPaddedRowLen = (int)Header.Width*4;
			else
			{
				// An unsupported depth is logged and gives null, just as a length mismatch does,
				// so callers cannot tell the two failures apart.
				Logging.Logger.WriteTrace("Unsupported bits per pixel in DIB header: value = " + Header.BitCount);
				return null;
            }
                
            // The output holds only the pixel bytes, e.g. 10 pixels at 24 bpp over 2 rows gives 60
            // bytes instead of 64.
            byte[] PaddedDIBits = new byte[(int)(UnPaddedRowLen * (long) Header.Height)];

            // remove row padding
            int DIBitIndex = 0;
            // The read offset steps by the padded length and the write offset by the unpadded
            // length, so each row's trailing padding is skipped.
            int PaddedDIBIndex = PaddedDIBits.Length - UnPaddedRowLen;
            for (int i = 0; i < (int) Header.Height; i++)
            {
                System.Array.Copy(DIBits, DIBitIndex, PaddedDIBits, PaddedDIBIndex, UnPaddedRowLen);

                DIBitIndex += PaddedRowLen;             // move along the original image
                PaddedDIBIndex -= UnPaddedRowLen;       // move up in the new image

            } // end for (int i = 0; i < Header.Height; i++)

            return PaddedDIBits;
        }

        /// <summary>
        /// Builds a grayscale color table.
        /// A 1-bit image gets black and white; any other image gets a 256-entry luminance ramp.
        /// </summary>
        /// <param name="DIB">The DIB whose color table is filled.</param>
        internal static void SetGrayscalePalette(BitmapContainer DIB)
        {
            // Entry 0 is black and entry 1 is white; the color table must already hold at least 2
            // entries.
            if (DIB.Header.BitCount == 1)
            {
                // black
                DIB.ColorTable[0].Blue = 0;
                DIB.ColorTable[0].Green = 0;
                DIB.ColorTable[0].Red = 0;
                // white
                DIB.ColorTable[1].Blue = 255;
                DIB.ColorTable[1].Green = 255;
                DIB.ColorTable[1].Red = 255;

                DIB.ColorTable[0].Alpha = 0;
                DIB.ColorTable[1].Alpha = 0;
            }
            else
            {
                // otherwise the image is an 8-bit image. Build the luminance table.
                int LuminanceValue = 0;
                // Entries 0 to 254 get a gray equal to their index, and entry 255 is set to white
                // after the loop, so entry i has gray level i across all 256 entries.
                for (int i = 0; i < 255; i++)
                {
                    DIB.ColorTable[i].Alpha = 0;
                    DIB.ColorTable[i].Red = (byte)LuminanceValue;
                    DIB.ColorTable[i].Green = (byte)LuminanceValue;
                    DIB.ColorTable[i].Blue = (byte)LuminanceValue;

                    LuminanceValue += 1;
                }

                DIB.ColorTable[255].Alpha = 0;
                DIB.ColorTable[255].Red = 255;
                DIB.ColorTable[255].Green = 255;
                DIB.ColorTable[255].Blue = 255;

            } // end else
        }

        /// <summary>
        /// Builds a standard color table.
        /// A 1-bit image gets black and white; any other image gets the first 16 entries
        /// of a standard palette.
        /// </summary>
        /// <param name="DIB">The DIB whose color table is filled.</param>
        internal static void SetStandardPalette(BitmapContainer DIB)
        {
            // For any depth other than 1 only entries 0 to 15 are written, so a larger color table
            // keeps its other entries unchanged.
            if (DIB.Header.BitCount == 1)
            {
                // black
                DIB.ColorTable[0].Blue = 0;
                DIB.ColorTable[0].Green = 0;
                DIB.ColorTable[0].Red = 0;
                // white
                DIB.ColorTable[1].Blue = 255;
                DIB.ColorTable[1].Green = 255;
                DIB.ColorTable[1].Red = 255;

                DIB.ColorTable[0].Alpha = 0;
                DIB.ColorTable[1].Alpha = 0;
            }
            else
            {
                // otherwise the image is a 4-bit or 8-bit image. Each index bit
                // selects one color component.
                byte p0 = 0x01;
                byte p1 = 0x02;
                byte p2 = 0x04;
                char p3 = 'È';

                // With this bit mapping, entry 1 gets red only, entry 2 green only and entry 4
                // blue only.
                for (int i = 0; i < 8; i++)
                {
                    if ((i & p2) != 0)
                        DIB.ColorTable[i].Blue = (byte)p3;
                    else
                        DIB.ColorTable[i].Blue = 0;
                    if ((i & p1) != 0)
                        DIB.ColorTable[i].Green = (byte)p3;
                    else
                        DIB.ColorTable[i].Green = 0;
                    if ((i & p0) != 0)
                        DIB.ColorTable[i].Red = (byte)p3;
                    else
                        DIB.ColorTable[i].Red = 0;
                    DIB.ColorTable[i].Alpha = 0;
                }

                // Bit 3 of the index is never tested; it only picks the full-intensity half, so
                // entry 8 gets black, the same as entry 0.
                for (int i = 8; i < 16; i++)
                {
                    if ((i & p2) != 0)
                        DIB.ColorTable[i].Blue = 255;
                    else
                        DIB.ColorTable[i].Blue = 0;
                    if ((i & p1) != 0)
                        DIB.ColorTable[i].Green = 255;
                    else
                        DIB.ColorTable[i].Green = 0;
                    if ((i & p0) != 0)
                        DIB.ColorTable[i].Red = 255;
                    else
                        DIB.ColorTable[i].Red = 0;
                    DIB.ColorTable[i].Alpha = 0;
                }
            }
        }

        /// <summary>
        /// Returns the number of bytes used in a color table to represent the 
        /// given bitmap. Returns 0 if the bitmap uses more than 16 bits per pixel.
        /// </summary>
        /// <param name="Header">The bitmap header.</param>
        /// <returns>Returns the number of bytes in the color table of a given
        /// bmp file.</returns>
        internal static int GetPaletteSize(InfoHeader Header)
        {
            // The shift evaluates as 1 << (BitCount + 2), which is 4 * 2^BitCount bytes; e.g. 8
            // bpp gives 1024 and 1 bpp gives 8.
            if (Header.BitCount <= 8)
            {
                // 2^BitCount entries of 4 bytes each.
				return (1 << Header.BitCount + 2);
            }
            else if (Header.BitCount == 16)
			{
				// A 16 bpp image is counted here as having a 256-entry table of 4 bytes each.
				return 1024;	
			}
			else
			{
				// There is no color table
				return 0;
			}
        }
    }
    
}
