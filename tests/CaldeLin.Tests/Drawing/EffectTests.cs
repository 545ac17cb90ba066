/*
 * Tests ImageViewEffectProcessing's pixel effects (alpha operations, cropping and resizing,
 * brightness, contrast, duotone, grey, black-and-white, HSL, colour replacement, transparency),
 * the HSL colour type, and DrawUtil.ReverseRowOrder on 32-bit, 1-bit and 8-bit bitmaps. Each test
 * builds a bitmap of a few pixels, applies one effect and reads the pixels back. Effects that take
 * the bitmap by ref can hand back a new one, so the variable is read again afterwards. InRange
 * checks allow for rounding that may differ by one.
 */
using System.Drawing;
using System.Drawing.Imaging;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Drawing;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Drawing
{
    public class EffectTests
    {
        /// <summary>
        /// A 32-bpp bitmap whose pixels are the given colours, left to right, in one row.
        /// </summary>
        private static Bitmap Row(params Color[] colors)
        {
            // 32bppArgb keeps each pixel's alpha, which the alpha checks depend on.
            Bitmap bm = new Bitmap(colors.Length, 1, PixelFormat.Format32bppArgb);
            for (int i = 0; i < colors.Length; i++)
                bm.SetPixel(i, 0, colors[i]);
            return bm;
        }

        private static void AssertPixel(Color expected, Bitmap bm, int x, int y = 0)
        {
            Assert.Equal(expected.ToArgb(), bm.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void AlphaOperationsChangeOnlyAlpha()
        {
            Bitmap bm = Row(Color.FromArgb(200, 10, 20, 30), Color.FromArgb(0, 1, 2, 3));
            // 200 x 0.5 = 100; red, green and blue stay 10, 20, 30.
            ImageViewEffectProcessing.AlphMultiValue(ref bm, 0.5f);
            AssertPixel(Color.FromArgb(100, 10, 20, 30), bm, 0);
            // Here the alpha of 100 rises to 255, while the pixel at alpha 0 stays 0.
            ImageViewEffectProcessing.AlphCelling(ref bm);
            AssertPixel(Color.FromArgb(255, 10, 20, 30), bm, 0);
            Assert.Equal(0, bm.GetPixel(1, 0).A);
            bm = Row(Color.FromArgb(200, 10, 20, 30), Color.FromArgb(255, 1, 2, 3));
            // Here alpha 200 drops to 0, while 255 stays 255 with its colour unchanged.
            ImageViewEffectProcessing.AlphFloor(ref bm);
            Assert.Equal(0, bm.GetPixel(0, 0).A);
            AssertPixel(Color.FromArgb(255, 1, 2, 3), bm, 1);
            bm = Row(Color.FromArgb(255, 10, 20, 30));
            // 300 is above the byte range, and the alpha comes out as 255.
            ImageViewEffectProcessing.AlphToValue(ref bm, 300);
            Assert.Equal(255, bm.GetPixel(0, 0).A);
            ImageViewEffectProcessing.AlphToValue(ref bm, 100);
            Assert.Equal(100, bm.GetPixel(0, 0).A);
            // 255 - 100 = 155.
            ImageViewEffectProcessing.AlphInvert(ref bm);
            Assert.Equal(155, bm.GetPixel(0, 0).A);
            ImageViewEffectProcessing.AlphAddValue(ref bm, 51);
            // 155 + 51 = 206; the range allows one step of rounding either way.
            Assert.InRange(bm.GetPixel(0, 0).A, 205, 207);
        }

        [Fact]
        public void AlphAddValueClampsAtBothEnds()
        {
            Bitmap bm = Row(Color.FromArgb(255, 10, 20, 30));
            // 255 + 100 is held at 255, and 30 - 55 below is held at 0.
            ImageViewEffectProcessing.AlphAddValue(ref bm, 100);
            Assert.Equal(255, bm.GetPixel(0, 0).A);
            bm = Row(Color.FromArgb(30, 1, 2, 3));
            ImageViewEffectProcessing.AlphAddValue(ref bm, -55);
            Assert.Equal(0, bm.GetPixel(0, 0).A);
        }

        [Fact]
        public void CropAndResize()
        {
            // A white 10 x 10 bitmap whose bottom-right quarter (5..10 on both axes) is red.
            Bitmap bm = new Bitmap(10, 10, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bm))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 5, 5, 5, 5);
            }
            // PictureTailor replaces crop through ref, so crop is set back to bm before the second
            // cut and each cut starts from the same 10 x 10 picture.
            Bitmap crop = bm;
            ImageViewEffectProcessing.PictureTailor(ref crop, new Rectangle(5, 5, 5, 5));
            Assert.Equal(new Size(5, 5), crop.Size);
            AssertPixel(Color.Red, crop, 0, 0);
            crop = bm;
            ImageViewEffectProcessing.PictureTailor(ref crop, 0.5f, 0f, 0f, 0.5f);
            Assert.Equal(new Size(5, 5), crop.Size);
            // This cut also gives 5 x 5, and its middle pixel is white, so it is not the red
            // quarter.
            AssertPixel(Color.White, crop, 2, 2);
            BaseImage image = new REImage(bm);
            // Stretching 10 x 10 to 20 x 4 moves the red quarter to x 10..20 and y 2..4: (18, 3)
            // is red and (1, 0) is white.
            ImageViewEffectProcessing.ImageResize(ref image, new Size(20, 4));
            Assert.Equal(20, image.GetWidth());
            Assert.Equal(4, image.GetHeight());
            Bitmap resized = image.ToBitmap();
            AssertPixel(Color.White, resized, 1, 0);
            AssertPixel(Color.Red, resized, 18, 3);
        }

        [Fact]
        public void ColourEffects()
        {
            Bitmap bm = Row(Color.FromArgb(220, 10, 100));
            // 0.2 x 255 = 51 is added to each channel: 10 becomes 61, 100 becomes 151, and 220 +
            // 51 = 271 is held at 255.
            ImageViewEffectProcessing.LumBrightness(bm, 0.2f);
            AssertPixel(Color.FromArgb(255, 61, 151), bm, 0);

            bm = Row(Color.FromArgb(200, 50, 127), Color.FromArgb(0, 0, 100));
            // The expected values match (v - 128) x 2 + 128, held to 0..255: 127 becomes 126, 100
            // becomes 72, 200 becomes 255 and 50 becomes 0.
            ImageViewEffectProcessing.LumContrast(bm, 1f);
            AssertPixel(Color.FromArgb(255, 0, 126), bm, 0);
            AssertPixel(Color.FromArgb(0, 0, 72), bm, 1);

            bm = Row(Color.Black, Color.White);
            // Black becomes the first colour and white the second.
            ImageViewEffectProcessing.DuoTone(bm, new REColor(Color.Red), new REColor(Color.Blue));
            AssertPixel(Color.Red, bm, 0);
            AssertPixel(Color.Blue, bm, 1);

            bm = Row(Color.FromArgb(100, 150, 200));
            // 0.299 x 100 + 0.587 x 150 + 0.114 x 200 = 140.75, inside the expected range of
            // 140..142.
            ImageViewEffectProcessing.GreyEffect(bm);
            Color grey = bm.GetPixel(0, 0);
            Assert.Equal(grey.R, grey.G);
            Assert.InRange(grey.R, 140, 142);

            bm = Row(Color.FromArgb(100, 150, 200), Color.FromArgb(20, 30, 40));
            // The mean level is compared with 0.5: (100 + 150 + 200) / 3 / 255 = 0.59 gives white,
            // and (20 + 30 + 40) / 3 / 255 = 0.12 gives black.
            ImageViewEffectProcessing.BlackWhiteEffect(bm, 0.5f);
            AssertPixel(Color.White, bm, 0);
            AssertPixel(Color.Black, bm, 1);

            bm = Row(Color.FromArgb(128, 255, 0, 0));
            // Alpha 128 is kept and the red value halves to 127.
            ImageViewEffectProcessing.HSL(bm, 1, 1, 0.5f);
            AssertPixel(Color.FromArgb(128, 127, 0, 0), bm, 0);

            bm = Row(Color.Red, Color.Blue);
            // Only the pixel that is exactly red is replaced; the blue one keeps its colour.
            ImageViewEffectProcessing.ColorChange(ref bm, new REColor(Color.Red), new REColor(Color.Lime));
            AssertPixel(Color.Lime, bm, 0);
            AssertPixel(Color.Blue, bm, 1);

            bm = Row(Color.FromArgb(210, 220, 230), Color.FromArgb(210, 190, 230));
            // The first pixel has all three channels above 200 and becomes fully clear. The second
            // has green 190 and keeps both its colour and its alpha.
            ImageViewEffectProcessing.ToTransparent(ref bm, 200);
            Assert.Equal(0, bm.GetPixel(0, 0).A);
            AssertPixel(Color.FromArgb(210, 190, 230), bm, 1);
        }

        private static Bitmap OtherFormat(Color color)
        {
            // 32bppRgb has no alpha channel, so these checks cover effects on a pixel layout other
            // than the ARGB one used by Row.
            Bitmap bm = new Bitmap(1, 1, PixelFormat.Format32bppRgb);
            bm.SetPixel(0, 0, color);
            return bm;
        }

        [Fact]
        public void EffectsReachBitmapsOfOtherFormats()
        {
            // The same brightness arithmetic as in ColourEffects gives the same result on this
            // layout.
            Bitmap bm = OtherFormat(Color.FromArgb(220, 10, 100));
            ImageViewEffectProcessing.LumBrightness(bm, 0.2f);
            AssertPixel(Color.FromArgb(255, 61, 151), bm, 0);

            // Lightness (220 + 10 + 100) / 3 / 255 = 0.43 lies under the threshold.
            bm = OtherFormat(Color.FromArgb(220, 10, 100));
            ImageViewEffectProcessing.BlackWhiteEffect(bm, 0.5f);
            AssertPixel(Color.Black, bm, 0);

            bm = OtherFormat(Color.FromArgb(220, 10, 100));
            // With these arguments all three channels come out equal, so the pixel turns grey.
            ImageViewEffectProcessing.HSL(bm, 1, 0, 1);
            Color hsl = bm.GetPixel(0, 0);
            Assert.Equal(hsl.R, hsl.G);
            Assert.Equal(hsl.R, hsl.B);

            bm = OtherFormat(Color.FromArgb(220, 10, 100));
            ImageViewEffectProcessing.GreyEffect(bm);
            Color grey = bm.GetPixel(0, 0);
            Assert.Equal(grey.R, grey.G);
            // 0.299 x 220 + 0.587 x 10 + 0.114 x 100 = 83.05, inside 83..85.
            Assert.InRange(grey.R, 83, 85);
        }

        [Fact]
        public void GreyEffectReplacesHalfTransparentPixels()
        {
            // 0.299 x 10 + 0.587 x 200 + 0.114 x 30 = 123.8, so grey is about 123, and alpha 200
            // must be kept rather than forced to opaque.
            Bitmap bm = Row(Color.FromArgb(200, 10, 200, 30));
            ImageViewEffectProcessing.GreyEffect(bm);
            Color grey = bm.GetPixel(0, 0);
            Assert.Equal(200, grey.A);
            Assert.Equal(grey.R, grey.G);
            Assert.Equal(grey.R, grey.B);
            Assert.InRange(grey.R, 122, 124);
        }

        [Fact]
        public void HslConvertsToAndFromRgb()
        {
            // For (255, 128, 0): the hue is 128 / 255 x 60 = 30.1, rounded to 30; the saturation
            // is 1 because the minimum channel is 0; the lightness is (255 + 0) / 2 / 255 = 0.5.
            HSL hsl = new HSL(Color.FromArgb(255, 128, 0));
            Assert.Equal(30, hsl.Hue);
            Assert.Equal(1, hsl.Saturation);
            Assert.Equal(0.5, hsl.Lightness, 2);
            Color back = hsl.ToRGB();
            Assert.Equal(255, back.R);
            Assert.InRange(back.G, 126, 128);
            Assert.Equal(0, back.B);
            // Lightness 0.5 with no saturation gives 0.5 x 255 = 127.5, which comes back as 127 on
            // each channel.
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), new HSL(0, 0, 0.5).ToRGB().ToArgb());
            // The alpha of the source colour is carried through the round trip.
            Assert.Equal(128, new HSL(Color.FromArgb(128, 255, 0, 0)).ToRGB().A);
        }

        [Fact]
        public void HslRoundsTheHue()
        {
            // For yellow the hue is exactly 60, and green comes back at the full 255.
            HSL hsl = new HSL(Color.FromArgb(255, 255, 0));
            Assert.Equal(60, hsl.Hue);
            Assert.Equal(255, hsl.ToRGB().G);
        }

        [Fact]
        public void ReverseRowOrderFlipsColourAndOneBitImages()
        {
            // In a 2 x 3 bitmap the red top-left pixel must land in the bottom row, and the blue
            // bottom-right pixel in the top row.
            Bitmap bm = new Bitmap(2, 3, PixelFormat.Format32bppArgb);
            bm.SetPixel(0, 0, Color.Red);
            bm.SetPixel(1, 2, Color.Blue);
            DrawUtil.ReverseRowOrder(bm);
            AssertPixel(Color.Red, bm, 0, 2);
            AssertPixel(Color.Blue, bm, 1, 0);

            // 1 bit per pixel, so each 8-pixel row fits in one byte. The second row begins Stride
            // bytes after Scan0, and Stride can be larger than the row's data.
            Bitmap mono = new Bitmap(8, 2, PixelFormat.Format1bppIndexed);
            BitmapData data = mono.LockBits(new Rectangle(0, 0, 8, 2), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            System.Runtime.InteropServices.Marshal.WriteByte(data.Scan0, 0xF0);
            System.Runtime.InteropServices.Marshal.WriteByte(data.Scan0, data.Stride, 0x0F);
            mono.UnlockBits(data);
            DrawUtil.ReverseRowOrder(mono);
            data = mono.LockBits(new Rectangle(0, 0, 8, 2), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
            Assert.Equal(0x0F, System.Runtime.InteropServices.Marshal.ReadByte(data.Scan0));
            Assert.Equal(0xF0, System.Runtime.InteropServices.Marshal.ReadByte(data.Scan0, data.Stride));
            mono.UnlockBits(data);
        }

        [Fact]
        public void ReverseRowOrderFlipsIndexedImages()
        {
            // 8 bits per pixel: the value 7 is written at (1, 0) and 3 at (1, 1), by byte offsets
            // 1 and Stride + 1, and they must swap rows.
            Bitmap bm = new Bitmap(2, 2, PixelFormat.Format8bppIndexed);
            BitmapData data = bm.LockBits(new Rectangle(0, 0, 2, 2), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            System.Runtime.InteropServices.Marshal.WriteByte(data.Scan0, 1, 7);
            System.Runtime.InteropServices.Marshal.WriteByte(data.Scan0, data.Stride + 1, 3);
            bm.UnlockBits(data);
            DrawUtil.ReverseRowOrder(bm);
            data = bm.LockBits(new Rectangle(0, 0, 2, 2), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            Assert.Equal(3, System.Runtime.InteropServices.Marshal.ReadByte(data.Scan0, 1));
            Assert.Equal(7, System.Runtime.InteropServices.Marshal.ReadByte(data.Scan0, data.Stride + 1));
            bm.UnlockBits(data);
        }
    }
}
