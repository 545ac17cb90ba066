/*
 * Parses TrueType font files and collections held by a FontReader. It finds tables by tag in the
 * table directory, decodes strings from the name table, reads cmap subtables and PANOSE values
 * from OS/2, and reads horizontal metrics from hhea, maxp and hmtx. Most helpers seek the shared
 * reader themselves, so each call leaves the reader at a new position and depends on no earlier
 * one, except for collections. For a collection, GetTable searches the table directory at the
 * reader's current position, so a font must first be selected with SeekToTtcFont. It also defines
 * OS2_PANOSE, the ten-value style record used for font matching.
 */
using System;
using CaldeLin.Imaging.Basic.Fonts;
using System.Collections.Generic;
using System.IO;
using PlatformID = CaldeLin.Imaging.Basic.Fonts.PlatformID;

namespace FontParsing
{
    /// <summary>
    /// Stateless static helpers. All state lives in the FontReader passed in, whose position each
    /// method changes.
    /// </summary>
    class FontTableReader
    {
        /// <summary>
        /// Returns -1 both for a single-font file and for a name that no font in the collection
        /// declares. Otherwise it returns the 1-based font position taken from GetTtcNameIndex.
        /// </summary>
        internal static int FindFontIndex(FontReader reader, string fontName)
        {
            if (reader.IsTtcFile == false)
            {
                return -1;
            }
            Dictionary<string, int> dict = GetTtcNameIndex(reader, 1);
            if (dict.ContainsKey(fontName))
            { return dict[fontName]; }
            return -1;
        }

