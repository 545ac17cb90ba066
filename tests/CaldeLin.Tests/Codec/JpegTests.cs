using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster;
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
        /// Runs a libjpeg-turbo-progs tool on the bytes: jpegtran recodes a JPEG losslessly, so the
        /// result holds the same coefficients in another layout; cjpeg codes a BMP.
        /// </summary>
        private static byte[] Run(string tool, string arguments, byte[] input)
        {
            string path = CodecImages.TempFile(tool + "-input");
            File.WriteAllBytes(path, input);
            ProcessStartInfo start = new ProcessStartInfo(tool, arguments + " " + path);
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
        /// Recodes the JPEG with jpegtran into one scan for each of its components, each scan with
        /// its own Huffman tables.
        /// </summary>
        private static byte[] ScanByComponent(byte[] jpeg, int components)
        {
            string script = CodecImages.TempFile("scans" + components + ".txt");
            File.WriteAllText(script, string.Join("\n", Enumerable.Range(0, components).Select(c => c + ";")));
            return Run("jpegtran", "-scans " + script, jpeg);
        }

        /// <summary>
        /// The test picture coded by cjpeg with its luminance in quantization table 2 and its
        /// chrominance in table 3.
        /// </summary>
        private static byte[] JpegWithTables2And3(int width, int height)
        {
            string tables = CodecImages.TempFile("qtables.txt");
            File.WriteAllText(tables, string.Join("\n", new[] { 16, 16, 2, 3 }.Select(q => string.Join(" ", Enumerable.Repeat(q, 64)))));
            MemoryStream bmp = new MemoryStream();
            using (Bitmap bitmap = Picture(width, height, PixelFormat.Format24bppRgb))
                bitmap.Save(bmp, ImageFormat.Bmp);
            return Run("cjpeg", "-qtables " + tables + " -qslots 2,3", bmp.ToArray());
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
        [InlineData("tables 2 and 3", "")]
        [InlineData("a scan for each component", "")]
        public void DecodesLikeSystemDrawing(string kind, string arguments)
        {
            byte[] jpeg = kind == "baseline" ? Jpeg(37, 29)
                : kind == "tables 2 and 3" ? JpegWithTables2And3(37, 29)
                : kind == "a scan for each component" ? ScanByComponent(Jpeg(37, 29), 3)
                : Run("jpegtran", arguments, Jpeg(37, 29));
            using (Bitmap expected = new Bitmap(new MemoryStream(jpeg)))
            {
                // The two decoders differ a little in their inverse DCT and chroma upsampling.
                REImage fromStream = (REImage)new JPGDecoder().DecodeImage(new FileIOMgr(new MemoryStream(jpeg)));
                using (Bitmap actual = fromStream.ToBitmap())
                    AssertClose(expected, actual, 5);
                using (Bitmap actual = JPGDecoder.DecodeImage(jpeg).ToBitmap())
                    AssertClose(expected, actual, 5);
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

        internal static byte[] Join(params byte[][] parts)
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

        [Fact]
        public void ForgetsTheTablesOfAnEarlierDecode()
        {
            byte[] jpeg = Jpeg(40, 24);
            byte[] strip = Resegment(jpeg, true);
            Assert.NotNull(JPGDecoder.DecodeImage(strip, JPGSegmentMgr.ExtractTables(jpeg, true)));
            Assert.Null(JPGDecoder.DecodeImage(strip));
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

            // The table getters give each table's bytes without its marker, length and class/Id.
            List<byte[]> tables = new List<byte[]>();
            foreach (int id in segments.GetQTableIDs())
                tables.Add(TableSegment(0xDB, id, segments.GetQTable(id)));
            foreach (int id in segments.GetDCTableIDs())
                tables.Add(TableSegment(0xC4, id, segments.GetDCTable(id)));
            foreach (int id in segments.GetACTableIDs())
                tables.Add(TableSegment(0xC4, 0x10 | id, segments.GetACTable(id)));
            Assert.Equal(6, tables.Count);

            using (Bitmap expected = new Bitmap(new MemoryStream(jpeg)))
                foreach (byte[] rebuilt in new[] {
                    Join(soi, segments.GetAllTables(), frame, eoi),
                    Join(soi, Join(tables.ToArray()), frame, eoi),
                    Join(soi, segments.GetFrameSegment(true), eoi) })
                    using (Bitmap actual = JPGDecoder.DecodeImage(rebuilt).ToBitmap())
                        AssertClose(expected, actual, 4);
        }

        [Theory]
        [InlineData("rgb")]
        [InlineData("argb")]
        [InlineData("abgr")]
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
                // red 200, green 30, blue 10 stored A, B, G, R
                case "abgr": source = new REImage(16, 16, ImageMode.ABGR8888, Enumerable.Repeat(new byte[] { 255, 10, 30, 200 }, 256).SelectMany(p => p).ToArray()); break;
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
            // Nor does the encoder take a mode that it cannot code.
            Assert.ThrowsAny<Exception>(() => CodecImages.Encode(new JPGEncoder(), new REImage(4, 4, ImageMode.RGB332)));
        }

        [Fact]
        public void GivesNothingForAJpegThatEndsBeforeItsScan()
        {
            byte[] jpeg = Jpeg(16, 16);
            int sos = 2;
            while (jpeg[sos + 1] != 0xDA)
                sos += (jpeg[sos + 2] << 8 | jpeg[sos + 3]) + 2;
            string path = CodecImages.TempFile("cut.jpg");
            foreach (byte[] cut in new[] { new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, jpeg.Take(sos).ToArray() })
            {
                File.WriteAllBytes(path, cut);
                Assert.Null(CodecImages.WithinTime(delegate { return new JPGDecoder().DecodeImage(new FileIOMgr(new MemoryStream(cut))); }));
                Assert.Null(CodecImages.WithinTime(delegate { return JPGDecoder.DecodeImage(cut); }));
                Assert.Null(CodecImages.WithinTime(delegate { return REFile.OpenImageFile(path, new JPGDecoder()); }));
                Assert.Null(CodecImages.WithinTime(delegate { return JPGDecoder.GetSegmentMgr(cut); }));
            }
        }

        /// <summary>
        /// An 8x8 JPEG of one flat colour in four components, stored inverted as Adobe writes CMYK
        /// (APP14, transform 0). Each block holds only its DC value: a 4-bit code per magnitude
        /// category, the value's bits, then the one-bit end-of-block code. The fourth component
        /// takes that code from AC table 1, a copy of table 0.
        /// </summary>
        private static byte[] FlatCmykJpeg(params int[] ink)
        {
            List<int> bits = new List<int>();
            Action<int, int> put = (value, count) => { for (int i = count - 1; i >= 0; i--) bits.Add(value >> i & 1); };
            foreach (int c in ink)
            {
                int dc = 8 * (127 - c), category = 0;
                while (Math.Abs(dc) >> category != 0)
                    category++;
                put(category, 4);
                put(dc < 0 ? dc + (1 << category) - 1 : dc, category);
                put(0, 1);
            }
            while (bits.Count % 8 != 0)
                bits.Add(1);
            List<byte> scan = new List<byte>();
            for (int i = 0; i < bits.Count; i += 8)
            {
                scan.Add((byte)bits.Skip(i).Take(8).Aggregate(0, (a, b) => a << 1 | b));
                if (scan[scan.Count - 1] == 0xFF)
                    scan.Add(0);
            }
            byte[] dcCounts = new byte[16], acCounts = new byte[16];
            dcCounts[3] = 12;
            acCounts[0] = 1;
            return Join(new byte[] { 0xFF, 0xD8, 0xFF, 0xEE, 0, 14, (byte)'A', (byte)'d', (byte)'o', (byte)'b', (byte)'e', 0, 100, 0, 0, 0, 0, 0 },
                new byte[] { 0xFF, 0xDB, 0, 67, 0 }, Enumerable.Repeat((byte)1, 64).ToArray(),
                new byte[] { 0xFF, 0xC0, 0, 20, 8, 0, 8, 0, 8, 4, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0, 4, 0x11, 0 },
                new byte[] { 0xFF, 0xC4, 0, 31, 0x00 }, dcCounts, Enumerable.Range(0, 12).Select(i => (byte)i).ToArray(),
                new byte[] { 0xFF, 0xC4, 0, 20, 0x10 }, acCounts, new byte[] { 0 },
                new byte[] { 0xFF, 0xC4, 0, 20, 0x11 }, acCounts, new byte[] { 0 },
                new byte[] { 0xFF, 0xDA, 0, 14, 4, 1, 0, 2, 0, 3, 0, 4, 1, 0, 63, 0 }, scan.ToArray(), new byte[] { 0xFF, 0xD9 });
        }

        [Fact]
        public void DecodesCmykToRgb()
        {
            using (Bitmap decoded = JPGDecoder.DecodeImage(FlatCmykJpeg(0, 128, 255, 64)).ToBitmap())
            {
                Color pixel = decoded.GetPixel(3, 5);
                Assert.InRange(pixel.R, 189, 193);
                Assert.InRange(pixel.G, 93, 97);
                Assert.InRange(pixel.B, 0, 2);

                // The same coefficients in a scan for each component give the same picture.
                byte[] scans = ScanByComponent(FlatCmykJpeg(0, 128, 255, 64), 4);
                using (Bitmap fromScans = ((BaseImage)CodecImages.WithinTime(() => JPGDecoder.DecodeImage(scans))).ToBitmap())
                    Assert.Equal(pixel, fromScans.GetPixel(3, 5));
            }
        }

        [Fact]
        public void ConvertsByTheAdobeTransform()
        {
            // Transform 0 on three components: the samples are R, G, B. System.Drawing stores
            // (200, 30, 0) as Y = 77, Cb = 84, Cr = 215, which then come out as they are.
            byte[] jpeg;
            using (Bitmap flat = new Bitmap(16, 16, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(flat))
                    g.Clear(Color.FromArgb(200, 30, 0));
                MemoryStream stream = new MemoryStream();
                flat.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            byte[] app14 = { 0xFF, 0xEE, 0, 14, (byte)'A', (byte)'d', (byte)'o', (byte)'b', (byte)'e', 0, 100, 0, 0, 0, 0, 0 };
            Color rgb = JPGDecoder.DecodeImage(Join(jpeg.Take(2).ToArray(), app14, jpeg.Skip(2).ToArray())).ToBitmap().GetPixel(5, 5);
            // Transform 2 on four components: stored Y = 100, Cb = 128, Cr = 200 give R, G, B =
            // 201, 49, 100, so the inverted C, M, Y are 54, 206, 155, each scaled by the inverted K
            // 204 / 255: 43, 164, 124.
            byte[] ycck = FlatCmykJpeg(255 - 100, 255 - 128, 255 - 200, 255 - 204);
            ycck[17] = 2; // the APP14 transform byte
            Color fromYcck = JPGDecoder.DecodeImage(ycck).ToBitmap().GetPixel(3, 5);
            int[] expected = { 77, 84, 215, 43, 164, 124 };
            int[] actual = { rgb.R, rgb.G, rgb.B, fromYcck.R, fromYcck.G, fromYcck.B };
            for (int i = 0; i < expected.Length; i++)
                Assert.True(Math.Abs(expected[i] - actual[i]) <= 2, "expected " + string.Join(",", expected) + ", got " + string.Join(",", actual));
        }
    }
}
