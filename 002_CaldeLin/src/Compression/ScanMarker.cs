using System;
using System.Text;
using System.IO;

namespace Compression
{
    /// <summary>
    /// Scan Header
    /// </summary>
    internal class ScanMarker : MarkerSegment
    {
        internal ScanSegment ScanHeader;

        /// <summary>
        /// Constructor, set code field to SOS/Code is SOS
        /// </summary>
        internal ScanMarker()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOS)
        {
            ScanHeader = null;
        }

        /// <summary>
        /// Load the Scan Header
        /// </summary>
        /// <param name="o">The r/w stream</param>
        /// <returns>
        /// !0 - Error occurred, 0 - All fine
        /// </returns>
        internal override int Read(Stream o)
        {
            // Any exception while reading is turned into -1, and ScanHeader may stay null when
            // that happens.
            try
            {
                // Allocate and read the scan header in the Segment structure
                ScanHeader = ReadScanHeader(o);

                // Assign the value of the Code field to the SOS structure 
                ScanHeader.Marker = Code;

                // Assign to Lst the length of the Segment, plus the marker
                Length = ScanHeader.Length + 2;
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Load the Scan Header values
        /// </summary>
        /// <param name="o">The read file stream</param>
        /// <returns>Scan Header</returns>
        private ScanSegment ReadScanHeader(Stream o)
        {
            // Allocate Scan Header structure
            ScanSegment result = new ScanSegment();

            // Read the length
            result.Length = ReadUInt16Checked(o);

            // Read the number of components
            result.ComponentCount = ReadByteChecked(o);

            // Check for overflow
            if ((result.ComponentCount * 2) + 6 != result.Length)
            {
                throw new Exception("invalid frame header: " +
                                      "Lf and Nf unmatched - " + "Ls=" + result.Length + "; " +
                                      "Ns=" + result.ComponentCount);
            }

            // Allocate scan components structure
            result.Components = new ScanSegment.ScanComponent[result.ComponentCount];
            for (int i = 0; i < result.ComponentCount; i++)
            {
                result.Components[i] = new ScanSegment.ScanComponent();

                // Read the component identifier
                result.Components[i].ComponentId = ReadByteChecked(o);

                // Read the Huffman table selector
                byte nBuf = ReadByteChecked(o);
                // The high nibble holds the Td selector and the low nibble holds the Ta selector.
                result.Components[i].DcTable = (byte)(nBuf >> 4);
                result.Components[i].AcTable = (byte)(nBuf & 0x0f);
            }

            // Start spectral or predictor selection
            result.SpectralStart = ReadByteChecked(o);

            // End oif spectral or predictor selection
            result.SpectralEnd = ReadByteChecked(o);

            // Read approximation bit position
            byte Buf = ReadByteChecked(o);
            // The high nibble is printed as Ah and the low nibble as Al.
            result.ApproxHigh = (byte)(Buf >> 4);
            result.ApproxLow = (byte)(Buf & 0x0f);

            // Return the scan header structure
            return result;
        }

        /// <summary>
        /// Convert the scan header to printable string
        /// </summary>
        /// <returns>The message string</returns>
        internal override string Describe()
        {
            // Allocate return StringBuffer
            StringBuilder sBuf = new StringBuilder();

            // Add the base description
            sBuf.Append(base.Describe());

            // Evaluate the Scan Header
            if (ScanHeader != null)
            {
                // Add header
                sBuf.Append("\nScan Header\n");
                sBuf.Append("Marker:    " + ScanHeader.Marker.ToString() + "\n");
                sBuf.Append("Ls:        " + ScanHeader.Length + "\n");
                sBuf.Append("Ns:        " + ScanHeader.ComponentCount + "\n");
                sBuf.Append("Ss:        " + ScanHeader.SpectralStart + "\n");
                sBuf.Append("Se:        " + ScanHeader.SpectralEnd + "\n");
                sBuf.Append("Ah:        " + ScanHeader.ApproxHigh + "\n");
                sBuf.Append("Al:        " + ScanHeader.ApproxLow + "\n");

                // Add values
                for (int i = 0; i < ScanHeader.ComponentCount; i++)
                {
                    sBuf.Append("Comp " + i + ":    ");
                    sBuf.Append("Cs = " + ScanHeader.Components[i].ComponentId + "; ");
                    sBuf.Append("Td = " + ScanHeader.Components[i].DcTable + "; ");
                    sBuf.Append("Ta = " + ScanHeader.Components[i].AcTable + "\n");
                }
            }

            return sBuf.ToString();
        }
    }
}
