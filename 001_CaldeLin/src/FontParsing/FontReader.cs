/*
 * Reads big-endian TrueType structures through a BufferedFileReader: integers, Fixed values, tags,
 * the offset table, table records, name and encoding records, cmap formats 0 and 4, head, hhea,
 * hmtx, the TTC header and PANOSE bytes. Every read advances one shared cursor, so each table
 * method must be called with the cursor at the start of its structure. The constructor already
 * reads the first four bytes to set IsTtcFile, leaving the cursor at byte 4, so callers seek
 * before reading tables. Errors surface as plain Exceptions or as a null from ReadBytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLin.Imaging.Basic.Fonts;
using CaldeLin.Imaging.Basic.IO;
    
using CaldeLin.Imaging.Basic.Files;
namespace FontParsing
{
    internal class FontReader
    {
        /// <summary>
        /// 65536 bytes.
        /// </summary>
        internal const int DefaultBufferSize = 0x10000;

        internal bool IsTtcFile;
        internal int ReadCount;
        internal BufferedFileReader DataReader;

        public FontReader(BinaryStream fileIOMgr, byte[] fileData, long bufSize)
        {
            DataReader = new BufferedFileReader(fileIOMgr, fileData, bufSize);
            // Positions at the start so the first four bytes can be tested for the collection tag.
            SeekTo(0);
            IsTtcFile = HasTtcTag();
        }

        private bool HasTtcTag()
        {
            // The "ttcf" tag marks a TrueType collection. In a file shorter than four bytes
            // ReadTag returns null and this call throws.
            if (ReadTag().Equals("ttcf"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public FontReader(BinaryStream fileIOMgr, byte[] fileData)
            : this(fileIOMgr, fileData, DefaultBufferSize)
        {
        }

        /// <summary>
        /// Big-endian: bytes 0x01 0x02 give 258. The check after the first byte throws when no
        /// second byte follows.
        /// </summary>
        internal int ReadUInt16()
        {
            byte[] b = new byte[2];
            b[0] = DataReader.ReadByte();
            if (DataReader.IsAtLastByte())
            {
                throw new Exception("Invalid ushort");
            }
            DataReader.Advance(1);
            b[1] = DataReader.ReadByte();
            DataReader.Advance(1);
            int c = (b[0] << 8) + b[1];
            return c;
        }

        /// <summary>
        /// The bytes are swapped before BitConverter.ToInt16, which reads them in the machine's
        /// byte order (little-endian on common platforms); for example 0xFF 0xFE gives -2.
        /// </summary>
        internal int ReadInt16()
        {
            byte[] b = new byte[2];
            b[0] = DataReader.ReadByte();
            if (DataReader.IsAtLastByte())
            {
                throw new Exception("Invalid ushort");
            }
            DataReader.Advance(1);
            b[1] = DataReader.ReadByte();
            DataReader.Advance(1);
            byte[] c = new byte[2];
            c[0] = b[1];
            c[1] = b[0];
            int d = BitConverter.ToInt16(c, 0);
            return d;
        }

        internal void SeekTo(int b)
        {
            DataReader.SetPosition(b);
        }

        internal void Skip(int b)
        {
            DataReader.Advance(b);
        }

        internal void SeekFromEnd(int b)
        {
            DataReader.SeekFromEnd(b);
        }

        internal int ReadByte()
        {
            byte b = DataReader.ReadByte();
            DataReader.Advance(1);
            return b;
        }

        /// <summary>
        /// Stops at the last byte without advancing past it, so reading exactly the remaining bytes
        /// succeeds but leaves the cursor on the final byte. Fewer than b bytes available gives
        /// null, and b of 0 gives an empty array.
        /// </summary>
        internal byte[] ReadBytes(int b)
        {
            byte[] c = new byte[b];
            int d = 0;
            for (int e = 0; e < b; e++)
            {
                c[e] = DataReader.ReadByte();
                d = e + 1;
                if (DataReader.IsAtLastByte())
                {
                    break;
                }
                DataReader.Advance(1);
            }
            if (d != b)
            {
                return null;
            }
            return c;
        }

        internal float ReadFixed()
        {
            byte[] b = ReadBytes(4);
            if (b == null)
            {
                throw new Exception("invalid Fixed");
            }
            // 16.16 fixed point with both halves unsigned: 00 01 80 00 gives 1.5, and a negative
            // Fixed value reads as a large positive number.
            float c = (float)((b[0] << 8) + b[1] + ((b[2] << 8) + b[3]) / 65536.0);
            return c;
        }

        internal byte[] ReadFourBytes()
        {
            byte[] b = ReadBytes(4);
            return b;
        }

        internal int ReadFWord()
        {
            return ReadInt16();
        }

        internal int ReadUFWord()
        {
            return ReadUInt16();
        }

        internal static string BytesToTag(byte[] b)
        {
            // Each byte becomes one char; any length other than 4 yields null.
            if (b.Length != 4)
            {
                return null;
            }
            char[] c = new char[b.Length];
            for (int d = 0; d < b.Length; d++)
            {
                c[d] = (char)b[d];
            }
            return new string(c);
        }

        /// <summary>
        /// Big-endian accumulation: 00 00 01 00 gives 256. A null array, as ReadFourBytes returns
        /// at the end of data, throws here.
        /// </summary>
        internal static uint BytesToUInt32(byte[] b)
        {
            uint c = 0;
            for (int d = 0; d < b.Length; d++)
            {
                c = c * 0x100;
                c += b[d];
            }
            return c;
        }

        internal uint ReadUInt32()
        {
            return BytesToUInt32(ReadFourBytes());
        }

        internal string ReadTag()
        {
            byte[] b = ReadFourBytes();
            string c = BytesToTag(b);
            return c;
        }

        internal bool AdvanceChecked(int b)
        {
            // The cursor moves before the range check, so it is already out of range when the
            // exception is thrown.
            DataReader.Advance(b);
            if (DataReader.IsOutOfRange())
            {
                throw new Exception("OutOfRange");
            }
            return true;
        }

        internal bool SkipWord()
        {
            AdvanceChecked(2);
            return true;
        }

        internal bool SkipDoubleWord()
        {
            AdvanceChecked(4);
            return true;
        }

        internal void ReadOffsetTable(out offsetTable b)
        {
            // Reads 12 bytes: a Fixed version and then four 16-bit fields.
            b.version = ReadFixed();
            b.numTables = ReadUInt16();
            b.searchRange = ReadUInt16();
            b.entrySelector = ReadUInt16();
            b.rangeShift = ReadUInt16();
        }

        internal void ReadTableRecord(out tRecordEntry b)
        {
            // Reads a 16-byte record: a tag and three 32-bit values.
            b.tag = ReadTag();
            b.checkSum = ReadUInt32();
            b.offset = ReadUInt32();
            b.length = ReadUInt32();
        }

        internal void ReadNameRecord(ref NameRecord b)
        {
            // The cast through byte keeps only the low 8 bits, so 0x0103 becomes 3.
            b.platformID = (CaldeLin.Imaging.Basic.Fonts.PlatformID)(byte)ReadUInt16();
            b.encodingID = (EncodingID)(byte)ReadUInt16();
            b.languageID = ReadUInt16();
            b.nameID = ReadUInt16();
            b.length = ReadUInt16();
            b.offset = ReadUInt16();
        }

        internal void ReadEncodingRecord(out EncodingRecord b)
        {
            b.platformID = (CaldeLin.Imaging.Basic.Fonts.PlatformID)(byte)ReadUInt16();
            b.encodingID = (EncodingID)(byte)ReadUInt16();
            b.offset = ReadUInt32();
        }

        public Dictionary<int, int> readCmap0()
        {
            // Skips the format, length and language fields, then maps each code from 0 to 255 to a
            // one-byte glyph id.
            this.ReadUInt16();
            this.ReadUInt16();
            this.ReadUInt16();

            Dictionary<int, int> cmap = new Dictionary<int, int>();
            for (int i = 0; i <= 255; i++)
            {
                cmap.Add(i, this.ReadByte());
            }

            return cmap;
        }

        internal Dictionary<int, int> ReadCmap4(out cmap4 b)
        {
            b.format = ReadUInt16();
            b.length = ReadUInt16();
            b.language = ReadUInt16();
            b.segCountX2 = ReadUInt16();
            b.searchRange = ReadUInt16();
            b.entrySelector = ReadUInt16();
            b.rangeShift = ReadUInt16();
            b.endCharacter = new List<int>();
            for (int i = 0; i < b.segCountX2 / 2; i++)
            {
                b.endCharacter.Add(ReadUInt16());
            }
            b.reservedPad = ReadUInt16();
            b.startCharacter = new List<int>();
            for (int i = 0; i < b.segCountX2 / 2; i++)
            {
                b.startCharacter.Add(ReadUInt16());
            }
            b.idDelta = new List<int>();
            for (int i = 0; i < b.segCountX2 / 2; i++)
            {
                b.idDelta.Add(ReadInt16());
            }
            b.idRangeOffset = new List<int>();
            for (int i = 0; i < b.segCountX2 / 2; i++)
            {
                b.idRangeOffset.Add(ReadUInt16());
            }
            // The glyph array fills the rest of the subtable after the 16 fixed header bytes and
            // the four segment arrays; length 64 with segCountX2 8 gives (64 - 16 - 32) / 2 = 8
            // entries.
            int glyphId = (b.length - 8 * 2 - b.segCountX2 * 4) / 2;
            b.glyphIdArray = new List<int>();
            for (int i = 0; i < glyphId; i++)
            {
                b.glyphIdArray.Add(ReadUInt16());
            }

            Dictionary<int, int> c = new Dictionary<int, int>();
            // The last segment is never mapped; in format 4 it is the terminating segment.
            for (int i = 0; i < b.segCountX2 / 2 - 1; i++)
            {
                int count = b.endCharacter[i] - b.startCharacter[i] + 1;
                // A segment whose end is below its start is skipped.
                if (count < 1)
                {
                    continue;
                }
                for (int j=0;j<count;j++)
                {
                    int code = b.startCharacter[i] + j;
                    if (b.idRangeOffset[i] == 0)
                    {
                        // Direct mapping adds the signed delta: code 65 with idDelta -29 gives
                        // glyph 36.
                        c[code] = (code + b.idDelta[i]) % (int)0x10000;
                    }
                    else
                    {
                        // idRangeOffset is a byte offset from segment i's own slot. Halving it and
                        // subtracting the remaining slots (segCount - i) lands in glyphIdArray;
                        // for segCount 4, i 1 and offset 8 this gives index 1 + j. An index
                        // outside the array maps the code to glyph 0.
                        int pos = b.idRangeOffset[i] / 2 + j - b.idRangeOffset.Count + i;
                        if (pos < 0 || pos >= b.glyphIdArray.Count)
                        {
                            c[code] = 0;
                            continue;
                        }
                        int glyph = b.glyphIdArray[pos];
                        // A glyph of 0 stays 0; any other glyph gets the delta added, with the
                        // mask wrapping the sum to 16 bits.
                        c[code] = glyph == 0 ? 0 : (glyph + b.idDelta[i]) & 0xFFFF;
                    }
                }
            }

            return c;
        }

        internal void ReadHeadTable(out headTable b)
        {
            // Reads 20 bytes, truncating the two Fixed values to int and keeping
            // checkSumAdjustment and the magic number as raw bytes; the rest of the head table is
            // not read.
            b.TableVersionNumber = (int)ReadFixed();
            b.fontRevision = (int)ReadFixed();
            b.checkSumAdjustment = ReadFourBytes();
            b.magickNumber = ReadFourBytes();
            b.flags = (ushort)ReadUInt16();
            b.unitsPerEm = (ushort)ReadUInt16();
        }

        internal void ReadHheaTable(out hheaTable b)
        {
            // Reads 36 bytes: a Fixed version followed by sixteen 16-bit fields.
            b.version = ReadFixed();
            b.ascender = ReadFWord();
            b.descender = ReadFWord();
            b.lineGap = ReadFWord();
            b.adanvanceWidthMax = ReadUFWord();
            b.minLeftSideBearing = ReadFWord();
            b.minRightSideBearing = ReadFWord();
            b.xMaxExtent = ReadFWord();
            b.careSlopeRise = ReadInt16();
            b.careSlopeRun = ReadInt16();
            b.caretOffset = ReadInt16();
            b.reserved1 = ReadInt16();
            b.reserved2 = ReadInt16();
            b.reserved3 = ReadInt16();
            b.reserved4 = ReadInt16();
            b.metricDataFormat = ReadInt16();
            b.numberOfHmerics = ReadUInt16();
        }

        internal void ReadHmtxTable(int b, int c, hmtxTable d)
        {
            // b is the glyph count and c the number of full metrics; c advance and bearing pairs
            // are read, then b - c bare bearings, appended to lists in d that must already exist.
            // When b is not larger than c, the second loop does not run.
            for (int e = 0; e < c; e++)
            {
                longHorMetric f = new longHorMetric();
                f.advanceWidth = ReadUInt16();
                f.lsb = ReadInt16();
                d.hMetrics.Add(f);
            }
            for (int g = 0; g < b - c; g++)
            {
                d.leftSideBearings.Add(ReadInt16());
            }
        }

        internal TTCHeader ReadTtcHeader()
        {
            // Throws unless the tag is "ttcf"; then reads numFonts 32-bit offsets after the
            // version.
            TTCHeader a = new TTCHeader();
            a.TTCTag = ReadTag();
            if (!a.TTCTag.Equals("ttcf"))
            {
                throw new Exception("Not valid ttc file");
            }
            a.Version = ReadFixed();
            a.numFonts = ReadUInt32();
            a.OffsetTable = new List<uint>();
            for (uint i = 0; i < a.numFonts; i++)
            {
                a.OffsetTable.Add(ReadUInt32());
            }
            return a;
        }

        internal void SeekToTtcFont(int b)
        {
            SeekTo(0);
            TTCHeader a = ReadTtcHeader();
            // b is 1-based, and values above the font count clamp to the last font, so with 3
            // fonts b = 5 reads the third offset. A b of 0 or less indexes below zero and throws.
            if (a.OffsetTable.Count < b)
            {
                b = a.OffsetTable.Count;
            }
            uint d = a.OffsetTable[b - 1];
            SeekTo((int)d);
        }

        internal OS2_PANOSE ReadPanose(int b)
        {
            Skip(b);
            // C# evaluates arguments left to right, so the ten bytes reach the constructor in file
            // order after skipping b bytes. A read past the end makes ReadBytes return null, and
            // indexing it throws.
            OS2_PANOSE a = new OS2_PANOSE(ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0], ReadBytes(1)[0]);
            return a;
        }

    }
}
