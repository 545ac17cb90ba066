/*
 * Holds a palette as one flat int array of NumberOfColors entries, each NumberOfComponents wide,
 * so component j of entry i sits at i*NumberOfComponents+j. Reads and writes at or past either
 * count are ignored instead of throwing, and Duplicate gives a copy with its own array.
 */
namespace ImageModel 
{
	using System;

	internal class ColorMap
	{
		#region Variables
		private CaldeLin.Imaging.Raster.Core.ImageMode _colorMode;
		private int _numberOfColors;
		private int _numberOfComponents;
		private int[] _values;
		#endregion

		#region Constructors
		internal ColorMap()
		{
			_colorMode = CaldeLin.Imaging.Raster.Core.ImageMode.Unknown;
			_numberOfColors = 0;
			_numberOfComponents = 0;
			_values = new int[0];
		}

		internal ColorMap(CaldeLin.Imaging.Raster.Core.ImageMode m, int nColors)
		{
			_colorMode = m;
			_numberOfColors = nColors;
			// The component count comes from the mode. A mode GetComponentCount does not list
			// gives 0 and an empty array. Example: Rgb with 256 colors gives 3 components and 768
			// ints.
			_numberOfComponents = PixelFormat.GetComponentCount(m);
			_values = new int[_numberOfColors*_numberOfComponents];
		}
		#endregion

		#region Methods
		internal byte GetComponent(int i, int j)
		{
			if (i >= _numberOfColors)
				return 0;

			if (j >= _numberOfComponents)
				return 0;

			// Only the low byte of the stored int is returned, so a stored 300 reads back as 44.
			return (byte)(_values[i*_numberOfComponents+j]&(255));
		}

		internal void SetComponent(int i, int j, int k)
		{
			if (i >= _numberOfColors)
				return;

			if (j >= _numberOfComponents)
				return;

			_values[i*_numberOfComponents+j] = k;
		}

		internal ColorMap Duplicate()
		{
			ColorMap palette = new ColorMap();
			palette.ColorMode = _colorMode;
			palette.NumberOfColors = _numberOfColors;
			palette.NumberOfComponents = _numberOfComponents;
			// When the source array is empty, the copy keeps the empty array from the
			// parameterless constructor.
			if (_values != null && _values.Length > 0)
			{
				palette.Values = new int[_values.Length];
				Array.Copy(_values, 0, palette.Values, 0, palette.Values.Length);
			}
			return palette;
		}
		#endregion

		#region Properities
		internal CaldeLin.Imaging.Raster.Core.ImageMode ColorMode { get { return _colorMode; } set { _colorMode = value; } }
		internal int NumberOfColors { get { return _numberOfColors; } set { _numberOfColors = value; } }
		internal int NumberOfComponents { get { return _numberOfComponents; } set { _numberOfComponents = value; } }
		/// <summary>
		/// The setter swaps in any array without checking its length against the two counts.
		/// </summary>
		internal int[] Values{ get { return _values; } set { _values = value; } }
		#endregion
	}
}
