using System.Drawing;
using System.IO;
using System.Linq;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    /// <summary>
    /// Each test renders both images to bitmaps and compares colours, so the palette's order
    /// decides what must survive, not the stored bits.
    /// </summary>
    public class JbigTests
    {
        [Fact]
        public void EncodeThenDecodeKeepsPixels()
        {
            // 1 bpp, index 0 black: a frame and a diagonal on an odd width.
            REImage image = CodecImages.Indexed(ImageMode.Indexed1bpp, 1, 45, 23,
                (x, y) => x == 0 || y == 0 || x == 44 || y == 22 || x == 2 * y ? 0 : 1);
            byte[] jbg = CodecImages.Encode(new JBIGEncoder(), image);

            // The 20-byte BIH: one plane, XD = 45, YD = 23, then the coded data.
            Assert.True(jbg.Length > 20);
            // BIH layout: DL = 0, D = 0, P = 1, one fill byte, then XD and YD as 4-byte big-endian
            // numbers.
            Assert.Equal(new byte[] { 0, 0, 1, 0, 0, 0, 0, 45, 0, 0, 0, 23 }, jbg.Take(12));

            string path = CodecImages.TempFile("frame.jbg");
            File.WriteAllBytes(path, jbg);
            REImage decoded = REFile.OpenImageFile(path, new JBIGDecoder());
            // The decoder hands back Monochrome rather than Indexed1bpp, so only rendered colours
            // can be compared.
            Assert.Equal(ImageMode.Monochrome, decoded.GetImageMode());
            using (Bitmap expected = image.ToBitmap())
            using (Bitmap actual = decoded.ToBitmap())
                CodecImages.AssertSamePixels(expected, actual);
        }

        [Fact]
        public void KeepsPixelsWhenPaletteEntryZeroIsWhite()
        {
            // 8x2, index 0 white: the top row is 11110000, the bottom row 00001111 (rows stored bottom-up).
            byte[] data = { 0x0F, 0, 0, 0, 0xF0, 0, 0, 0 };
            RColor[] palette = { new RColor(255, 255, 255), new RColor(0, 0, 0) };
            // Each 8-pixel row is padded to a 4-byte stride, so the rows start at bytes 0 and 4.
            REImage image = new REImage(8, 2, ImageMode.Indexed1bpp, data, palette);
            byte[] jbg = CodecImages.Encode(new JBIGEncoder(), image);
            using (Bitmap expected = image.ToBitmap())
            using (Bitmap actual = CodecImages.Decode(new JBIGDecoder(), jbg).ToBitmap())
                CodecImages.AssertSamePixels(expected, actual);
        }

        [Fact]
        public void RefusesWhatIsNoJbigAndImagesThatAreNotOneBit()
        {
            // The two failure modes differ: a non-JBIG input decodes to null, while encoding a
            // non-1-bit image throws.
            Assert.Null(CodecImages.Decode(new JBIGDecoder(), System.Text.Encoding.ASCII.GetBytes("no JBIG data here at all")));
            REImage grey = new REImage(4, 4, ImageMode.GrayScale8bpp);
            Assert.Throws<RECodecException>(() => CodecImages.Encode(new JBIGEncoder(), grey));
        }
    }
}
