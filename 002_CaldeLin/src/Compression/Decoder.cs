/*
 * Holds the working state of a table-driven decoder: Huffman code tables, byte buffers, frame and
 * scan header objects, event hooks and position counters. The constructor allocates the per-symbol
 * arrays and header objects and fills a lookup table that clamps values to a byte. Release drops
 * the references it lists, so those members must not be used after it.
 */
namespace Compression {
    class Decoder {
        internal Decoder() {
            SymbolCounts = new short[256];
            SymbolOffsets = new short[256];
            SymbolCodes = new short[256];
            SymbolLimits = new short[256];
            // LengthPattern is a clamp table, indexed by a value plus 256.
            LengthPattern = new byte[1000];
            int i = 0;
            // Indices 0 to 255 hold 0, so any value from -256 to -1 clamps to 0.
            for (; i < 256; i++) {
                LengthPattern[i] =0;
            }
            // This loop and the next together give index i the value i-256 for i in 256..511, so
            // values 0 to 255 map to themselves. For example, index 300 yields 44, and index 400
            // yields 144.
            for (; i < 384; i++) {
                LengthPattern[i] = (byte)(i - 256);
            }
            for (; i < 512; i++) {
                LengthPattern[i] = (byte)((256 + (i - 512)));
            }
            // Indices 512 to 999 hold 255, so values 256 to 743 clamp to 255. For example, index
            // 600 yields 255.
            for (; i < LengthPattern.Length; i++) {
                LengthPattern[i] = 255;
            }
            Model = new FrameHeader2();
            Reader = new FrameLayout();
            LengthCodes = new short[72];
            LengthBases = new int[72];
            BlockCount = 0;
            RemainingCount = 0;
            CurrentOffset = 0;
            BitOffset = 0;
        }

        /// <summary>
        /// Fields left at null make any later use of this decoder through them fail, so call
        /// Release only once decoding is finished.
        /// </summary>
        internal void Release() {
            SymbolCounts = null;
            SymbolOffsets = null;
            SymbolCodes = null;
            SymbolLimits = null;
            LengthPattern = null;
            Model = null;
            Reader = null;
            LengthCodes = null;
            LengthBases = null;
            WindowBuffer = null;
            OutputBuffer = null;
            InputBuffer = null;
            MainTable = null;
            DistanceTable = null;
            LowDistanceTable = null;
            LengthTable = null;
            RepeatTable = null;
            AlignTable = null;
            TempTable = null;
            BlockStarted = null;
            BlockEnded = null;
            ErrorOccurred = null;
            Completed = null;
            ScratchBuffer = null;
            Context = null;
        }

        internal HuffmanCodeTable MainTable;
        internal HuffmanCodeTable DistanceTable;
        internal HuffmanCodeTable LowDistanceTable;
        internal HuffmanCodeTable LengthTable;
        internal HuffmanCodeTable RepeatTable;
        internal HuffmanCodeTable AlignTable;
        internal HuffmanCodeTable TempTable;
        internal FrameInfo BlockStarted;
        internal FrameInfo BlockEnded;
        internal FrameInfo ErrorOccurred;
        internal FrameInfo Completed;
        internal byte[] InputBuffer;
        internal byte[] OutputBuffer;
        internal byte[] WindowBuffer;
        internal byte[] SpareBuffer;
        internal byte[] LengthPattern;
        internal int BlockCount;
        internal int Position;
        internal byte[] ScratchBuffer;
        internal int Checksum;
        internal short[] SymbolCounts;
        internal short[] SymbolOffsets;
        internal short[] SymbolCodes;
        internal short[] SymbolLimits;
        internal short[] LengthCodes;
        internal int[] LengthBases;
        internal FrameLayout Reader;
        internal FrameHeader2 Model;
        internal ScanHeader2 Context;
        internal int RemainingCount;
        internal int CurrentOffset;
        internal int BitOffset;
        internal byte[] TempBuffer;
        internal byte[] ReadBuffer;
        internal byte[] WriteBuffer;
        internal HuffmanData Header;
        internal int Flags;
    }
}
