using System;
using System.Drawing;
using System.IO;
using BitmapConversion;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Inner.Core;

namespace CaldeLin.Imaging.Raster.Core
{
    /// <summary>
    /// The raster image of the library. Its pixels, palette and resolution are kept in a
    /// RasterImage; by default rows are stored bottom-up and padded to 4 bytes, like a DIB.
    /// </summary>
    public class REImage : BaseImage
    {
        private RasterImage raster;

        internal REImage(RasterImage raster)
        {
            this.raster = raster;
            if (raster.Resolution.X <= 0 || raster.Resolution.Y <= 0)
                raster.Resolution = new Resolution(DefaultResolution, DefaultResolution);
        }

        /// <summary>
        /// Creates an image from a System.Drawing bitmap.
        /// </summary>
        public REImage(Bitmap bitmap)
            : this(BitmapConverter.ConvertBitmap(bitmap))
        {
        }

        /// <summary>
        /// Creates a blank image.
        /// </summary>
        public REImage(int width, int height, ImageMode mode)
            : this(width, height, mode, null, null)
        {
        }

        /// <summary>
        /// Creates an image over bottom-up rows padded to 4 bytes.
        /// </summary>
        public REImage(int width, int height, ImageMode mode, byte[] data)
            : this(width, height, mode, data, null)
        {
        }

        /// <summary>
        /// Creates an image over bottom-up rows padded to 4 bytes; null data allocates a blank one.
        /// </summary>
        public REImage(int width, int height, ImageMode mode, byte[] data, RColor[] palette)
            : this(width, height, mode, data, palette, false, true, true)
        {
        }

        /// <summary>
        /// Creates an image with the given row layout. With copyData the image keeps a copy of
        /// data, otherwise the array itself.
        /// </summary>
        public REImage(int width, int height, ImageMode mode, byte[] data, RColor[] palette, bool copyData, bool rowPadding, bool upsideDown)
            : this(new RasterImage((uint)width, (uint)height,
                BitmapConverter.CreateDescriptor(mode, ByteOrder.LittleEndian),
                new Resolution(DefaultResolution, DefaultResolution), rowPadding, upsideDown, null, new ImageBuffer()))
        {
            if (data == null)
                raster.AllocateData();
            else
                raster.Data.Values = copyData ? (byte[])data.Clone() : data;

            int bits = raster.PixelStyle.BitsPerPixel;
            if (palette != null && palette.Length > 0)
            {
                raster.Palette = new PaletteData(ImageMode.RGB888, palette.Length);
                raster.SetPaletteColors(palette);
            }
            else if (mode == ImageMode.Indexed8bpp)
                raster.Palette = BitmapConverter.CreateDefaultPalette();
            else if (mode == ImageMode.Indexed1bpp)
            {
                // A grey ramp from black to white, as many entries as the depth can index.
                int count = 1 << bits;
                raster.Palette = new PaletteData(ImageMode.RGB888, count);
                for (int i = 0; i < count; i++)
                {
                    byte level = (byte)(i * 255 / (count - 1));
                    raster.SetPaletteColor(i, new RColor(level, level, level));
                }
            }
        }

        private const float DefaultResolution = 96f;

        /// <summary>
        /// Whether the rows are stored bottom-up.
        /// </summary>
        public bool UpsideDown
        {
            get { return raster.UpsideDown; }
            set { raster.UpsideDown = value; }
        }

        /// <summary>
        /// Whether each row is padded to a multiple of 4 bytes.
        /// </summary>
        public bool RowPadding
        {
            get { return raster.RowPadding; }
        }

        public int Width
        {
            get { return (int)raster.Width; }
        }

        public int Height
        {
            get { return (int)raster.Height; }
        }

        /// <summary>
        /// The number of bytes of one stored row.
        /// </summary>
        public int RowStride
        {
            get { return (int)raster.GetRowStride(); }
        }

        public ImageMode GetImageMode()
        {
            return raster.PixelStyle.ColorMode;
        }

