/*
 * Tests REImage: the round trip to and from Bitmap for 24- and 32-bit pixels,
 * CloneUtil.CloneBitmap, indexed rows with padding and palettes, clone independence, and
 * resolution. That includes the 96 dpi default and UpdateResolution reaching ToBitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class REImageTests
    {
        internal static Bitmap Drawn(PixelFormat format)
        {
            // Each pixel has R = 50x, G = 100y and B = 200 − 40x. Alpha is 100 + 30x only for
            // 32-bit ARGB and 255 otherwise, so (4,2) is R 200, G 200, B 40. The resolutions 150
            // and 75 differ so that swapped axes would show.
            Bitmap bitmap = new Bitmap(5, 3, format);
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 5; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(format == PixelFormat.Format32bppArgb ? 100 + x * 30 : 255, x * 50, y * 100, 200 - x * 40));
            bitmap.SetResolution(150, 75);
            return bitmap;
        }

        [Theory]
        [InlineData(PixelFormat.Format24bppRgb)]
        [InlineData(PixelFormat.Format32bppArgb)]
        public void BitmapThereAndBack(PixelFormat format)
        {
            Bitmap source = Drawn(format);
            REImage image = new REImage(source);
            Bitmap back = image.ToBitmap();
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 5; x++)
                    Assert.Equal(source.GetPixel(x, y).ToArgb(), back.GetPixel(x, y).ToArgb());
            // The horizontal resolution is read from the REImage and the vertical one from the
            // bitmap it produces: both must carry over.
            Assert.Equal(150f, image.GetResolutionHori());
            Assert.Equal(75f, back.VerticalResolution);
        }

        [Fact]
        public void CloneBitmapKeepsTranslucentPixels()
        {
            Bitmap source = Drawn(PixelFormat.Format32bppArgb);
            Bitmap clone = CloneUtil.CloneBitmap(source);
            Assert.Equal(PixelFormat.Format32bppArgb, clone.PixelFormat);
            // Pixel (1,2) has alpha 130. The clone must keep the 32-bit ARGB format and that
            // translucent value.
            Assert.Equal(source.GetPixel(1, 2).ToArgb(), clone.GetPixel(1, 2).ToArgb());
        }

        [Fact]
        public void RowsPaletteCloneAndResolution()
        {
            // bottom-up rows of a 2x2 8-bit image, padded to 4 bytes
            RColor[] palette = { new RColor(255, 0, 0), new RColor(0, 0, 255) };
            // Each row is 2 index bytes plus 2 padding bytes. The second stored row, {0,1}, is the
            // top row.
            REImage image = new REImage(2, 2, ImageMode.Indexed8bpp, new byte[] { 1, 0, 0, 0, 0, 1, 0, 0 }, palette);
            byte[] row = new byte[image.GetBytesPerRow()];
            // Reading from offset 0 gives the top row, the second one handed to the constructor.
            // Its x 1 is index 1, blue, as the next line confirms.
            image.GetImageData(row, 0, row.Length);
            Assert.Equal(new byte[] { 0, 1, 0, 0 }, row);
            Assert.Equal(Color.Blue.ToArgb(), image.ToBitmap().GetPixel(1, 0).ToArgb());
            Assert.Equal(new byte[] { 255, 0, 0 }, new[] { image.GetColorPalette()[0].R, image.GetColorPalette()[0].G, image.GetColorPalette()[0].B });

            // After cloning, rewriting the top row to index 1 turns (0,0) blue in the image only.
            // The copy still shows red there, so the clone has its own pixel data.
            REImage copy = (REImage)image.Clone();
            image.SetImageData(new byte[] { 1, 1, 0, 0 }, 0, 4);
            Assert.Equal(Color.Blue.ToArgb(), image.ToBitmap().GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), copy.ToBitmap().GetPixel(0, 0).ToArgb());

            // an image made without a resolution, or from a bitmap that has none, gets 96 dpi
            Assert.Equal(96f, image.GetHorizontalResolution());
            // UpdateResolution's vertical value of 200 must reach the bitmap made afterwards.
            image.UpdateResolution(300, 200);
            Assert.Equal(200f, image.ToBitmap().VerticalResolution);
            REImage fromNew = new REImage(new Bitmap(2, 2));
            Assert.Equal(96f, fromNew.ToBitmap().HorizontalResolution);
        }
    }
}
