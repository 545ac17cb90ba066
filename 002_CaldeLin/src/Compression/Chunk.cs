namespace Compression {
    /// <summary>
    /// Describes a span within Data, given by Offset and Length.
    /// </summary>
    class Chunk {
        internal int Offset;
        internal int Length;
        internal byte[] Data;
        internal int Index;

        internal Chunk() {
        }
    }
}
