/*
 * Describes a pixel layout: the total bits, the color mode, the bit width of each component, and a
 * byte order. The checking constructor ties these together through GetComponentCount, which
 * ImageFactory and ColorMap also use to size their data. The parameterless constructor and the
 * setters accept any values without checks. Duplicate copies the component widths into a new
 * array.
 */
namespace ImageModel 
{
	using System;
	using CaldeLin.Imaging.Basic.Codec.Inner.Core;
	using CaldeLin.Imaging.Raster.Core;

	internal class PixelFormat
	{
		#region Variables
		private int _bitsPerPixel;
		private CaldeLin.Imaging.Raster.Core.ImageMode _colorMode;
		private int _numberOfComponent;
		private int[] _bitsPerComponent;
		private CaldeLin.Imaging.Basic.Codec.Inner.Core.ByteOrder _byteOrder;
		#endregion

		#region Constructors
		internal PixelFormat()
		{
			_bitsPerPixel = 0;
			_colorMode = CaldeLin.Imaging.Raster.Core.ImageMode.Unknown;
			_numberOfComponent = 0;
			_bitsPerComponent = null;
			// Both constructors default to little-endian; ImageFactory.CreatePixelFormat then
			// overwrites this with the requested order.
			_byteOrder = CaldeLin.Imaging.Basic.Codec.Inner.Core.ByteOrder.LittleEndian;
		}

		internal PixelFormat(CaldeLin.Imaging.Raster.Core.ImageMode colorMode, int bitsPerPixel, int[] bitsPerComponent)
		{			
			if (bitsPerComponent == null || bitsPerComponent.Length <= 0)
				throw new ArgumentException("Invalid Number of Bits per Component.");

			_colorMode = colorMode;

			// The array is known to be non-empty here, so any mode for which GetComponentCount
			// returns 0 fails this check.
			if (GetComponentCount(colorMode) != bitsPerComponent.Length)
				throw new ArgumentException("Number of Bits per Component Unmatched.");

			_numberOfComponent = bitsPerComponent.Length;
			// The widths are copied, so later changes to the caller's array do not reach this
			// format.
			_bitsPerComponent = new int[_numberOfComponent];

			_bitsPerPixel = bitsPerPixel;
			int sum = 0;
			for (int i = 0; i < _bitsPerComponent.Length; i ++)
			{
				_bitsPerComponent[i] = bitsPerComponent[i];
				sum += _bitsPerComponent[i];
			}
			// The total may exceed the sum of the widths, leaving spare bits, but may not fall
			// below it. Example: Rgb555 gives 5+5+5=15, which fits in 16; Rgb565 gives exactly 16.
			if (_bitsPerPixel < sum)
				throw new ArgumentException("Number of Bits per Component Out of Range.");

			_byteOrder = CaldeLin.Imaging.Basic.Codec.Inner.Core.ByteOrder.LittleEndian;
		}

		//get number of components in color mode
		internal static int GetComponentCount(CaldeLin.Imaging.Raster.Core.ImageMode colorMode)
		{
			// Groups modes by channel count. Gray, black-and-white and indexed modes give 1. RGB
			// layouts without a fourth field give 3. Layouts with alpha, X or an extra leading
			// field give 4. Every other mode, Unknown included, gives 0.
			switch (colorMode)
			{
				case CaldeLin.Imaging.Raster.Core.ImageMode.BLACK_WHITE:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Gray16:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Gray:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed8:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed4:
					return 1;
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb555:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb565:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb16:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb24:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb48:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb332:
					return 3;
				case CaldeLin.Imaging.Raster.Core.ImageMode.Xbgr32:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Bgra:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Bggr:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgba:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Abgr:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Argb:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgba32:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Xrgb:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Argb2101010:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Xrgb2101010:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgba64:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Argb64:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb555X:
				case CaldeLin.Imaging.Raster.Core.ImageMode.Rgb4444:
					return 4;
				default:
					return 0;
			}
		}

		//clone this object
		internal PixelFormat Duplicate()		
		{
			PixelFormat o = new PixelFormat();
			o._bitsPerPixel = _bitsPerPixel;
			o._colorMode = _colorMode;
			o._numberOfComponent = _numberOfComponent;
			// A format from the parameterless constructor has null widths, and its copy keeps them
			// null.
			if (_bitsPerComponent != null)
			{
				o._bitsPerComponent = new int[_bitsPerComponent.Length];
				Array.Copy(_bitsPerComponent, 0, o._bitsPerComponent, 0, o._bitsPerComponent.Length);
			}
			o._byteOrder = _byteOrder;
			return o;		
		}
		#endregion

		#region Properities
		internal int BitsPerPixel { get { return _bitsPerPixel; } set { _bitsPerPixel = value; } }
		internal CaldeLin.Imaging.Raster.Core.ImageMode ColorMode { get { return _colorMode; } set { _colorMode = value; } }
		internal int NumberOfComponent { get { return _numberOfComponent; } set { _numberOfComponent = value; } }
		/// <summary>
		/// The setter stores the caller's array as is, without the copy and the checks the
		/// constructor applies.
		/// </summary>
		internal int[] BitsPerComponent { get { return _bitsPerComponent; } set { _bitsPerComponent = value; } }
		internal ByteOrder ByteOrder { get { return _byteOrder; } set { _byteOrder = value; } }
		#endregion
	}
}
