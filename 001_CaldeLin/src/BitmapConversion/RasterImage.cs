using System;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;

namespace BitmapConversion
{
    /// <summary>
    /// Keeps track of a bitmap image.
    /// </summary>
    internal class RasterImage
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal RasterImage()
        {
            // An empty image is padded and bottom-up by default, like a DIB.
            this.width = 0;
            this.height = 0;
            this.pixelStyle = new PixelDescriptor();
            this.resolution = new Resolution();
            this.rowPadding = true;
            this.upsideDown = true;
            this.palette = new PaletteData();
            this.data = new ImageBuffer();
            this.imageMode = this.pixelStyle.ColorMode;
        }

        /// <summary>
        /// Constructor with image data from a byte[]
        /// </summary>
        /// <param name="Width">Pixel width of image.</param>
        /// <param name="Height">Pixel height of image.</param>
        /// <param name="PixelStyle">PixelStyle describing the image.</param>
        /// <param name="Resolutions">Current image resolution.</param>
        /// <param name="RowPadding">Is the image row-4 byte padded or not?</param>
        /// <param name="UpsideDown">Is the image upside down or not?</param>
        /// <param name="Palette">The image's color table.</param>
        /// <param name="Data">The pixel data.</param>
        internal RasterImage( uint Width, uint Height, PixelDescriptor PixelStyle, 
            Resolution Resolutions, bool RowPadding, bool UpsideDown, PaletteData Palette, 
            ImageBuffer Data)
        {
            this.width = Width;
            this.height = Height;
            this.pixelStyle = PixelStyle;
            this.resolution = Resolutions;
            this.rowPadding = RowPadding;
            this.upsideDown = UpsideDown;
            // A null palette is replaced by an empty one, so HasPalette is false rather than the
            // palette being null.
            if (Palette != null)
                this.palette = Palette;
            else
                this.palette = new PaletteData();
            this.data = Data;
            this.imageMode = this.pixelStyle.ColorMode;
        }

        #endregion
        #region Internal Method
        /// <summary>
        /// Get the byte length of a scan line of this image.
        /// </summary>
        /// <returns>The byte-size of a single scanline of this image.</returns>
        internal uint GetRowStride()
        {
            // A long product keeps widths with many bits per pixel from overflowing, e.g. 100
            // pixels at 24 bpp gives 2400 bits.
            long BitsPerPixel = this.width * this.pixelStyle.BitsPerPixel; 
            
            // pad to 32-bit boundary
           if (true == this.rowPadding)
            {
                // Rounds the row to whole 32-bit words, e.g. 2400 bits gives 75 words, which is
                // 300 bytes; 10 pixels at 1 bpp gives 4 bytes.
                return ((uint)((BitsPerPixel + 31) / 32) * 4); 
            }

            // pad to 8-bit boundary
            return (uint)((BitsPerPixel + 7) / 8);
        }

        /// <summary>
        /// Get the byte offset of a scanline of this image.
        /// </summary>
        /// <param name="ScanLineNumber">The scanline, where 0 means the top one and Height - 1 means the bottom one.</param>
        /// <returns>The offset of the scanline in the data.</returns>
        internal int GetRowOffset( int ScanLineNumber)
        {
            uint ScanLineLen = GetRowStride();
            // For a bottom-up image, row 0 maps to the last stored line, e.g. with height 5, row 0
            // is at 4 * stride.
            return (int)((this.upsideDown ? this.height - ScanLineNumber -1 : ScanLineNumber) * ScanLineLen);
        }
        /// <summary>
        /// Allocate a data buffer that fits the dimensions of this image.
        /// </summary>
        /// <returns>Zero if successful, non-zero if error.</returns>
        internal int AllocateData()
        {
            // The buffer layout follows the current width, height, pixel style and padding flag,
            // so these must be set before allocating.
            ImageBuffer dib = BitmapConverter.CreateBuffer(this.width, this.height, this.pixelStyle, this.rowPadding);
            // On failure the existing data is kept and -1 is returned.
            if (dib == null)
                return -1;

            this.data = dib;

            return 0;
        }
        