        public override int GetWidth()
        {
            return Width;
        }

        public override int GetHeight()
        {
            return Height;
        }

        public int GetBytesPerRow()
        {
            return RowStride;
        }

        public int GetBitsPerPixel()
        {
            return raster.PixelStyle.BitsPerPixel;
        }

        /// <summary>
        /// Gets a copy of the whole pixel buffer, in its stored row order and padding.
        /// </summary>
        public byte[] GetImageDataBytes()
        {
            return (byte[])raster.GetData().Clone();
        }

        /// <summary>
        /// Gets a copy of the pixels laid out as the file writers read them: rows bottom-up, each
        /// padded to 4 bytes, whatever the storage order and padding.
        /// </summary>
        internal byte[] GetBottomUpPaddedBytes()
        {
            if (UpsideDown && RowPadding)
                return GetImageDataBytes();
            int stride = (GetBitsPerPixel() * Width + 31) / 32 * 4;
            byte[] bytes = new byte[stride * Height];
            byte[] row = new byte[RowStride];
            for (int y = 0; y < Height; y++)
            {
                GetImageData(row, y, row.Length);
                Array.Copy(row, 0, bytes, (Height - 1 - y) * stride, row.Length);
            }
            return bytes;
        }

        /// <summary>
        /// Copies one row out; row 0 is the top row whatever the storage order.
        /// </summary>
        public int GetImageData(byte[] data, int row, int length)
        {
            return raster.ReadData(data, row, length);
        }

        /// <summary>
        /// Copies one row in; row 0 is the top row whatever the storage order.
        /// </summary>
        public int SetImageData(byte[] data, int row, int length)
        {
            return raster.WriteData(data, row, length);
        }

        /// <summary>
        /// Gets the colour table, or null if the image has none.
        /// </summary>
        public RColor[] GetColorPalette()
        {
            return raster.GetPaletteColors();
        }

        public float GetResolutionHori()
        {
            return raster.Resolution.GetX(ResolutionUnit.Inch);
        }

        public float GetResolutionVert()
        {
            return raster.Resolution.GetY(ResolutionUnit.Inch);
        }

        public override float GetHorizontalResolution()
        {
            return GetResolutionHori();
        }

        public override float GetVerticalResolution()
        {
            return GetResolutionVert();
        }

        public override void UpdateResolution(float hori, float vert)
        {
            raster.Resolution = new Resolution(hori, vert);
        }

        public override Bitmap ToBitmap()
        {
            return Bitmaps.BitmapConverter.ToBitmap(raster);
        }

        public override Bitmap ToBitmap(float width, float height)
        {
            using (Bitmap source = ToBitmap())
                return new Bitmap(source, (int)width, (int)height);
        }

        public override void SetBitmap(Bitmap img)
        {
            raster = new REImage(img).raster;
        }

        /// <summary>
        /// Takes over the content of another image, as an in-place resize does.
        /// </summary>
        internal void SetContent(REImage other)
        {
            raster = other.raster;
        }

        public override BaseImage Clone()
        {
            return new REImage(raster.Clone());
        }

        public override byte[] Save(ImageType targetType)
        {
            return REFile.GetByteArrayFromImage(this, WorkRegistry.GetImageEncoder(targetType));
        }

        public override void Save(ImageType targetType, Stream stream)
        {
            byte[] bytes = Save(targetType);
            stream.Write(bytes, 0, bytes.Length);
        }

        public override void Save(ImageType targetType, string filePath)
        {
            REFile.SaveImageFile(this, filePath, WorkRegistry.GetImageEncoder(targetType));
        }

        public override string ToString()
        {
            return "REImage " + Width + "x" + Height + " " + GetImageMode() + ", " + GetBitsPerPixel() + " bpp, stride " + RowStride
                + (UpsideDown ? ", bottom-up" : ", top-down") + ", " + GetResolutionHori() + "x" + GetResolutionVert() + " dpi";
        }
    }
}
