/*
 * Serializes a page-information segment: the segment header, then a fixed 19-byte big-endian body
 * of width, height, two resolutions, a flags byte and a 16-bit striping word. The constructor puts
 * 19 into the header's data length, and ComputeDataLength adds the header's own size, so a caller
 * can size the buffer before WriteSegmentData. The flag and striping properties read or set bits
 * of those two fields.
 */
using CaldeLin.Imaging.Basic.Codec.Inner;

namespace ImageConversion
{
    internal class PageInfoSegment : SegmentBase
    {
		/// <summary>
		/// 4 bytes for each of the four uints, plus 1 for flags and 2 for striping.
		/// </summary>
		private const int DataSize = 19;
		internal PageInfoSegment(uint segmentNumber) : base(segmentNumber, JB2SegmentType.PageInformation)
		{
			base.Header.DataLength = DataSize;
		}
		internal override int ComputeDataLength()
		{
			return base.Header.GetSize() + DataSize;
		}
		internal override int WriteSegmentData(byte[] data, int offset)
		{
			int position = offset;
			position += base.Header.Serialize (data, position);
			// Overload resolution on each field's type fixes its width: uint fields write 4 bytes,
			// flags 1 and striping 2.
			position += SegmentBase.WriteBigEndian (data, position, this.width);
			position += SegmentBase.WriteBigEndian (data, position, this.height);
			position += SegmentBase.WriteBigEndian (data, position, this.xRes);
			position += SegmentBase.WriteBigEndian (data, position, this.yRes);
			position += SegmentBase.WriteBigEndian (data, position, this.flags);
			position += SegmentBase.WriteBigEndian (data, position, this.striping);
			return position - offset;
		}
		internal uint Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}
		internal uint Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}
		internal uint XRes
		{
			get
			{
				return this.xRes;
			}
			set
			{
				this.xRes = value;
			}
		}
		internal uint YRes
		{
			get
			{
				return this.yRes;
			}
			set
			{
				this.yRes = value;
			}
		}
		internal bool IsLossLess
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
		internal bool contains_refinements
		{
			get
			{
				return (this.flags & 2) != 0;
			}
		}
		internal bool default_pixel
		{
			get
			{
				return (this.flags & 4) != 0;
			}
		}
		/// <summary>
		/// Bits 3 and 4 of flags, giving a value from 0 to 3.
		/// </summary>
		internal byte default_operator
		{
			get
			{
				return (byte)((this.flags & 24) >> 3);
			}
		}
		internal bool aux_buffers
		{
			get
			{
				return (this.flags & 32) != 0;
			}
		}
		internal bool operator_override
		{
			get
			{
				return (this.flags & 64) != 0;
			}
		}
		internal byte reserved
		{
			get
			{
				return (byte)((this.flags & 128) >> 4);
			}
		}
		internal bool IsStriped
		{
			get
			{
				return (this.striping & 32768) != 0;
			}
			set
			{
				if (value) {
					this.striping |= 32768;
				} else {
					this.striping &= 32767;
				}
			}
		}
		/// <summary>
		/// Low 15 bits of striping; the setter keeps bit 15 and truncates the value, so 40000 is
		/// stored as 7232.
		/// </summary>
		internal int MaxStripeSize
		{
			get
			{
				return (int)(this.striping & 32767);
			}
			set
			{
				this.striping = (ushort)((this.striping & 32768) | ((ushort)value & 32767));
			}
		}
		private uint width;
		private uint height;
		private uint xRes;
		private uint yRes;
		private byte flags;
		private ushort striping;
    }
}
