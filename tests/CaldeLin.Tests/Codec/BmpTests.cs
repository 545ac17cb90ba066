/*
 * Tests BMPEncoder and BMPDecoder. For every depth from 1 to 32 bits, the encoded bytes must match
 * what System.Drawing reads. Writing and reading back through REFile, by file and by stream, must
 * keep the pixels and the resolution. Nine 24- and 32-bit byte orders must come out as the same
 * colour. Hand-built headers check opaque 32-bit reading, plain bit fields, the refusal of
 * run-length coding and the rejection of non-bitmap input.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class BmpTests
    {
        public static TheoryData<int> Depths = new TheoryData<int> { 1, 4, 8, 24, 32 };

        private static REImage Source(int bits)
        {
            switch (bits)
            {
                // The widths make every depth need row padding to 4 bytes. 37 pixels at 1 bit take
                // 5 bytes, padded to 8. 13 at 4 bits take 7 bytes, padded to 8. 13 at 8 bits
                // become 16, and 13 × 3 = 39 at 24 bits becomes 40.
                case 1: return CodecImages.Indexed(ImageMode.Indexed1bpp, 1, 37, 9, (x, y) => (x + y) % 3 == 0 ? 1 : 0);
                case 4: return CodecImages.Indexed(ImageMode.Indexed4bpp, 4, 13, 9, (x, y) => (x + 2 * y) % 16);
                case 8: return CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 13, 9, (x, y) => (x * 19 + y * 7) % 256);
                case 24: return new REImage(CodecImages.Draw(13, 9, PixelFormat.Format24bppRgb));
                // The default case serves 32 bits.
                default: return new REImage(CodecImages.Draw(13, 9, PixelFormat.Format32bppArgb));
            }
        }

        [Theory, MemberData(nameof(Depths))]
        public void EncodeThenDecodeThroughREFileKeepsPixels(int bits)
        {
            REImage image = Source(bits);
            // The two axes get different values so that a swap would show. BMP stores whole pixels
            // per metre: 300 dpi is 11811 per metre, which reads back as about 299.9994. Hence the
            // comparison to 0 decimal places below.
            image.UpdateResolution(300, 150);
            byte[] bmp = CodecImages.Encode(new BMPEncoder(), image);

            Assert.Equal((byte)'B', bmp[0]);
            Assert.Equal((byte)'M', bmp[1]);
            // Bytes 0 and 1 hold the "BM" signature. Byte 28 is the low byte of the bit count in
            // the 40-byte info header that starts at 14.
            Assert.Equal(bits, bmp[28]);
            using (Bitmap expected = image.ToBitmap())
            {
                // System.Drawing reads what the encoder wrote...
                using (Bitmap read = new Bitmap(new MemoryStream(bmp)))
                    CodecImages.AssertSamePixels(expected, read);

                // ...and the decoder reads it back through REFile, by file and by stream.
                string path = CodecImages.TempFile("bmp" + bits + ".bmp");
                REFile.SaveImageFile(image, path, new BMPEncoder());
                // Saving to a file must write exactly the bytes that encoding to a stream gave.
                Assert.Equal(bmp, File.ReadAllBytes(path));
                REImage fromFile = REFile.OpenImageFile(path, new BMPDecoder());
                REImage fromStream = REFile.GetImageFromStream(new MemoryStream(bmp), new BMPDecoder());
                // The decoder must keep the depth rather than widen it, for example keeping 1-bit
                // input at 1 bit.
                Assert.Equal(bits, fromFile.GetBitsPerPixel());
                Assert.Equal(300f, fromFile.GetResolutionHori(), 0);
                Assert.Equal(150f, fromStream.GetResolutionVert(), 0);
                using (Bitmap decoded = fromFile.ToBitmap())
                    CodecImages.AssertSamePixels(expected, decoded);
                using (Bitmap decoded = fromStream.ToBitmap())
                    CodecImages.AssertSamePixels(expected, decoded);
            }
        }
    
        [Fact]
        public void WritesColourPixelsInBlueGreenRedOrder()
        {
            // One pixel of red 200, green 30, blue 10 (alpha 255), stored in each mode's byte order.
            ImageMode[] modes = { ImageMode.RGB888, ImageMode.BGR888, ImageMode.ARGB8888, ImageMode.BGRA8888, ImageMode.ABGR8888,
                ImageMode.RGBA8888, ImageMode.XRGB8888, ImageMode.RGB0888, ImageMode.XBGR8888 };
            byte[][] pixels = { new byte[] { 200, 30, 10, 0 }, new byte[] { 10, 30, 200, 0 }, new byte[] { 255, 200, 30, 10 },
                new byte[] { 10, 30, 200, 255 }, new byte[] { 255, 10, 30, 200 }, new byte[] { 200, 30, 10, 255 },
                new byte[] { 255, 200, 30, 10 }, new byte[] { 255, 200, 30, 10 }, new byte[] { 255, 10, 30, 200 } };
            for (int i = 0; i < modes.Length; i++)
            {
                // Each image is one pixel in a row of 4 bytes; RGB888 and BGR888 use the first 3.
                // BMP stores blue, green and red, so each mode has to be reordered and must read
                // back as R 200, G 30, B 10, opaque.
                byte[] bmp = CodecImages.Encode(new BMPEncoder(), new REImage(1, 1, modes[i], pixels[i]));
                using (Bitmap read = new Bitmap(new MemoryStream(bmp)))
                    Assert.True(Color.FromArgb(200, 30, 10).ToArgb() == read.GetPixel(0, 0).ToArgb(), modes[i] + ": " + read.GetPixel(0, 0));
            }
        }

        [Fact]
        public void DecodesA32BitFileOpaque()
        {
            // A 1x1 BI_RGB file at 32 bits: the pixel is B,G,R and a fourth byte of 0.
            byte[] bmp = new byte[58];
            // File header: size 58 at 2 and pixel offset 54 at 10. Info header: size 40 at 14,
            // width and height 1 at 18 and 22, 1 plane at 26, 32 bits at 28, and 4 pixel bytes at
            // 34. Compression stays 0, and the decoder must read the zero fourth byte as alpha
            // 255.
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            bmp[2] = 58;
            bmp[10] = 54;
            bmp[14] = 40;
            bmp[18] = 1;
            bmp[22] = 1;
            bmp[26] = 1;
            bmp[28] = 32;
            bmp[34] = 4;
            bmp[54] = 10;
            bmp[55] = 30;
            bmp[56] = 200;
            using (Bitmap decoded = CodecImages.Decode(new BMPDecoder(), bmp).ToBitmap())
                Assert.Equal(Color.FromArgb(255, 200, 30, 10).ToArgb(), decoded.GetPixel(0, 0).ToArgb());
        }

        /// <summary>
        /// A 1-row BITMAPINFOHEADER file of the given width, depth and compression, whose last
        /// pixelBytes bytes are the pixels.
        /// </summary>
        private static byte[] InfoHeaderFile(int width, int bits, int compression, byte[] afterHeader, int pixelBytes)
        {
            // 54 bytes are the 14-byte file header plus the 40-byte info header. afterHeader holds
            // any masks or palette and then the pixels.
            byte[] bmp = new byte[54 + afterHeader.Length];
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            System.BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            // The pixel offset is the length minus pixelBytes, which is what places the pixels at
            // the end. Width and bits are written as single bytes, so they must stay under 256.
            System.BitConverter.GetBytes(bmp.Length - pixelBytes).CopyTo(bmp, 10);
            bmp[14] = 40;
            bmp[18] = (byte)width;
            bmp[22] = 1;
            bmp[26] = 1;
            bmp[28] = (byte)bits;
            // Compression sits at offset 30: 0 means BI_RGB, 1 means BI_RLE8 and 3 means
            // BI_BITFIELDS.
            bmp[30] = (byte)compression;
            afterHeader.CopyTo(bmp, 54);
            return bmp;
        }

        [Fact]
        public void ReadsPlainBitFieldsAndRefusesRunLengthCoding()
        {
            // 32 bits with the masks of B,G,R bytes, then the pixel: it reads as a plain row.
            byte[] bitFields = { 0, 0, 0xFF, 0, 0, 0xFF, 0, 0, 0xFF, 0, 0, 0, 10, 30, 200, 0 };
            // The masks are little-endian DWORDs 0x00FF0000, 0x0000FF00 and 0x000000FF for red,
            // green and blue. The pixel 10, 30, 200, 0 is 0x00C81E0A, giving red 0xC8 = 200, green
            // 0x1E = 30 and blue 0x0A = 10.
            using (Bitmap decoded = CodecImages.Decode(new BMPDecoder(), InfoHeaderFile(1, 32, 3, bitFields, 4)).ToBitmap())
                Assert.Equal(Color.FromArgb(255, 200, 30, 10).ToArgb(), decoded.GetPixel(0, 0).ToArgb());

            // 8-bit run-length coding: a run of two pixels of entry 1, end of line, end of file.
            byte[] rle = new byte[1024 + 6];
            rle[4] = 10;
            rle[5] = 30;
            rle[6] = 200;
            new byte[] { 2, 1, 0, 0, 0, 1 }.CopyTo(rle, 1024);
            // Compression 1 must be refused with an RECodecException whose message names the
            // compression.
            RECodecException error = Assert.Throws<RECodecException>(() => CodecImages.Decode(new BMPDecoder(), InfoHeaderFile(2, 8, 1, rle, 6)));
            Assert.Contains("Compression", error.Message);
        }

        [Fact]
        public void RejectsAFileThatIsNoBitmap()
        {
            // The text does not begin with "BM". Decoding it directly throws an RECodecException
            // with the stated prefix, while OpenImageFile with the same bytes returns null
            // instead.
            byte[] text = System.Text.Encoding.ASCII.GetBytes("not a bitmap, just text");
            RECodecException error = Assert.Throws<RECodecException>(() => CodecImages.Decode(new BMPDecoder(), text));
            Assert.StartsWith("Fail to decode the image: ", error.Message);

            string path = CodecImages.TempFile("text.bmp");
            File.WriteAllBytes(path, text);
            Assert.Null(REFile.OpenImageFile(path, new BMPDecoder()));
        }
    }
}
