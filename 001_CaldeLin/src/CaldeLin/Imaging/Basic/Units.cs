
namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// This enumeration specifies the unit.
    /// </summary>
    public enum Units : ushort
    {
        /// <summary>
        /// Invalid
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// No units, only for opacity
        /// </summary>
        NUMBER,

        /// <summary>
        /// percentage of viewport
        /// </summary>
        PERCENTAGE,

        /// <summary>
        /// width of 'M'（'M' stands for capital）
        /// </summary>
        EMS,

        /// <summary>
        /// the 'x-height'of font
        /// </summary>
        EXS,

        /// <summary>
        /// Pixel
        /// </summary>
        PX,

        /// <summary>
        /// centimeter
        /// </summary>
        CM,

        /// <summary>
        /// millimeter
        /// </summary>
        MM,

        /// <summary>
        /// inches
        /// </summary>
        IN,

        /// <summary>
        /// points
        /// </summary>
        PT,

        /// <summary>
        /// pica
        /// </summary>
        PC,

        /// <summary>
        /// angle
        /// </summary>
        Ang,

        /// <summary>
        /// Pixel, as PX
        /// </summary>
        PIXEL = PX,

        /// <summary>
        /// Pixel, as PX
        /// </summary>
        Pixels = PX,
    }

}
