/*
 * Tests the unit, colour and matrix value types. Covered are RELength conversion through inches,
 * RColor hex strings, shade and tint and its use as a palette entry, REColor clamping and parsing,
 * and CMYKColor built from RGB. REMatrix is checked step by step against GDI+ Matrix. The second
 * class checks MultiBytesTypeData's encoding of integers in 7-bit groups.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class UnitsColoursMatricesTests
    {
        [Fact]
        public void LengthsConvertThroughInches()
        {
            // 12 pt is 12/72 = 1/6 in, and times 96 dpi that is 16 px. 300 px at 300 dpi is 1 in,
            // which is 25.4 mm. Each is compared to 3 decimal places.
            Assert.Equal(16f, new RELength(12, Units.PT).ConvertToSpecifiedUnits(Units.PX, 96).Value, 3);
            Assert.Equal(25.4f, new RELength(300, Units.PX).ConvertToSpecifiedUnits(Units.MM, 300).Value, 3);
            // A NUMBER length comes out in PX even though CM was asked for.
            Assert.Equal(Units.PX, new RELength(5, Units.NUMBER).ConvertToSpecifiedUnits(Units.CM, 96).Unit);
            // Equals compares across units: 1 in and 96 px count as equal.
            Assert.Equal(new RELength(1, Units.IN), new RELength(96, Units.PX));
            // A resolution of 0 must throw; ThrowsAny accepts any exception type.
            Assert.ThrowsAny<System.Exception>(() => new RELength(1, Units.IN).ConvertToSpecifiedUnits(Units.PX, 0));
        }

        [Fact]
        public void RColorHexShadeTintAndPalettes()
        {
            RColor orange = new RColor("FF8000");
            // toHex6String drops alpha and writes lower case. toHexString puts alpha first, so an
            // 8-digit input reads back whole.
            Assert.Equal("ff8000", orange.toHex6String());
            Assert.Equal("80ff8000", new RColor("80FF8000").toHexString());
            Assert.Equal(Color.FromArgb(255, 255, 128, 0), orange.toColor());

            // A shade of 0.5 keeps alpha 255 and brings red to about half, and a tint of 0.5 lifts
            // green to about half. The ranges allow for rounding.
            Color shade = RColor.ApplyRGBShade(new RColor("FF0000"), 0.5).toColor();
            Assert.Equal(255, shade.A);
            Assert.InRange(shade.R, 125, 130);
            Color tint = RColor.ApplyRGBTint(new RColor("FF0000"), 0.5).toColor();
            Assert.Equal(255, tint.A);
            Assert.InRange(tint.G, 125, 130);

            // colours made either way read the same channels
            Assert.Equal("ff0000", new RColor(255, 0, 0).toHex6String());
            Assert.Equal(Color.Red.ToArgb(), new RColor(255, 0, 0).toColor().ToArgb());
            Assert.Equal(255, new RColor(Color.Red).R);
            // This is a 1x1 8-bit image whose single row is four zero bytes, so the pixel is
            // palette entry 0, lime.
            REImage image = new REImage(1, 1, ImageMode.Indexed8bpp, new byte[4], new[] { new RColor(Color.Lime) });
            Assert.Equal(Color.Lime.ToArgb(), image.ToBitmap().GetPixel(0, 0).ToArgb());
        }

        [Fact]
        public void REColorClampsAndParses()
        {
            // Channels are clamped to 0..255: 300 becomes 255 and -5 becomes 0, while 128 and 7
            // stay as they are.
            REColor color = new REColor(300, -5, 128, 7);
            Assert.Equal(new REColor(255, 0, 128, 7), color);
            // FromName changes the colour in place. "#80FF0000" reads as alpha 0x80 (128) followed
            // by red 255, green 0 and blue 0.
            color.FromName("#80FF0000");
            Assert.Equal(Color.FromArgb(128, 255, 0, 0), color.ToNetColor());
            // An empty name yields white rather than an exception.
            Assert.Equal(Color.White, REColor.GetColorFromName(""));
            Assert.Equal(REColor.FromArgb(Color.Teal.ToArgb()).ToArgb(), Color.Teal.ToArgb());
        }

        [Fact]
        public void CmykFromRgb()
        {
            // The expected values fit K = 255 − max(R,G,B). Navy's maximum of 128 gives a K of 126
            // or 127. Cyan and magenta, whose channels are 0, reach 255, and yellow, whose channel
            // is the maximum, is 0.
            CMYKColor red = new CMYKColor(255, 0, 0);
            Assert.Equal(new byte[] { 0, 255, 255, 0 }, new[] { red.Cyan, red.Magenta, red.Yellow, red.Black });
            CMYKColor black = new CMYKColor(0, 0, 0);
            Assert.Equal(new byte[] { 0, 0, 0, 255 }, new[] { black.Cyan, black.Magenta, black.Yellow, black.Black });
            CMYKColor white = new CMYKColor(255, 255, 255);
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, new[] { white.Cyan, white.Magenta, white.Yellow, white.Black });
            CMYKColor navy = new CMYKColor(0, 0, 128);
            Assert.Equal(new byte[] { 255, 255, 0 }, new[] { navy.Cyan, navy.Magenta, navy.Yellow });
            Assert.InRange(navy.Black, 126, 127);
        }

        private static void AssertSame(Matrix expected, REMatrix actual)
        {
            // GDI+ Elements are M11, M12, M21, M22, dx and dy. They must match ElementA to
            // ElementD and OffsetX and OffsetY in that order.
            float[] e = expected.Elements;
            Assert.Equal(new[] { e[0], e[1], e[2], e[3], e[4], e[5] },
                new[] { actual.ElementA, actual.ElementB, actual.ElementC, actual.ElementD, actual.OffsetX, actual.OffsetY });
        }

        [Fact]
        public void MatrixOperationsMatchGdiPlus()
        {
            REMatrix m = new REMatrix();
            Matrix gdi = new Matrix();
            // Both matrices get each step in the same sequence, so REMatrix must compose scale,
            // translate and rotate in the order GDI+ uses by default.
            m.Scale(2, 3); gdi.Scale(2, 3);
            m.Translate(10, 5); gdi.Translate(10, 5);
            m.Rotate(90); gdi.Rotate(90);
            AssertSame(gdi, m);
            Assert.Equal(gdi.Elements, m.ToNetMatrix().Elements);

            // Transfer returns {x, y} for the point. RevTransfer must undo it, giving (1,2) back
            // to 4 decimal places.
            float[] p = m.Transfer(1, 2);
            PointF[] q = { new PointF(1, 2) };
            gdi.TransformPoints(q);
            Assert.Equal(q[0].X, p[0], 4);
            Assert.Equal(q[0].Y, p[1], 4);
            float[] back = m.RevTransfer(p[0], p[1]);
            Assert.Equal(1f, back[0], 4);
            Assert.Equal(2f, back[1], 4);
            // With every linear element 0, RevTransfer returns the point unchanged, (3,4), offsets
            // included.
            Assert.Equal(new float[] { 3, 4 }, new REMatrix(0, 0, 0, 0, 1, 1).RevTransfer(3, 4));

            // a product leaves its operands as they were
            REMatrix a = new REMatrix(2, 0, 0, 2, 1, 1), b = new REMatrix(1, 0, 0, 1, 5, 0);
            // Two products of the same operands are equal, so the * operator leaves a as it was.
            REMatrix first = a * b, second = a * b;
            Assert.Equal(first, second);
            // Traced on (0,0), b moves it to (5,0) and a then gives (2·5 + 1, 0 + 1) = (11,1). So
            // in Multiply(a, b), b acts on the point first.
            Assert.Equal(new REMatrix(2, 0, 0, 2, 11, 1), REMatrix.Multiply(a, b));
            Assert.Equal(new REMatrix(2, 0, 0, 2, 1, 1), a);
        }
    }

    /// <summary>
    /// MultiBytesTypeData stores an integer as big-endian 7-bit groups. Every byte but the last has
    /// its high bit set, and at most two bytes are allowed.
    /// </summary>
    public class MultiBytesTypeDataTests
    {
        [Fact]
        public void IntegersRoundTripInSevenBitGroups()
        {
            // 300 is 2·128 + 44. The first byte is 0x80 | 2 = 0x82, and the last is 44 = 0x2C with
            // its high bit clear.
            Assert.Equal(new byte[] { 0x82, 0x2C }, new MultiBytesTypeData(300).Value.ToArray());
            // 0x7F is the largest one-byte value, 0x80 the smallest two-byte value and 0x3FFF the
            // largest two-byte value.
            foreach (int value in new[] { 0, 0x7F, 0x80, 300, 0x3FFF })
                Assert.Equal(value, new MultiBytesTypeData(new MultiBytesTypeData(value).Value).ToInt32());
            // Reading stops at the first byte without its high bit: the trailing 0x05 is ignored
            // and is not kept in Value.
            Assert.Equal(300, new MultiBytesTypeData(new System.Collections.Generic.List<byte> { 0x82, 0x2C, 0x05 }).ToInt32());
            Assert.Equal(new byte[] { 0x82, 0x2C }, new MultiBytesTypeData(new System.Collections.Generic.List<byte> { 0x82, 0x2C, 0x05 }).Value.ToArray());
            // 0x4000 would need a third group and is refused.
            Assert.ThrowsAny<System.Exception>(() => new MultiBytesTypeData(0x4000));
        }
    }
}
