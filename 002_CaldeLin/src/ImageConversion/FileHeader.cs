/*
 * Builds the file header: an 8-byte signature, a flags byte whose bits 0 and 1 back IsSequential
 * and UnknownPageCount, and a 4-byte big-endian page count written only when the count is known.
 * GetLength therefore returns 9 or 13, matching what WriteHeader writes.
 */
namespace ImageConversion
{
    internal class FileHeader
    {
		private static byte[] signature = new byte[]
		{
			151,
			74,
			66,
			50,
			13,
			10,
			26,
			10
		};
		private byte flags;
		private uint pageCount;

		internal FileHeader()
		{
		}
		internal int GetLength()
		{
			return 9 + (this.UnknownPageCount ? 0 : 4);
		}
		internal int WriteHeader(byte[] data, int offset)
		{
			int position = offset;
			position += SegmentBase.WriteBigEndian (data, position, FileHeader.signature);
			position += SegmentBase.WriteBigEndian (data, position, this.flags);
			if (!this.UnknownPageCount) {
				position += SegmentBase.WriteBigEndian (data, position, this.pageCount);
			}
			// Returns the sum of the sizes reported by each WriteBigEndian call.
			return position - offset;
		}
		internal bool IsSequential
		{
			get
			{
				return (this.flags & 1) != 0;
			}
			set
			{
				if (value) {
					this.flags |= 1;
				} else {
					this.flags &= 254;
				}
			}
		}
		internal bool UnknownPageCount
		{
			get
			{
				return (this.flags & 2) != 0;
			}
			set
			{
				if (value) {
					this.flags |= 2;
				} else {
					this.flags &= 253;
				}
			}
		}
		internal uint PageCount
		{
			get
			{
				return this.pageCount;
			}
			set
			{
				this.pageCount = value;
			}
		}
    }
}
