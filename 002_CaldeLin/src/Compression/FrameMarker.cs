using System;
using System.Text;
using System.IO;

namespace Compression
{
    /// <summary>
    /// Frame Header
    /// </summary>
    internal class FrameMarker : MarkerSegment
    {
        internal FrameHeader FrameHeader;

        /// <summary>
        /// Constructor
        /// </summary>
        internal FrameMarker(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker o)
            : base(o)
        {
            FrameHeader = null;
        }

        /// <summary>
        /// Load Frame Header
        /// </summary>
        /// <param name="o">The read file stream</param>
        /// <returns>
        /// !0 - No data, 0 - Fine
        /// </returns>
        internal override int Read(Stream o)
        {
            // Failures are caught and reported as -1 rather than thrown, so the caller checks the
            // return code.
            try
            {
                // Allocate and read the frame header in the Segment structure
                FrameHeader = ReadFrameHeader(o);

                // Assign the value of the Code field to the SOF structure
                FrameHeader.Marker = Code;

                // Assign to Length the length of the Segment, plus the marker id
                Length = FrameHeader.Length + 2;
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Load the Frame Header values
        /// </summary>
        /// <param name="o">The read file stream</param>
        /// <returns>Frame Header</returns>
        private FrameHeader ReadFrameHeader(Stream o)
        {
            // Allocate Frame Header structure
            FrameHeader result = new FrameHeader();

            // Read the length of the Frame Header
            result.Length = ReadUInt16Checked(o);

            // Read the image precision
            result.Precision = ReadByteChecked(o);

            // Read the image height
            result.ImageHeight = ReadUInt16Checked(o);

            // Read the image width
            result.ImageWidth = ReadUInt16Checked(o);

            // Read the number of components
            result.ComponentCount = ReadByteChecked(o);

            // Check for overflow
            if ((result.ComponentCount * 3) + 8 != result.Length)
            {
                // This check runs before the components are allocated, so a length that does not
                // match never leads to reading component data.
                throw new Exception("invalid frame header: " +
                                      "Lf and Nf unmatched - " + "Lf=" + result.Length + "; " +
                                      "Nf=" + result.ComponentCount);
            }

            // Allocate frame header components
            result.Components = new FrameHeader.FrameComponent[result.ComponentCount];
            for (int i = 0; i < result.ComponentCount; i++)
            {
                result.Components[i] = new FrameHeader.FrameComponent();

                // Read the component identifier
                result.Components[i].ComponentId = ReadByteChecked(o);

                // Read horizontal sampling factor
                byte nBuf = ReadByteChecked(o);
                // The high nibble holds the horizontal sampling factor and the low nibble holds
                // the vertical one, so each is in the range 0 to 15.
                result.Components[i].HorizontalSampling = (byte)(nBuf >> 4);

                // Read vertical sampling factor
                result.Components[i].VerticalSampling = (byte)(nBuf & 0x0f);

                // Read quantization table destination selector
                result.Components[i].QuantizerId = ReadByteChecked(o);
            }

            // Return the Frame Header
            return result;
        }

        /// <summary>
        /// Convert the frame header to printable string
        /// </summary>
        /// <returns>The message string</returns>
        internal override string Describe()
        {
            // Allocate return StringBuffer
            StringBuilder sBuf = new StringBuilder();

            // Add the base description
            sBuf.Append(base.Describe());

            // Evaluate the Frame Header
            if (FrameHeader != null)
            {
                // Add header
                sBuf.Append("\nFrame Header\n");
                sBuf.Append("Marker:    " + FrameHeader.Marker.ToString() + "\n");
                sBuf.Append("Lf:        " + FrameHeader.Length + "\n");
                sBuf.Append("P:         " + FrameHeader.Precision + "\n");
                sBuf.Append("Y:         " + FrameHeader.ImageHeight + "\n");
                sBuf.Append("X:         " + FrameHeader.ImageWidth + "\n");
                sBuf.Append("Nf:        " + FrameHeader.ComponentCount + "\n");

                // Add values
                for (int i = 0; i < FrameHeader.ComponentCount; i++)
                {
                    sBuf.Append("Comp " + i + ":    ");
                    sBuf.Append("C = " + FrameHeader.Components[i].ComponentId + "; ");
                    sBuf.Append("H = " + FrameHeader.Components[i].HorizontalSampling + "; ");
                    sBuf.Append("V = " + FrameHeader.Components[i].VerticalSampling + "; ");
                    sBuf.Append("Tq = " + FrameHeader.Components[i].QuantizerId + "\n");
                }
            }
            return sBuf.ToString();
        }
    }
}
