/*
 * Tests the library's brush types. Each must convert to the matching GDI+ brush with its settings,
 * clone to a distinct equal object, and compare unequal to a brush that differs in some setting. A
 * texture fill is compared pixel for pixel with GDI+. Further tests cover the linear gradient's
 * end points under a translation and equality when blends differ in length or when images or
 * geometry are absent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Drawing;
using Xunit;

namespace CaldeLin.Tests.Drawing
{
    public class BrushTests
    {
        /// <summary>
        /// The clone must be a new object yet equal to the brush, while other, differing in a
        /// setting, must be unequal.
        /// </summary>
        private static void AssertCloneEquals(BaseBrush brush, BaseBrush other)
        {
            BaseBrush clone = brush.Clone();
            Assert.NotSame(brush, clone);
            Assert.True(brush.Equals(clone));
            Assert.False(brush.Equals(other));
        }

        [Fact]
        public void BrushesGiveTheirGdiBrushesAndClone()
        {
            RESolidBrush solid = new RESolidBrush(Color.FromArgb(128, 10, 20, 30));
            // Colours are compared through ToArgb because Color equality also weighs the name, so
            // Color.Red would differ from the same ARGB value built by FromArgb.
            Assert.Equal(Color.FromArgb(128, 10, 20, 30).ToArgb(), ((SolidBrush)solid.ToNetBrush()).Color.ToArgb());
            AssertCloneEquals(solid, new RESolidBrush(Color.Red));

            REHatchBrush hatch = new REHatchBrush(REHatchStyle.Cross, new REColor(Color.Red), new REColor(Color.White));
            HatchBrush netHatch = (HatchBrush)hatch.ToNetBrush();
            Assert.Equal(HatchStyle.Cross, netHatch.HatchStyle);
            Assert.Equal(Color.Red.ToArgb(), netHatch.ForegroundColor.ToArgb());
            Assert.Equal(Color.White.ToArgb(), netHatch.BackgroundColor.ToArgb());
            AssertCloneEquals(hatch, new REHatchBrush(REHatchStyle.Wave, new REColor(Color.Red), new REColor(Color.White)));

            RELinearGradientBrush linear = new RELinearGradientBrush(new RERectangle(0, 0, 100, 50), new REColor(Color.Red), new REColor(Color.Blue), RELinearGradientMode.Vertical);
            LinearGradientBrush netLinear = (LinearGradientBrush)linear.ToNetBrush();
            Assert.Equal(Color.Red.ToArgb(), netLinear.LinearColors[0].ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), netLinear.LinearColors[1].ToArgb());
            Assert.Equal(new RectangleF(0, 0, 100, 50), netLinear.Rectangle);
            // The other brush differs only in gradient mode.
            AssertCloneEquals(linear, new RELinearGradientBrush(new RERectangle(0, 0, 100, 50), new REColor(Color.Red), new REColor(Color.Blue), RELinearGradientMode.Horizontal));

            REPath triangle = new REPath();
            triangle.AddLine(0, 0, 20, 0);
            triangle.AddLine(20, 0, 10, 20);
            triangle.CloseCurrentPath();
            REPathGradientBrush radial = new REPathGradientBrush(triangle) { CenterColor = new REColor(Color.Yellow), SurroundColors = new[] { new REColor(Color.Green) } };
            PathGradientBrush netRadial = (PathGradientBrush)radial.ToNetBrush();
            Assert.Equal(Color.Yellow.ToArgb(), netRadial.CenterColor.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), netRadial.SurroundColors[0].ToArgb());
            // The converted path gradient brush is expected to clamp rather than tile.
            Assert.Equal(WrapMode.Clamp, netRadial.WrapMode);
            AssertCloneEquals(radial, new REPathGradientBrush(triangle) { CenterColor = new REColor(Color.Red) });
            // This brush differs only in its surround colour, which must be enough to make it
            // unequal.
            Assert.False(radial.Equals(new REPathGradientBrush(triangle) { CenterColor = new REColor(Color.Yellow), SurroundColors = new[] { new REColor(Color.Red) } }));

            Bitmap tile = new Bitmap(3, 2);
            RETextureBrush texture = new RETextureBrush(tile, WrapMode.TileFlipX);
            TextureBrush netTexture = (TextureBrush)texture.ToNetBrush();
            Assert.Equal(WrapMode.TileFlipX, netTexture.WrapMode);
            Assert.Equal(new Size(3, 2), netTexture.Image.Size);
            AssertCloneEquals(texture, new RETextureBrush(new Bitmap(4, 2), WrapMode.Tile));
            // The same tile with only the wrap mode changed must be unequal, and so must brushes
            // of different kinds below.
            Assert.False(texture.Equals(new RETextureBrush(tile, WrapMode.Clamp)));
            Assert.False(solid.Equals(hatch));
        }

        [Fact]
        public void TextureBrushPaintsAFullSizeRectangleAsGdiPlusDoes()
        {
            Bitmap tile = new Bitmap(4, 4);
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    tile.SetPixel(x, y, Color.FromArgb(x * 60, y * 60, 100));
            BaseContext context = ContextTests.NewContext(8, 8);
            // An 8 by 8 fill with a 4 by 4 tile repeats the tile twice in each direction. The same
            // fill is then drawn with a GDI+ TextureBrush.
            context.FillRectangle(new RETextureBrush(tile, new RectangleF(0, 0, 4, 4)), 0, 0, 8, 8);
            Bitmap page = context.GetBitmap();
            Bitmap expected = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(expected))
                g.FillRectangle(new TextureBrush(tile, new RectangleF(0, 0, 4, 4)), 0, 0, 8, 8);
            // Counting mismatches instead of failing on the first makes the assertion report how
            // many pixels differ.
            int differ = 0;
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 8; y++)
                    if (page.GetPixel(x, y).ToArgb() != expected.GetPixel(x, y).ToArgb())
                        differ++;
            Assert.Equal(0, differ);
        }

        [Fact]
        public void LinearGradientEndsFollowTheTranslationOnce()
        {
            RELinearGradientBrush brush = new RELinearGradientBrush(new RERectangle(0, 0, 100, 50), new REColor(Color.Red), new REColor(Color.Blue), 0f);
            // A pure translation by (10, 5).
            brush.Transform = new REMatrix(1, 0, 0, 1, 10, 5);
            REPoint[] ends = brush.GetLinearStartEndPoint();
            Assert.Equal(10, ends[0].X.Value);
            Assert.Equal(5, ends[0].Y.Value);
            // The end point sits at the rectangle's width of 100 plus the 10 of the translation,
            // so 110 rather than 120 shows the translation is applied just once.
            Assert.Equal(110, ends[1].X.Value);
        }

        [Fact]
        public void BlendsOfOtherLengthsAndMissingImagesAreNotEqual()
        {
            ColorBlend two = new ColorBlend(2) { Colors = new[] { Color.Red, Color.Blue }, Positions = new[] { 0f, 1f } };
            // The three-colour blend differs in length from the two-colour one, and each pair is
            // compared in both directions so that either side can be the longer.
            ColorBlend three = new ColorBlend(3) { Colors = new[] { Color.Red, Color.Blue, Color.Green }, Positions = new[] { 0f, 1f, 1f } };
            RELinearGradientBrush linearTwo = new RELinearGradientBrush { InterpolationColors = two }, linearThree = new RELinearGradientBrush { InterpolationColors = three };
            Assert.False(linearTwo.Equals(linearThree));
            Assert.False(linearThree.Equals(linearTwo));
            REPathGradientBrush radialTwo = new REPathGradientBrush(null) { InterpolationColors = two }, radialThree = new REPathGradientBrush(null) { InterpolationColors = three };
            Assert.False(radialTwo.Equals(radialThree));
            Assert.False(radialThree.Equals(radialTwo));

            RETextureBrush texture = new RETextureBrush(new Bitmap(3, 2), WrapMode.Tile);
            // Two texture brushes without images are equal, but a brush without an image and one
            // with an image are unequal whichever side holds the image.
            Assert.True(new RETextureBrush().Equals(new RETextureBrush()));
            Assert.False(new RETextureBrush().Equals(texture));
            Assert.False(texture.Equals(new RETextureBrush()));
        }

        [Fact]
        public void GradientBrushesWithoutGeometryClone()
        {
            // No rectangle or path is given, so cloning and equality must work without geometry.
            RELinearGradientBrush linear = new RELinearGradientBrush { StartColor = new REColor(Color.Red), EndColor = new REColor(Color.Blue) };
            Assert.True(linear.Equals(linear.Clone()));
            REPathGradientBrush radial = new REPathGradientBrush(null) { CenterColor = new REColor(Color.Red) };
            Assert.True(radial.Equals(radial.Clone()));
        }
    }
}
