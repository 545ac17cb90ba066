using System;
using System.Collections.Generic;
using System.Collections;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// Manager for JPEG segment data.
    /// </summary>
    public class JPGSegmentMgr
    {
        int segmentSOI;
        int segmentEOI;
        int segmentFrameHdr;
        Dictionary<int, Segment> qTables;
        Dictionary<int, Segment> dcTables;
        Dictionary<int, Segment> acTables;
        List<Segment> jpgTables;
        byte[] imgDatas;

        /// <summary>
        /// Constructor method.
        /// </summary>
        public JPGSegmentMgr()
        {
            // Starting with an empty array lets the getters run before SetSegmentData without a
            // null reference.
            imgDatas = new byte[0];
            qTables = new Dictionary<int, Segment>();
            dcTables = new Dictionary<int, Segment>();
            acTables = new Dictionary<int, Segment>();
            jpgTables = new List<Segment>();
        }

        internal void SetSegmentData(byte[] datas)
        {
            // The caller's array is kept by reference, so later changes to it show through every
            // getter.
            this.imgDatas = datas;
        }

        /// <summary>
        /// Get all data of the JPEG image.
        /// </summary>
        /// <returns>Return a byte array for all data of the JPEG image. Return null if failed.</returns>
        public byte[] GetAllSegments()
        {
            try
            {
                // This returns a copy, so callers cannot change the stored image bytes.
                byte[] datas = new byte[imgDatas.Length];
                Array.Copy(imgDatas, 0, datas, 0, datas.Length);

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get all data except Q table, Huffan DC and AC table segment of the JPEG image.
        /// </summary>
        /// <param name="fFull">Specify whether the segments are got include SOI and EOI markers.</param>
        /// <returns>Return a byte array for all data except Q table, Huffan DC and AC table segment of the JPEG image. Return null if failed.</returns>
        public byte[] GetFrameSegment(bool fFull)
        {
            if (!fFull)
            {
                return getAllFrameSegment();
            }
            else
            {
                return getAllFrameSegmentFull();
            }
        }

        /// <summary>
        /// Get all Q table, Huffan DC and AC table segment of the JPEG image.
        /// </summary>
        /// <returns>Return a byte array for all Q table, Huffan DC and AC table.</returns>
        public byte[] GetAllTables()
        {
            int length = 0;
            for (int i = 0; i < jpgTables.Count; i++)
            {
                length += jpgTables[i].Length;
            }

            byte[] datas = new byte[length];
            int offsetDest = 0;
            for (int i = 0; i < jpgTables.Count; i++)
            {
                Array.Copy(imgDatas, jpgTables[i].Offset, datas, offsetDest, jpgTables[i].Length);
                offsetDest += jpgTables[i].Length;
            }

            return datas;
        }

        /// <summary>
        /// Extract all Q table, Huffan DC and AC table segment of the JPEG image.
        /// </summary>
        /// <param name="jpgData">Specify the JPEG byte array.</param>
        /// <param name="hasStartEnd">Specify whether the segments are extracted include SOI and EOI markers.</param>
        /// <returns>Return a byte array for all Q table, Huffan DC and AC table. Return an empty byte array if failed.</returns>
        public static byte[] ExtractTables(byte[] jpgData, bool hasStartEnd)
        {
            List<byte[]> myList = new List<byte[]>();

            int totalLength = 0;
            try
            {
                int i = 0;
                while (i < jpgData.Length)
                {
                    // A marker needs two bytes, so a lone trailing byte ends the scan instead of
                    // reading past the array.
                    if (i + 1 == jpgData.Length)
                    {
                        break;
                    }
                    byte marker0 = jpgData[i];
                    byte marker1 = jpgData[i + 1];

                    if ((marker0 == 0xFF && marker1 == 0xDB)
                        || (marker0 == 0xFF && marker1 == 0xC4))
                    {
                        // The two bytes after the marker are a big-endian segment length that
                        // counts themselves but not the marker, so the whole segment is tlen + 2
                        // bytes; for example, bytes 0x00 0x43 give 67 + 2 = 69 bytes copied.
                        int tlen = (jpgData[i + 2] << 8) + jpgData[i + 3];
                        byte[] seg = new byte[tlen + 2];

                        Array.Copy(jpgData, i, seg, 0, seg.Length);
                        myList.Add(seg);
                        totalLength += seg.Length;
                        i = i + tlen + 2;
                        continue;
                    }

                    // Scanning stops at the start-of-scan marker, so only tables that come before
                    // the first scan are collected.
                    if ((marker0 == 0xFF && marker1 == 0xDA))
                    {
                        break;
                    }

                    // A byte that does not start a table marker advances the scan by one, so
                    // markers inside other segments' payloads can still be matched.
                    i++;
                }

            }
            catch (Exception)
            {
            }

            if (totalLength > 0)
            {
                try
                {
                    if (hasStartEnd)
                    {
                        // Four extra bytes hold the SOI marker at the front and the EOI marker at
                        // the end that wrap the copied tables.
                        byte[] huffTable = new Byte[totalLength + 4];

                        huffTable[0] = 0xFF;
                        huffTable[1] = 0xD8;
                        int n = 2;
                        foreach (byte[] b in myList)
                        {
                            Array.Copy(b, 0, huffTable, n, b.Length);
                            n += b.Length;
                        }
                        huffTable[huffTable.Length - 2] = 0xFF;
                        huffTable[huffTable.Length - 1] = 0xD9;

                        return huffTable;
                    }
                    else
                    {
                        byte[] huffTable = new byte[totalLength];
                        int n = 0;
                        foreach (byte[] b in myList)
                        {
                            Array.Copy(b, 0, huffTable, n, b.Length);
                            n += b.Length;
                        }

                        return huffTable;
                    }
                }
                catch (Exception)
                {
                }
            }

            // This empty result covers both the case of no tables found and a failure while
            // assembling them.
            return new byte[0];
        }

        /// <summary>
        /// Builds inclusive [first, last] byte ranges from the frame header to just before EOI,
        /// cutting out each table segment that lies after the frame header, and joins those ranges.
        /// </summary>
        byte[] getAllFrameSegment()
        {
            int start = segmentFrameHdr;
            int end = segmentEOI;

            // Sorting by offset keeps the cut-out ranges in file order; two tables at the same
            // offset would make Add throw here, outside the try.
            SortedList<int, Segment> table = new SortedList<int, Segment>();
            foreach (Segment info in qTables.Values)
            {
                table.Add(info.Offset, info);
            }
            foreach (Segment info in dcTables.Values)
            {
                table.Add(info.Offset, info);
            }
            foreach (Segment info in acTables.Values)
            {
                table.Add(info.Offset, info);
            }

            List<int> segList = new List<int>();
            segList.Add(start);
            foreach (int offset in table.Keys)
            {
                // Tables at or before the frame header already fall outside the copied range, so
                // only later ones split it.
                if (table[offset].Offset > start)
                {
                    // A table's bytes follow the marker, the length and its class/Id byte, five
                    // bytes in all, so its segment runs from Offset - 5 to the table's end. Tables
                    // that share a segment give overlapping cuts, which leave empty ranges.
                    segList.Add(table[offset].Offset - 6);
                    segList.Add(table[offset].Offset + table[offset].Length);
                }
            }
            // The last range ends one byte before EOI, so the EOI marker itself is left out.
            segList.Add(end - 1);

            try
            {
                int totalLength = 0;
                for (int i = 0; i < segList.Count / 2; i++)
                {
                    // A start past its end means two cut-outs touch or overlap, and that empty
                    // range is skipped in both passes so the sizes agree.
                    if (segList[i * 2] <= segList[i * 2 + 1])
                    {
                        totalLength += (segList[i * 2 + 1] - segList[i * 2] + 1);
                    }
                }

                byte[] datas = new byte[totalLength];
                int offsetDest = 0;
                for (int i = 0; i < segList.Count / 2; i++)
                {
                    if (segList[i * 2] <= segList[i * 2 + 1])
                    {
                        int length = segList[i * 2 + 1] - segList[i * 2] + 1;
                        Array.Copy(imgDatas, segList[i * 2], datas, offsetDest, length);
                        offsetDest += length;
                    }
                }

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

        byte[] getAllFrameSegmentFull()
        {
            // Skipping two bytes leaves out the SOI marker, and end one byte before EOI leaves out
            // the EOI marker, so the result is everything between them.
            int start = segmentSOI + 2;
            int end = segmentEOI - 1;

            try
            {
                byte[] datas = new byte[end - start + 1];
                Array.Copy(imgDatas, start, datas, 0, datas.Length);

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void AddTableSegment(int offset, int length)
        {
            jpgTables.Add(new Segment(offset, length));
        }

        internal void AddQTable(int id, int offset, int length)
        {
            // Dictionary.Add throws on a repeated ID, so each ID may be registered only once per
            // table kind.
            qTables.Add(id, new Segment(offset, length));
        }

        /// <summary>
        /// Get all Q table IDs of the JPEG image.
        /// </summary>
        /// <returns>Return a List for all Q table IDs of the JPEG image. Return an empty collection on failed.</returns>
        public List<int> GetQTableIDs()
        {
            if (qTables.Count == 0)
            {
                return new List<int>();
            }

            // The IDs are copied into a new list, so the caller cannot change the stored keys
            // through it.
            return new List<int>(qTables.Keys);
        }

        /// <summary>
        /// Get Q table of the JPEG image with the Q table ID specified.
        /// </summary>
        /// <param name="id">Specify the Q table ID.</param>
        /// <returns>Return a byte array for all Q table segment with the ID specified. Return 
        /// an empty byte array if the ID is not found. Return null if failed.</returns>
        public byte[] GetQTable(int id)
        {
            if (!qTables.ContainsKey(id))
            {
                return new byte[0];
            }

            int offset = qTables[id].Offset;
            int length = qTables[id].Length;

            try
            {
                byte[] datas = new byte[length];
                Array.Copy(imgDatas, offset, datas, 0, datas.Length);

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void AddDCTable(int id, int offset, int length)
        {
            dcTables.Add(id, new Segment(offset, length));
        }

        /// <summary>
        /// Get all DC Huffan table IDs of the JPEG image.
        /// </summary>
        /// <returns>Return a List for all DC Huffan table IDs of the JPEG image. Return an empty collection on failed.</returns>
        public List<int> GetDCTableIDs()
        {
            if (dcTables.Count == 0)
            {
                return new List<int>();
            }

            return new List<int>(dcTables.Keys);
        }

        /// <summary>
        /// Get DC Huffan table of the JPEG image with the table ID specified.
        /// </summary>
        /// <param name="id">Specify the DC Huffan table ID.</param>
        /// <returns>Return a byte array for all DC Huffan table with the ID specified. Return 
        /// an empty byte array if the ID is not found. Return null if failed.</returns>
        public byte[] GetDCTable(int id)
        {
            if (!dcTables.ContainsKey(id))
            {
                return new byte[0];
            }

            int offset = dcTables[id].Offset;
            int length = dcTables[id].Length;

            try
            {
                byte[] datas = new byte[length];
                Array.Copy(imgDatas, offset, datas, 0, datas.Length);

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void AddACTable(int id, int offset, int length)
        {
            acTables.Add(id, new Segment(offset, length));
        }

        /// <summary>
        /// Get all AC Huffan table IDs of the JPEG image.
        /// </summary>
        /// <returns>Return a List for all AC Huffan table IDs of the JPEG image. Return an empty collection on failed.</returns>
        public List<int> GetACTableIDs()
        {
            if (acTables.Count == 0)
            {
                return new List<int>();
            }

            return new List<int>(acTables.Keys);
        }

        /// <summary>
        /// Get AC Huffan table of the JPEG image with the table ID specified.
        /// </summary>
        /// <param name="id">Specify the AC Huffan table ID.</param>
        /// <returns>Return a byte array for all AC Huffan table with the ID specified. Return 
        /// an empty byte array if the ID is not found. Return null if failed.</returns>
        public byte[] GetACTable(int id)
        {
            if (!acTables.ContainsKey(id))
            {
                return new byte[0];
            }

            int offset = acTables[id].Offset;
            int length = acTables[id].Length;

            try
            {
                byte[] datas = new byte[length];
                Array.Copy(imgDatas, offset, datas, 0, datas.Length);

                return datas;
            }
            catch (Exception)
            {
                return null;
            }
        }

       internal string GetSegmentSummary()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // The offsets are written in decimal here, while table offsets below use hex.
            sb.Append("SOI Address: " + segmentSOI+"\n");
            sb.Append("EOI Address: " + segmentEOI + "\n");
            sb.Append("SOF Address: " + segmentFrameHdr + "\n");
            if (qTables.Count > 0)
            {
                sb.Append("Q Table: " + "\n");
                foreach (int id in qTables.Keys)
                {
                    sb.Append("  Table " + id + 
                        ": offset = 0x" + qTables[id].Offset.ToString("X2") + 
                        "; length = " + qTables[id].Length +
                        "\n");
                }
            }
            if (dcTables.Count > 0)
            {
                sb.Append("DC Table: " + "\n");
                foreach (int id in dcTables.Keys)
                {
                    sb.Append("  Table " + id + 
                        ": offset = 0x" + dcTables[id].Offset.ToString("X2") +
                        "; length = " + dcTables[id].Length +
                        "\n");
                }
            }
            if (acTables.Count > 0)
            {
                sb.Append("AC Table: " + "\n");
                foreach (int id in acTables.Keys)
                {
                    sb.Append("  Table " + id +
                        ": offset = 0x" + acTables[id].Offset.ToString("X2") +
                        "; length = " + acTables[id].Length +
                        "\n");
                }
            }

 
            return sb.ToString();
        }

        /// <summary>
        /// Get or set the offset of the Start-Of-Image segment.
        /// </summary>
        internal int OffsetSOI
        {
            get { return segmentSOI; }
            set { segmentSOI = value; }
        }

        /// <summary>
        /// Get or set the offset of the End-Of-Image segment.
        /// </summary>
        internal int OffsetEOI
        {
            get { return segmentEOI; }
            set { segmentEOI = value; }
        }

        /// <summary>
        /// Get or set the offset of the Frame-Header.
        /// </summary>
        internal int OffsetFrameHdr
        {
            get { return segmentFrameHdr; }
            set { segmentFrameHdr = value; }
        }



        internal class Segment
        {
            internal int Offset;
            internal int Length;
            internal Segment()
            {
            }
            internal Segment(int offset, int length)
            {
                this.Offset = offset;
                this.Length = length;
            }
        }
    }
}
