/*
 * Ties together size, pixel format, resolution, palette and a flat byte buffer, and maps row
 * numbers to buffer offsets. GetStride gives the bytes per row from width, bits per pixel and the
 * padding flag. GetRowOffset combines the stride with the upside-down flag, and the row read and
 * write methods copy at most one stride into or out of that row. The parameterless constructor
 * leaves an empty buffer, so AllocateData, Data or SetDataBytes must fill it before rows are
 * accessed. Palette colors go through the ColorMap and work only for Rgb palettes.
 */
namespace ImageModel 
{
	using System;
	using System.Text;
	using CaldeLin.Imaging.Basic.Core;

	internal class PixelImage
	{
		#region Variables
		internal const uint ZeroValue = 0;
		internal const uint OneValue = 1;
		internal const uint TopBitValue = 0x80000000;

		internal const uint ZeroCode = 0;
		internal const uint OneCode = 1;
		internal const uint TopBitCode = 0x80000000;

		private uint _width;
		private uint _height;
		private PixelFormat _pixelStyle;
		private Resolution _resolution;
		private bool _rowPadding;
		private bool _upsideDown;
		private ColorMap _palette;
		private PixelBuffer _data;
		/// <summary>
		/// Holds a copy of the pixel format's color mode, taken only in the constructors and the
		/// PixelStyle setter. Changing ColorMode on the existing PixelFormat object leaves this
		/// value unchanged.
		/// </summary>
		private CaldeLin.Imaging.Raster.Core.ImageMode _imageMode;
		#endregion

		#region Constructors
		internal PixelImage()
		{
			_width = 0;
			_height = 0;
			_pixelStyle = new PixelFormat();
			_resolution = new Resolution();
			_rowPadding = true;
			_upsideDown = false;
			_palette = new ColorMap();
			_data = new PixelBuffer();
			_imageMode = _pixelStyle.ColorMode;
		}

		internal PixelImage(uint w, uint h, PixelFormat s, Resolution r, bool padding, bool flipped, ColorMap c, PixelBuffer image)
		{
			_width = w;
			_height = h;
			_pixelStyle = s;
			_resolution = r;
			_rowPadding = padding;
			_upsideDown = flipped;
			// A null palette is replaced with an empty one, so HasPalette and the palette getters
			// see zero colors.
			if (c != null)
			{
				_palette = c;
			}
			else
			{
				_palette = new ColorMap();
			}

			_data = image;
			_imageMode = _pixelStyle.ColorMode;
		}
		#endregion

		#region Methods
		//get row byte number in the buffer
		internal uint GetStride()
		{
			// Holds bits, not bytes: width times bits per pixel, computed in long so the product
			// of uint and int is not cut off.
			long bytesPerRowWithoutPaddin = (long)_width * _pixelStyle.BitsPerPixel;

			// Example: width 10 at 24 bits is 240 bits, giving 30 bytes unpadded or 32 bytes
			// rounded up to a 4-byte boundary. This matches ImageFactory.CreateImageData.
			if (!_rowPadding)
			{
				//without padding
				return (uint)((bytesPerRowWithoutPaddin + 7) / 8);
			}
			else
			{
				//with padding
				return (uint)((bytesPerRowWithoutPaddin + 31) / 32) * 4;//4bytes boundary
			}
		}

		//get row start position in the buffer
		internal int GetRowOffset(int index)
		{
			uint bytesPerScanLine = GetStride();
			// When upside-down, row 0 is stored last. Example: height 4, stride 32 and index 0
			// give offset (4-0-1)*32 = 96; not upside-down, the offset is 0.
			return (int)( ((_upsideDown) ? (_height - index - 1) : index) * bytesPerScanLine);
		}

		internal int AllocateData()
		{
			// Replaces any existing buffer with a zeroed one of stride times height bytes. Returns
			// 0 on success, or -1 if no buffer came back.
			PixelBuffer buffer = ImageFactory.CreateImageData(_width, _height, _pixelStyle, _rowPadding);
			if (buffer == null)
				return -1;
			else
			{
				_data = buffer;
				return 0;
			}
		}

		//convert DIB palette into Color[]
		internal RColor[] GetPaletteColors()
		{
			// With no palette or no colors, null is returned rather than an empty array.
			if (_palette == null || _palette.NumberOfColors == 0)
				return null;

			// Any failure, such as a palette not in Rgb mode, yields null instead of a partial
			// array.
			try
			{
				RColor[] ColorArray = new RColor[_palette.NumberOfColors];
				for (int i = 0; i < ColorArray.Length; i ++)
				{
					ColorArray[i] = GetPaletteColor(i);
				}
				return ColorArray;
			}
			catch (Exception)
			{
				return null;
			}
		}

