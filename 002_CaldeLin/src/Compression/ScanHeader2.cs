/*
 * Plain holder for start-of-scan header fields, with room for three component selectors, plus the
 * 0xFFDA marker code.
 */
namespace Compression
{
    /// <summary>
    /// SOS marker
    /// </summary>
    class ScanHeader2
    {
        internal ScanHeader2()
        {
        }
        internal static ushort SosMarker = 0xffda;

        internal byte ScanComponentCount;//[Component Quantity], 1 bytes
        internal byte ComponentOneId;//[Component Identifier]
        /// <summary>
        /// One byte per component holds its table selectors.
        /// </summary>
        internal byte ComponentOneTables;
        internal byte ComponentTwoId;
        internal byte ComponentTwoTables;
        internal byte ComponentThreeId;
        internal byte ComponentThreeTables;

        internal byte SpectralStart;
        internal byte SpectralEnd;
        internal byte SuccessiveApproxBits;
        internal byte ApproxHigh;
        internal byte ApproxLow;
        internal byte[] ScanData;
    }
}
