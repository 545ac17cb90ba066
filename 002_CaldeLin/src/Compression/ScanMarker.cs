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
        internal override int __n5feceb66ffc86f38d952786c(Stream o)
        {
            // Any exception while reading is turned into -1, and ScanHeader may stay null when
            // that happens.
            try
            {
                // Allocate and read the scan header in the Segment structure
                ScanHeader = ReadScanHeader(o);

                // Assign the value of the Code field to the SOS structure 
                ScanHeader.bit = Code;

                // Assign to Lst the length of the Segment, plus the marker
                Length = ScanHeader.biu + 2;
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
            result.biu = bye(o);

            // Read the number of components
            result.biv = byd(o);

            // Check for overflow
            if ((result.biv * 2) + 6 != result.biu)
            {
                throw new Exception("invalid frame header: " +
                                      "Lf and Nf unmatched - " + "Ls=" + result.biu + "; " +
                                      "Ns=" + result.biv);
            }

            // Allocate scan components structure
            result.biw = new ScanSegment.ScanComponent[result.biv];
            for (int i = 0; i < result.biv; i++)
            {
                result.biw[i] = new ScanSegment.ScanComponent();

                // Read the component identifier
                result.biw[i].bjb = byd(o);

                // Read the Huffman table selector
                byte nBuf = byd(o);
                // The high nibble holds the Td selector and the low nibble holds the Ta selector.
                result.biw[i].bjc = (byte)(nBuf >> 4);
                result.biw[i].bjd = (byte)(nBuf & 0x0f);
            }

            // Start spectral or predictor selection
            result.bix = byd(o);

            // End oif spectral or predictor selection
            result.biy = byd(o);

            // Read approximation bit position
            byte Buf = byd(o);
            // The high nibble is printed as Ah and the low nibble as Al.
            result.biz = (byte)(Buf >> 4);
            result.bja = (byte)(Buf & 0x0f);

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
                sBuf.Append("Marker:    " + ScanHeader.bit.ToString() + "\n");
                sBuf.Append("Ls:        " + ScanHeader.biu + "\n");
                sBuf.Append("Ns:        " + ScanHeader.biv + "\n");
                sBuf.Append("Ss:        " + ScanHeader.bix + "\n");
                sBuf.Append("Se:        " + ScanHeader.biy + "\n");
                sBuf.Append("Ah:        " + ScanHeader.biz + "\n");
                sBuf.Append("Al:        " + ScanHeader.bja + "\n");

                // Add values
                for (int i = 0; i < ScanHeader.biv; i++)
                {
                    sBuf.Append("Comp " + i + ":    ");
                    sBuf.Append("Cs = " + ScanHeader.biw[i].bjb + "; ");
                    sBuf.Append("Td = " + ScanHeader.biw[i].bjc + "; ");
                    sBuf.Append("Ta = " + ScanHeader.biw[i].bjd + "\n");
                }
            }

            return sBuf.ToString();
        }
    }
}
