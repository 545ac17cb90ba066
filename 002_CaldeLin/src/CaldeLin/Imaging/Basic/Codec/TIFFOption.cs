using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>TIFF specific parameters control.</summary>
    public class TIFFOption
    {
        private TIFFColorSpace cs;

        /// <summary>Default constructor.</summary>
        public TIFFOption()
        {
            // RGB is the color space used when no option is given.
            cs = TIFFColorSpace.RGB;
        }

        /// <summary>Constructor.</summary>
        /// <param name="cs">the final color space that we want to decode too.</param>
        public TIFFOption(TIFFColorSpace cs)
        {
            // This value is passed through to the JPEG reader by DecodeImageForTIFF.
            this.cs = cs;
        }

        internal TIFFColorSpace ColorSpace
        {
            get
            {
                return cs;
            }
        }
    }
}
