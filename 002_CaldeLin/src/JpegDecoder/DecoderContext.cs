/*
 * Groups the lookup arrays, counters and interval bounds that decoding code shares into one
 * mutable object with no methods; each field starts at its default, so every array is null until
 * assigned.
 */
using CaldeLin.Imaging.Basic.IO;

namespace JpegDecoder
{
    internal class DecoderContext
    {
        internal byte[] HuffmanBits;

        internal byte[] HuffmanCodes;

        internal byte[] HuffmanSizes;

        internal byte[] HuffmanValues;

        internal byte[] LookupBytes;

        internal byte[] MaskBytes;

        /// <summary>
        /// ShiftTable holds shorts, unlike the byte lookup arrays, so its entries can be negative
        /// or exceed 255.
        /// </summary>
        internal short[] ShiftTable;

        internal byte[] ScratchBuffer;

        internal int[] Offsets;

        internal int[] MinCodes;

        internal int[] MaxCodes;

        internal int[] ValuePointers;

        internal short[] ComponentIndices;

        internal short[] ComponentCounts;

        internal short[] BlockRows;

        internal int StreamPosition;

        internal ChannelTables Reader;

        internal int RemainingBits;

        internal int TotalBits;

        /// <summary>
        /// Only a reference is kept; this class neither opens nor disposes the file manager.
        /// </summary>
        internal FileIOMgr FileIo;

        internal int Cursor;

        internal int Precision;

        internal int Restart;

        internal int Selector;

        internal int Sampling;

        internal int Threshold;

        internal int Level;

        /// <summary>
        /// IntervalA through IntervalH each pair with an End field of the same letter, giving eight
        /// start and end bounds.
        /// </summary>
        internal int IntervalA;

        internal int IntervalAEnd;

        internal int IntervalB;

        internal int IntervalBEnd;

        internal int IntervalC;

        internal int IntervalCEnd;

        internal int IntervalD;

        internal int IntervalDEnd;

        internal int IntervalE;

        internal int IntervalEEnd;

        internal int IntervalF;

        internal int IntervalFEnd;

        internal int IntervalG;

        internal int IntervalGEnd;

        internal int IntervalH;

        internal int IntervalHEnd;
    }
}
