/*
 * Base for all segment types. It stores the marker code and a length, and supplies a default Read
 * that consumes nothing and a one-line Describe that subclasses extend. It also supplies two
 * stream readers that throw, rather than return -1, at the end of the stream. Subclasses that read
 * a body set Length to the length field plus 2, which covers the marker bytes too.
 */
using System;
using System.Text;
using CaldeLin.Imaging.Basic;

namespace Compression
{
    /// <summary>
    /// Parent of other Marker
    /// </summary>
    class MarkerSegment
    {     
        private CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker marker;
        private int length;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="code"></param>
        internal MarkerSegment(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker code)
        {
            marker = code;
        }

        #region methods


        /// <summary>
        /// read JPEG information
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal virtual int Read(System.IO.Stream reader)
        {
            // The default is for segments without a body, counting the two marker bytes alone.
            length = 2;
           
            return 0;
        }

        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        internal virtual string Describe()
        {
            StringBuilder s = new StringBuilder();
            // Produces, for example, Marker: SOI; Length = 2, with no trailing newline.
            s.Append("Marker: " + marker + "; Length = " + length);
            return s.ToString();
        }

        /// <summary>
        /// read one byte
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected byte ReadByteChecked(System.IO.Stream reader)
        {
            int value = reader.ReadByte();
            if (value == -1)
            {
                // Throwing lets callers read whole structures in one try block and map any
                // shortfall to -1.
                throw new Exception("out of stream range");
            }
            return (byte)value;
        }

        /// <summary>
        /// read two bytes
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected ushort ReadUInt16Checked(System.IO.Stream reader)
        {
            int i0 = reader.ReadByte();
            if (i0 == -1)
            {
                throw new Exception("out of stream range");
            }
            int i1 = reader.ReadByte();
            if (i1 == -1)
            {
                throw new Exception("out of stream range");
            }
            // Big-endian: bytes 0x01 then 0x2C give 300.
            return (ushort)((i0 << 8) + i1);
        }
        #endregion


        /// <summary>
        /// Marker Code
        /// </summary>
        internal CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker Code
        {
            get { return marker; }
        }

        /// <summary>
        /// Marker length
        /// </summary>
        internal int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }
    }
}
