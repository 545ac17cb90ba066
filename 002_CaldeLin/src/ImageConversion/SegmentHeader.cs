/*
 * Holds the fields of a JBIG2 segment header and writes them in their variable-length form.
 * GetSize predicts the byte count from the segment number, the number of referred segments and the
 * page association. Serialize writes the fields and throws if the count it wrote differs from
 * GetSize, so the two must change together. Segment writers call GetSize first to lay out their
 * output array.
 */
using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner;

namespace ImageConversion
{
    internal class SegmentHeader
    {
        internal SegmentHeader()
        {
            segmentNumber = 0;
            flags = 0;
            pageAssociation = 0;
            dataLength = 0;
            referredSegments = new List<uint>();
        }

        /// <summary>
        /// Referred segment numbers take 1 byte while this segment's number is at most 256, 2 bytes
        /// up to 65536, and 4 bytes beyond that; the parser uses the same thresholds.
        /// </summary>
        private int GetReferenceWidth()
        {
            if (segmentNumber <= 256)
            {
                return 1;
            }
            if (segmentNumber <= 65536)
            {
                return 2;
            }
            return 4;
        }

        /// <summary>
        /// Adds the 4-byte segment number, the flag byte, the referred-segment count field, the
        /// referred numbers, the page association and the 4-byte data length. With no references
        /// and page 1 that is 4 + 1 + 1 + 0 + 1 + 4 = 11. With 10 references on segment 300 it is 4
        /// + 1 + (4 + 2) + 20 + 1 + 4 = 36.
        /// </summary>
        internal int GetSize()
        {
            int size = 4;
            size += 1;
            int refNum = referredSegments.Count;
            if (refNum <= 4)
            {
                size += 1;
            }
            else
            {
                // The long form is a 4-byte count plus one retain bit for this segment and one per
                // referred segment, rounded up to whole bytes: 10 references need (10 + 1 + 7) / 8
                // = 2.
                size += 4 + ((refNum + 1 + 7) / 8);
            }
            int refWidth = this.GetReferenceWidth();
            size += refWidth * refNum;
            size += (pageAssociation <= 255 ? 1 : 4);
            size += 4;
            return size;
        }

        internal int Serialize(byte[] dataArray, int offset)
        {
            int iniOffset = offset;
            offset += SegmentBase.WriteBigEndian(dataArray, offset, segmentNumber);
            offset += SegmentBase.WriteBigEndian(dataArray, offset, flags);
            int refNum = this.referredSegments.Count;
            if (refNum <= 4)
            {
                // In the short form the count fills the top three bits and the retain bit is bit
                // 0, so two references with retain set give 0x41.
                byte refCnt = (byte)((refNum << 5));
                if (retainBit)
                {
                    refCnt |= (byte)(0x1);
                }
                offset += SegmentBase.WriteBigEndian(dataArray, offset, refCnt);
            }
            else
            {
                // All three top bits set mark the long form, and a reader detects it by that
                // pattern; the low 29 bits carry the count.
                uint refCountAndRetainBits = (uint)(UInt32)(7u << 29 | (uint)(refNum));
                offset += SegmentBase.WriteBigEndian(dataArray, offset, refCountAndRetainBits);

                byte retainBits = 0;
                if (retainBit)
                {
                    retainBits |= (byte)(0x1);
                }
                offset += SegmentBase.WriteBigEndian(dataArray, offset, retainBits);
                // The first retain byte covers this segment and seven references. The zero bytes
                // for the rest bring the total up to GetSize: 10 references add (10 - 7 + 7) / 8 =
                // 1 byte.
                if (refNum > 7)
                {
                    byte[] tmp = new byte[(refNum - 7 + 7) / 8];
                    offset += SegmentBase.WriteBigEndian(dataArray, offset, tmp);
                }
            }
            int refWidth = this.GetReferenceWidth();
            foreach (var refSegNum in this.referredSegments)
            {
                switch (refWidth)
                {
                    case 1:
                        offset += SegmentBase.WriteBigEndian(dataArray, offset, (byte)(refSegNum & 0xFF));
                        break;
                    case 2:
                        offset += SegmentBase.WriteBigEndian(dataArray, offset, (ushort)(refSegNum & 0xFFFF));
                        break;
                    case 4:
                        offset += SegmentBase.WriteBigEndian(dataArray, offset, (uint)refSegNum);
                        break;
                }
            }
            // Uses the same 1-or-4-byte choice for the page association as GetSize.
            if (this.pageAssociation <= 255)
            {
                offset += SegmentBase.WriteBigEndian(dataArray, offset, (byte)(pageAssociation & 0xFF));
            }
            else
            {
                offset += SegmentBase.WriteBigEndian(dataArray, offset, pageAssociation);
            }
            offset += SegmentBase.WriteBigEndian(dataArray, offset, dataLength);
            if (offset - iniOffset != this.GetSize())
            {
                throw new Exception("invalid size");
            }
            return offset - iniOffset;
        }

        private uint segmentNumber;
        internal uint SegmentNumber
        {
            get
            {
                return segmentNumber;
            }
            set
            {
                segmentNumber = value;
            }
        }

        private byte flags;
        /// <summary>
        /// The segment type occupies the low six bits of the flag byte; bits 6 and 7 belong to
        /// PageAssoSize and DeferredNonRetain.
        /// </summary>
        internal JB2SegmentType SegmentType
        {
            get
            {
                return (JB2SegmentType)(flags & 0x3F);
            }
            set
            {
                flags |= (byte)((int)value & 0x3F);
            }
        }
        internal bool PageAssoSize
        {
            get
            {
                return ((flags & 0x40) != 0);
            }
            set
            {
                if (value)
                {
                    flags |= (0x40);
                }
                else
                {
                    flags &= unchecked((byte)(~(0x40)));
                }
            }
        }
        internal bool DeferredNonRetain
        {
            get
            {
                return ((flags & 0x80) != 0);
            }
            set
            {
                if (value)
                {
                    flags |= (0x80);
                }
                else
                {
                    flags &= unchecked((byte)(~(0x80)));
                }
            }
        }

        private System.Collections.Generic.List<UInt32> referredSegments = null;
        private uint pageAssociation;
        internal uint PageAssociation
        {
            get
            {
                return pageAssociation;
            }
            set
            {
                pageAssociation = value;
            }
        }
        private uint dataLength;
        internal uint DataLength
        {
            get
            {
                return dataLength;
            }
            set
            {
                dataLength = value;
            }
        }
        private bool retainBit = false;
        internal bool RetainBit
        {
            get
            {
                return retainBit;
            }


            set
            {
                retainBit = value;
            }
        }
    }
}