        /// <summary>
        /// Gets the color table as an array of Color objects.
        /// </summary>
        /// <returns>Returns the color table as an array of Color objects, or null
        /// if the image has no color table or it cannot be read.</returns>
        internal RColor[] GetPaletteColors()
        {
            if (palette == null)
                return null;

            if (palette.NumberOfColors == 0)
                return null;

            // Any exception, including one for a palette mode that is not RGB888, turns into a
            // null result rather than a partial array.
            try
            {
                RColor[] Colors = new RColor[palette.NumberOfColors];
                
                for (int i = 0; i < Colors.Length; i++)
                    Colors[i] = GetPaletteColor(i);

                return Colors;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Set the color table from an array of Color objects.
        /// </summary>
        /// <param name="Colors">The color data.</param>
        /// <returns>Returns the number of colors stored in the color table.</returns>
        internal int SetPaletteColors( RColor[] Colors)
        {
            // Copies only as many colors as both the palette and the array hold; extra input is
            // ignored and extra palette entries are left unchanged.
            int len = Math.Min(palette.NumberOfColors, Colors.Length);
            for (int i = 0; i < len; i++)
            {
                SetPaletteColor(i, Colors[i]);
            }
            return len;
        }

        /// <summary>
        /// Get the color at the specified index from the color table.
        /// </summary>
        /// <param name="ColorIndex">The index of the color to get.</param>
        /// <returns>A Color object containing RGB values.</returns>
        internal RColor GetPaletteColor(int ColorIndex)
        {
            // Returns null instead of throwing when there is no palette, unlike the out-of-range
            // case below.
            if (palette == null || palette.NumberOfColors == 0)
                return null;

            if (ColorIndex >= palette.NumberOfColors)
                throw new Exception("Color Index Out of Range");

            // Only RGB888 palettes are read; an ARGB8888 palette built from a System.Drawing
            // palette throws here.
            if (palette.ColorMode == ImageMode.RGB888)
            {
                byte red = palette.GetComponent(ColorIndex, 0);
                byte green = palette.GetComponent(ColorIndex, 1);
                byte blue = palette.GetComponent(ColorIndex, 2);
                return new RColor(red, green, blue);
            }
            else
            {
                throw new Exception("Feature Unsupported: color mode "
                    + palette.ColorMode + " is not valid for palette.");
            }
        }
        /// <summary>
        /// Set the color at the specified index in the color table.
        /// </summary>
        /// <param name="ColorIndex">The index of the color to set.</param>
        /// <param name="ColorToSet">The color to place in the color table.</param>
        internal void SetPaletteColor(int ColorIndex, RColor ColorToSet)
        {
            // With no palette the call does nothing, while an RGB888 check failure or an index
            // that is too high throws.
            if (palette == null || palette.NumberOfColors == 0)
                return;

            if (ColorIndex >= palette.NumberOfColors)
                throw new Exception("Color Index Out of Range");

            if (palette.ColorMode == ImageMode.RGB888)
            {
                palette.SetComponent(ColorIndex, 0, ColorToSet.R);
                palette.SetComponent(ColorIndex, 1, ColorToSet.G);
                palette.SetComponent(ColorIndex, 2, ColorToSet.B);
            }
            else
            {
                throw new Exception("Feature Unsupported: color mode " 
                    +palette.ColorMode + " is not valid for palette.");
            }
        }

        /// <summary>
        /// Copy a row of data (Width pixels wide) to a row of this block.
        /// </summary>
        /// <param name="Data">The row of data.</param>
        /// <param name="Row">The row to copy it to - 0 is the top line, Height-1 is the bottom line.</param>
        /// <param name="Size">The size in bytes of Data.</param>
        /// <returns>The number of bytes copied.</returns>
        /// <exception cref="System.ArgumentNullException">Data is null.</exception>
        internal int WriteData( byte[] Data, int Row, int Size)
        {
            // Copies at most one stride, so a longer source is truncated and a shorter one leaves
            // the rest of the row unchanged.
            int LineByteCount = (int)GetRowStride();
            int ActualCopySize = Math.Min(Size, LineByteCount);
            // The row number is mapped through the upside-down flag, so callers always pass
            // top-down row numbers.
            int SourceLoc = GetRowOffset(Row);
            Array.Copy(Data, 0, data.Values, SourceLoc, ActualCopySize);

            return ActualCopySize;
        }


        /// <summary>
        /// Copy a row of data (Width pixels wide) from a row of this block.
        /// </summary>
        /// <param name="Data">The row of data to fill (byte-aligned).</param>
        /// <param name="Row">The row to copy it from - 0 is the top line, Height-1 is the bottom line.</param>
        /// <param name="Size">The size in bytes of Data.</param>
        /// <returns>The number of bytes copied.</returns>
        /// <exception cref="System.ArgumentNullException">Data is null.</exception>
        internal int ReadData( byte[] Data, int Row, int Size)
        {
            // The caller's buffer must hold at least Math.Min(Size, stride) bytes, or Array.Copy
            // throws.
            int LineByteCount = (int) GetRowStride();
            int ActualCopySize = Math.Min(Size, LineByteCount);
            int SourceLoc = GetRowOffset(Row);
            Array.Copy(data.Values, SourceLoc, Data, 0, ActualCopySize);

            return ActualCopySize;
        }

        /// <summary>
        /// Copy a row of ARGB pixels to a row of this block.
        /// </summary>
        /// <param name="Data">The row of pixels.</param>
        /// <param name="Row">The row to copy it to - 0 is the top line, Height-1 is the bottom line.</param>
        /// <param name="Size">The number of pixels in Data.</param>
        /// <returns>The number of bytes copied.</returns>
        /// <exception cref="System.ArgumentNullException">Data is null.</exception>
        internal int WriteArgbPixels( int[] Data, int Row, int Size)
        {
            // Each int is split into 4 bytes in A, R, G, B order, the same order PaletteData uses.
            byte[] temp = new byte[Size*4];
            for(var i = 0; i < Size; i++)
            {
                // ARGB value to A, R, G, B bytes
                temp[i*4] = (byte) ((Data[i] >> 24) & 0xff);
                temp[i*4 + 1] = (byte) ((Data[i] >> 16) & 0xff);
                temp[i*4 + 2] = (byte) ((Data[i] >> 8) & 0xff);
                temp[i*4 + 3] = (byte) (Data[i] & 0xff);
            }

            int LineByteCount = (int)GetRowStride();
            // The byte count is limited to one stride, so a row with more pixels than fit is cut
            // off.
            int ActualCopySize = Math.Min(Size*4, LineByteCount);
            int SourceLoc = GetRowOffset(Row);
            Array.Copy(temp, 0, data.Values, SourceLoc, ActualCopySize);
            return ActualCopySize;
        }
        /// <summary>
        /// Get the pixel data out as a byte array.
        /// </summary>
        /// <returns>A byte array of the pixel data.</returns>
        internal byte[] GetData()
        {
            return data.Values;
        }
        /// <summary>
        /// Set the pixel data.
        /// </summary>
        /// <param name="DataArray">An array of bytes representing the pixel data.</param>
        /// <returns>Always 0.</returns>
        internal int SetData( byte[] DataArray)
        {
            // The new buffer is sized to the array and not to the image dimensions, so it is not
            // checked against the width, height or stride.
            data = new ImageBuffer((uint)DataArray.Length);

            Array.Copy(DataArray, 0, data.Values, 0, DataArray.Length);

            return 0;
        }
        /// <summary>
        /// Gets a new copy of all data in this image.
        /// </summary>
        /// <returns>Returns an image with all the same values.</returns>
        internal RasterImage Clone()
        {
            RasterImage Copy = new RasterImage();
            Copy.width = width;
            Copy.height = height;
            // Every reference member is cloned so the copy shares no buffers with this image.
            Copy.pixelStyle = pixelStyle.Clone();
            Copy.resolution = resolution.Clone();
            Copy.palette = palette.Clone();
            Copy.data = data.Clone();
            Copy.imageMode = imageMode;
            Copy.upsideDown = upsideDown;
            Copy.rowPadding = rowPadding;

            return Copy;
        }
        #endregion
        #region Property
        /// <summary>
        /// Gets whether this image as a palette.
        /// </summary>
        /// <returns>True if image is indexed color, false otherwise.</returns>
        internal bool HasPalette
        {
            // An image counts as indexed only when its palette holds at least one color.
            get { return palette != null && palette.NumberOfColors > 0; }
        }
        /// <summary>
        /// Gets or sets the pixel width.
        /// </summary>
        internal uint Width
        {
            get { return width; }
            set { width = value; }
        }


        /// <summary>
        /// Gets or sets the pixel height.
        /// </summary>
        internal uint Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Gets or sets the PixelStyle structure.
        /// </summary>
        internal PixelDescriptor PixelStyle
        {
            get { return pixelStyle; }
            set { pixelStyle = value; imageMode = pixelStyle.ColorMode; }
        }


        /// <summary>
        /// Gets or sets the Resolution structure.
        /// </summary>
        internal Resolution Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        /// <summary>
        /// Gets or sets whether this image is byte aligned.
        /// </summary>
        internal bool RowPadding
        {
            get { return rowPadding; }
            set { rowPadding = value; }
        }


        /// <summary>
        /// Gets or sets whether this image is upside down.
        /// </summary>
        internal bool UpsideDown
        {
            get { return upsideDown; }
            set { upsideDown = value; }
        }

        /// <summary>
        /// Gets or sets the color palette.
        /// </summary>
        internal PaletteData Palette
        {
            get { return palette; }
            set { palette = value; }
        }
        /// <summary>
        /// Gets the color mode taken from the pixel style when the image was created.
        /// </summary>
        internal ImageMode ImageMode
        {
            get { return imageMode; }
        }


        /// <summary>
        /// Gets or sets the actual data block.
        /// </summary>
        internal ImageBuffer Data
        {
            get { return data; }
            set { data = value; }
        }

		#endregion


        #region Internal_Constant

        internal const uint MaskNone = 0x00000000;

        internal const uint MaskLow = 0x00000001;

        internal const uint MaskHighBit = 0x80000000;

        internal const uint ModeNone = 0x00000000;

        internal const uint ModeOne = 0x00000001;

        internal const uint ModeHighBit = 0x80000000;
        #endregion

        #region Internal_Member Variables

        private uint width;
        private uint height;
        private PixelDescriptor pixelStyle;
        private Resolution resolution;
        private bool rowPadding;
        private bool upsideDown;
        private PaletteData palette;
        private ImageBuffer data;
        private ImageMode imageMode;
        #endregion
    }
}
