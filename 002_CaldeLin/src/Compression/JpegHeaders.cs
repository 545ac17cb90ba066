/*
 * Plain field holders for parsed JPEG header data: scan and frame headers with nested
 * per-component records, Huffman segments with their raw tables, derived Huffman code tables,
 * quantization entries and APP segments. None of these classes carries logic except HuffmanTable's
 * constructor, so every other array field starts null until a reader fills it.
 * StreamScanner.ReadApp1Segment is the code here that fills an AppSegment, and FrameInfo groups
 * one component's DC and AC code tables with its quantization entries.
 */
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Compression {
    internal class ScanHeader
    {
        internal JPGMarker Marker;
        internal ushort Length;
        internal ScanHeader.ScanComponent[] Components;

        internal ScanHeader()
        {
        }

        internal class ScanComponent
        {
            internal byte SpectralStart;
            internal byte SpectralEnd;
            internal byte SuccessiveApprox;

            internal ScanComponent()
            {
            }
        }
    }

    internal class QuantizationEntry
    {
        internal byte Id;
        internal short Value;

        internal QuantizationEntry()
        {
        }
    }

    internal class PlaceholderBlock
    {
        public PlaceholderBlock()
        {
        }
    }

    internal class FrameInfo
    {
        internal int SampleCount;
        internal byte[] Payload;
        internal short[] Codes;
        internal short[] Sizes;
        internal short HorizontalSampling;
        internal short VerticalSampling;
        internal int Index;
        internal HuffmanCodeTable DcTable;
        internal HuffmanCodeTable AcTable;
        internal QuantizationEntry[] DcCodes;
        internal QuantizationEntry[] AcCodes;
        internal int Width;
        internal int Height;
        internal int Stride;
        internal int Offset;
        internal int Size;

        internal FrameInfo()
        {
        }
    }

    internal class FrameHeader
    {
        internal JPGMarker Marker;
        internal ushort Length;
        internal byte Precision;
        internal ushort ImageHeight;
        internal ushort ImageWidth;
        /// <summary>
        /// ComponentCount is a separate byte; nothing here ties it to the length of Components.
        /// </summary>
        internal byte ComponentCount;
        internal FrameHeader.FrameComponent[] Components;

        internal FrameHeader()
        {
        }

        internal class FrameComponent
        {
            internal byte ComponentId;
            internal byte HorizontalSampling;
            internal byte VerticalSampling;
            internal byte QuantizerId;

            internal FrameComponent()
            {
            }
        }
    }

    internal class HuffmanSegment
    {
        internal JPGMarker Marker;
        internal ushort Length;
        internal HuffmanSegment.HuffmanTable[] Tables;

        internal HuffmanSegment()
        {
        }

        internal class HuffmanTable
        {
            internal byte TableClass;
            internal byte TableId;
            internal byte[] CodeCounts;
            internal byte[][] Symbols;

            internal HuffmanTable()
            {
                // Allocates one count per code length 1 to 16 and 16 row slots for symbols; the
                // rows themselves stay null.
                this.CodeCounts = new byte[16];
                this.Symbols = new byte[16][];
            }
        }
    }

    internal class HuffmanCodeTable
    {
        internal byte[] Values;
        internal int[] Codes;
        internal int[] Lengths;
        internal int[] MaxCodes;
        internal int[] Offsets;

        internal HuffmanCodeTable()
        {
        }
    }

    internal class AppSegment
    {
        /// <summary>
        /// Marker and Length are the raw 16-bit values read from the stream; Offset is where the
        /// payload begins, PayloadLength is Length - 2, and Payload stays null when that is 0.
        /// </summary>
        internal ushort Marker;
        internal ushort Length;
        internal int Offset;
        internal int PayloadLength;
        internal byte[] Payload;

        internal AppSegment()
        {
        }
    }
}
