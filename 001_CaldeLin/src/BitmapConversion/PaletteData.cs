using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Raster.Core;

namespace BitmapConversion
{
    /// <summary>
    /// Color palette data: a color mode, a number of colors and the
    /// component values of each color.
    /// </summary>
    internal class PaletteData
    {
        #region constructor
        /// <summary>
        /// Constructor from a System.Drawing palette; stores each entry as A, R, G, B.
        /// </summary>
        internal PaletteData(System.Drawing.Imaging.ColorPalette palette)
        {
            // A null palette leaves every field at its default: mode default, zero counts and a
            // null values array.
            if (palette == null)
                return;

            // Components are stored flat in A, R, G, B order, 4 ints per color.
            colorMode = ImageMode.ARGB8888;
            componentCount = 4;
            List<int> components = new List<int>();
            for (int i = 0; i < palette.Entries.Length; i++)
            {
                System.Drawing.Color entry = palette.Entries[i];
                components.Add(entry.A);
                components.Add(entry.R);
                components.Add(entry.G);
                components.Add(entry.B);
            }
            colorCount = components.Count / 4;
            values = components.ToArray();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal PaletteData()
        {
            colorMode = ImageMode.UNDEF;
            colorCount = 0;
            componentCount = 0;
            values = new int[0];
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal PaletteData(ImageMode colorMode, int colorsCount)
        {
            this.colorMode = colorMode;
            colorCount = colorsCount;
            // The component count follows the mode, so values holds colorCount * componentCount
            // ints, all zero.
            componentCount = PixelDescriptor.GetComponentCount(colorMode);
            
            values = new int[colorCount * componentCount];
        }
        #endregion
        #region internal func
        /// <summary>
        /// Get a component value for a color.
        /// </summary>
        /// <param name="index">The index of the color to access. Must be in the range of ColorCount.</param>
        /// <param name="component">The component of that color to access. Must be in range of NumberOfComponents.</param>
        /// <returns>Returns the component value for the given color.</returns>
        internal byte GetComponent(int index, int component)
        {
            // The offset is worked out before the range checks, but it is only used once both
            // checks pass.
            int i = index * componentCount + component;

            // Only upper bounds are checked; a negative index or component still reaches the
            // array.
            if (index >= colorCount)
            {
                return 0;
            }
            if (component >= componentCount)
            {
                return 0;
            }
            // Only the low 8 bits of the stored int are returned, so a value of 256 reads back as
            // 0.
            return (byte)(values[i] & 0xff);
        }


        /// <summary>
        /// Set a component value for a color.
        /// </summary>
        /// <param name="index">The index of the color to access. Must be in the range of ColorCount.</param>
        /// <param name="component">The component of that color to access. Must be in range of NumberOfComponents.</param>
        /// <param name="value">The value to set, presumably a * value between 0 and 255.</param>
        internal void SetComponent(int index, int component, int value)
        {
            // An out-of-range index or component is dropped without error rather than thrown.
            int i = index * componentCount + component;

            if (index >= colorCount)
            {
                return;
            }
            if (component >= componentCount)
            {
                return;
            }
            // The value is stored unmasked; GetComponent later keeps only its low byte.
            values[i] = value;
        }
        /// <summary>
        /// Deep copy the palette
        /// </summary>
        /// <returns>Return a new Palette that has the same settings and values of the
        /// original palette.</returns>
        internal PaletteData Clone()
        {
            PaletteData cp = new PaletteData();
            cp.colorMode = colorMode;
            cp.colorCount = colorCount;
            cp.componentCount = componentCount;

            // An empty or null values array is not copied, so the clone keeps the empty array from
            // the parameterless constructor.
            if (values != null && values.Length > 0)
            {
                cp.values = new int[values.Length];
                Array.Copy(values, 0, cp.values, 0, cp.values.Length);
            }

            return cp;
        }
        #endregion
        #region internal  property
        /// <summary>
        /// Gets or sets the Color Mode of this Block.
        /// </summary>
        internal ImageMode ColorMode
        {
            get { return colorMode; }
            set { colorMode = value; }
        }
        /// <summary>
        /// Gets or sets the Color count of this Block.
        /// </summary>
        internal int NumberOfColors
        {
            get { return colorCount; }
            // Setting the count does not resize values, so it must match Values.Length divided by
            // NumberOfComponents before any access.
            set { colorCount = value; }
        }
        /// <summary>
        /// Gets or sets the NumberOfComponents member of this Block
        /// </summary>
        internal int NumberOfComponents
        {
            get { return componentCount; }
            set { componentCount = value; }
        }
        /// <summary>
        /// Gets or sets the Values for this Block.
        /// </summary>
        internal int[] Values
        {
            get { return values; }
            set { values = value; }
        }
        #endregion
        #region internal member
        private ImageMode colorMode;
		private int colorCount;
		private int componentCount ;
		private int[] values;
        #endregion
   }
}
