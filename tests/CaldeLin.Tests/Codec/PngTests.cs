using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class PngTests
    {
        /// <summary>A picture with see-through parts: the test picture over a transparent band.</summary>
        private static Bitmap Translucent(int width, int height)
        {
            Bitmap bitmap = JpegTests.Picture(width, height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width / 4; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(x * 255 / (width / 4), bitmap.GetPixel(x, y)));
            return bitmap;
        }

        [Theory]
        [InlineData("grey")]
        [InlineData("bilevel")]
        [InlineData("palette16")]
        [InlineData("palette256")]
        [InlineData("rgb")]
        [InlineData("rgba")]
        public void EncodeThenDecodeKeepsPixels(string kind)
        {
            REImage source;
            switch (kind)
            {
                case "grey": source = CodecImages.Grey(23, 14); break;
                case "bilevel": source = CodecImages.Indexed(ImageMode.Indexed1bpp, 1, 23, 14, (x, y) => (x ^ y) & 1); break;
                case "palette16": source = CodecImages.Indexed(ImageMode.Indexed4bpp, 4, 23, 14, (x, y) => (x + 3 * y) % 16); break;
                case "palette256": source = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 23, 14, (x, y) => (x * 37 + y * 11) % 256); break;
                case "rgb": source = new REImage(JpegTests.Picture(23, 14, PixelFormat.Format24bppRgb)); break;
                default: source = new REImage(Translucent(23, 14)); break;
            }
            byte[] png = CodecImages.Encode(new PNGEncoder(), source);
            using (Bitmap expected = source.ToBitmap())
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
            Assert.Null(CodecImages.Decode(new PNGDecoder(), bmp));
        }
    }
}
