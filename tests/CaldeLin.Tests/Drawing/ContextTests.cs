/*
 * Tests the BMP drawing context that WorkRegistry hands out: strokes, fills, images, clips, items,
 * sizes given in units at a set resolution, background, valid region, rotation, and output to a
 * stream, a file or a rendered document. Each test draws on a fresh context, then reads GetBitmap
 * and compares ARGB values at chosen pixels. NewContext and Square are internal, so the other test
 * classes can reuse them to build pages and paths.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Drawing;
using Xunit;

namespace CaldeLin.Tests.Drawing
{
    // WorkRegistry's context cache has no lock, so the tests that fill it run one at a time.
    public class ContextTests
    {
        /// <summary>
        /// A length given only as a number counts as pixels here: the first test asks for 60 x 40
        /// and expects a bitmap of exactly that size.
        /// </summary>
        internal static BaseContext NewContext(int width, int height)
        {
            BaseContext context = WorkRegistry.GetContext(ContextType.BMP);
            context.SetWidth(new RELength(width));
            context.SetHeight(new RELength(height));
            return context;
        }

        /// <summary>
        /// Wraps an axis-aligned square GraphicsPath in the library's REPath, so that path-based
        /// calls (FillPath, DrawPath, SetClip) can be given a simple shape.
        /// </summary>
        internal static REPath Square(float x, float y, float size)
        {
            GraphicsPath square = new GraphicsPath();
            square.AddRectangle(new RectangleF(x, y, size, size));
            REPath path = new REPath();
            path.AddPath(square, false);
            return path;
        }

        [Fact]
        public void DrawsFillsClipsAndWritesThePage()
        {
            BaseContext context = NewContext(60, 40);
            // For ContextType.BMP, WorkRegistry is expected to give a DrawingREContext.
            Assert.IsType<DrawingREContext>(context);
            context.FillPath(new RESolidBrush(Color.Red), Square(0, 0, 10));
            // A 1-pixel outline of the square 12..18: pixel (12, 5) on its left edge is blue and
            // (15, 5) inside stays white, so DrawPath strokes and does not fill.
            context.DrawPath(new REPen(Color.Blue, 1), Square(12, 2, 6));
            context.FillRectangle(new RESolidBrush(Color.Lime), 20, 0, 10, 10);
            context.DrawRectangle(new REPen(Color.Black, 1), 32, 2, 6, 6);
            context.FillEllipse(new RESolidBrush(Color.Yellow), 45, 5, 10, 10);
            context.DrawLine(new REPen(Color.Magenta, 1), 0, 15, 59, 15);
            Bitmap stamp = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(stamp))
                g.Clear(Color.Cyan);
            context.DrawImage(0, 20, stamp);
            // The clip covers 20..30 on both axes and is set after the earlier shapes, so only the
            // navy fill below is cut. It spans x 10..40, yet (15, 25) and (35, 25) stay white.
            context.SetClip(Square(20, 20, 10));
            context.FillRectangle(new RESolidBrush(Color.Navy), 10, 20, 30, 10);

            Bitmap page = context.GetBitmap();
            Assert.Equal(new Size(60, 40), page.Size);
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(12, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(15, 5).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), page.GetPixel(25, 5).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(32, 5).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), page.GetPixel(45, 5).ToArgb());
            Assert.Equal(Color.Magenta.ToArgb(), page.GetPixel(30, 15).ToArgb());
            Assert.Equal(Color.Cyan.ToArgb(), page.GetPixel(2, 22).ToArgb());
            Assert.Equal(Color.Navy.ToArgb(), page.GetPixel(25, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(15, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(35, 25).ToArgb());

            MemoryStream stream = new MemoryStream();
            // RenderToStream is expected to return 0 here and to write an image that Bitmap can
            // read back from the start of the stream.
            Assert.Equal(0, context.RenderToStream(stream));
            stream.Position = 0;
            Assert.Equal(Color.Navy.ToArgb(), new Bitmap(stream).GetPixel(25, 25).ToArgb());
            string file = Path.Combine(Path.GetTempPath(), "caldelin-context.bmp");
            Assert.Equal(0, context.SaveToFile(file));
            // The saved file is opened in a using block, so its handle is released when the check
            // ends.
            using (Bitmap saved = new Bitmap(file))
                Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(5, 5).ToArgb());
        }

        [Fact]
        public void SizeInUnitsAtResolutionWithBackgroundValidRegionAndRotation()
        {
            // The context comes straight from WorkRegistry so that the resolution is set before
            // the sizes: at 200 dpi, 1 in x 0.5 in gives the 200 x 100 page checked below.
            BaseContext context = WorkRegistry.GetContext(ContextType.BMP);
            context.SetResolution(200, 200);
            context.SetWidth(new RELength(1, Units.IN));
            context.SetHeight(new RELength(0.5f, Units.IN));
            context.SetBackGroundColor(Color.Gray);
            // A 0.25 in square, moved 0.25 in right by the matrix, covers x 50..100 and y 0..50 at
            // 200 dpi: (45, 25) stays gray, (55, 25) is red and (105, 25) is gray.
            context.FillRectangle(new RESolidBrush(Color.Red), new REMatrix(1, 0, 0, 1, 0.25f, 0), Units.IN, 0, 0, 0.25f, 0.25f);
            // The valid region is 0.75 in = 150 px wide, so the full-width blue fill stops there:
            // (145, 70) is blue and (155, 70) is gray.
            context.SetValidRegion(0, 0, 0.75f, 0.5f, Units.IN);
            context.FillRectangle(new RESolidBrush(Color.Blue), 0, 60, 200, 40);
            context.ResetClip();
            // After ResetClip the lime strip still leaves (155, 95) gray, so ResetClip does not
            // lift the valid region.
            context.FillRectangle(new RESolidBrush(Color.Lime), 0, 90, 200, 10);

            Bitmap page = context.GetBitmap();
            Assert.Equal(new Size(200, 100), page.Size);
            Assert.Equal(Color.Gray.ToArgb(), page.GetPixel(45, 25).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(55, 25).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), page.GetPixel(105, 25).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(145, 70).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), page.GetPixel(155, 70).ToArgb());
            Assert.Equal(Color.Gray.ToArgb(), page.GetPixel(155, 95).ToArgb());

            // A 90 degree turn swaps the size to 100 x 200. The old pixel (55, 25) moves to (100 -
            // 1 - 25, 55) = (74, 55): the new x is the old height minus 1 minus the old y, and the
            // new y is the old x.
            context.SetContextRotate(90);
            Bitmap turned = context.GetBitmap();
            Assert.Equal(new Size(100, 200), turned.Size);
            Assert.Equal(Color.Red.ToArgb(), turned.GetPixel(100 - 1 - 25, 55).ToArgb());
        }

        [Fact]
        public void ClipsItemsAndDocuments()
        {
            BaseContext context = NewContext(40, 40);
            // The matrix moves the clip square 20 px right, so FillClip paints 20..30: (25, 5) is
            // red and (15, 5) stays white.
            context.SetClip(Square(0, 0, 10), new REMatrix(1, 0, 0, 1, 20, 0));
            Assert.Equal(DrawType.SetClip, context.GetClip().GetDrawType());
            context.FillClip(new RESolidBrush(Color.Red));
            context.ResetClip();
            Assert.Null(context.GetClip());
            REItem item = new REItem(10, 10, Units.PX);
            // The item is 10 x 10 px and holds one 5 x 5 rectangle fill. Drawn at (0, 30), it
            // colours (2, 32) and leaves (7, 32) white.
            item.ListOperator.Add(new REOperator(DrawType.FillRectangle, new REMatrix(), new List<RELength> { new RELength(0), new RELength(0), new RELength(5), new RELength(5) }, null, new RESolidBrush(Color.Blue)));
            context.DrawItem(0, 30, item);
            Bitmap stamp = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(stamp))
                g.Clear(Color.Cyan);
            // The bitmap item is drawn at (20, 30), yet (24, 32) stays white while (28, 33) is
            // cyan.
            context.DrawItem(20, 30, new REItem(stamp, 5, 0));
            Bitmap page = context.GetBitmap();
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(25, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(15, 5).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(2, 32).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(7, 32).ToArgb());
            Assert.Equal(Color.Cyan.ToArgb(), page.GetPixel(28, 33).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(24, 32).ToArgb());

            BaseContext fresh = context.CreateContext();
            MemoryStream stream = new MemoryStream();
            // With a null document RenderToStream is expected to return 1, not 0.
            Assert.Equal(1, fresh.RenderToStream(null, stream));
            // TextPage sets the page to 100 x 50 and the given resolution, so the rendered bitmap
            // is 100 x 50 and the context reports 192. GetContextText returns the characters
            // drawn.
            Assert.Equal(0, fresh.RenderToStream(new TextDocument("WWW"), 192, stream));
            Assert.Equal("WWW", fresh.GetContextText());
            stream.Position = 0;
            Bitmap rendered = new Bitmap(stream);
            Assert.Equal(new Size(100, 50), rendered.Size);
            Assert.Equal(192, fresh.GetHorizontalResolution());
            // Glyph pixels depend on the font, so the test only asks that some pixel in the
            // top-left 40 x 30 has a red value below 128, showing the text left a dark mark.
            Assert.Contains(Enumerable.Range(0, 40).SelectMany(x => Enumerable.Range(0, 30).Select(y => rendered.GetPixel(x, y).R)), r => r < 128);
        }

        [Fact]
        public void DrawsItemPathsInTheCallsUnit()
        {
            BaseContext context = NewContext(100, 100);
            REItem item = new REItem(10, 10, Units.PT);
            item.ListOperator.Add(new REOperator(DrawType.FillPath, new REMatrix(), Square(20, 0, 10), null, new RESolidBrush(Color.Red)));
            // The item, its square and the offsets are all in points, while the checked positions
            // are page pixels.
            context.DrawItem(new REMatrix(), Units.PT, 30, 30, item);
            Bitmap page = context.GetBitmap();
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(65, 45).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(55, 35).ToArgb());
        }
    }
}
