/*
 * Holds a parsed BMP in memory. BitmapContainer groups an InfoHeader, an optional color table of
 * PaletteEntry records and the raw pixel bytes, and its Clone makes a deep copy of all three.
 * InfoHeader carries the info-header fields along with constants for header sizes, compression
 * codes and pixel-format codes.
 */
using System;

namespace Bitmaps
{
    internal class BitmapContainer
    {
        private InfoHeader header;

        private PaletteEntry[] colorTable;

        private byte[] data;

        /// <summary>
        /// A new container holds no header, palette or pixel data. Clone relies on these null
        /// members to decide what to copy.
        /// </summary>
        internal BitmapContainer()
        {
            header = null;
            colorTable = null;
            data = null;
        }

        internal InfoHeader Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }

        internal PaletteEntry[] ColorTable
        {
            get
            {
                return colorTable;
            }
            set
            {
                colorTable = value;
            }
        }

        internal byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        /// <summary>
        /// Makes a deep copy: the header and every palette entry are cloned one by one, and the
        /// pixel bytes go into a new array, so changing the copy never touches this container. Null
        /// members stay null, and an empty palette or data array becomes a new empty array.
        /// </summary>
        internal BitmapContainer Clone()
        {
            BitmapContainer obj = new BitmapContainer();
            if (header != null)
            {
                obj.header = header.Clone();
            }
            if (colorTable != null)
            {
                obj.colorTable = new PaletteEntry[colorTable.Length];
                for (int i = 0; i < colorTable.Length; i++)
                {
                    obj.colorTable[i] = colorTable[i].Clone();
                }
            }
            if (data != null)
            {
                obj.data = new byte[data.Length];
                System.Array.Copy(data, obj.data, data.Length);
            }

            return obj;
        }
    }

    /// <summary>
    /// The field order blue, green, red, alpha follows the four-byte color table entry of a BMP
    /// file.
    /// </summary>
    internal class PaletteEntry
    {
        internal byte Blue;

        internal byte Green;

        internal byte Red;

        internal byte Alpha;

        internal PaletteEntry()
        {
        }

        /// <summary>
        /// Copies all four channel bytes, so palette entries in a cloned container are independent
        /// of the originals.
        /// </summary>
        internal PaletteEntry Clone()
        {
            PaletteEntry b = new PaletteEntry();
            b.Blue = Blue;
            b.Green = Green;
            b.Red = Red;
            b.Alpha = Alpha;
            return b;
        }
    }

    internal class InfoHeader
    {
        /// <summary>
        /// Comparing Size against these four values tells which header layout was read: 12, 40, 108
        /// or 124 bytes.
        /// </summary>
        internal const uint CoreHeaderSize = 12; // BMPCOREHEADER struct size

        internal const uint InfoHeaderSize = 40; // BITMAPINFOHEADER struct size

        internal const uint V4HeaderSize = 108;// BITMAPV4HEADER struct size

        internal const uint V5HeaderSize = 124;// BITMAPV5HEADER struct size

        internal const uint CompressionRgb = 0; // compress method: RGB, need padding

        internal const uint CompressionRle8 = 1; // compress method: RLE, 8bpp

        internal const uint CompressionRle4 = 2; // compress method: RLE, 4bpp

        internal const uint CompressionBitFields = 3; // compress method: bitfield(ARGB)

        internal const uint CompressionJpeg = 4; // compress method: jpeg

        internal const uint CompressionPng = 5; // compress method: png

        internal const uint CompressionAlphaBitFields = 6; // compress method: alphabitfield(RGBA)

        /// <summary>
        /// These flag bits fill the upper half of a pixel-format code, and the Format constants
        /// below are built by combining them.
        /// </summary>
        internal const uint FlagNone = 0;

        internal const uint Indexed = 0x00010000;

        internal const uint Gdi = 0x00020000;
        
        internal const uint Alpha = 0x00040000;

        internal const uint PAlpha = 0x00080000;

        internal const uint Extended = 0x00100000;

        internal const uint Canonical = 0x00200000;

        /// <summary>
        /// Each code is flags, then bit count in the second byte, then an ordinal in the low byte.
        /// Format32bppArgb 0x0026200A is Canonical | Alpha | Gdi, 0x20 = 32 bits, ordinal 0x0A. The
        /// values equal System.Drawing PixelFormat members of the same names.
        /// </summary>
        internal const uint Format1bppIndexed = 0x00030101;

        internal const uint Format4bppIndexed = 0x00030402;

        internal const uint Format8bppIndexed = 0x00030803;

        internal const uint Format16bppGrayScale = 0x00101004;

        internal const uint Format16bppRgb555 = 0x00021005;

        internal const uint Format16bppRgb565 = 0x00021006;

        internal const uint Format16bppArgb1555 = 0x00061007;

        internal const uint Format24bppRgb = 0x00021808;

        internal const uint Format32bppRgb = 0x00022009;

        internal const uint Format32bppArgb = 0x0026200A;

        internal const uint Format32bppPArgb = 0x000E200B;

        internal const uint Format48bppRgb = 0x0010300C;

        internal const uint Format64bppArgb = 0x0034400D;

        internal const uint Format64bppPArgb = 0x001C400E;

        internal uint Size;    // indicates size of bimap header

        internal uint Width;    // bitmap width

        internal uint Height;    // bitmap height, positive for bottom-up, negative for top-down

        internal UInt16 Planes; // bitmap planes

        internal UInt16 BitCount; // bits per pixel

        internal uint Compression;    // indicates the compression method

        internal uint ImageSize; // the size of raw data area

        internal uint XPixelsPerMeter; // Postscript printer resolution in dots-per-meter

        internal uint YPixelsPerMeter; // Postscript printer resolution in dots-per-meter

        internal uint ColorsUsed; // colors used by the bitmap, 0 denote 2^(biBitCount)

        internal uint ColorsImportant; // colors that are indispensable

        internal InfoHeader()
        {

        }

        // copy BitmapHeader
        internal InfoHeader Clone()
        {
            // Copies all 11 header fields one by one, so editing the clone leaves the original
            // header unchanged.
            InfoHeader obj = new InfoHeader();
            obj.Size = Size;
            obj.Width = Width;
            obj.Height = Height;
            obj.Planes = Planes;
            obj.BitCount = BitCount;
            obj.Compression = Compression;
            obj.ImageSize = ImageSize;
            obj.XPixelsPerMeter = XPixelsPerMeter;
            obj.YPixelsPerMeter = YPixelsPerMeter;
            obj.ColorsUsed = ColorsUsed;
            obj.ColorsImportant = ColorsImportant;
            return obj;
        }
    }
}
