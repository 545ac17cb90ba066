using System;

namespace Decoding
{
    /// <summary>
    /// Holds offsets, counters, buffers and table references as plain mutable internal fields with
    /// no methods of its own, so the code using it reads and writes them directly.
    /// </summary>
    internal class DecoderState
    {
        internal int ReadOffset;
        internal int WriteOffset;
        internal int BitCount;
        internal int ByteCount;
        internal int LimitCount;
        internal int SegmentLength;
        internal int SegmentCount;
        internal int TotalLength;
        internal byte[][][] ContextBytes;
        internal int Position;
        internal int Marker;
        internal int Low;
        internal int High;
        internal int Mask;
        internal int[] Bounds;
        internal int Threshold;
        internal byte[] Buffer;
        internal byte[] Data;
        internal ej[][][] Tables;
        internal ei[] Segments;
        internal int Index;
        internal ej Current;
        internal CaldeLin.Imaging.Basic.IO.FileIOMgr Reader;
        internal byte[] Scratch;
        internal int Flag;
        
        /// <summary>
        /// Only ContextBytes is allocated here; Buffer, Data, Tables, Segments, Bounds, Scratch,
        /// Current and Reader stay null until set elsewhere.
        /// </summary>
        internal DecoderState()
        {
            this.Index = 0;
            ContextBytes = new byte[2][][];
            // Builds a 2-by-2 jagged shape, but each innermost byte array is left null, so
            // ContextBytes[i][j] must be assigned before it is indexed.
            for (int i = 0; i < 2; i++)
            {
                ContextBytes[i] = new byte[2][];
            }
        }
    }

    /// <summary>
    /// The data is static, so the empty instance constructor is not needed to read QeValues.
    /// </summary>
    internal class ProbabilityTables
    {
        internal ProbabilityTables()
        {
        }
        /// <summary>
        /// Holds 113 entries, the same count as NextStateIndexes, so one index can address both
        /// arrays.
        /// </summary>
        internal static int[] QeValues ={23069, 9606, 4372, 2059, 984, 474, 229, 111, 
		54, 26, 13, 6, 3, 1, 23167, 16165, 11506, 8316, 6073, 4482, 3311, 2465, 
		1839, 1372, 1030, 771, 576, 433, 324, 245, 183, 138, 104, 78, 59, 44, 
		23265, 18508, 14861, 12017, 9759, 7987, 6568, 5400, 4471, 3700, 3067, 
		2552, 2145, 1798, 1485, 1246, 1039, 867, 724, 604, 504, 420, 352, 293, 
		246, 203, 171, 143, 23314, 19716, 16684, 14296, 12264, 10556, 9081, 7903, 
		6825, 5966, 5156, 4508, 3947, 3409, 2998, 2624, 22578, 19740, 17294, 
		15325, 13550, 11950, 10650, 9494, 21872, 19625, 17625, 15906, 14372, 
		12980, 11799, 22184, 20294, 18405, 16847, 15421, 14174, 21041, 19471, 
		17977, 16734, 22055, 20711, 19333, 21911, 20559, 23056, 21794, 23019};
    }
    internal class StateTransitionTables
    {
        internal StateTransitionTables()
        {
        }
        /// <summary>
        /// Holds 113 entries, parallel to QeValues; the class has no methods, so nothing here reads
        /// or checks these values.
        /// </summary>
        internal static int[] NextStateIndexes ={129, 14, 16, 18, 20, 23, 25, 28, 30, 33, 
		35, 9, 10, 12, 143, 36, 38, 39, 40, 42, 43, 45, 46, 48, 49, 51, 52, 54, 
		56, 57, 59, 60, 62, 63, 32, 33, 165, 64, 65, 67, 68, 69, 70, 72, 73, 74, 
		75, 77, 78, 79, 48, 50, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 61, 61, 
		193, 80, 81, 82, 83, 84, 86, 87, 87, 72, 72, 74, 74, 75, 77, 77, 208, 
		88, 89, 90, 91, 92, 93, 86, 216, 95, 96, 97, 99, 99, 93, 223, 101, 102, 
		103, 104, 99, 105, 106, 107, 103, 233, 108, 109, 110, 111, 238, 112, 240};
    }
}
