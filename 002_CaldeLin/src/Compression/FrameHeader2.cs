/*
 * Holds the fields of a frame header and fills them from a FileIOMgr at its current position. The
 * SOF0, SOF1 and SOF9 codes, and separately SOF2 and SOF10, read the same sequence. That sequence
 * is two 16-bit values into Width and then Height, one precision byte, and then an id, a sampling
 * byte and a quantization table byte for each of four components. Any other code leaves the object
 * untouched and still returns 0. FrameLayout.LoadFrom later splits each sampling byte into its
 * high and low nibble.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.IO;

namespace Compression
{
    /// <summary>
    /// Start of frame markers, non-differential, Huffman coding
    /// </summary>
    class FrameHeader2
    {
        #region methods

        /// <summary>
        /// This function returns jpeg sof information
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="sof"></param>
        /// <param name="markCode"></param>
        /// <returns></returns>
        internal static int ReadFrameHeader(FileIOMgr reader, FrameHeader2 sof, ushort markCode)
        {
            // Any read failure makes the method return -1, and fields read before the failure keep
            // their new values.
            try
            {
                if (markCode == (int)CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOF0
                    || markCode == (int)CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOF1
                    || markCode == (int)CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOF9)
                {
                    // Fifteen reads in all, two 16-bit values and thirteen bytes, taken whether or
                    // not the frame has four components.
                    sof.Width = reader.ReadInt16();
                    sof.Height = reader.ReadInt16();
                    sof.Precision = reader.ReadByte();
                    sof.ComponentOneId = reader.ReadByte();
                    // Once FrameLayout splits it, the high nibble is the horizontal factor and the
                    // low nibble the vertical one: 0x21 gives 2 and 1.
                    sof.ComponentOneSampling = reader.ReadByte();
                    sof.ComponentOneQuantTable = reader.ReadByte();
                    sof.ComponentTwoId = reader.ReadByte();
                    sof.ComponentTwoSampling = reader.ReadByte();
                    sof.ComponentTwoQuantTable = reader.ReadByte();
                    sof.ComponentThreeId = reader.ReadByte();
                    sof.ComponentThreeSampling = reader.ReadByte();
                    sof.ComponentThreeQuantTable = reader.ReadByte();
                    sof.ComponentFourId = reader.ReadByte();
                    sof.ComponentFourSampling = reader.ReadByte();
                    sof.ComponentFourQuantTable = reader.ReadByte();
                }
                else if (markCode == (int)CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOF2
                      || markCode == (int)CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.SOF10)
                {
                    sof.Width = reader.ReadInt16();
                    sof.Height = reader.ReadInt16();
                    sof.Precision = reader.ReadByte();
                    sof.ComponentOneId = reader.ReadByte();
                    sof.ComponentOneSampling = reader.ReadByte();
                    sof.ComponentOneQuantTable = reader.ReadByte();
                    sof.ComponentTwoId = reader.ReadByte();
                    sof.ComponentTwoSampling = reader.ReadByte();
                    sof.ComponentTwoQuantTable = reader.ReadByte();
                    sof.ComponentThreeId = reader.ReadByte();
                    sof.ComponentThreeSampling = reader.ReadByte();
                    sof.ComponentThreeQuantTable = reader.ReadByte();
                    sof.ComponentFourId = reader.ReadByte();
                    sof.ComponentFourSampling = reader.ReadByte();
                    sof.ComponentFourQuantTable = reader.ReadByte();
                }
            }
            catch (Exception)
            {
                // Callers see only -1, because the exception itself is discarded.
                return -1;
            }
            return 0;
        }

        #endregion
        internal FrameHeader2()
        {
        }

        /// <summary>
        /// SOF0 marker code
        /// </summary>
        internal static ushort Sof0Marker = 0xffc0;
        /// <summary>
        /// Both are signed 16-bit, so a stored dimension above 32767 reads back negative.
        /// </summary>
        internal short Width;
        internal short Height;
        internal byte Precision;
        internal byte ComponentOneId;
        internal byte ComponentOneSampling;
        internal byte ComponentOneQuantTable;
        internal byte ComponentTwoId;
        internal byte ComponentTwoSampling;
        internal byte ComponentTwoQuantTable;
        internal byte ComponentThreeId;
        internal byte ComponentThreeSampling;
        internal byte ComponentThreeQuantTable;
        internal byte ComponentFourId;
        internal byte ComponentFourSampling;
        internal byte ComponentFourQuantTable;
    }
}
