using System;
using System.Text;
using System.IO;

namespace Compression
{
    /// <summary>
    /// Comment class
    /// </summary>
    internal class CommentMarker : MarkerSegment
    {
       
        /// <summary>
        /// Lc – Comment field length
        /// </summary>
        internal ushort CommentLength;
        /// <summary>
        /// Ri – Comment value
        /// </summary>
        internal ushort CommentParam; 

        /// <summary>
        /// Constructor
        /// </summary>
        internal CommentMarker()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.COM)
        {
        }

        /// <summary>
        /// Make a comment object with the data comming from the given iStrm
        /// </summary>
        /// <param name="o">The given r/w stream</param>
        /// <returns>!0 - No data, 0 - Fine</returns>
        internal override int Read(Stream o)
        {
            // Only two 16-bit values are read, the length and a single parameter, so this segment
            // is expected to be exactly four bytes long.
            try
            {
                // Read the length of comment
                CommentLength = ReadUInt16Checked(o);

                // Read the comment value
                CommentParam = ReadUInt16Checked(o);

                // Assign to Lst the length of the Segment, plus two bytes holding the marker id
                Length = CommentLength + 2;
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
            sBuf.Append("Lr:        " + CommentLength + "\n");
            sBuf.Append("Ri:        " + CommentParam + "\n");
            return sBuf.ToString();
        }
    }
}
