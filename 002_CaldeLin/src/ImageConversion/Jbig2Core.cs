/*
 * Builds the segment objects the compressor writes: a generic region segment with its region
 * information block, plus end-of-page and end-of-file segments that carry only a header. Each
 * segment reports its full byte length through ComputeDataLength. WriteSegmentData writes
 * big-endian bytes at a given offset and returns the count written, so a caller can size one array
 * and then write the segments back to back.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner;

namespace ImageConversion
{
    internal class GenericRegionSegment : SegmentBase
    {
        /// <summary>
        /// Only the three generic region types are accepted; any other type throws before the
        /// header is set.
        /// </summary>
        internal GenericRegionSegment(uint segNum, JB2SegmentType type)
            : base(segNum, type)
        {
            switch (type)
            {
                case JB2SegmentType.RegionIntermediateGeneric:
                case JB2SegmentType.RegionImmediateGeneric:
                case JB2SegmentType.RegionImmediateLosslessGeneric:
                    break;
                default:
                    throw new Exception("unmatch type: " + type.ToString());
            }
            this.Header.SegmentType = type;
            this.regionInfo = new RegionSegmentInfo();
        }
        /// <summary>
        /// The length is header + 17 bytes of region information + 1 flag byte + the template
        /// offsets + the coded data. With an 11-byte header, 8 offsets and 1000 data bytes that is
        /// 11 + 17 + 1 + 8 + 1000 = 1037. Until GBATs is set it returns 0.
        /// </summary>
        internal override int ComputeDataLength()
        {
            if (null == this.gbAtPixels)
            {
                return 0;
            }
            return this.Header.GetSize() + RegionSegmentInfo.RegionInfoSize + 1 + this.gbAtPixels.Length + dataBytesCount;
        }
        /// <summary>
        /// Writes the header, region information, flag byte and template offsets, but not the coded
        /// data counted in ComputeDataLength; the caller places those bytes directly after.
        /// </summary>
        internal override int WriteSegmentData(byte[] dataArray, int offset)
        {
            int iniOffset = offset;
            offset += this.Header.Serialize(dataArray, offset);
            offset += this.regionInfo.Serialize(dataArray, offset);
            offset += WriteBigEndian(dataArray, offset, flags);
            offset += WriteBigEndian(dataArray, offset, gbAtPixels);
            return offset - iniOffset;
        }
        //====属性======================================
        private RegionSegmentInfo regionInfo;
        internal RegionSegmentInfo RegionInfo
        {
            get { return regionInfo; }
        }

        /// <summary>
        /// Bit 0 is the MMR flag, bits 1–2 the template number, bit 3 typical prediction, and bits
        /// 4–7 are what reserved returns. Only IsTypicalPredict changes it here, so a new segment
        /// reads as arithmetic-coded with template 0.
        /// </summary>
        private byte flags;
        internal bool IsMMR
        {
            get
            {
                return ((flags & 0x01) != 0);
            }
        }
        internal int GBTemplate
        {
            get
            {
                return (flags & 0x06) >> 1;
            }
        }
        internal bool IsTypicalPredict
        {
            get
            {
                return ((flags & 0x8) != 0);
            }
            set
            {
                if (value)
                {
                    flags |= 0x8;
                }
                else
                {
                    flags &= unchecked((byte)(~(0x8)));
                }
            }
        }
        internal byte reserved
        {
            get
            {
                return (byte)((flags & 0xF0) >> 4);
            }
        }

        private sbyte[] gbAtPixels;
        internal sbyte[] GBATs
        {
            get
            {
                return gbAtPixels;
            }
            set
            {
                gbAtPixels = value;
            }
        }

        private int dataBytesCount;
        internal int DataBytesCnt
        {
            get
            {
                return dataBytesCount;
            }
            set
            {
                dataBytesCount = value;
            }
        }
    }

    internal class RegionSegmentInfo
    {
        /// <summary>
        /// Four 32-bit fields plus one byte make 17.
        /// </summary>
        internal const int RegionInfoSize = 4 * 4 + 1;

        internal RegionSegmentInfo()
        {
        }

        /// <summary>
        /// Writes width, height, x, y and the combination byte, big-endian, in that order. X and Y
        /// stay 0 unless set, which places the region at the page's top-left corner.
        /// </summary>
        internal int Serialize(byte[] dataArray, int offset)
        {
            int iniOffset = offset;
            offset += SegmentBase.WriteBigEndian(dataArray, offset, this.width);
            offset += SegmentBase.WriteBigEndian(dataArray, offset, this.height);
            offset += SegmentBase.WriteBigEndian(dataArray, offset, this.x);
            offset += SegmentBase.WriteBigEndian(dataArray, offset, this.y);
            offset += SegmentBase.WriteBigEndian(dataArray, offset, this.combinationOperator);
            return offset - iniOffset;
        }

        private uint width;
        internal uint Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        private uint height;
        internal uint Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        private uint x;
        internal uint X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        private uint y;
        internal uint Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
        private byte combinationOperator;
        /// <summary>
        /// Only the low three bits of the stored byte are read back.
        /// </summary>
        internal int ExtCombineOp
        {
            get
            {
                return combinationOperator & (0x7);
            }
            set
            {
                combinationOperator |= (byte)((value) & 0x7);
            }
        }
    }

    internal class EndOfPageSegment : SegmentBase
    {
        internal EndOfPageSegment(uint segNum)
            : base(segNum, JB2SegmentType.EndOfPage)
        {
        }
        /// <summary>
        /// An end-of-page segment has no data, so its length is its header alone.
        /// </summary>
        internal override int ComputeDataLength()
        {
            return Header.GetSize();
        }
        internal override int WriteSegmentData(byte[] dataArray, int offset)
        {
            return Header.Serialize(dataArray, offset);
        }
    }

    internal class EndOfFileSegment : SegmentBase
    {
        internal EndOfFileSegment(uint segNum)
            : base(segNum, JB2SegmentType.EndOfFile)
        {
        }
        /// <summary>
        /// Like end of page, this segment is only its header, which is also all that
        /// WriteSegmentData writes.
        /// </summary>
        internal override int ComputeDataLength()
        {
            return Header.GetSize();
        }
        internal override int WriteSegmentData(byte[] dataArray, int offset)
        {
            return Header.Serialize(dataArray, offset);
        }
    }
}
