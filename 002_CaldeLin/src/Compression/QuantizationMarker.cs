using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Compression
{
    /// <summary>
    /// Quantization Table
    /// </summary>
    internal class QuantizationMarker : MarkerSegment
    {
        internal QuantizationSegment Quantization;

        /// <summary>
        /// Constructor, set code field to DQT/Code is DQT
        /// </summary>
        internal QuantizationMarker()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.DQT)
        {
         Quantization = null;
        }

        /// <summary>
        /// Load a summary of the Quantization table
        /// </summary>
        /// <param name="o">The file r/w stream</param>
        /// <returns>!0 - Error occurred, 0 - All fine</returns>
        internal override int Read(Stream o)
        {
            // Any failure while reading, including a short stream or a bad precision nibble, is
            // caught here and turned into -1, so callers see a return code rather than an
            // exception.
            try
            {
                // Allocate and read the Quantization table in the Segment structure
                Quantization = ReadQuantization(o);

                // Assign the value of the Code field to the DQT structure
                Quantization.Marker = Code;

                // Assign to Lst the length of the Segment, plus two bytes holding the marker id
                Length = Quantization.Length + 2;
            }
            catch (Exception)
            {
                // After a failure Quantization may stay null or hold nothing, and Length keeps its
                // earlier value.
                return -1;
            }
            return 0;
        }

       

        /// <summary>
        /// Load the Quantization table
        /// </summary>
        /// <param name="o">The read file stream</param>
        /// <returns>A Quantization table</returns>
        private QuantizationSegment ReadQuantization(Stream o)
        {
            // Allocate a Quantization table
            QuantizationSegment result = new QuantizationSegment();

            // Read the length of the table
            result.Length = ReadUInt16Checked(o);

            // Remove two byte for reading
            int nLength = 2;

            // Allocate List holding the Quantization elements
            List<QuantizationSegment.QuantizationTable> lstTableElements = new List<QuantizationSegment.QuantizationTable>();

            // Slots of Quantization elements
            QuantizationSegment.QuantizationTable tableElement;

            // nBuf hold a table element
            byte nBuf;

            // Keep on reading until all the elements are read
            do
            {
                // Allocate table element
                tableElement = new QuantizationSegment.QuantizationTable();

                // Read it
                nBuf = ReadByteChecked(o);

                // The precision of the element is in the upper half of the byte
                tableElement.Precision = (byte)(nBuf >> 4);

                // The id of the element is in the lower half of the byte
                tableElement.TableId = (byte)(nBuf & 0xf);

                // The precision of the element
                if (tableElement.Precision == 0)
                {
                    // 8-Bit precision
                    for (int i = 0; i < 64; ++i)
                        tableElement.Coefficients[i] = ReadByteChecked(o);
                }
                else if (tableElement.Precision == 1)
                {
                    // 16-Bit precision
                    for (int j = 0; j < 64; ++j)
                        tableElement.Coefficients[j] = ReadUInt16Checked(o);
                }
                else
                {
                    // Invalid precision
                    throw new Exception("invalid  quantization table element precision " +
                                          tableElement.Precision);
                }

                // Add table element to List
                lstTableElements.Add(tableElement);

                // Keep track about the length
                nLength += 65 + (tableElement.Precision * 64);
            } while (nLength < result.Length);

            // Chek for over flow
            if (nLength != result.Length)
            {
                // Quantization table length different from the given read length
                throw new Exception("invalid quantization length: " + result.Length + "; " + nLength);
            }

            // Allocate the proper table element holder
            result.Tables = new QuantizationSegment.QuantizationTable[lstTableElements.Count];

            // Convert the List to an Array
            for (int i = 0; i < lstTableElements.Count; ++i)
                result.Tables[i] = lstTableElements[i];

            // Return the new Quantization table
            return result;
        }

        /// <summary>
        /// Convert an object to a printable string
        /// </summary>
        /// <returns>A printable string</returns>
        internal override string Describe()
        {
            // Allocate return StringBuffer
            StringBuilder sBuf = new StringBuilder();

            // Add the base description
            sBuf.Append(base.Describe());

            // Evaluate the Quantization table
            if (Quantization != null)
            {
                // Add header
                sBuf.Append("\nQuantization Tables\n");
                // This block runs only after a successful load; Describe may still be called when
                // loading failed, and then only the base text is shown.
                sBuf.Append("Marker:    " + Quantization.Marker.ToString() + "\n");
                sBuf.Append("Ls:        " + Quantization.Length + "\n");

                // Add values
                for (int i = 0; i < Quantization.Tables.Length; i++)
                {
                    sBuf.Append("Table " + i + ":    ");
                    sBuf.Append("Pq = " + Quantization.Tables[i].Precision + "\n");
                    sBuf.Append("Tq = " + Quantization.Tables[i].TableId + "\n");
                    // Each table is printed as an 8 by 8 grid, with a line break after every
                    // eighth entry.
                    for (int k = 0; k < 64; ++k)
                    {
                        sBuf.Append(String.Format("{0, 5} ", Quantization.Tables[i].Coefficients[k]));
                        if ((k % 8) == 7)
                            sBuf.Append("\n");
                    }
                } // end of values
            }
            return sBuf.ToString();
        }
    }

    
}
