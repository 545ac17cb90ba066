/*
 * Tests the PNG codec by round-tripping images of several pixel modes through PNGEncoder. Each
 * result must read back with the same pixels both through GDI+ and through PNGDecoder. It also
 * checks that the decoder gives null for BMP data, and builds a palette PNG by hand with a tRNS
 * chunk to check per-entry alpha. Helpers supply a partly transparent picture and an RGB565 raster
 * together with the 24-bit picture it should decode to.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Raster.Core;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class PngTests
    {
        /// <summary>A picture with see-through parts: the test picture over a transparent band.</summary>
        private static Bitmap Translucent(int width, int height)
        {
            // The alpha ramps across the left quarter of each row; for width 23, width / 4 is 5,
            // so x = 0..4 gets alpha 0, 51, 102, 153 and 204, and the rest stays as drawn.
            Bitmap bitmap = JpegTests.Picture(width, height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width / 4; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(x * 255 / (width / 4), bitmap.GetPixel(x, y)));
            return bitmap;
        }

        /// <summary>
        /// 16-bit pixels running through every 5- and 6-bit field value, stored as the library
        /// keeps RGB565 (high byte first, rows bottom-up and padded to 4 bytes), and the picture
        /// they show, each field widened to 8 bits by repeating its top bits.
        /// </summary>
        private static REImage Rgb565(int width, int height, out Bitmap shown)
        {
            // Rounds each row's 2-byte pixels up to a multiple of 4 bytes: width 23 gives 46
            // bytes, then (46 + 3) / 4 * 4 = 48.
            int stride = (width * 2 + 3) / 4 * 4;
            byte[] data = new byte[stride * height];
            shown = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // Over 23 by 14 pixels these sums sweep the whole 0..31 and 0..63 ranges, so
                    // every field value is encoded.
                    int r = (x + y) % 32, g = (x * 3 + y) % 64, b = (x * 2 + 31 - y) % 32;
                    // Rows are written bottom-up, and the first byte holds r in its top 5 bits and
                    // the top 3 bits of g below it.
                    data[(height - 1 - y) * stride + x * 2] = (byte)(r << 3 | g >> 3);
                    // The second byte holds the low 3 bits of g on top and b in its low 5 bits;
                    // the byte cast drops the higher bits of g << 5.
                    data[(height - 1 - y) * stride + x * 2 + 1] = (byte)(g << 5 | b);
                    // Repeating top bits maps the extremes exactly: r = 31 gives 248 | 7 = 255, r
                    // = 1 gives 8 | 0 = 8, and g = 63 gives 252 | 3 = 255.
                    shown.SetPixel(x, y, Color.FromArgb(r << 3 | r >> 2, g << 2 | g >> 4, b << 3 | b >> 2));
                }
            return new REImage(width, height, ImageMode.RGB565, data);
        }

        [Theory]
        [InlineData("grey")]
        [InlineData("bilevel")]
        [InlineData("palette16")]
        [InlineData("palette256")]
        [InlineData("rgb")]
        [InlineData("rgba")]
        [InlineData("rgb565")]
        public void EncodeThenDecodeKeepsPixels(string kind)
        {
            REImage source;
            Bitmap shown = null;
            // "rgba" has no case of its own and reaches the default branch with the translucent
            // picture.
            switch (kind)
            {
                case "grey": source = CodecImages.Grey(23, 14); break;
                case "bilevel": source = CodecImages.Indexed(ImageMode.Indexed1bpp, 1, 23, 14, (x, y) => (x ^ y) & 1); break;
                case "palette16": source = CodecImages.Indexed(ImageMode.Indexed4bpp, 4, 23, 14, (x, y) => (x + 3 * y) % 16); break;
                case "palette256": source = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 23, 14, (x, y) => (x * 37 + y * 11) % 256); break;
                case "rgb": source = new REImage(JpegTests.Picture(23, 14, PixelFormat.Format24bppRgb)); break;
                case "rgb565": source = Rgb565(23, 14, out shown); break;
                default: source = new REImage(Translucent(23, 14)); break;
            }
            byte[] png = CodecImages.Encode(new PNGEncoder(), source);
            // Only the RGB565 case supplies its own expected picture; every other kind compares
            // against the source converted by ToBitmap.
            using (Bitmap expected = shown ?? source.ToBitmap())
            using (Bitmap drawing = new Bitmap(new MemoryStream(png)))
            using (Bitmap decoded = CodecImages.Decode(new PNGDecoder(), png).ToBitmap())
            {
                Assert.Equal(ImageFormat.Png, drawing.RawFormat);
                CodecImages.AssertSamePixels(expected, drawing);
                CodecImages.AssertSamePixels(expected, decoded);
            }
        }

        [Fact]
        public void GivesNullForWhatIsNotAPng()
        {
            byte[] bmp = CodecImages.Encode(new BMPEncoder(), CodecImages.Grey(9, 7));
            // Foreign data must give null rather than an exception.
            Assert.Null(CodecImages.Decode(new PNGDecoder(), bmp));
        }

        /// <summary>A PNG chunk: the data's length, the type, the data and the CRC of type and data.</summary>
        private static byte[] PngChunk(string type, params byte[] data)
        {
            // The CRC covers the type and the data, but not the length field.
            byte[] body = JpegTests.Join(Encoding.ASCII.GetBytes(type), data);
            Crc32 crc = new Crc32();
            crc.Update(body);
            // The length field counts only the data bytes.
            return JpegTests.Join(XmpTests.BigEndian(data.Length), body, XmpTests.BigEndian((int)crc.Value));
        }

        [Fact]
        public void KeepsThePaletteTransparency()
        {
            // One row of the three palette entries; tRNS gives the first two alpha 0 and 128.
            MemoryStream pixels = new MemoryStream();
            // One scanline: filter byte 0 (no filter), then the palette indices 0, 1 and 2,
            // compressed as a zlib stream.
            using (DeflaterOutputStream deflater = new DeflaterOutputStream(pixels))
                deflater.Write(new byte[] { 0, 0, 1, 2 }, 0, 4);
            // IHDR declares width 3, height 1, bit depth 8 and colour type 3 (palette) with
            // default compression, filter and interlace. tRNS lists only two alphas, so the third
            // entry stays opaque.
            byte[] png = JpegTests.Join(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 },
                PngChunk("IHDR", 0, 0, 0, 3, 0, 0, 0, 1, 8, 3, 0, 0, 0),
                PngChunk("PLTE", 200, 30, 10, 20, 180, 40, 10, 40, 220),
                PngChunk("tRNS", 0, 128),
                PngChunk("IDAT", pixels.ToArray()),
                PngChunk("IEND"));
            using (Bitmap decoded = CodecImages.Decode(new PNGDecoder(), png).ToBitmap())
            {
                Assert.Equal(0, decoded.GetPixel(0, 0).A);
                Assert.Equal(Color.FromArgb(128, 20, 180, 40), decoded.GetPixel(1, 0));
                // The third entry has no tRNS value and so must decode with alpha 255.
                Assert.Equal(Color.FromArgb(255, 10, 40, 220), decoded.GetPixel(2, 0));
            }
        }
    }
}
