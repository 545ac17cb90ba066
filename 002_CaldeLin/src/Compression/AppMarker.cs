/*
 * Reads an application segment body from a stream: the big-endian length field, then that length
 * minus two payload bytes. It renders the payload as text, each byte shown in hex and as a
 * character. Read must succeed before Describe, since Describe walks Payload.
 */
using System;
using System.Text;
using CaldeLin.Imaging.Basic;

namespace Compression
{
    /// <summary>
    /// Application marker
    /// </summary>
    class AppMarker : MarkerSegment
    {
        internal AppMarker(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker m) : base(m)
        {
        }

        #region methods
        /// <summary>
        /// read information
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal override int Read(System.IO.Stream reader)
        {
            try
            {
                // The length field counts its own two bytes, so a value of 16 here gives 14
                // payload bytes.
                PayloadLength = this.ReadUInt16Checked(reader);
                Payload = new byte[PayloadLength - 2];
                for (int i = 0; i < PayloadLength - 2; i++)
                {
                    Payload[i] = this.ReadByteChecked(reader);
                }
                // Adds the two marker bytes: a field of 16 gives Length 18.
                Length = PayloadLength + 2;
            }
            catch (Exception)
            {
                // Reached when the stream ends early, or when a field below 2 makes the array size
                // negative and the allocation throws.
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        internal override string Describe()
        {
            StringBuilder s = new StringBuilder();
            s.Append(base.Describe());
            s.Append("\n");
            s.Append("Marker:    " + Code + "\n");
            s.Append("Lp:        " + PayloadLength + "\n");
            s.Append("Ap:        ");
            for (int i = 0; i < Payload.Length; i++)
            {
                s.Append(Payload[i].ToString("X2") + "(" + (char)Payload[i] + ") ");
                // Starts a new indented line after every tenth byte.
                if ((i % 10 == 9))
                    s.Append("\n" + "           ");
            }
            s.Append("\n");
            return s.ToString();
        }
        #endregion


        #region member
        internal ushort PayloadLength;
        internal byte[] Payload;
        #endregion    
    }
}
