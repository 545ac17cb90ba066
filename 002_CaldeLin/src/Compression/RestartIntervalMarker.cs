using System;
using System.Text;
using System.IO;

namespace Compression
{
    /// <summary>
    /// Restart interval (DRI) marker
    /// </summary>
    internal class RestartIntervalMarker : MarkerSegment
    {
       
        /// <summary>
        /// Lr – Restart interval segment length
        /// </summary>
        internal ushort SegmentLength;
        /// <summary>
        /// Ri – Restart interval
        /// </summary>
        internal ushort RestartInterval; 

        /// <summary>
        /// Constructor
        /// </summary>
        internal RestartIntervalMarker()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.DRI)
        {
        }

        /// <summary>
        /// Make a restart interval object with the data comming from the given iStrm
        /// </summary>
        /// <param name="o">The given r/w stream</param>
        /// <returns>!0 - No data, 0 - Fine</returns>
        internal override int Read(Stream o)
        {
            // Only two 16-bit values are read, the length and a single parameter, so this segment
            // is expected to be exactly four bytes long.
            try
            {
                // Read the length of the segment
                SegmentLength = ReadUInt16Checked(o);

                // Read the restart interval
                RestartInterval = ReadUInt16Checked(o);

                // Assign to Lst the length of the Segment, plus two bytes holding the marker id
                Length = SegmentLength + 2;
            }
            catch (Exception)
            {
                // Failures are caught and reported as -1, so a truncated stream never escapes this
                // method as an exception.
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Convert the object to printable string
        /// </summary>
        /// <returns>The message string</returns>
        internal override string Describe()
        {
            // Allocate return StringBuffer
            StringBuilder sBuf = new StringBuilder();

            // Add the base description
            sBuf.Append(base.Describe());

            // Add values
            sBuf.Append("Marker:    " + Code.ToString() + "\n");
            sBuf.Append("Lr:        " + SegmentLength + "\n");
            sBuf.Append("Ri:        " + RestartInterval + "\n");
            return sBuf.ToString();
        }
    }
}
