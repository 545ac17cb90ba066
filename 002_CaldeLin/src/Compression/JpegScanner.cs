/*
 * Scans a whole JPEG stream from its start and builds an ordered list of the marker segments it
 * finds, each with the stream offset of its 0xFF byte, then dumps that list as text. Parse reads
 * byte by byte, and each 0xFF plus the next byte forms a code that CreateSegment turns into a
 * typed segment object. For most recognized types the segment's own Read consumes its body, so
 * scanning resumes after it. Any error while parsing prints its message and empties the list, so
 * Open still returns a scanner, but its Dump is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Compression
{
    /// <summary>
    /// jpeg file
    /// </summary>
    class JpegScanner
    {
        /// <summary>
        /// Initialize
        /// </summary>
        internal JpegScanner()
        {
            source = null;
            segments = new List<SegmentRecord>();
        }

        /// <summary>
        /// open jpeg file, and extract all marker information
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        internal static JpegScanner Open(System.IO.Stream stream)
        {
            // A null stream gives null, while a stream that fails to parse still gives a scanner,
            // but one with no segments.
            if (stream == null)
            {
                return null;
            }
            JpegScanner jpg = new JpegScanner();
            jpg.source = stream;
            jpg.Parse();
            return jpg;

        }

        #region marker io
        /// <summary>
        /// Maps a 16-bit code to a segment object; Parse only ever passes values from 0xFF00 to
        /// 0xFFFF.
        /// </summary>
        internal static MarkerSegment CreateSegment(int code)
        {
            MarkerSegment marker = null;
            if ((code & 0xff00) != 0xff00)
            {
                //不是标记
                marker = new MarkerSegment(JPGMarker.INVALID);
                return marker;
            }
            if (code == 0xff00)
            {
                //请参考JPEG 掩码为 0xFF00 的字节用于转义，在数据流中的实际意义为 0xFF00
                marker = new MarkerSegment(JPGMarker.UNDEF);
                return marker;
            }
            try
            {
                ushort value = (ushort)code;
                if (value == (ushort)JPGMarker.SOI || value == (ushort)JPGMarker.EOI)
                {
                    marker = new StandaloneMarkerSegment((JPGMarker)value);
                    return marker;
                }
                else if (value == (ushort)JPGMarker.DRI)
                {
                    marker = new RestartIntervalMarker();
                    return marker;
                }
                else if (value == (ushort)JPGMarker.DHT)
                {
                    marker = new HuffmanMarker();
                    return marker;
                }
                else if (value == (ushort)JPGMarker.COM)
                {
                    marker = new CommentSegment();
                    return marker;
                }
                else if (value == (ushort)JPGMarker.DQT)
                {
                    marker = new QuantizationMarker();
                    return marker;
                }
                else if (value == (ushort)JPGMarker.SOS)
                {
                    marker = new ScanMarker();
                    return marker;
                }
                else if (value == (ushort)JPGMarker.SOF0 || value == (ushort)JPGMarker.SOF1
                    || value == (ushort)JPGMarker.SOF2 || value == (ushort)JPGMarker.SOF3
                    || value == (ushort)JPGMarker.SOF5 || value == (ushort)JPGMarker.SOF6
                    || value == (ushort)JPGMarker.SOF7 || value == (ushort)JPGMarker.SOF9
                    || value == (ushort)JPGMarker.SOF9 || value == (ushort)JPGMarker.SOF10
                    || value == (ushort)JPGMarker.SOF11 || value == (ushort)JPGMarker.SOF13
                    || value == (ushort)JPGMarker.SOF14 || value == (ushort)JPGMarker.SOF15)
                {
                    // Every listed start-of-frame code shares FrameMarker, which receives the
                    // exact code.
                    marker = new FrameMarker((JPGMarker)value);
                    return marker;
                }
                else if (value >= (ushort)JPGMarker.APP0 && value <= (ushort)JPGMarker.APP15)
                {
                    marker = new AppMarker((JPGMarker)value);
                    return marker;
                }
                else
                {
                    // Any other code, including unassigned ones, gets a plain segment whose Read
                    // sets Length to 2 without consuming bytes.
                    marker = new MarkerSegment((JPGMarker)(ushort)(code & 0xffff));
                    return marker;
                }
            }
            catch (Exception)
            {
                // Any exception while building a segment yields UNDEF, which Parse skips without
                // recording.
                marker = new MarkerSegment(JPGMarker.UNDEF);
                return marker;
            }
        }
        void Parse()
        {
            try
            {
                int l_curdata = -1;
                // Seek needs a seekable stream; on one that is not, the exception lands in the
                // catch below and the list stays empty.
                source.Seek(0, System.IO.SeekOrigin.Begin);
                while ((l_curdata = source.ReadByte()) != -1)
                {
                    if (l_curdata == 0xff)
                    {
                        l_curdata = source.ReadByte();
                        if (l_curdata == -1)
                        {
                            //end of file
                            break;
                        }

                        // Adding 0xFF00 to the second byte rebuilds the code: 0xFF followed by
                        // 0xD8 gives 0xFFD8.
                        MarkerSegment marker = CreateSegment(l_curdata + 0xff00);

                        // No record is made for UNDEF or for a code whose value is 0. Stuffed
                        // 0xFF00 pairs in scan data fall into the UNDEF case.
                        if ((ushort)marker.Code != 0 && marker.Code != JPGMarker.UNDEF)
                        {
                            // Position is now just past the two marker bytes, so subtracting 2
                            // gives the offset of the 0xFF.
                            segments.Add(new SegmentRecord(source.Position - 2, marker));
                            if (marker.Code == JPGMarker.SOI || marker.Code == JPGMarker.EOI)
                            {
                                // For SOI and EOI the call reads nothing and only sets Length to
                                // 2.
                                if (marker.Read(source) != 0)
                                {
                                    // Any failed Read throws, which ends the whole scan at the
                                    // catch and discards every segment found so far.
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code == JPGMarker.DRI)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code == JPGMarker.COM)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code == JPGMarker.DHT)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code == JPGMarker.DAC)
                            {
                                // DAC is recorded but not read, so its body bytes are scanned as
                                // ordinary data and its Length stays 0.
                                continue;
                            }
                            else if (marker.Code == JPGMarker.DQT)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code == JPGMarker.SOS)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code >= JPGMarker.SOF0 && marker.Code <= JPGMarker.SOF15)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code >= JPGMarker.APP0 && marker.Code <= JPGMarker.APP15)
                            {
                                if (marker.Read(source) != 0)
                                {
                                    throw new Exception(marker.Code + ": invalid structure");
                                }
                            }
                            else if (marker.Code >= JPGMarker.RST0 && marker.Code <= JPGMarker.RST7)
                            {
                                // Restart markers have no body, so only Length is set, and the
                                // bytes after them keep being scanned.
                                marker.Length = 2;
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is printed, so callers learn of the failure only through the
                // empty list.
                Console.WriteLine(ex.Message);
                segments.Clear();
            }
        }



        /// <summary>
        /// Each line starts with the offset in eight hex digits, so an SOI at the start of the file
        /// begins with [0x00000000].
        /// </summary>
        internal string Dump()
        {
            StringBuilder s = new StringBuilder();
            foreach (SegmentRecord curpair in segments)
            {
                s.Append("[0x" + curpair.Offset.ToString("X8") + "]: " + curpair.Segment.Describe());
                s.Append("\n");
            }
            return s.ToString();
        }
        #endregion

        /// <summary>
        /// Pairs a segment with the stream offset of its 0xFF byte.
        /// </summary>
        private class SegmentRecord
        {
            internal SegmentRecord(long offset, MarkerSegment segment)
            {
                Offset = offset;
                Segment = segment;
            }
            internal long Offset;
            internal MarkerSegment Segment;
        }
        System.IO.Stream source;
        List<SegmentRecord> segments;
    }
}
