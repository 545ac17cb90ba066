using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class GifTests
    {
        private static REImage Source(string kind, int width, int height)
        {
            switch (kind)
            {
                case "palette16": return CodecImages.Indexed(ImageMode.Indexed4bpp, 4, width, height, (x, y) => (x + 3 * y) % 16);
                case "palette256": return CodecImages.Indexed(ImageMode.Indexed8bpp, 8, width, height, (x, y) => (x * 37 + y * 11) % 256);
                default: return CodecImages.Grey(width, height);
            }
        }

        [Theory]
        [InlineData("palette16", 13, 9)]
        [InlineData("palette256", 21, 17)]
        [InlineData("grey", 30, 20)]
        [InlineData("palette256", 1, 5)]
        public void EncodeThenDecodeThroughREFileKeepsPixels(string kind, int width, int height)
        {
            REImage image = Source(kind, width, height);
            byte[] gif = CodecImages.Encode(new GIFEncoder(), image);
            Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
            Assert.Equal(0x3B, gif[gif.Length - 1]);

            using (Bitmap expected = image.ToBitmap())
            {
                using (Bitmap read = new Bitmap(new MemoryStream(gif)))
                    CodecImages.AssertSamePixels(expected, read);

                string path = CodecImages.TempFile(kind + width + ".gif");
                File.WriteAllBytes(path, gif);
                using (Bitmap decoded = REFile.OpenImageFile(path, new GIFDecoder()).ToBitmap())
                    CodecImages.AssertSamePixels(expected, decoded);
            }
        }

        [Fact]
        public void EncodesGreyImagesWhoseRowsAreNotPadded()
        {
            // 5 grey levels a row, 3 rows, top row first, with no padding between the rows.
            byte[] grey = new byte[15];
            for (int i = 0; i < grey.Length; i++)
                grey[i] = (byte)(i * 17);
            REImage image = new REImage(5, 3, ImageMode.GrayScale8bpp, grey, null, false, false, false);
            byte[] gif = CodecImages.Encode(new GIFEncoder(), image);
            using (Bitmap expected = image.ToBitmap())
            using (Bitmap read = new Bitmap(new MemoryStream(gif)))
                CodecImages.AssertSamePixels(expected, read);
        }

        /// <summary>
        /// The rows an interlaced GIF carries, in the order it carries them: every 8th row from 0,
        /// every 8th from 4, every 4th from 2, then every 2nd from 1.
        /// </summary>
        private static int[] InterlacedOrder(int height)
        {
            int[][] passes = { new[] { 0, 8 }, new[] { 4, 8 }, new[] { 2, 4 }, new[] { 1, 2 } };
            return passes.SelectMany(p => Enumerable.Range(0, height).Where(r => r >= p[0] && (r - p[0]) % p[1] == 0)).ToArray();
        }

        [Theory]
        [InlineData(3)]
        [InlineData(19)]
        public void DecodesInterlacedImages(int height)
        {
            // The encoder writes rows in order; giving it the rows in interlaced order and then
            // setting the descriptor's interlace flag makes an interlaced GIF of the same picture.
            int[] order = InterlacedOrder(height);
            Func<int, int, int> index = (x, y) => (x * 5 + y * 31) % 256;
            REImage picture = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 11, height, index);
            REImage carried = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 11, height, (x, y) => index(x, order[y]));
            byte[] gif = CodecImages.Encode(new GIFEncoder(), carried);
            int descriptor = 13 + 256 * 3;
            Assert.Equal(0x2C, gif[descriptor]);
            gif[descriptor + 9] |= 0x40;

            using (Bitmap expected = picture.ToBitmap())
            using (Bitmap decoded = CodecImages.Decode(new GIFDecoder(), gif).ToBitmap())
                CodecImages.AssertSamePixels(expected, decoded);
        }

        /// <summary>
        /// A 1x1 GIF89a, with an XMP application extension when xmp is given: the packet, then the
        /// 258-byte magic trailer (0x01, 0xFF down to 0x00, then the block terminator).
        /// </summary>
        private static byte[] Gif89a(string xmp)
        {
            MemoryStream s = new MemoryStream();
            byte[] head = { (byte)'G', (byte)'I', (byte)'F', (byte)'8', (byte)'9', (byte)'a', 1, 0, 1, 0, 0x80, 0, 0, 10, 20, 30, 200, 210, 220 };
            s.Write(head, 0, head.Length);
            if (xmp != null)
            {
                s.Write(new byte[] { 0x21, 0xFF, 11 }, 0, 3);
                s.Write(Encoding.ASCII.GetBytes("XMP DataXMP"), 0, 11);
                byte[] packet = Encoding.UTF8.GetBytes(xmp);
                s.Write(packet, 0, packet.Length);
                s.WriteByte(1);
                for (int i = 255; i >= 0; i--)
                    s.WriteByte((byte)i);
                s.WriteByte(0);
            }
            byte[] image = { 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 0x01, 0, 0x3B };
            s.Write(image, 0, image.Length);
            return s.ToArray();
        }

        [Fact]
        public void ReadsXmpMetadataWhereThereIsSome()
        {
            string xmp = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF/></x:xmpmeta>";
            byte[] withXmp = Gif89a(xmp);
            Assert.Equal(xmp, new GIFDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(withXmp))));
            Assert.Null(new GIFDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(Gif89a(null)))));

            // The extension does not hinder decoding the image that follows it.
            using (Bitmap decoded = CodecImages.Decode(new GIFDecoder(), withXmp).ToBitmap())
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), decoded.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void DecodesAOneByOneImage()
        {
            // The codes clear, 1, end in 3 bits: the one pixel takes colour 1 of the table.
            byte[] gif = Gif89a(null);
            Assert.Equal(0x44, gif[31]);
            gif[31] = 0x4C;
            using (Bitmap decoded = CodecImages.Decode(new GIFDecoder(), gif).ToBitmap())
                Assert.Equal(Color.FromArgb(200, 210, 220).ToArgb(), decoded.GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void DecodesDataWithoutALeadingClearCodeAndRefusesDataWithoutPixels()
        {
            // The codes 1, end, with no clear code first: the one pixel takes colour 1 of the table.
            byte[] gif = Gif89a(null);
            gif[31] = 0x29;
            gif[32] = 0;
            using (Bitmap decoded = CodecImages.Decode(new GIFDecoder(), gif).ToBitmap())
                Assert.Equal(Color.FromArgb(200, 210, 220).ToArgb(), decoded.GetPixel(0, 0).ToArgb());

            // The codes clear, end carry no pixel.
            gif[31] = 0x2C;
            Assert.Null(CodecImages.Decode(new GIFDecoder(), gif));
        }

        [Fact]
        public void RefusesWhatIsNoGifAndImagesItCannotWrite()
        {
            byte[] text = Encoding.ASCII.GetBytes("GIF89a but nothing after that is a GIF");
            Assert.Null(REFile.GetImageFromStream(new MemoryStream(text), new GIFDecoder()));

            // GIF takes palette and grey images; a colour image is left unwritten.
            REImage colour = new REImage(CodecImages.Draw(8, 8, System.Drawing.Imaging.PixelFormat.Format24bppRgb));
            Assert.Empty(REFile.GetByteArrayFromImage(colour, new GIFEncoder()));
            Assert.ThrowsAny<Exception>(() => CodecImages.Encode(new GIFEncoder(), colour));
            Assert.Throws<RECodecException>(() => new GIFDecoder().GetMetadata(new FileIOMgr(new MemoryStream(Gif89a(null)))));
        }
    }
}