        /// <summary>
        /// For a collection, a name is kept only if System.Drawing.FontFamily can be built from it.
        /// The constructor throws for a family that is not installed, and that exception is
        /// swallowed, so uninstalled fonts drop out. For a single font, all Windows family names
        /// are returned unchecked.
        /// </summary>
        internal static string[] GetFamilyNames(FontReader reader)
        {
            List<string> name_list = new List<string>();
            if (reader.IsTtcFile == false)
            {
                string[] names = GetNames(reader, 1, 0);
                foreach (var item in names)
                {
                    try
                    {
                        name_list.Add(item);
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                Dictionary<string, int> dict = GetTtcNameIndex(reader, 1);
                foreach (var item in dict.Keys)
                {
                    try
                    {
                        System.Drawing.FontFamily fontfamily = new System.Drawing.FontFamily(item);
                        name_list.Add(item);
                    }
                    catch
                    {

                    }
                }

            }
            return name_list.ToArray();
        }

        /// <summary>
        /// Get The FontName
        /// </summary>
        /// <returns>The English FontFamily</returns>
        internal static string GetFamilyName(FontReader reader)
        {
            // Name ID 1 is the family name. GetName takes the first matching record on any
            // platform, so the language returned depends on the record order in the font.
            return GetName(reader, 1);
        }

        /// <summary>
        /// Get The FontStyle
        /// </summary>
        /// <returns>The English FontStyle</returns> 
        internal static string GetSubfamilyName(FontReader reader)
        {
            return GetName(reader, 2);
        }

        /// <summary>
        /// Get The PostScript FontName
        /// </summary>
        /// <returns>The English PostScript FontStyle</returns>  
        internal static string GetPostScriptName(FontReader reader)
        {
            return GetName(reader, 6);
        }

        /// <summary>
        /// Get all Windows platform names with the given nameID
        /// </summary>
        /// <param name="nameID">nameID = 1 family name：必须；nameID = 2 style/subfamily name：必须；nameID = 4 full name：非必须；nameID = 6 PostScript name：非必须</param>
        /// <param name="platformID">not used</param>
        private static string[] GetNames(FontReader reader, int nameID, int platformID)
        {
            // Table offset read from the directory. For a collection this relies on the reader
            // already sitting at the chosen font's directory.
            tRecordEntry recordName = GetTable(reader, "name");//find the name table

            double tableOffset = recordName.offset;
            reader.SeekTo((int)recordName.offset);
            //read table info about name
            int format = reader.ReadUInt16();
            // Only format 1 is rejected. Any other format value is read as if it were format 0.
            if (format == 1)
            {
                throw new Exception("this name table format hasn't been implemented");
            }
            // The string-storage offset that follows is relative to the start of the name table.
            // Each record's own offset is relative to that storage area.
            int count = reader.ReadUInt16();
            int stringOffset = reader.ReadUInt16();
            NameRecord[] nameRecords = new NameRecord[count];
            int i; 
            // All records are read before any string is decoded, because decoding seeks into the
            // string area and would lose the reader's place in the record list.
            for (i = 0; i < count; i++)
            {
                reader.ReadNameRecord(ref nameRecords[i]);
            }

            List<string> list = new List<string>();
            for (i = 0; i < count; i++)
            {
                if (nameID == nameRecords[i].nameID && nameRecords[i].platformID == PlatformID.Windows)
                {
                    // Example: with the table at 4096, string storage at 512 and a record offset
                    // of 10, the string is read from 4618.
                    ReadStringFromRecord(ref nameRecords[i], (int)(tableOffset + stringOffset + nameRecords[i].offset), reader);
                    // Removes duplicates while keeping the first-seen order. The same name is
                    // often stored once per Windows language.
                    if (!list.Contains(nameRecords[i].nameIDValue))
                    {
                        list.Add(nameRecords[i].nameIDValue);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// readStringFromRecord
        /// </summary>
        /// <param name="nameRecord"></param>
        /// <param name="stringOffset">The current position</param>
        /// <param name="reader"></param>
        private static void ReadStringFromRecord(ref NameRecord nameRecord, int stringOffset, FontReader reader)
        {
            // Fills nameIDValue through the ref parameter, so the caller's array element is
            // updated in place. The reader is left just past the string.
            reader.SeekTo(stringOffset);
            byte[] strbyte = reader.ReadBytes(nameRecord.length);
            nameRecord.nameIDValue = System.Text.Encoding.GetEncoding(GetEncodingName(nameRecord.encodingID)).GetString(strbyte);
        }

        /// <summary>
        /// read the encoding of information
        /// </summary>
        /// <param name="tableEncoding"></param>
        /// <returns></returns>
        private static string GetEncodingName(EncodingID tableEncoding)
        {
            // Maps a name-record encoding ID to an encoding name that
            // System.Text.Encoding.GetEncoding accepts. "unicodeFFFE" is big-endian UTF-16 and
            // "Unicode" is little-endian UTF-16. Unlisted IDs are decoded as ASCII.
            switch (tableEncoding)
            {
                case EncodingID.Big5://Traditional Chinese
                    return "big5";
                case EncodingID.Johab:
                    return "Johab";
                case EncodingID.ShiftJIS://Japanese
                    return "shift_jis";
                case EncodingID.Wansung:
                    return "x-cp20949";
                case EncodingID.Symbol:
                    return "unicodeFFFE";
                case EncodingID.UCS2:
                    return "unicodeFFFE";
                case EncodingID.UCS4:
                    return "Unicode";

                case EncodingID.PRC://Simplified Chinese
                    return "gb2312";

                default:
                    return "ASCII";
            }
        }

        /// <summary>
        /// Unlike GetNames, this takes the first record with a matching name ID on any platform and
        /// decodes it as ASCII, or with its own encoding for a Windows record. If nothing matches,
        /// the last record read is used.
        /// </summary>
        private static string GetName(FontReader reader, int nameID)
        {
            tRecordEntry recordName = GetTable(reader, "name");
            double tableOffset = recordName.offset;
            reader.SeekTo((int)recordName.offset);
            //read table info about name
            int format = reader.ReadUInt16();
            if (format == 1)
            {
                throw new Exception("this name table format hasn't been implemented");
            }
            int count = reader.ReadUInt16();
            int stringOffset = reader.ReadUInt16();
            NameRecord nameRecord = new NameRecord();
            int i;
            // Reads records one at a time and stops at the first match, leaving nameRecord holding
            // it. With a count of zero, nameRecord keeps its default values.
            for (i = 0; i < count; i++)
            {
                reader.ReadNameRecord(ref nameRecord);
                if (nameID == nameRecord.nameID)
                {
                    break;
                }
            }
            int offset = nameRecord.offset;
            reader.SeekTo((int)(tableOffset + stringOffset + offset));
            byte[] strbyte = reader.ReadBytes(nameRecord.length);
            // Only Windows records go through the encoding table. Records from other platforms are
            // read byte-for-byte as ASCII.
            if (nameRecord.platformID == PlatformID.Windows)
            {
                return System.Text.Encoding.GetEncoding(GetEncodingName(nameRecord.encodingID)).GetString(strbyte);
            }
            return System.Text.Encoding.ASCII.GetString(strbyte);
        }

        /// <summary>
        /// Get Macintosh TTF cmap (format 0)
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<int, int> ReadMacCmap(FontReader reader)
        {
            // Scans the encoding records for a Macintosh subtable in format 0 and returns its
            // character-to-glyph map. It returns null when there is none.
            tRecordEntry cmap = GetTable(reader, "cmap");
            reader.SeekTo((int)cmap.offset);
            int version = reader.ReadUInt16();
            int nrSubTable = reader.ReadUInt16();
            EncodingRecord nameRecord = new EncodingRecord();
            for (int i = 0; i < nrSubTable; i++)
            {
                reader.ReadEncodingRecord(out nameRecord);
                if (nameRecord.platformID == PlatformID.Macintosh)
                {
                    // Remembers the position just past this encoding record, so that if the
                    // subtable has the wrong format the scan can go back and read the next record.
                    int pos = reader.DataReader.Curr;
                    reader.SeekTo((int)(cmap.offset + nameRecord.offset));
                    int format = reader.ReadUInt16();
                    if (format == 0)
                    {
                        // Steps back over the format field that was just read, so that readCmap0
                        // starts at the beginning of the subtable.
                        reader.Skip(-2);//reset the pos
                        return (reader.readCmap0());
                    }
                    else
                        reader.SeekTo(pos);//reset the pos
                }
            }
            return null;
        }

        /// <summary>
        /// Get Windows TTF cmap
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<int, int> ReadWindowsCmap(FontReader reader)
        {
            // Receives the parsed format-4 structure, which is not used. Only the returned map
            // reaches the caller.
            cmap4 cmap4;

            tRecordEntry cmapRecord = GetTable(reader, "cmap");
            reader.SeekTo((int)cmapRecord.offset);
            int version = reader.ReadUInt16();
            int subTableCount = reader.ReadUInt16();
            EncodingRecord nameRecord = new EncodingRecord();
            for (int i = 0; i < subTableCount; i++)//countEntriesInCMap
            {
                reader.ReadEncodingRecord(out nameRecord);
                // Only the first Windows subtable in format 4 is used. Windows subtables in other
                // formats are skipped, and null is returned if no format-4 subtable exists.
                if (nameRecord.platformID == PlatformID.Windows)//platform is microsoft
                {
                    int pos = reader.DataReader.Curr;
                    reader.SeekTo((int)(cmapRecord.offset + nameRecord.offset));
                    int format = reader.ReadUInt16();
                    if (format == 4)
                    {
                        reader.Skip(-2);//reset the pos 
                        return (reader.ReadCmap4(out cmap4));
                    }
                    else
                        reader.SeekTo(pos);//reset the pos
                }
            }
            return null;
        }

        internal static OS2_PANOSE ReadPanose(FontReader reader)
        {
            // A collection's table directory is found at its first font.
            if (reader.IsTtcFile)
            {
                reader.SeekToTtcFont(1);
            }
            // Throws from GetTable for a single font with no OS/2 table. ComputePanoseSignature
            // turns that into an empty string, but init in MatchFont lets it propagate.
            tRecordEntry os2Record = GetTable(reader, "OS/2");
            reader.SeekTo((int)os2Record.offset);
            int pos = reader.DataReader.Curr;

            OS2_PANOSE os2Panose = reader.ReadPanose(32);
            return os2Panose;
        }

        /// <summary>
        /// Parses a font held in memory and returns its PANOSE signature. Any exception during
        /// parsing yields an empty string instead.
        /// </summary>
        internal static string ComputePanoseSignature(byte[] standFonts)
        {
            try
            {
                BinaryStream binaryReader = new BinaryStream(new System.IO.MemoryStream(standFonts));
                FontReader readerEx = new FontReader(binaryReader, standFonts);
                return BuildPanoseString(readerEx);
            }
            catch (Exception)
            {
                return "";
            }
            
        }
        /// <summary>
        /// Joins the ten PANOSE values as two-digit lowercase hex, in the order they appear in
        /// OS2_PANOSE. Example: values 2, 11, 6 begin the string "020b06". The result is 20
        /// characters only while every value is between 0 and 255; larger or negative values
        /// produce more digits.
        /// </summary>
        internal static string BuildPanoseString(FontReader reader)
        {
            OS2_PANOSE os2Panose = ReadPanose(reader);
            if (os2Panose == null)
            {
                return null;
            }
            string str = Convert.ToString(os2Panose.BFamilyType, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BSerifStyle, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BWeight, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BProportion, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BContrast, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BStrokeVariation, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BArmStyle, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BLetterform, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BMidline, 16).PadLeft(2, '0')
                + Convert.ToString(os2Panose.BXheight, 16).PadLeft(2, '0');

            return str;
        }

        /// <summary>
        /// Maps each family name to its 1-based font position. Like GetTtcNameIndex, it throws for
        /// a file that is not a collection.
        /// </summary>
        internal static Dictionary<string, int> GetFontNameIndex(FontReader reader)
        {
            return GetTtcNameIndex(reader, 1);
        }

        internal static string GetSubfamilyNameAt(FontReader reader, int index)
        {
            // Selects the font first, because GetName finds the name table through the table
            // directory at the reader's current position.
            reader.SeekToTtcFont(index);
            return GetName(reader, 2);
        }

        /// <summary>
        /// Builds a map from name to the 1-based position of the first font that declares it.
        /// Example: if fonts 1 and 2 both declare "X", then "X" maps to 1. The header is read from
        /// offset 0 before the fonts are visited.
        /// </summary>
        internal static Dictionary<string, int> GetTtcNameIndex(FontReader reader, int nameID)
        {
            if (reader.IsTtcFile == false)
            {
                throw new Exception("this is not a ttc file");
            }
            Dictionary<string, int> result = new Dictionary<string, int>();
            reader.SeekTo(0);
            TTCHeader header = reader.ReadTtcHeader();
            int count = (int)header.numFonts;
            for (int i = 1; i <= count; i++)
            {
                // Positions the reader at font i's table directory so that GetNames reads that
                // font's own name table.
                reader.SeekToTtcFont(i);
                string[] names = GetNames(reader, nameID, 0);
                for (int j = 0; j < names.Length; j++)
                {
                    if (!result.ContainsKey(names[j]))
                    {
                        result.Add(names[j], i);
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Character-to-metrics map for one font in a collection. Every step moves the reader, so
        /// the font is selected again before each table lookup. It returns an empty map when the
        /// font has no Windows format-4 cmap.
        /// </summary>
        internal static Dictionary<int, GlyphMetrics> GetGlyphMetricsAt(FontReader reader, int index)
        {
            reader.SeekToTtcFont(index);
            int curr = reader.DataReader.Curr;
            Dictionary<int, int> charToGlyph = ReadWindowsCmap(reader);
            Dictionary<int, GlyphMetrics> charToMetrics = new Dictionary<int, GlyphMetrics>();
            if (charToGlyph == null)
            {
                return charToMetrics;
            }
            reader.SeekToTtcFont(index);
            tRecordEntry eentry = GetTable(reader, "hmtx");
            reader.SeekToTtcFont(index);
            int num_glyph = GetNumGlyphs(reader);//glyphNum
            reader.SeekToTtcFont(index);
            int num_hmetric = GetNumberOfHMetrics(reader);//hr

            reader.SeekTo((int)eentry.offset);
            hmtxTable hmtxTable = new hmtxTable();
            hmtxTable.hMetrics = new List<longHorMetric>();
            hmtxTable.leftSideBearings = new List<int>();
            reader.ReadHmtxTable(num_glyph, num_hmetric, hmtxTable);
            foreach (int item in charToGlyph.Keys)
            {
                int curr1 = charToGlyph[item];
                // Glyphs below numberOfHMetrics have their own advance-width and side-bearing
                // pair. Later glyphs share the last advance width and take their side bearing from
                // the trailing list. Example: with 100 pairs, glyph 105 gets
                // hMetrics[99].advanceWidth and leftSideBearings[5].
                if (charToGlyph[item] <= num_hmetric - 1)
                {
                    GlyphMetrics metric = new GlyphMetrics();
                    longHorMetric longHorMetric = hmtxTable.hMetrics[charToGlyph[item]];
                    metric.AdvanceWidth = longHorMetric.advanceWidth;
                    metric.Lsb = longHorMetric.lsb;
                    charToMetrics.Add(item, metric);
                }
                else if (charToGlyph[item] <= num_glyph)
                {
                    GlyphMetrics metric = new GlyphMetrics();
                    metric.AdvanceWidth = hmtxTable.hMetrics[num_hmetric - 1].advanceWidth;
                    metric.Lsb = hmtxTable.leftSideBearings[charToGlyph[item] - num_hmetric];
                    charToMetrics.Add(item, metric);
                }

            }
            return charToMetrics;
        }

        /// <summary>
        /// Reads the offset table from wherever the reader currently is; it does not seek to 0.
        /// Unlike the single-font branch of GetTable, it returns the last record read when no tag
        /// matches, instead of throwing.
        /// </summary>
        internal static tRecordEntry LocateTableRecord(FontReader reader, string str)
        {
            offsetTable offsetTable;
            reader.ReadOffsetTable(out offsetTable);
            tRecordEntry recordEntry = new tRecordEntry();
            for (int i = 0; i < offsetTable.numTables; i++)
            {
                reader.ReadTableRecord(out recordEntry);
                if (recordEntry.tag.Equals(str))
                {
                    break;
                }
            }

            return recordEntry;
        }

        internal static headTable ReadHeadTable(FontReader reader)
        {
            tRecordEntry record = GetTable(reader, "head");
            double tableOffset = record.offset;
            reader.SeekTo((int)tableOffset);
            headTable headTable = new headTable();
            reader.ReadHeadTable(out headTable);
            return headTable;
        }

        internal static int GetUnitsPerEm(FontReader reader)
        {
            // The units-per-em value from the head table. A value of 0 falls back to 2048.
            int virtualofEm = ReadHeadTable(reader).unitsPerEm;
            if (virtualofEm != 0)
            {
                return virtualofEm;
            }
            return 2048;
        }

        internal static hheaTable ReadHheaTable(FontReader reader)
        {
            tRecordEntry record = GetTable(reader, "hhea");
            double tableOffset = record.offset;
            reader.SeekTo((int)tableOffset);
            hheaTable table = new hheaTable();
            reader.ReadHheaTable(out table);
            return table;
        }

        internal static int GetNumberOfHMetrics(FontReader reader)
        {
            // The number of full advance-width and side-bearing pairs in hmtx. The metric readers
            // use it to split glyphs into the two lookup cases.
            return ReadHheaTable(reader).numberOfHmerics;
        }

        internal static int GetAscender(FontReader reader)
        {
            return ReadHheaTable(reader).ascender;
        }

        internal static int GetDescender(FontReader reader)
        {
            return ReadHheaTable(reader).descender;
        }

        /// <summary>
        /// Reads the glyph count from maxp. It skips the version field that comes first and reads
        /// the next 16-bit value.
        /// </summary>
        internal static int GetNumGlyphs(FontReader reader)
        {
            tRecordEntry record = GetTable(reader, "maxp");
            reader.SeekTo((int)record.offset);
            reader.ReadFixed();//Skip version
            return reader.ReadUInt16();
        }

        /// <summary>
        /// Keyed by glyph index, not by character. Only glyphs with a full pair are included;
        /// glyphs covered only by the trailing side-bearing list are left out.
        /// </summary>
        internal static Dictionary<int, GlyphMetrics> ReadAllGlyphMetrics(FontReader reader)
        {
            Dictionary<int, GlyphMetrics> dictionary = new Dictionary<int, GlyphMetrics>();
            tRecordEntry eentry = GetTable(reader, "hmtx");

            int glyphNum = GetNumGlyphs(reader);
            int hmetricNum = GetNumberOfHMetrics(reader);

            reader.SeekTo((int)eentry.offset);
            hmtxTable table = new hmtxTable();
            table.hMetrics = new List<longHorMetric>();
            table.leftSideBearings = new List<int>();
            reader.ReadHmtxTable(glyphNum, hmetricNum, table);
            for (int i = 0; i < table.hMetrics.Count; i++)
            {
                GlyphMetrics metric = new GlyphMetrics();
                longHorMetric longHorMetric = table.hMetrics[i];
                metric.AdvanceWidth = longHorMetric.advanceWidth;
                metric.Lsb = longHorMetric.lsb;
                dictionary.Add(i, metric);
            }
            return dictionary;
        }

        #region extracts Glyph Widths From a TTF file

        /// <summary>
        /// extracts Glyph Widths From a TTF file
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<int, GlyphMetrics> GetGlyphMetricsByCmap(FontReader reader)
        {
            Dictionary<int, int> charToGlyph = ReadWindowsCmap(reader);//indexFlags
            Dictionary<int, GlyphMetrics> charToMetrics = new Dictionary<int, GlyphMetrics>();
            if (charToGlyph == null)
            {
                return charToMetrics;
            }
            tRecordEntry eentry = GetTable(reader, "hmtx");

            int glyphNum = GetNumGlyphs(reader);
            //hr:Number of horizontal metrics in 'hmtx' table.
            int hmetricNum = GetNumberOfHMetrics(reader);

            reader.SeekTo((int)eentry.offset);
            hmtxTable table = new hmtxTable();
            table.hMetrics = new List<longHorMetric>();
            table.leftSideBearings = new List<int>();
            reader.ReadHmtxTable(glyphNum, hmetricNum, table);
            foreach (int item in charToGlyph.Keys)
            {
                int curr1 = charToGlyph[item];
                // Same split as in GetGlyphMetricsAt: a full pair below hmetricNum, otherwise the
                // last advance width plus a side bearing indexed from hmetricNum. Glyph indices
                // above glyphNum are left out of the result.
                if (charToGlyph[item] <= hmetricNum - 1)
                {
                    GlyphMetrics metric = new GlyphMetrics();
                    longHorMetric longHorMetric = table.hMetrics[charToGlyph[item]];
                    metric.AdvanceWidth = longHorMetric.advanceWidth;
                    metric.Lsb = longHorMetric.lsb;
                    charToMetrics.Add(item, metric);
                }
                else if (charToGlyph[item] <= glyphNum)
                {
                    GlyphMetrics metric = new GlyphMetrics();
                    metric.AdvanceWidth = table.hMetrics[hmetricNum - 1].advanceWidth;
                    metric.Lsb = table.leftSideBearings[charToGlyph[item] - hmetricNum];
                    charToMetrics.Add(item, metric);
                }

            }
            return charToMetrics;
        }

        #endregion

        /// <summary>
        /// get Table
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private static tRecordEntry GetTable(FontReader reader, string str)
        {
            if (reader.IsTtcFile == false)
            {
                reader.SeekTo(0);
                offsetTable offsetTable;
                reader.ReadOffsetTable(out offsetTable);
                tRecordEntry recordEntry = new tRecordEntry();
                for (int i = 0; i < offsetTable.numTables; i++)
                {
                    reader.ReadTableRecord(out recordEntry);
                    if (recordEntry.tag.Equals(str))
                    {
                        break;
                    }
                }
                if (!recordEntry.tag.Equals(str))
                {
                    throw new Exception(str + ": Table not found !");
                }
                return recordEntry;
            }
            return LocateTableRecord(reader, str);
        }

        internal static float GetLineHeightRatio(FontReader reader)
        {
            // Descender is negative in hhea, so its absolute value is added. Example: 1854 +
            // |-434| = 2288 font units.
            float value = (GetAscender(reader) + Math.Abs(GetDescender(reader)));
            // Float division. With the example above and 2048 units per em, 2288 / 2048 ≈ 1.117.
            return value / GetUnitsPerEm(reader);
        }

        internal static float ScaleByEmRatio(FontReader reader, float fontsize)
        {
            // Line height for a given font size. Example: a ratio of 1.117 at size 12 gives about
            // 13.4.
            return GetLineHeightRatio(reader) * fontsize;
        }
    }
}

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// Ten PANOSE style values held as ints with no range check. MatchFont compares them one by one
    /// and BuildPanoseString writes them in this field order.
    /// </summary>
    public class OS2_PANOSE
    {
        private int bFamilyType;
        private int bSerifStyle;
        private int bWeight;
        private int bProportion;
        private int bContrast;
        private int bStrokeVariation;
        private int bArmStyle;
        private int bLetterform;
        private int bMidline;
        private int bXheight;

        public int BFamilyType
        {
            get { return bFamilyType; }
            set { bFamilyType = value; }
        }

        public int BSerifStyle
        {
            get { return bSerifStyle; }
            set { bSerifStyle = value; }
        }

        public int BWeight
        {
            get { return bWeight; }
            set { bWeight = value; }
        }

        public int BProportion
        {
            get { return bProportion; }
            set { bProportion = value; }
        }

        public int BContrast
        {
            get { return bContrast; }
            set { bContrast = value; }
        }

        public int BStrokeVariation
        {
            get { return bStrokeVariation; }
            set { bStrokeVariation = value; }
        }

        public int BArmStyle
        {
            get { return bArmStyle; }
            set { bArmStyle = value; }
        }

        public int BLetterform
        {
            get { return bLetterform; }
            set { bLetterform = value; }
        }

        public int BMidline
        {
            get { return bMidline; }
            set { bMidline = value; }
        }

        public int BXheight
        {
            get { return bXheight; }
            set { bXheight = value; }
        }

        public OS2_PANOSE(int familyType, int serifStyle, int weight, int proportion,
            int contrast, int strokeVariation, int armStyle, int letterform, int midline,
             int xheight)
        {
            bFamilyType = familyType;
            bSerifStyle = serifStyle;
            bWeight = weight;
            bProportion = proportion;
            bContrast = contrast;
            bStrokeVariation = strokeVariation;
            bArmStyle = armStyle;
            bLetterform = letterform;
            bMidline = midline;
            bXheight= xheight;
        }
        /// <summary>
        /// Leaves all ten values at zero.
        /// </summary>
        public OS2_PANOSE() { }
    }
}
