/*
 * Parses a Huffman table segment from a stream into a HuffmanSegment that can hold several tables,
 * and renders it as text. Read delegates to ReadTables, which keeps a running byte count against
 * the segment's length field and throws unless the two end equal. Read turns that failure, or a
 * short stream, into -1 and leaves Tables unassigned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Compression
{
    /// <summary>
    /// Huffman tables
    /// </summary>
    class HuffmanMarker : MarkerSegment
    {
        /// <summary>
        /// Initialize
        /// </summary>
        internal HuffmanMarker()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.DHT)
        {
            // Describe prints only the base line while Tables is null, and Tables stays null after
            // a failed Read.
            Tables = null;
        }


        #region method
        /// <summary>
        /// get Huffman tables from file
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal override int Read(System.IO.Stream reader)
        {
            try
            {
                Tables = ReadTables(reader);
                Tables.Marker = Code;
                // Adds the two marker bytes to the length field value.
                Length = Tables.Length + 2;
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// read all Huffman tables of the segment
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private HuffmanSegment ReadTables(System.IO.Stream reader)
        {
            HuffmanSegment segment = new HuffmanSegment();
            segment.Length = ReadUInt16Checked(reader);
            // Starts at 2 because the length field counts its own two bytes.
            int readLength = 2;
            List<HuffmanSegment.HuffmanTable> tables = new List<HuffmanSegment.HuffmanTable>();
            // Because this is a do-while loop, at least one table is read even when the length
            // field says 2.
            do
            {
                HuffmanSegment.HuffmanTable table = new HuffmanSegment.HuffmanTable();
                byte info = ReadByteChecked(reader);
                // An info byte of 0x11 gives class 1 and id 1.
                table.TableClass = (byte)(info >> 4);
                table.TableId = (byte)(info & 0xf);
                // Each table has one info byte plus sixteen count bytes, and each count then adds
                // that many symbol bytes.
                readLength += 17;
                for (int i = 0; i < 16; i++)
                {
                    // Count i is the number of codes that are i + 1 bits long.
                    table.CodeCounts[i] = ReadByteChecked(reader);
                    readLength += table.CodeCounts[i];
                }
                for (int i = 0; i < 16; i++)
                {
                    table.Symbols[i] = new byte[table.CodeCounts[i]];
                    for (int n = 0; n < table.CodeCounts[i]; n++)
                    {
                        table.Symbols[i][n] = ReadByteChecked(reader);
                    }
                }
                tables.Add(table);
            } while (readLength < segment.Length);

            // For example, one table whose counts sum to 12 gives 2 + 17 + 12 = 31. A field of 31
            // ends the loop exactly, while a field of 30 also ends it at 31 but then throws here.
            if (readLength != segment.Length)
            {
                throw new Exception("invalid Huffman tables length: " + segment.Length + "; " + readLength);
            }
            segment.Tables = tables.ToArray();
            return segment;
        }

        /// <summary>
        /// to string
        /// </summary>
        /// <returns></returns>
        internal override string Describe()
        {
            StringBuilder s = new StringBuilder();
            s.Append(base.Describe());
            if (Tables != null)
            {
                s.Append("\nHuffman Tables\n");
                s.Append("Marker:    " + Tables.Marker + "\n");
                s.Append("Ls:        " + Tables.Length + "\n");
                for (int t = 0; t < Tables.Tables.Length; t++)
                {
                    HuffmanSegment.HuffmanTable table = Tables.Tables[t];
                    s.Append("Table " + t + ":    ");
                    s.Append("Tc = " + table.TableClass + "\n");
                    s.Append("Th = " + table.TableId + "\n");
                    for (int i = 0; i < 16; i++)
                    {
                        s.Append("L" + i + " = " + table.CodeCounts[i] + "\n");
                        for (int n = 0; n < table.CodeCounts[i]; n++)
                        {
                            s.Append(string.Format("  {0, 2}", table.Symbols[i][n].ToString("X2")));
                            // Breaks the line after every tenth symbol and after the last symbol
                            // of each code length.
                            if (n % 10 == 9 || n == table.CodeCounts[i] - 1)
                            {
                                s.Append("\n");
                            }
                        }
                    }
                }
            }
            return s.ToString();
        }
        #endregion

        internal HuffmanSegment Tables;
    }


}