		//set color from Color[] color array
		internal int SetPaletteColors(RColor[] ColorArray)
		{
			// Only as many entries as both the palette and the input hold are written. Extra input
			// colors are ignored, and the count written is returned.
			int refLength = Math.Min(_palette.NumberOfColors, ColorArray.Length);
			
			for (int i = 0; i < refLength; i++)
			{
				SetPaletteColor(i, ColorArray[i]);
			}

			return refLength;
		}

		//get color from color
		internal RColor GetPaletteColor(int pIndex)
		{
			// An empty palette returns null rather than throwing, while an index at or past the
			// count throws.
			if (_palette == null || _palette.NumberOfColors == 0)
				return null;

			if (pIndex >= _palette.NumberOfColors)
				throw new Exception("Color Index Out of Range");

			// Only Rgb palettes are read, taking components 0, 1 and 2 as red, green and blue.
			if (_palette.ColorMode == CaldeLin.Imaging.Raster.Core.ImageMode.Rgb)
			{
				byte red = _palette.GetComponent(pIndex, 0);
				byte green = _palette.GetComponent(pIndex, 1);
				byte blue = _palette.GetComponent(pIndex, 2);
				return new RColor(red, green, blue);
			}
			else
				throw new Exception("Feature Unsupported: color mode " + _palette.ColorMode + " is not valid for palette.");
		}

		//set color to color
		internal void SetPaletteColor(int pIndex, RColor color)
		{
			// Unlike the getter, an empty palette makes this a silent no-op.
			if (_palette == null || _palette.NumberOfColors == 0)
				return;

			if (pIndex >= _palette.NumberOfColors)
				throw new Exception("Color Index Out of Range");

			if (_palette.ColorMode == CaldeLin.Imaging.Raster.Core.ImageMode.Rgb)
			{
				_palette.SetComponent(pIndex, 0, color.R);
				_palette.SetComponent(pIndex, 1, color.G);
				_palette.SetComponent(pIndex, 2, color.B);
			}
			else
				throw new Exception("Feature Unsupported: color mode " + _palette.ColorMode + " is not valid for palette.");
		}

		//copy row from image to buffer
		internal int WriteRawData(byte[] image, int r, int size)
		{
			int bytesPerRow = (int)GetStride();

			// At most one stride is copied, so a longer source cannot spill into the next row.
			// Returns the number of bytes copied.
			int validCount = Math.Min(size, bytesPerRow);

			int startIndex = GetRowOffset(r);

			Array.Copy(image, 0, _data.Values, startIndex, validCount);
			return validCount;
		}

		//copy row from buffer to image
		internal int ReadRawData(byte[] image, int r, int size)
		{
			int bytesPerRow = (int)GetStride();

			// The same one-stride limit applies to reading; a smaller size copies only size bytes.
			int validCount = Math.Min(size , bytesPerRow);

			int startIndex = GetRowOffset(r);

			Array.Copy(_data.Values, startIndex, image, 0, validCount);
			return validCount;
		}

		//copy data from ARGB array to buffer
		internal int WriteArgbPixels(int[] Argb, int r, int size)
		{
			byte[] rgba = new byte[size*4];
			for (int i = 0; i < size; i ++)
			{
				// Each int is split high byte first, so 0x11223344 becomes 11, 22, 33, 44. The top
				// byte, alpha in ARGB order, lands first in each 4-byte group.
				rgba[i*4  ] = (byte)((Argb[i]>>24)&255);
				rgba[i*4+1] = (byte)((Argb[i]>>16)&255);
				rgba[i*4+2] = (byte)((Argb[i]>>8)&255);
				rgba[i*4+3] = (byte)((Argb[i])&255);
			}

			int bytesPerRow = (int)GetStride();

			// size*4 bytes were built, but only one stride's worth lands in the row.
			int validCount = Math.Min(size*4 , bytesPerRow);

			int startIndex = GetRowOffset(r);

			Array.Copy(rgba, 0, _data.Values, startIndex, validCount);
			return validCount;
		}

		//get data from buffer
		internal byte[] GetDataBytes()
		{
			// Returns the live array, so changes made by the caller change the image.
			return _data.Values;
		}

		//set data to buffer
		internal int SetDataBytes(byte[] image)
		{
			// The input is copied, and the buffer length follows the input rather than stride
			// times height.
			_data = new PixelBuffer((uint)image.Length);
			Array.Copy(image, 0, _data.Values, 0, image.Length);
			return 0;
		}

