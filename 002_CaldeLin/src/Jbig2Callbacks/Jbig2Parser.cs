/*
 * Parses a JBIG2 byte stream incrementally. Each DecodeSegments call appends bytes to the
 * Jbig2Stream and runs its state machine until data run out, an error occurs or the end is
 * reached. The file header, when present, selects sequential order, where each segment header is
 * followed by its data, or random-access order, where all headers come first and their data follow
 * in the same order. Headers are read by ReadSegmentHeader and queued in the stream, and
 * DecodeSegmentData dispatches their data by segment type. The read position moves only past
 * complete headers or complete segment data.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner;
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;

namespace Jbig2Callbacks
{
    internal class Jbig2Parser
    {
        /// <summary>
        /// Returns 0 when it needs more bytes or has consumed everything after the end. It returns
        /// 1 on a bad signature, leftover bytes, an unknown state or an end-of-file segment, and
        /// passes on any non-zero handler result. Because unfinished work stays in ctx, the caller
        /// can call again with the next bytes and parsing resumes where it stopped.
        /// </summary>
        internal static int DecodeSegments(Jbig2Stream ctx, byte[] buf, int len)
        {
            ctx.AppendData(buf, len);
            Jbig2SegmentHeader segment = null;
            bool finished = false;
            while (!finished)
            {
                switch (ctx.FileState)
                {
                    case JBIG2FileState.FILE_HEADER:
                        {
                            // The header is 8 signature bytes and a flag byte, plus a 4-byte page
                            // count when flag bit 1 is clear. The flag byte is peeked before
                            // anything is consumed, so a partial header (under 9 or 13 bytes)
                            // stays in the buffer for the next call.
                            if (ctx.GetAvailableBytes() < 9)
                            {
                                return 0;
                            }
                            if ((ctx.GetBuffer()[ctx.GetReadPosition() + 8] & 2) == 0 && ctx.GetAvailableBytes() < 13)
                            {
                                return 0;
                            }
                            byte[] id = new byte[8];
                            ctx.ReadBytes(id, 0, 8);
                            for (int i = 0; i < 8; i++)
                            {
                                if (id[i] != Jbig2Parser.FileSignature[i])
                                {
                                    return 1;
                                }
                            }
                            ctx.FileHeaderFlags = (ctx.ReadByte());
                            if ((ctx.FileHeaderFlags & 2) == 0)
                            {
                                if (ctx.GetAvailableBytes() < 4)
                                {
                                    return 0;
                                }
                                ctx.NumberOfPage = ctx.ReadInt32();
                            }
                            else
                            {
                                ctx.NumberOfPage = 0;
                            }
                            // Flag bit 0 selects sequential order; otherwise the stream is
                            // random-access.
                            if ((ctx.FileHeaderFlags & 1) != 0)
                            {
                                ctx.FileState = JBIG2FileState.SEQUENTIAL_SEGMENT_HEADER;
                            }
                            else
                            {
                                ctx.FileState = JBIG2FileState.RANDOM_SEGMENT_HEADERS;
                            }
                        }
                        break;
                    case JBIG2FileState.SEQUENTIAL_SEGMENT_HEADER:
                    case JBIG2FileState.RANDOM_SEGMENT_HEADERS:
                        {
                            int headerLen = 0;

                            // An incomplete header makes ReadSegmentHeader return null with
                            // headerLen 0, so the advance does nothing and the call waits for more
                            // data.
                            segment = Jbig2Parser.ReadSegmentHeader(ctx, ctx.GetBuffer(), ctx.GetReadPosition(), ctx.GetAvailableBytes(), out headerLen);
                            ctx.GenericRegionDecoder(headerLen);
                            if (segment == null)
                            {
                                return 0;
                            }
                            ctx.AddSegment(segment);
                            if (ctx.FileState == JBIG2FileState.RANDOM_SEGMENT_HEADERS)
                            {
                                // In random-access order, headers are collected until the type 51
                                // (end-of-file) header arrives, and only then does data parsing
                                // start.
                                if ((segment.HeaderFlags & 63) == 51)
                                {
                                    ctx.FileState = JBIG2FileState.RANDOM_SEGMENT_DATA;
                                }
                            }
                            else
                            {
                                ctx.FileState = JBIG2FileState.SEQUENTIAL_SEGMENT_DATA;
                            }
                        }
                        break;
                    case JBIG2FileState.SEQUENTIAL_SEGMENT_DATA:
                    case JBIG2FileState.RANDOM_SEGMENT_DATA:
                        {
                            segment = ctx.GetCurrentSegment();
                            if ((segment.HeaderFlags & 63) == 51)
                            {
                                ctx.FileState = JBIG2FileState.END_OF_FILE;
                                return 1;
                            }
                            else
                            {
                                // A length of -1 (0xFFFFFFFF read as signed) means no data length
                                // is given, and parsing waits here. CompletePage is the method
                                // that takes the rest of the buffer as such a segment's data. Any
                                // other negative length ends parsing with 1.
                                if (segment.yi == -1)
                                {
                                    return 0;
                                }
                                if (segment.yi < 0)
                                {
                                    ctx.FileState = JBIG2FileState.END_OF_FILE;
                                    return 1;
                                }
                                // Data are decoded only once all of them are in the buffer. The
                                // read position then moves past the whole segment whatever the
                                // handler returned, so a handler that reads fewer bytes does not
                                // shift the next header.
                                if (segment.yi > ctx.GetAvailableBytes())
                                {
                                    return 0;
                                }
                                int ret = Jbig2Parser.DecodeSegmentData(ctx, segment, ctx.GetBuffer(), ctx.GetReadPosition());
                                ctx.GenericRegionDecoder(segment.yi);
                                ctx.AdvanceSegment();
                                if (ctx.FileState == JBIG2FileState.RANDOM_SEGMENT_DATA)
                                {
                                    if (ctx.AllSegmentsProcessed())
                                    {
                                        ctx.FileState = JBIG2FileState.END_OF_FILE;
                                    }
                                }
                                else
                                {
                                    ctx.FileState = JBIG2FileState.SEQUENTIAL_SEGMENT_HEADER;
                                }
                                if (ret != 0)
                                {
                                    ctx.FileState = JBIG2FileState.END_OF_FILE;
                                    return ret;
                                }
                            }
                        }
                        break;
                    case JBIG2FileState.END_OF_FILE:
                        {
                            // Bytes remaining after the end are treated as an error.
                            if (ctx.GetAvailableBytes() != 0)
                            {
                                return 1;
                            }
                            finished = true;
                        }
                        break;
                    default:
                        {
                            return 1;
                        }
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns null and leaves useLen 0 when fewer bytes are present than the header needs;
        /// otherwise useLen is the header size. The smallest header is 11 bytes. If the top three
        /// bits of byte 5 are all set, a 4-byte count and retain-bit bytes follow: for 10
        /// references that is 9 + (10 + 8) / 8 = 11 bytes before the referred numbers.
        /// </summary>
        private static Jbig2SegmentHeader ReadSegmentHeader(Jbig2Stream ctx, byte[] dataArray, int arrayIndex, int length, out int useLen)
        {
            int segLen = arrayIndex;
            useLen = 0;
            if (length < 11)
            {
                return (null);
            }
            Jbig2SegmentHeader segment = new Jbig2SegmentHeader();
            segment.SegNum = BigEndianReader.ReadUInt32(dataArray, segLen);
            segment.HeaderFlags = dataArray[segLen + 4];
            byte flagRef = dataArray[segLen + 5];
            if ((flagRef & 0xE0) == 0xE0)
            {
                UInt32 flags_refcnt;
                flags_refcnt = BigEndianReader.ReadUInt32(dataArray, segLen + 5);
                segment.yf = (int)(flags_refcnt & 0x1FFFFFFF);
                segLen += 9 + (segment.yf + 8) / 8;
            }
            else
            {
                segment.yf = (int)((flagRef) >> 5);
                segLen += 6;
            }
            int refOffset = (segment.SegNum <= 256) ? 1 : ((segment.SegNum <= 65536) ? 2 : 4);
            int pageOffset = (((segment.HeaderFlags & 64) != 0) ? 4 : 1);
            // The sum is computed in long because a 29-bit count times 4 would overflow int.
            // Passing this check keeps every later read in this method within length.
            if (((long)(segLen - arrayIndex) + (long)segment.yf * refOffset + pageOffset + 4) > length)
            {
                return null;
            }
            if (segment.yf != 0)
            {
                // The array is sized yf * refOffset, but only its first yf entries are filled, one
                // per referred segment.
                segment.yg = new uint[segment.yf * refOffset];
                for (int i = 0; i < segment.yf; i++)
                {
                    if (refOffset == 1)
                    {
                        segment.yg[i] = dataArray[segLen];
                    }
                    else if (refOffset == 2)
                    {
                        segment.yg[i] = (uint)BigEndianReader.ReadInt16(dataArray, segLen);
                    }
                    else if (refOffset == 4)
                    {
                        segment.yg[i] = (BigEndianReader.ReadUInt32(dataArray, segLen));
                    }
                    segLen += refOffset;
                }
            }
            else
            {
                segment.yg = null;
            }
            if ((segment.HeaderFlags & 64) != 0)
            {
                segment.yh = BigEndianReader.ReadUInt32(dataArray, segLen);
                segLen += 4;
            }
            else
            {
                segment.yh = dataArray[segLen++];
            }
            // The last four header bytes are read as a signed value into yi, which DecodeSegments
            // uses as the number of data bytes to wait for and skip.
            segment.yi = (int)BigEndianReader.ReadInt32(dataArray, segLen);
            segLen += 4;
            useLen = segLen - arrayIndex;
            segment.yj = null;
            return (segment);
        }
        /// <summary>
        /// Dispatches on the low six bits of the header flags, the JBIG2 segment type; bufLength
        /// here is the offset of the segment data in buf. Types 36 (intermediate generic region)
        /// and 53 (code tables) give 1, and types not listed give 0 and are skipped. Only type 0
        /// has its exceptions caught, which turns them into 1.
        /// </summary>
        internal static int DecodeSegmentData(Jbig2Stream ctx, Jbig2SegmentHeader segment, byte[] buf, int bufLength)
        {
            int ret = 0;
            switch (segment.HeaderFlags & 63)
            {
                case 0:
                    try
                    {
                        ret = J.A(ctx, segment, buf, bufLength);
                    }
                    catch (Exception)
                    {
                        return 1;
                    }
                    break;
                case 4:
                case 6:
                case 7:
                    ret = TextRegionDecoder.b(ctx, segment, buf, bufLength);
                    break;
                case 16:
                    ret = H.aiz(ctx, segment, buf, bufLength);
                    break;
                case 20:
                case 22:
                case 23:
                    ret = H.aja(ctx, segment, buf, bufLength);
                    break;
                case 36:
                    ret = 1;
                    break;
                case 38:
                case 39:
                    ret = Context.aiq(ctx, segment, buf, bufLength);
                    break;
                case 40:
                case 42:
                case 43:
                    ret = RefinementRegionDecoder.a(ctx, segment, buf, bufLength);
                    break;
                case 48:
                    ret = DecodePageInfo(ctx, segment, buf, bufLength);
                    break;
                case 49:
                    ret = DecodeEndOfPage(ctx, segment, buf, bufLength);
                    break;
                case 50:
                    ret = ReadEndOfStripe(ctx, segment, buf, bufLength);
                    break;
                case 51:
                    ctx.FileState = JBIG2FileState.END_OF_FILE;
                    break;
                case 52:
                    // A profiles segment does not change the decoding, so it is passed over.
                    break;
                case 53:
                    ret = 1;
                    break;
                case 62:
                    ret = DecodeExtension(ctx, segment, buf, bufLength);
                    break;
                default:
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Reads the 17-byte region information block in the layout RegionSegmentInfo.Serialize
        /// writes: big-endian 32-bit values at offsets 0, 4, 8 and 12, then a byte at 16 whose low
        /// three bits are also kept as a Jbig2ComposeOp.
        /// </summary>
        internal static ComposeRegionInfo ReadRegionInfo(byte[] buf, int offset)
        {
            ComposeRegionInfo ecs = new ComposeRegionInfo();
            ecs.xx = BigEndianReader.ReadInt32(buf, offset);
            ecs.xy = BigEndianReader.ReadInt32(buf, offset + 4);
            ecs.xz = BigEndianReader.ReadInt32(buf, offset + 8);
            ecs.ya = BigEndianReader.ReadInt32(buf, offset + 12);
            ecs.yc = buf[offset + 16];
            ecs.yb = (Jbig2ComposeOp)(ecs.yc & 0x07);
            return ecs;
        }
        /// <summary>
        /// The first four data bytes select the handler. 0x20000001 and unlisted values return 0,
        /// so those extensions are skipped.
        /// </summary>
        internal static int DecodeExtension(Jbig2Stream ctx, Jbig2SegmentHeader segment, byte[] buf, int bufLength)
        {
            uint extCode = BigEndianReader.ReadUInt32(buf, bufLength);
            switch (extCode)
            {
                case 0x20000000:
                    return (BitReader.ajc(ctx, segment, buf, bufLength));
                case 0x20000002:
                    return (BitReader.ajd(ctx, segment, buf, bufLength));
                case 0x20000001:
                default:
                    return 0;
            }
        }
        internal static void ValidatePageInfo(Jbig2SegmentHeader segment, PageState pageInfo)
        {
        }
        /// <summary>
        /// Before the new page is created, the current page is marked complete if it is still new
        /// and its ww (set from the header's page association) is non-zero. Data shorter than 19
        /// bytes give 1. Those bytes are four 32-bit fields, a flag byte and a 2-byte striping
        /// field.
        /// </summary>
        internal static int DecodePageInfo(Jbig2Stream ctx, Jbig2SegmentHeader segment, byte[] buf, int bufLength)
        {
            PageState curPageInfo = ctx.GetCurrentPage();
            if (curPageInfo != null)
            {
                if (curPageInfo.ww != 0)
                {
                    if (curPageInfo.wv == Jbig2PageState.JBIG2_PAGE_NEW || curPageInfo.wv == 0)
                    {
                        curPageInfo.wv = Jbig2PageState.JBIG2_PAGE_COMPLETE;
                    }
                }
            }
            curPageInfo = ctx.CreatePage();
            curPageInfo.wv = Jbig2PageState.JBIG2_PAGE_NEW;
            curPageInfo.ww = segment.yh;
            if (segment.yi < 19)
            {
                return 1;
            }
            curPageInfo.wy = BigEndianReader.ReadUInt32(buf, bufLength);
            curPageInfo.wx = BigEndianReader.ReadUInt32(buf, bufLength + 4);
            curPageInfo.wz = BigEndianReader.ReadUInt32(buf, bufLength + 8);
            curPageInfo.xa = BigEndianReader.ReadUInt32(buf, bufLength + 12);
            curPageInfo.xe = buf[bufLength + 16];
            ushort striping = BigEndianReader.ReadUInt16(buf, bufLength + 17);
            // The top bit of the striping field marks striping and the low 15 bits hold the stripe
            // size, so 0x8100 gives striping with a size of 256.
            if ((striping & 0x8000) != 0)
            {
                curPageInfo.xc = true;
                curPageInfo.xb = (ushort)(striping & 0x7FFF);
            }
            else
            {
                curPageInfo.xc = false;
                curPageInfo.xb = 0;
            }
            // A second field of 0xFFFFFFFF, an unknown page height in JBIG2, forces striping. The
            // page buffer is then allocated with the stripe size in place of that field.
            if (curPageInfo.wx == 0xFFFFFFFF && !curPageInfo.xc)
            {
                curPageInfo.xc = true;
            }
            curPageInfo.xd = 0;
            ValidatePageInfo(segment, curPageInfo);
            if (curPageInfo.wx == 0xFFFFFFFF)
            {
                curPageInfo.xf = new Jbig2Page((int)curPageInfo.wy, (int)curPageInfo.xb);
            }
            else
            {
                curPageInfo.xf = new Jbig2Page((int)curPageInfo.wy, (int)curPageInfo.wx);
            }
            if (curPageInfo.xf == null)
            {
                return 1;
            }
            // Bit 2 of the page flag byte, passed as 0 or 4, sets the value the page is filled
            // with.
            PixelOps.Fill(ctx, curPageInfo.xf, (curPageInfo.xe & 4));
            return 0;
        }
        /// <summary>
        /// The current page is marked complete first; the method always returns 0.
        /// </summary>
        private static int DecodeEndOfPage(Jbig2Stream ctx, Jbig2SegmentHeader segment, byte[] buf, int bufLength)
        {
            uint curHeight = ctx.GetCurrentPage().ww;
            ctx.CompletePage();
            try
            {
                string filename = @"D:\Test\Page_" + ctx.GetCurrentPageIndex().ToString("D2") + ".bmp";
                c.adm(ctx.GetCurrentPage().xf, filename);
            }
            catch (Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// Stores the 4-byte value at the start of the segment data in the current page's xd; a
        /// page must already exist.
        /// </summary>
        internal static int ReadEndOfStripe(Jbig2Stream ctx, Jbig2SegmentHeader segment, byte[] buf, int bufLength)
        {
            PageState curPageInfo = ctx.GetCurrentPage();
            int ext = BigEndianReader.ReadInt32(buf, bufLength);
            curPageInfo.xd = ext;
            return 0;
        }
        public Jbig2Parser()
        {
        }
        /// <summary>
        /// These are the eight bytes every file header must start with; DecodeSegments compares
        /// them one by one.
        /// </summary>
        private static byte[] FileSignature = { 0x97, 0x4A, 0x42, 0x32, 0x0D, 0x0A, 0x1A, 0x0A };
    }
}
