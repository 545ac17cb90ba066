using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class JpegTests
    {
        /// <summary>The test picture with a black corner, so it is not symmetric top to bottom.</summary>
        internal static Bitmap Picture(int width, int height, PixelFormat format)
        {
            Bitmap bitmap = CodecImages.Draw(width, height, format);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.FillRectangle(Brushes.Black, 0, height / 2, width / 3, height / 2);
            return bitmap;
        }

        /// <summary>A JPEG of the test picture, coded by System.Drawing.</summary>
        internal static byte[] Jpeg(int width, int height)
        {
            using (Bitmap bitmap = Picture(width, height, PixelFormat.Format24bppRgb))
            {
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Recodes a JPEG losslessly with jpegtran (libjpeg-turbo-progs), so the result holds the
        /// same coefficients in another layout.
        /// </summary>
        private static byte[] Jpegtran(byte[] jpeg, string arguments)
        {
            string input = CodecImages.TempFile("jpegtran-in.jpg");
            File.WriteAllBytes(input, jpeg);
            ProcessStartInfo start = new ProcessStartInfo("jpegtran", arguments + " " + input);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                MemoryStream output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Every channel of every pixel within the tolerance of the reference, and the channels on
        /// average within the mean tolerance.
        /// </summary>
        internal static void AssertClose(Bitmap expected, Bitmap actual, int tolerance, double meanTolerance = 1)
        {
            Assert.Equal(expected.Width, actual.Width);
            Assert.Equal(expected.Height, actual.Height);
            int worst = 0;
            double sum = 0;
            for (int y = 0; y < expected.Height; y++)
                for (int x = 0; x < expected.Width; x++)
                {
                    Color e = expected.GetPixel(x, y), a = actual.GetPixel(x, y);
                    foreach (int d in new[] { e.R - a.R, e.G - a.G, e.B - a.B })
                    {
                        worst = Math.Max(worst, Math.Abs(d));
                        sum += Math.Abs(d);
                    }
                }
            double mean = sum / (3 * expected.Width * expected.Height);
            Assert.True(worst <= tolerance && mean <= meanTolerance, "largest channel difference " + worst + ", mean " + mean);
        }

        [Theory]
        [InlineData("baseline", "")]
        [InlineData("grey", "-grayscale")]
        [InlineData("progressive", "-progressive")]
        [InlineData("restart", "-restart 1")]
        [InlineData("progressive grey", "-grayscale -progressive")]
        public void DecodesLikeSystemDrawing(string kind, string arguments)
        {
            byte[] jpeg = kind == "baseline" ? Jpeg(37, 29) : Jpegtran(Jpeg(37, 29), arguments);
            using (Bitmap expected = new Bitmap(new MemoryStream(jpeg)))
            {
                REImage fromStream = (REImage)new JPGDecoder().DecodeImage(new FileIOMgr(new MemoryStream(jpeg)));
                using (Bitmap actual = fromStream.ToBitmap())
                    AssertClose(expected, actual, 4);
                using (Bitmap actual = JPGDecoder.DecodeImage(jpeg).ToBitmap())
                    AssertClose(expected, actual, 4);
            }
        }
    

        /// <summary>
        /// Rewrites the segments before the scan: without its DQT and DHT segments, as TIFF strips
        /// carry a stream, or with all its Huffman tables in one DHT segment, as many writers
        /// store them.
        /// </summary>
        private static byte[] Resegment(byte[] jpeg, bool dropTables)
        {
            MemoryStream head = new MemoryStream(), huffman = new MemoryStream();
            head.Write(jpeg, 0, 2);
            int at = 2;
            while (jpeg[at + 1] != 0xDA)
            {
                int length = jpeg[at + 2] << 8 | jpeg[at + 3];
                bool table = jpeg[at + 1] == 0xDB || jpeg[at + 1] == 0xC4;
                if (table && !dropTables && jpeg[at + 1] == 0xC4)
                    huffman.Write(jpeg, at + 4, length - 2);
                else if (!table || !dropTables)
                    head.Write(jpeg, at, length + 2);
                at += length + 2;
            }
            int joined = (int)huffman.Length + 2;
            byte[] dht = huffman.Length == 0 ? new byte[0] : Join(new byte[] { 0xFF, 0xC4, (byte)(joined >> 8), (byte)joined }, huffman.ToArray());
            return Join(head.ToArray(), dht, jpeg.Skip(at).ToArray());
        }

        private static byte[] Join(params byte[][] parts)
        {
            MemoryStream stream = new MemoryStream();
            foreach (byte[] part in parts)
                stream.Write(part, 0, part.Length);
            return stream.ToArray();
        }

        [Fact]
        public void DecodesAStreamWithItsTablesApart()
        {
            byte[] jpeg = Jpeg(40, 24);
            byte[] tables = JPGSegmentMgr.ExtractTables(jpeg, true);
            byte[] strip = Resegment(jpeg, true);
            Assert.True(strip.Length < jpeg.Length - 400);
            using (Bitmap expected = new Bitmap(new MemoryStream(jpeg)))
            using (Bitmap rgb = JPGDecoder.DecodeImage(strip, tables).ToBitmap())
            using (Bitmap forTiff = JPGDecoder.DecodeImageForTIFF(strip, tables, new TIFFOption()).ToBitmap())
            using (Bitmap ycbcr = JPGDecoder.DecodeImageForTIFF(strip, tables, new TIFFOption(TIFFColorSpace.YCbCr)).ToBitmap())
            {
                AssertClose(expected, rgb, 4);
                AssertClose(expected, forTiff, 4);
                for (int y = 0; y < rgb.Height; y++)
                    for (int x = 0; x < rgb.Width; x++)
                    {
                        // The samples come as Y, Cb, Cr; the JFIF formulas give the RGB decode back.
                        Color c = rgb.GetPixel(x, y), s = ycbcr.GetPixel(x, y);
                        Func<double, double> clamp = v => Math.Max(0, Math.Min(255, v));
                        Assert.InRange(clamp(s.R + 1.402 * (s.B - 128)) - c.R, -1, 1);
                        Assert.InRange(clamp(s.R - 0.344136 * (s.G - 128) - 0.714136 * (s.B - 128)) - c.G, -1, 1);
                        Assert.InRange(clamp(s.R + 1.772 * (s.G - 128)) - c.B, -1, 1);
                    }
            }
        }
    

        /// <summary>A DQT or DHT segment around one table's bytes.</summary>
        private static byte[] TableSegment(byte marker, int classAndId, byte[] table)
        {
            int length = table.Length + 3;
            return Join(new byte[] { 0xFF, marker, (byte)(length >> 8), (byte)length, (byte)classAndId }, table);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SegmentsPutBackTogetherDecodeToTheSameImage(bool oneHuffmanSegment)
        {
            byte[] jpeg = oneHuffmanSegment ? Resegment(Jpeg(33, 21), false) : Jpeg(33, 21);
            JPGSegmentMgr segments = JPGDecoder.GetSegmentMgr(jpeg);
            Assert.Equal(jpeg, segments.GetAllSegments());
            byte[] soi = { 0xFF, 0xD8 }, eoi = { 0xFF, 0xD9 };
            byte[] frame = segments.GetFrameSegment(false);
            Assert.Equal(JPGSegmentMgr.ExtractTables(jpeg, false), segments.GetAllTables());

            MemoryStream tables = new MemoryStream();
            foreach (int id in segments.GetQTableIDs())
                tables.Write(TableSegment(0xDB, id, segments.GetQTable(id)), 0, 69);
            foreach (int id in segments.GetDCTableIDs())
                tables.Write(TableSegment(0xC4, id, segments.GetDCTable(id)), 0, segments.GetDCTable(id).Length + 5);
            foreach (int id in segments.GetACTableIDs())
                tables.Write(TableSegment(0xC4, 0x10 | id, segments.GetACTable(id)), 0, segments.GetACTable(id).Length + 5);
            Assert.Equal(2, segments.GetQTableIDs().Count);
            Assert.Equal(2, segments.GetACTableIDs().Count);

            using (Bitmap expected = new Bitmap(new MemoryStream(jpeg)))
            {
                foreach (byte[] rebuilt in new[] {
                    Join(soi, segments.GetAllTables(), frame, eoi),
                    Join(soi, tables.ToArray(), frame, eoi),
                    Join(soi, segments.GetFrameSegment(true), eoi) })
                    using (Bitmap actual = JPGDecoder.DecodeImage(rebuilt).ToBitmap())
                        AssertClose(expected, actual, 4);
                using (Bitmap actual = JPGDecoder.DecodeImage(Join(soi, frame, eoi), JPGSegmentMgr.ExtractTables(jpeg, true)).ToBitmap())
                    AssertClose(expected, actual, 4);
            }
        }
    

        [Theory]
        [InlineData("rgb")]
        [InlineData("argb")]
        [InlineData("grey")]
        [InlineData("palette16")]
        [InlineData("palette256")]
        public void EncodesAFileThatDecodesBackCloseToTheSource(string kind)
        {
            REImage source;
            switch (kind)
            {
                case "rgb": source = new REImage(Picture(64, 45, PixelFormat.Format24bppRgb)); break;
                case "argb": source = new REImage(Picture(64, 45, PixelFormat.Format32bppArgb)); break;
                case "grey": source = CodecImages.Grey(64, 45); break;
                case "palette16": source = CodecImages.Indexed(ImageMode.Indexed4bpp, 4, 64, 45, (x, y) => (x / 8 + y / 8 * 5) % 16); break;
                default: source = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 64, 45, (x, y) => x / 8 * 30 + y / 8); break;
            }
            byte[] jpeg = CodecImages.Encode(new JPGEncoder(), source);
            Assert.Equal(jpeg, new JPGEncoder().EncodeImage(source).GetAllSegments());
            using (Bitmap expected = source.ToBitmap())
            using (Bitmap drawing = new Bitmap(new MemoryStream(jpeg)))
            using (Bitmap decoded = CodecImages.Decode(new JPGDecoder(), jpeg).ToBitmap())
            {
                AssertClose(expected, drawing, 255, 10);
                AssertClose(drawing, decoded, 4);
            }
        }
    

        [Fact]
        public void RefusesWhatIsNotAJpeg()
        {
            byte[] bmp = CodecImages.Encode(new BMPEncoder(), CodecImages.Grey(9, 7));
            Assert.Throws<RECodecException>(() => new JPGDecoder().DecodeImage(new FileIOMgr(new MemoryStream(bmp))));
            Assert.Null(JPGDecoder.DecodeImage(bmp));
            Assert.Null(JPGDecoder.GetSegmentMgr(bmp));
        }
    }
}