		//convert DIB information into string
		internal string DescribeImage(bool ShowPixels)
		{
			string CRLF = "\r\n";
			StringBuilder sb = new StringBuilder();

			try
			{
				//basic
				sb.Append("Image Width: " + _width + CRLF);
				sb.Append("Image Height: " + _height + CRLF);

				//style
				sb.Append("Bits per Pixel: " + _pixelStyle.BitsPerPixel + CRLF);
				sb.Append("Color Mode: " + _imageMode.ToString() + CRLF);
				sb.Append("Number of Component: " + _pixelStyle.NumberOfComponent + CRLF);
				sb.Append("Bits per Component: " + CRLF);
				// A format with null widths throws here, and the catch below ends the text at this
				// point.
				for (int i = 0; i < _pixelStyle.BitsPerComponent.Length; i ++)
					sb.Append("  " + (i+1) + ": " + _pixelStyle.BitsPerComponent[i] + CRLF);
				sb.Append("Row Padding: " + _rowPadding + CRLF);
				sb.Append("Upside-down: " + _upsideDown + CRLF);

				//palette
				if (_palette != null)
				{
					sb.Append("Color Palette: " + CRLF);
					sb.Append("  Color Mode: " + _palette.ColorMode.ToString() + CRLF);
					sb.Append("  Number of Colors: " + _palette.NumberOfColors + CRLF);
					// Each entry prints three components; GetComponent gives 0 for any component
					// past the palette's count.
					for (int i = 0; i < _palette.NumberOfColors; i ++)
					{
						sb.Append("  " + i.ToString("D3") + ": " 
							+ _palette.GetComponent(i, 0) + ", "
							+ _palette.GetComponent(i, 1) + ", "
							+ _palette.GetComponent(i, 2) + CRLF);
					}
				}
				else
				{
					sb.Append("Color Palette: NULL" + CRLF);
					sb.Append("[CAUTION]: color palette is null.");
				}

				//data
				sb.Append("Image Size: " + _data.Length + CRLF);
				if (ShowPixels)
				{
					sb.Append("Image Data: " + CRLF);
					if (_data.Values != null)
					{
						int bytesPerRow = (int)GetStride();
						for (int i = 0; i < _data.Values.Length; i ++)
						{
							sb.Append(_data.Values[i].ToString("X2") + " ");
							// Breaks the hex dump after every stride bytes, so each output line is
							// one stored row.
							if (i%bytesPerRow == bytesPerRow-1)
								sb.Append(CRLF);
						}
						sb.Append(CRLF);
					}
				}
			}
			catch (Exception)
			{

			}

			// Any exception during building is swallowed, and the text built so far is returned.
			return sb.ToString();
		}

		internal PixelImage Duplicate()
		{
			// Each part is copied through its own Duplicate, so the copy shares no arrays with
			// this image.
			PixelImage dib = new PixelImage();
			dib._width = _width;
			dib._height = _height;
			dib._pixelStyle = _pixelStyle.Duplicate();
			dib._resolution = _resolution.Duplicate();
			dib._palette = _palette.Duplicate();
			dib._data = _data.Duplicate();
			dib._imageMode = _imageMode;
			dib._upsideDown = _upsideDown;
			dib._rowPadding = _rowPadding;
			return dib;
		}
		#endregion

		#region Properities
		internal bool HasPalette
		{
			get
			{
				// True only for a non-null palette with at least one color.
				return (_palette != null && _palette.NumberOfColors > 0);
			}
		}

		internal uint Width { get { return _width; } set { _width = value; } }
		internal uint Height { get { return _height; } set { _height = value; } }
		/// <summary>
		/// Setting the format also refreshes the cached image mode that DescribeImage and ImageMode
		/// report.
		/// </summary>
		internal PixelFormat PixelStyle { get { return _pixelStyle; } set { _pixelStyle = value; _imageMode = _pixelStyle.ColorMode; } }
		internal Resolution Resolution { get { return _resolution; } set { _resolution = value; } }
		internal bool RowPadding { get { return _rowPadding; } set { _rowPadding = value; } }
		internal bool UpsideDown { get { return _upsideDown; } set { _upsideDown = value; } }
		internal ColorMap Palette { get { return _palette; } set { _palette = value; } }
		internal CaldeLin.Imaging.Raster.Core.ImageMode ImageMode { get { return _imageMode; } }
		internal PixelBuffer Data { get { return _data; } set { _data = value; } }
		#endregion
	}
}
