/*
 * Holds the state Jbig2Parser resumes from between calls. It keeps a growing byte buffer with a
 * read position, the parse state, and the segment headers read so far with the index of the next
 * one whose data are due. It also keeps the pages built so far with the current page index. An
 * embedded stream has no file header and starts at a segment header. An optional parent stream's
 * processed segments are also searched by FindSegment.
 */
using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Codec.Inner;
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;

namespace Jbig2Callbacks
{
    internal class Jbig2Stream
    {
        /// <summary>
        /// This is the callback used when none is given; it ignores the message and returns 0.
        /// </summary>
        internal static int LogMessage(Object context, String message, Jbig2Severity severity, int code)
        {
            return 0;
        }
        internal Jbig2Stream(JBIG2StreamMode streamMode, Jbig2Stream parentCtx, MessageCallback errorHandler, Object errorHandlerData)
        {
            if (errorHandler == null)
            {
                errorHandler = new MessageCallback(Jbig2Stream.LogMessage);
            }
            this.streamMode = streamMode;
            this.parent = parentCtx;
            this.messageCallback = errorHandler;
            this.callbackData = errorHandlerData;
            this.FileState = (streamMode == JBIG2StreamMode.EMBEDDED ? JBIG2FileState.SEQUENTIAL_SEGMENT_HEADER : JBIG2FileState.FILE_HEADER);
            this.ResetBuffer();
            segmentCount = 0;
            segments = new List<Jbig2SegmentHeader>();
            segmentIndex = 0;
            pageIndex = 0;
            pages = new List<PageState>();
        }
        private void ResetBuffer()
        {
            buffer = null;
            bufferLength = 0;
            readPosition = 0;
            dataLength = 0;
        }
        /// <summary>
        /// Returns the smallest power-of-two multiple of 1024 that holds byteCount: for 3000 it
        /// tries 1024, then 2048, and returns 4096.
        /// </summary>
        private int GetBufferSize(int byteCount)
        {
            int ret = MinBufferLength;
            while (ret < byteCount)
            {
                ret <<= 1;
            }
            return ret;
        }
        internal int GetAvailableBytes()
        {
            return dataLength - readPosition;
        }
        internal int GetReadPosition()
        {
            return readPosition;
        }
        internal byte[] GetBuffer()
        {
            return buffer;
        }
        /// <summary>
        /// Only moves the read position forward by advance. Nothing compares it with the data
        /// length, so callers check availability first.
        /// </summary>
        internal void GenericRegionDecoder(int advance)
        {
            this.readPosition += advance;
        }
        /// <summary>
        /// Copies at most the available bytes and returns how many were taken.
        /// </summary>
        internal int ReadBytes(byte[] ptr, int offset, int length)
        {
            int count = Math.Min(this.GetAvailableBytes(), length);
            Array.Copy(this.buffer, this.readPosition, ptr, offset, count);
            this.GenericRegionDecoder(count);
            return count;
        }

        /// <summary>
        /// ReadByte and ReadInt32 do not check how many bytes remain; DecodeSegments counts the
        /// available bytes before calling them.
        /// </summary>
        internal byte ReadByte()
        {
            byte ret = this.buffer[this.readPosition];
            this.GenericRegionDecoder(1);
            return ret;
        }

        internal int ReadInt32()
        {
            int ret = BigEndianReader.ReadInt32(buffer, readPosition);
            this.GenericRegionDecoder(4);
            return ret;
        }

        /// <summary>
        /// Positions from GetReadPosition and the array from GetBuffer are stale after this call,
        /// because unread bytes are moved to index 0 and may move to a new array.
        /// </summary>
        internal void AppendData(byte[] dataPos, int nLength)
        {
            if (this.buffer == null)
            {
                this.bufferLength = this.GetBufferSize(nLength);
                this.buffer = new byte[this.bufferLength];
                readPosition = 0;
                dataLength = 0;
            }
            else if (this.dataLength + nLength > this.bufferLength)
            {
                int nRemainLength = GetAvailableBytes();
                // The unread bytes are moved to the front of the same array when at most half the
                // buffer has been consumed and the unread plus new bytes fit; Array.Copy handles
                // the overlapping ranges. With a 1024-byte buffer, position 300, 1000 bytes held
                // and 200 arriving, 700 bytes move to the front and the data end at 900. Otherwise
                // a larger power-of-two buffer receives the unread bytes.
                if (this.readPosition <= this.bufferLength >> 1 && nRemainLength + nLength <= this.bufferLength)
                {
                    Array.Copy(this.buffer, this.readPosition, this.buffer, 0, nRemainLength);
                }
                else
                {
                    int usedStreamBufferLength = this.GetBufferSize(nRemainLength + nLength);
                    byte[] usedStream = new byte[usedStreamBufferLength];
                    Array.Copy(this.buffer, this.readPosition, usedStream, 0, nRemainLength);
                    this.buffer = usedStream;
                    this.bufferLength = usedStreamBufferLength;
                }
                this.dataLength -= this.readPosition;
                this.readPosition = 0;
            }
            Array.Copy(dataPos, 0, this.buffer, this.dataLength, nLength);
            this.dataLength += nLength;
        }

