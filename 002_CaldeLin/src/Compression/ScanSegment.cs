using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.IO;

namespace Compression
{
    /// <summary>
    /// start of scan segment
    /// </summary>
    class ScanSegment
    {
        #region member

        #region scan component
        /// <summary>
        /// scan component selector
        /// </summary>
        internal class ScanComponent
        {
            internal ScanComponent()
            {}
            internal byte ComponentId;
            internal byte DcTable;
            internal byte AcTable;
        }
        #endregion scan component

        internal CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker Marker;
        /// <summary>
        /// segment length
        /// </summary>
        internal ushort Length;

        /// <summary>
        /// number of components in scan
        /// </summary>
        internal byte ComponentCount;

        /// <summary>
        /// scan components
        /// </summary>
        internal ScanComponent[] Components;

        /// <summary>
        /// Plain storage; this class has no reader and never checks that Components matches
        /// ComponentCount.
        /// </summary>
        internal byte SpectralStart;
        internal byte SpectralEnd;
        internal byte ApproxHigh;
        internal byte ApproxLow;
        #endregion
    }
}
