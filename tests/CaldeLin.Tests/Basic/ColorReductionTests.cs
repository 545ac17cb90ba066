/*
 * Tests ColorReduction on images drawn with System.Drawing. Reducing to 2, 16 or 256 colours must
 * give a 1-, 4- or 8-bit indexed bitmap whose regions keep colours near the ones drawn. GetREImage
 * must give the matching indexed ImageMode. A very large single-colour image must not lose its
 * colour, and a depth outside those three must throw.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using ColorReduction = CaldeLin.Imaging.Raster.ColorReduction.ColorReduction;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class ColorReductionTests
    {
        // left half red, right half blue, with a black band across the middle
        private static Bitmap Drawn(PixelFormat format)
        {
            // The layout is 40x30: red at x 0..19 and blue at x 20..39, with black drawn last over
            // rows 12..17. The sampled points (5,3), (35,28) and (20,15) therefore fall inside
            // red, blue and black.
            Bitmap bitmap = new Bitmap(40, 30, format);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.FillRectangle(Brushes.Red, 0, 0, 20, 30);
                g.FillRectangle(Brushes.Blue, 20, 0, 20, 30);
                g.FillRectangle(Brushes.Black, 0, 12, 40, 6);
            }
            return bitmap;
        }

        private static void AssertNear(Color expected, Color actual)
        {
            // The palette may hold a colour close to the original rather than equal to it, so the
            // sum of the three channel differences only has to stay under 24.
            Assert.True(Math.Abs(expected.R - actual.R) + Math.Abs(expected.G - actual.G) + Math.Abs(expected.B - actual.B) < 24,
                "expected " + expected + ", got " + actual);
        }

        [Theory]
        [InlineData(16, PixelFormat.Format4bppIndexed)]
        [InlineData(256, PixelFormat.Format8bppIndexed)]
        public void GetBitmapKeepsTheColours(int depth, PixelFormat expected)
        {
            // Depth 16 must yield Format4bppIndexed and depth 256 must yield Format8bppIndexed, as
            // the InlineData pairs give.
            Bitmap reduced = new ColorReduction().GetBitmap(Drawn(PixelFormat.Format24bppRgb), depth);
            Assert.Equal(expected, reduced.PixelFormat);
            AssertNear(Color.Red, reduced.GetPixel(5, 3));
            AssertNear(Color.Blue, reduced.GetPixel(35, 28));
            AssertNear(Color.Black, reduced.GetPixel(20, 15));
        }

        [Fact]
        public void LargeOneColourImageKeepsItsColour()
        {
            // 2950 x 2950 white pixels fall in one cluster: 255 times their count passes int.MaxValue.
            Bitmap white = new Bitmap(2950, 2950, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(white))
                g.Clear(Color.White);
            // 2950 x 2950 gives 8,702,500 pixels, and times 255 that is about 2.2 billion, past
            // int.MaxValue (2,147,483,647). A white result shows that the cluster sum kept its
            // value.
            AssertNear(Color.White, new ColorReduction().GetBitmap(white, 16).GetPixel(0, 0));
        }

        [Fact]
        public void TwoColoursAndREImage()
        {
            Bitmap twoTone = new Bitmap(16, 8, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(twoTone))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 8, 8);
            }
            // Depth 2 must give a 1-bit format. The black square covers x 0..7, so (2,2) is black
            // and (12,2) is white.
            Bitmap reduced = new ColorReduction().GetBitmap(twoTone, 2);
            Assert.Equal(PixelFormat.Format1bppIndexed, reduced.PixelFormat);
            AssertNear(Color.Black, reduced.GetPixel(2, 2));
            AssertNear(Color.White, reduced.GetPixel(12, 2));

            // Input in 32-bit ARGB is also accepted. ToBitmap on the indexed REImage must bring
            // the original colours back.
            REImage image = new ColorReduction().GetREImage(Drawn(PixelFormat.Format32bppArgb), 16);
            Assert.Equal(ImageMode.Indexed4bpp, image.GetImageMode());
            Bitmap back = image.ToBitmap();
            AssertNear(Color.Red, back.GetPixel(5, 3));
            AssertNear(Color.Blue, back.GetPixel(35, 28));
            // Depth 8 is not one of 2, 16 or 256. Assert.Throws requires exactly System.Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => new ColorReduction().GetBitmap(twoTone, 8));
        }
    }
}
