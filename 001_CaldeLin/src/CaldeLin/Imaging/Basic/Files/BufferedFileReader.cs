using FontParsing;

namespace CaldeLin.Imaging.Basic.Files
{
    /// <summary>
    /// A cursor over the bytes of a whole font file. Reading a byte does not move the cursor;
    /// Advance and SetPosition do.
    /// </summary>
    internal class BufferedFileReader
    {
        private readonly byte[] data;
        private int position;

        /// <summary>
        /// fileData holds the whole file, so the stream and the buffer size are not needed to read it.
        /// </summary>
        internal BufferedFileReader(BinaryStream stream, byte[] fileData, long bufSize)
        {
            this.data = fileData;
        }

        internal int Curr
        {
            get { return this.position; }
        }

        internal byte ReadByte()
        {
            return this.data[this.position];
        }

        internal void Advance(int count)
        {
            this.position += count;
        }

        internal void SetPosition(int position)
        {
            this.position = position;
        }

        internal bool IsAtLastByte()
        {
            return this.position >= this.data.Length - 1;
        }

        internal bool IsOutOfRange()
        {
            return this.position < 0 || this.position >= this.data.Length;
        }

        internal void SeekFromEnd(int offset)
        {
            this.position = this.data.Length - 1 + offset;
        }
    }
}
