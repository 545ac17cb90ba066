/*
 * Reads the fixed fields of a JFIF or an Adobe application segment from a FileIOMgr at its current
 * position into new header objects. Both readers start with a 5-byte identifier, and neither fails
 * when it does not match.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.IO;

namespace Compression
{
    /// <summary>
    /// JFIF (application information marker)
    /// </summary>
    class HeaderReader
    {
        #region methods
        /// <summary>
        /// extract jfif information
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static JfifHeader ReadJfif(FileIOMgr reader)
        {
            JfifHeader jfif = new JfifHeader();
            reader.ReadBytes(jfif.Identifier, 0, 5);
            // Only the first four bytes are compared; the fifth is read but not checked.
            if (jfif.Identifier[0] == 'J' && jfif.Identifier[1] == 'F' && jfif.Identifier[2] == 'I' && jfif.Identifier[3] == 'F')
            {
                jfif.Version = reader.ReadInt16();
                jfif.Units = reader.ReadByte();
                jfif.XDensity = reader.ReadInt16();
                jfif.YDensity = reader.ReadInt16();
                jfif.ThumbnailWidth = reader.ReadByte();
                jfif.ThumbnailHeight = reader.ReadByte();
            }
            else
            {
                // Skips the nine bytes the other branch would read, so the reader ends at the same
                // place either way. The fields keep their defaults, such as zero densities.
                reader.SeekCurrent(5 + 4);
            }
            return jfif;
        }

        #endregion
        /// <summary>
        /// extract adobe information
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static AdobeSegment ReadAdobe(FileIOMgr reader)
        {
            AdobeSegment jci = new AdobeSegment();
            // No check happens here: 5 + 2 + 2 + 2 + 1 = 12 bytes are always read, and
            // AdobeSegment.IsValid tests the first byte afterwards.
            reader.ReadBytes(jci.Signature, 0, 5);
            jci.Version = reader.ReadInt16();
            jci.Flags0 = reader.ReadInt16();
            jci.Flags1 = reader.ReadInt16();
            jci.Transform = reader.ReadByte();
            return jci;
        }
    }
}