        /// <summary>
        /// A pending segment whose length is -1 takes every remaining byte as its data and is
        /// decoded now. The current page is then marked complete, so pages must hold an entry at
        /// pageIndex.
        /// </summary>
        internal int CompletePage()
        {
            if (segmentIndex != segmentCount)
            {
                Jbig2SegmentHeader segment = segments[segmentIndex];
                if ((segment.yi & 0xFFFFFFFF) == 0xFFFFFFFF)
                {
                    segment.yi = (dataLength - readPosition);
                    Jbig2Parser.DecodeSegmentData(this, segment, buffer, readPosition);
                    readPosition += segment.yi;
                    segmentIndex++;
                }
            }
            pages[pageIndex].wv = Jbig2PageState.JBIG2_PAGE_COMPLETE;
            return 0;
        }

        /// <summary>
        /// Hands out the first complete page and marks it returned, so each page is returned once;
        /// null when none is ready.
        /// </summary>
        internal Jbig2Page GetCompletedPage()
        {
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].wv == Jbig2PageState.JBIG2_PAGE_COMPLETE)
                {
                    pages[i].wv = Jbig2PageState.JBIG2_PAGE_RETURNED;
                    return pages[i].xf.wp();
                }
            }
            return null;
        }
        /// <summary>
        /// Matches the page by reference and returns 1 when no page holds that image.
        /// </summary>
        internal int ReleasePage(Jbig2Page image)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].xf == image)
                {
                    image.D();
                    pages[i].wv = Jbig2PageState.JBIG2_PAGE_RELEASED;
                    return 0;
                }
            }
            return 1;
        }
        /// <summary>
        /// Searches only segments already processed, newest first, so for a repeated number the
        /// latest wins. It then tries the parent's processed segments and returns null if none
        /// match.
        /// </summary>
        internal Jbig2SegmentHeader FindSegment(uint segment_number)
        {
            int i = 0;

            for (i = segmentIndex - 1; i >= 0; i--)
            {
                if (segments[i].SegNum == segment_number)
                {
                    return segments[i];
                }
            }
            if (parent == null)
            {
                return null;
            }
            for (i = parent.segmentIndex - 1; i >= 0; i--)
            {
                if (parent.segments[i].SegNum == segment_number)
                {
                    return parent.segments[i];
                }
            }
            return null;
        }
        /// <summary>
        /// There is no bounds check, so callers must keep segmentIndex below segmentCount.
        /// </summary>
        internal Jbig2SegmentHeader GetCurrentSegment()
        {
            return segments[segmentIndex];
        }


        internal void AdvanceSegment()
        {
            segmentIndex++;
        }

        internal int AddSegment(Jbig2SegmentHeader segment)
        {
            segments.Add(segment);
            segmentCount = segmentCount + 1;
            return segmentCount;
        }

        internal bool AllSegmentsProcessed()
        {
            return segmentIndex == segmentCount;
        }
        /// <summary>
        /// The new page is appended and becomes the current page.
        /// </summary>
        internal PageState CreatePage()
        {
            PageState ret = new PageState();
            this.pageIndex = pages.Count;
            this.pages.Add(ret);
            return ret;
        }
        internal int GetCurrentPageIndex()
        {
            return pageIndex;
        }
        /// <summary>
        /// Returns null before the first page is created.
        /// </summary>
        internal PageState GetCurrentPage()
        {
            if (pageIndex >= pages.Count)
            {
                return null;
            }
            return pages[pageIndex];
        }
        private byte fileHeaderFlags;

        internal byte FileHeaderFlags
        {
            get { return fileHeaderFlags; }
            set { fileHeaderFlags = value; }
        }
        private int numberOfPages;
        internal int NumberOfPage
        {
            get { return numberOfPages; }
            set { numberOfPages = value; }
        }

        private JBIG2StreamMode streamMode;
        private const int MinBufferLength = 1024;
        internal const int InitialOffset = 0;
        private Jbig2Stream parent;
        private MessageCallback messageCallback;
        private Object callbackData;
        /// <summary>
        /// The invariant is 0 ≤ readPosition ≤ dataLength ≤ bufferLength. Bytes before readPosition
        /// are consumed, bytes up to dataLength are unread input, and bufferLength is the array's
        /// size.
        /// </summary>
        private byte[] buffer;
        private int bufferLength;
        private int readPosition;
        private int dataLength;
        internal JBIG2FileState FileState;
        private System.Collections.Generic.List<Jbig2SegmentHeader> segments;
        /// <summary>
        /// segmentCount tracks segments.Count. segmentIndex is the next segment whose data are due,
        /// and every segment below it has been processed.
        /// </summary>
        private int segmentCount;
        private int segmentIndex;
        private int pageIndex;
        private System.Collections.Generic.List<PageState> pages;
    }
}
