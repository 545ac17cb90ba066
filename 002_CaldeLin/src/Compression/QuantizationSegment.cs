using CaldeLin.Imaging.Basic;

namespace Compression
{
    /// <summary>
    /// define quantization tables
    /// </summary>
    class QuantizationSegment
    {
        #region class member
        /// <summary>
        /// marker code
        /// </summary>
        internal CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker Marker;
        /// <summary>
        /// DQT marker segment length
        /// </summary>
        internal ushort Length;

        /// <summary>
        /// quantization tables
        /// </summary>
        internal QuantizationTable[] Tables;
        #endregion
        /// <summary>
        /// empty constructor
        /// </summary>
        internal QuantizationSegment()
        { }

        /// <summary>
        /// quantization table
        /// </summary>
        internal class QuantizationTable
        {
            internal QuantizationTable()
            {
                Coefficients = new int[64];
            }
            internal byte Precision;
            internal byte TableId;
            internal int[] Coefficients;
        }
    }
}
