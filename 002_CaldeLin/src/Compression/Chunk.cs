namespace Compression {
    /// <summary>
    /// Describes a span within Data, given by Offset and Length.
    /// </summary>
    class Chunk {
        internal int Offset;
        internal int Length;
        internal byte[] Data;
        internal int Index;
        // The colour transform of the Adobe (APP14) segment, or -1 when there is none.
        internal int Transform;

        internal Chunk() {
        }
    }
}
