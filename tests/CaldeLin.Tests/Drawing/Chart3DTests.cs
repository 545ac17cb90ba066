/*
 * Renders chart figures (cube, pie, cone, cylinder and pyramid) and a 3D axis frame onto 100 x 100
 * bitmap pages, then checks chosen pixels and checks that drawing twice gives the same pixels. The
 * Draw helper gets a page from ContextTests.NewContext, runs the given drawing action on it and
 * copies every pixel into an array. Box and Pyramid build the point sets, and Origin moves them to
 * the middle of the page.
 */
using System.Drawing;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Drawing;
using Xunit;

namespace CaldeLin.Tests.Drawing
{
    public class Chart3DTests
    {
        /// <summary>
        /// (50, 50) is the centre of the 100 x 100 page that Draw makes, and every Box and Pyramid
        /// point lies within 20 units of zero.
        /// </summary>
        private static readonly REPoint3 Origin = new REPoint3(50, 50, 0);
        private static readonly int Red = Color.Red.ToArgb();
        /// <summary>
        /// Red channel 153 is 0.6 x 255; the cube and pie checks expect this colour on one part of
        /// the figure and plain Red on another.
        /// </summary>
        private static readonly int DarkRed = Color.FromArgb(153, 0, 0).ToArgb();

        /// <summary>
        /// Eight corners of a cube of side 40 centred on zero: the first four lie at z = -20 and
        /// the last four at z = 20, each set going round in the same order.
        /// </summary>
        private static REPoint3[] Box()
        {
            return new[] { new REPoint3(-20, -20, -20), new REPoint3(20, -20, -20), new REPoint3(20, 20, -20), new REPoint3(-20, 20, -20),
                new REPoint3(-20, -20, 20), new REPoint3(20, -20, 20), new REPoint3(20, 20, 20), new REPoint3(-20, 20, 20) };
        }

        /// <summary>
        /// Four base corners in the plane y = -20, then the apex (0, 20, 0) last; the cone and
        /// pyramid checks both use these points.
        /// </summary>
        private static REPoint3[] Pyramid()
        {
            return new[] { new REPoint3(-20, -20, 20), new REPoint3(20, -20, 20), new REPoint3(20, -20, -20), new REPoint3(-20, -20, -20), new REPoint3(0, 20, 0) };
        }

        /// <summary>
        /// The colours of a 100 x 100 page after the drawing, as ARGB values by pixel.
        /// </summary>
        private static int[,] Draw(System.Action<BaseContext> draw)
        {
            BaseContext context = ContextTests.NewContext(100, 100);
            draw(context);
            Bitmap page = context.GetBitmap();
            // The array is indexed [x, y] to match GetPixel(x, y), so cube[72, 55] is column 72,
            // row 55.
            int[,] pixels = new int[100, 100];
            for (int x = 0; x < 100; x++)
                for (int y = 0; y < 100; y++)
                    pixels[x, y] = page.GetPixel(x, y).ToArgb();
            return pixels;
        }

        [Fact]
        public void FiguresFillTheirFaces()
        {
            RESolidBrush red = new RESolidBrush(Color.Red);
            int[,] cube = Draw(g => DrawChart3D.Draw3DCube(g, Box(), Origin, red, 30, 20, 1, 2880));
            Assert.Equal(Red, cube[40, 50]);
            Assert.Equal(DarkRed, cube[72, 55]);
            // The page corner stays white, so the figure does not cover the whole page.
            Assert.Equal(Color.White.ToArgb(), cube[5, 5]);

            int[,] pie = Draw(g => DrawChart3D.Draw3DPie(g, Box(), Origin, red, 60, 0, 1, 2880, 0, 270));
            Assert.Equal(Red, pie[40, 20]);
            Assert.Equal(DarkRed, pie[40, 55]);
            Assert.Equal(Color.White.ToArgb(), pie[60, 70]);

            int[,] cone = Draw(g => DrawChart3D.Draw3DCone(g, Pyramid(), Origin, red, 30, 20, 1, 2880));
            Assert.Equal(Red, cone[55, 40]);
            Assert.Equal(Color.White.ToArgb(), cone[50, 70]);

            int[,] cylinder = Draw(g => DrawChart3D.Draw3DCyclinder(g, new REMatrix(), Box(), Origin, red, 30, 20, 1, 2880));
            Assert.Equal(Red, cylinder[50, 40]);
            Assert.Equal(Color.White.ToArgb(), cylinder[20, 20]);

            int[,] pyramid = Draw(g => DrawChart3D.Draw3DPyramid(g, Pyramid(), Origin, red, 30, 20, 1, 2880));
            Assert.Equal(Red, pyramid[55, 40]);
            Assert.Equal(Color.White.ToArgb(), pyramid[50, 70]);
        }

        [Fact]
        public void AxisDrawsItsFrame()
        {
            // The first rectangle spans 20..80 in both axes, so (50, 20) lies on its top edge and
            // (20, 50) on its left edge.
            D3DAxis axis = new D3DAxis(new RectangleF(20, 20, 60, 60), new RectangleF(0, 0, 100, 100), 20, 4);
            int[,] frame = Draw(g => axis.Draw3DAxis(g, 0, 0, 45));
            Assert.Equal(Color.Black.ToArgb(), frame[50, 20]);
            Assert.Equal(Color.Black.ToArgb(), frame[50, 35]);
            Assert.Equal(Color.Black.ToArgb(), frame[20, 50]);
            Assert.Equal(Color.White.ToArgb(), frame[50, 42]);
        }

        [Fact]
        public void DrawingAgainGivesTheSamePicture()
        {
            REPoint3[] box = Box();
            REPoint3[] pyramid = Pyramid();
            RESolidBrush red = new RESolidBrush(Color.Red);
            // Assert.Equal compares the two int[,] arrays element by element, so a single
            // differing pixel between the runs fails the test; both runs share the same point
            // arrays and brush.
            Assert.Equal(Draw(g => DrawChart3D.Draw3DCube(g, box, Origin, red, 30, 20, 1, 2880)), Draw(g => DrawChart3D.Draw3DCube(g, box, Origin, red, 30, 20, 1, 2880)));
            Assert.Equal(Draw(g => DrawChart3D.Draw3DPyramid(g, pyramid, Origin, red, 30, 20, 1, 2880)), Draw(g => DrawChart3D.Draw3DPyramid(g, pyramid, Origin, red, 30, 20, 1, 2880)));
            D3DAxis axis = new D3DAxis(new RectangleF(20, 20, 60, 60), new RectangleF(0, 0, 100, 100), 20, 4);
            // The same axis object draws twice, so any state it kept from the first call would
            // show up as a difference in the second picture.
            Assert.Equal(Draw(g => axis.Draw3DAxis(g, 20, 30, 45)), Draw(g => axis.Draw3DAxis(g, 20, 30, 45)));
        }
    }
}
