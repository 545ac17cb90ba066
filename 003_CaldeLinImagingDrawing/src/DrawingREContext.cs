using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// The raster context that WorkRegistry gives for ContextType.BMP. It draws with GDI+ on a
    /// bitmap of the width, height and resolution it is given; coordinates are in the unit each
    /// call names, paths and clips in pixels. The characters drawn with DrawChar are kept, with
    /// their boxes in pixels, as the context's text.
    /// </summary>
    public class DrawingREContext : BaseContext
    {
        private RELength width = new RELength(0);
        private RELength height = new RELength(0);
        private float resolutionX = 96f;
        private float resolutionY = 96f;
        private Color background = Color.White;
        private float rotation;
        private RectangleF? validRegion;
        private Bitmap canvas;
        private Graphics graphics;
        private readonly List<REPath> clipPaths = new List<REPath>();
        private readonly StringBuilder text = new StringBuilder();
        private readonly List<BaseOperator> textOperators = new List<BaseOperator>();

        #region Size, resolution and settings

        public override RELength GetWidth()
        {
            return width;
        }

        /// <summary>
        /// Changing the size or the resolution starts a blank page.
        /// </summary>
        public override void SetWidth(RELength width)
        {
            this.width = width;
            NewPage();
        }

        public override RELength GetHeight()
        {
            return height;
        }

        public override void SetHeight(RELength height)
        {
            this.height = height;
            NewPage();
        }

        public override Units GetUnits()
        {
            return width.Unit;
        }

        public override float GetHorizontalResolution()
        {
            return resolutionX;
        }

        public override void SetHorizontalResolution(int resolutionX)
        {
            SetHorizontalResolution((float)resolutionX);
        }

        public override void SetHorizontalResolution(float resolutionX)
        {
            this.resolutionX = resolutionX;
            NewPage();
        }

        public override float GetVerticalResolution()
        {
            return resolutionY;
        }

        public override void SetVerticalReoslution(int resolutionY)
        {
            SetVerticalReoslution((float)resolutionY);
        }

        public override void SetVerticalReoslution(float resolutionY)
        {
            this.resolutionY = resolutionY;
            NewPage();
        }

        /// <summary>
        /// The background lies under everything drawn, whenever it is set.
        /// </summary>
        public override void SetBackGroundColor(Color color)
        {
            background = color;
        }

        /// <summary>
        /// Turns the whole output by a multiple of 90 degrees, clockwise.
        /// </summary>
        public override void SetContextRotate(float angle)
        {
            rotation = angle;
        }

        /// <summary>
        /// Only the part of the page inside this region is drawn; it stays through ResetClip.
        /// </summary>
        public override void SetValidRegion(float x, float y, float width, float height, Units unit)
        {
            float sx = UnitScale(unit, resolutionX);
            float sy = UnitScale(unit, resolutionY);
            validRegion = new RectangleF(x * sx, y * sy, width * sx, height * sy);
            if (graphics != null)
            {
                graphics.ResetTransform();
                graphics.IntersectClip(validRegion.Value);
            }
        }

        // A bitmap page has no resources, fonts to write out, document rules or links.
        public override int SetResourcePath(string path)
        {
            return 0;
        }

        public override int SetFontUrlPath(string fontPath)
        {
            return 0;
        }

        public override void SetDocumentType(DocumentType type)
        {
        }

        public override void SetHyperlink(List<HyperlinkEntry> hyperlink)
        {
        }

        public override BaseContext CreateContext()
        {
            return new DrawingREContext();
        }

        #endregion

        #region Drawing

        public override void DrawPath(REPen pen, REMatrix matrix, REPath path)
        {
            using (Pen netPen = pen.ToNetPen())
            {
                Prepare(matrix, Units.PX).DrawPath(netPen, path.ToNetPath());
            }
        }

        public override void FillPath(BaseBrush brush, REMatrix matrix, REPath path)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(matrix, Units.PX).FillPath(netBrush, path.ToNetPath());
            }
        }

        /// <summary>
        /// (x, y) is the centre of the ellipse, as BaseContext describes it.
        /// </summary>
        public override void DrawEllipse(REPen pen, REMatrix matrix, Units unit, float x, float y, float width, float height)
        {
            using (Pen netPen = pen.ToNetPen())
            {
                Prepare(matrix, unit).DrawEllipse(netPen, x - width / 2, y - height / 2, width, height);
            }
        }

        public override void FillEllipse(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(matrix, unit).FillEllipse(netBrush, x - width / 2, y - height / 2, width, height);
            }
        }

        public override void DrawRectangle(REPen pen, REMatrix matrix, Units unit, float x, float y, float width, float height)
        {
            using (Pen netPen = pen.ToNetPen())
            {
                Prepare(matrix, unit).DrawRectangle(netPen, x, y, width, height);
            }
        }

        public override void FillRectangle(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(matrix, unit).FillRectangle(netBrush, x, y, width, height);
            }
        }

        public override void DrawLine(REPen pen, REMatrix matrix, Units unit, float x1, float y1, float x2, float y2)
        {
            using (Pen netPen = pen.ToNetPen())
            {
                Prepare(matrix, unit).DrawLine(netPen, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Draws the character with its top left at (x, y), in its font or else in a sans-serif font
        /// of its size, and keeps it as text: its box is (x, y) and the character's width and
        /// height, taken to pixels.
        /// </summary>
        public override void DrawChar(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, BaseChar baseChar, bool startString)
        {
            Font font = baseChar.GetFont();
            using (Font fallback = font == null ? new Font(FontFamily.GenericSansSerif, baseChar.GetCharSize(), GraphicsUnit.Pixel) : null)
            {
                using (Brush netBrush = brush.ToNetBrush())
                {
                    Prepare(matrix, unit).DrawString(((char)baseChar.GetCharVal()).ToString(), font ?? fallback, netBrush, x, y);
                }
            }
            PointF[] box = { new PointF(x, y), new PointF(x + baseChar.GetWidth(), y + baseChar.GetHeight()) };
            graphics.Transform.TransformPoints(box);
            RERectangle rectangle = new RERectangle(Units.PX, Math.Min(box[0].X, box[1].X), Math.Min(box[0].Y, box[1].Y),
                Math.Abs(box[1].X - box[0].X), Math.Abs(box[1].Y - box[0].Y));
            text.Append((char)baseChar.GetCharVal());
            textOperators.Add(new CharOperator(matrix, brush, baseChar, new List<RELength> { new RELength(x, unit), new RELength(y, unit) }, rectangle));
        }

        /// <summary>
        /// Draws the string in its font; only characters drawn with DrawChar are kept as text.
        /// </summary>
        public override void DrawString(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, REString reString)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(matrix, unit).DrawString(reString.Text, reString.Font, netBrush, x, y);
            }
        }

        public override void DrawStringInRectangle(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height, REString reString)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(matrix, unit).DrawString(reString.Text, reString.Font, netBrush, new RectangleF(x, y, width, height));
            }
        }

        public override void DrawImage(REMatrix matrix, Units unit, float x, float y, BaseImage img)
        {
            using (Bitmap bmp = img.ToBitmap())
            {
                DrawImage(matrix, unit, x, y, bmp);
            }
        }

        public override void DrawImageInRectangle(REMatrix matrix, Units unit, float x, float y, float width, float height, BaseImage img)
        {
            using (Bitmap bmp = img.ToBitmap())
            {
                DrawImageInRectangle(matrix, unit, x, y, width, height, bmp);
            }
        }

        /// <summary>
        /// Draws the image one image pixel to one page pixel, before the matrix.
        /// </summary>
        public override void DrawImage(REMatrix matrix, Units unit, float x, float y, Bitmap img)
        {
            DrawImageInRectangle(matrix, unit, x, y, img.Width / UnitScale(unit, resolutionX), img.Height / UnitScale(unit, resolutionY), img);
        }

        public override void DrawImageInRectangle(REMatrix matrix, Units unit, float x, float y, float width, float height, Bitmap bmp)
        {
            Prepare(matrix, unit).DrawImage(bmp, new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Draws the item's bitmap, if it has one, then replays the item's drawing operators at the
        /// item's location moved by (x, y): each with its own transform, then that move, then the
        /// matrix. Their points are in their own units, their paths in pixels.
        /// </summary>
        public override void DrawItem(REMatrix matrix, Units unit, float x, float y, REItem item)
        {
            REPoint location = item.GetLocation();
            float dx = x + location.X.ConvertToSpecifiedUnits(unit, resolutionX).Value;
            float dy = y + location.Y.ConvertToSpecifiedUnits(unit, resolutionY).Value;
            if (item.ToBitmap() != null)
                DrawImage(matrix, unit, dx, dy, item.ToBitmap());
            foreach (BaseOperator baseOperator in item.GetOperators())
            {
                REOperator op = baseOperator as REOperator;
                if (op == null)
                    continue;
                Matrix m = op.Transform == null ? new Matrix() : op.Transform.ToNetMatrix();
                m.Translate(dx, dy, MatrixOrder.Append);
                m.Multiply(matrix.ToNetMatrix(), MatrixOrder.Append);
                REMatrix t = new REMatrix(m.Elements);
                // Paths are in pixels: taken to the unit, moved as the points are, taken back.
                Matrix pm = new Matrix(1 / UnitScale(unit, resolutionX), 0, 0, 1 / UnitScale(unit, resolutionY), 0, 0);
                pm.Multiply(m, MatrixOrder.Append);
                pm.Scale(UnitScale(unit, resolutionX), UnitScale(unit, resolutionY), MatrixOrder.Append);
                float[] p = new float[op.Points == null ? 0 : op.Points.Count];
                for (int i = 0; i < p.Length; i++)
                {
                    p[i] = op.Points[i].ConvertToSpecifiedUnits(unit, i % 2 == 0 ? resolutionX : resolutionY).Value;
                }
                switch (op.Type)
                {
                    case DrawType.DrawPath: DrawPath(op.Pen, new REMatrix(pm.Elements), op.Path); break;
                    case DrawType.FillPath: FillPath(op.Brush, new REMatrix(pm.Elements), op.Path); break;
                    case DrawType.DrawEllipse: DrawEllipse(op.Pen, t, unit, p[0], p[1], p[2], p[3]); break;
                    case DrawType.FillEllipse: FillEllipse(op.Brush, t, unit, p[0], p[1], p[2], p[3]); break;
                    case DrawType.DrawRectangle: DrawRectangle(op.Pen, t, unit, p[0], p[1], p[2], p[3]); break;
                    case DrawType.FillRectangle: FillRectangle(op.Brush, t, unit, p[0], p[1], p[2], p[3]); break;
                    case DrawType.DrawLine: DrawLine(op.Pen, t, unit, p[0], p[1], p[2], p[3]); break;
                    case DrawType.DrawImage: DrawImage(t, unit, p[0], p[1], op.Image); break;
                    case DrawType.DrawImageInRectangle: DrawImageInRectangle(t, unit, p[0], p[1], p[2], p[3], op.Image); break;
                    case DrawType.DrawChar: DrawChar(op.Brush, t, unit, p[0], p[1], op.ReChar, false); break;
                    case DrawType.DrawString: DrawString(op.Brush, t, unit, p[0], p[1], op.ReString); break;
                    case DrawType.DrawStringInRectangle: DrawStringInRectangle(op.Brush, t, unit, p[0], p[1], p[2], p[3], op.ReString); break;
                }
            }
        }

        #endregion

        #region Clipping

        public override void SetClip(REPath path, REMatrix matrix)
        {
            SetClip(new List<REPath> { path }, matrix);
        }

        /// <summary>
        /// The clip becomes the part of the current clip that the paths cover. The paths are taken
        /// to pixels here, so later matrices do not move the clip.
        /// </summary>
        public override void SetClip(List<REPath> listPath, REMatrix matrix)
        {
            Region area = new Region();
            area.MakeEmpty();
            foreach (REPath path in listPath)
            {
                REPath pixels = path.Clone();
                pixels.ToNetPath().Transform(matrix.ToNetMatrix());
                clipPaths.Add(pixels);
                area.Union(pixels.ToNetPath());
            }
            Graphics g = Canvas();
            g.ResetTransform();
            g.IntersectClip(area);
        }

        public override void FillClip(BaseBrush brush)
        {
            using (Brush netBrush = brush.ToNetBrush())
            {
                Prepare(new REMatrix(), Units.PX).FillRectangle(netBrush, 0, 0, canvas.Width, canvas.Height);
            }
        }

        public override void ResetClip()
        {
            clipPaths.Clear();
            Graphics g = Canvas();
            g.ResetTransform();
            g.ResetClip();
            if (validRegion.HasValue)
            {
                g.SetClip(validRegion.Value);
            }
        }

        /// <summary>
        /// The paths set since the last reset, in pixels, or null when there is no clip.
        /// </summary>
        public override REOperator GetClip()
        {
            return clipPaths.Count == 0 ? null : new REOperator(DrawType.SetClip, new REMatrix(), clipPaths);
        }

        #endregion

        #region Text

        public override string GetContextText()
        {
            return text.ToString();
        }

        /// <summary>
        /// One operator for each character of GetContextText, in the same order.
        /// </summary>
        public override List<BaseOperator> GetTextOperators()
        {
            return textOperators;
        }

        #endregion

        #region Output

        /// <summary>
        /// The page as a new bitmap: the background, what was drawn, then the rotation.
        /// </summary>
        public override Bitmap GetBitmap()
        {
            Bitmap page = new Bitmap(Pixels(width, resolutionX), Pixels(height, resolutionY), PixelFormat.Format32bppArgb);
            page.SetResolution(resolutionX, resolutionY);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(background);
                if (canvas != null)
                {
                    graphics.Flush();
                    g.DrawImage(canvas, 0, 0, canvas.Width, canvas.Height);
                }
            }
            // RotateFlipType numbers the clockwise quarter turns without flipping 0 to 3.
            int quarters = ((int)Math.Round(rotation / 90) % 4 + 4) % 4;
            page.RotateFlip((RotateFlipType)quarters);
            return page;
        }

        /// <summary>
        /// Writes the page as a BMP file; returns 1 for a null path.
        /// </summary>
        public override int SaveToFile(string filePath)
        {
            if (filePath == null)
                return 1;
            using (Bitmap page = GetBitmap())
            {
                page.Save(filePath, ImageFormat.Bmp);
            }
            return 0;
        }

        /// <summary>
        /// Writes the page as a BMP image; returns 1 for a null stream.
        /// </summary>
        public override int RenderToStream(Stream des)
        {
            if (des == null)
                return 1;
            using (Bitmap page = GetBitmap())
            {
                page.Save(des, ImageFormat.Bmp);
            }
            return 0;
        }

        /// <summary>
        /// Renders the document's first page on this context, then writes the page as a BMP image.
        /// </summary>
        public override int RenderToStream(BaseDocument srcDoc, Stream des)
        {
            if (srcDoc == null || des == null)
                return 1;
            srcDoc.GetPage(0).RenderToContext(this);
            return RenderToStream(des);
        }

        /// <summary>
        /// As RenderToStream(srcDoc, des), at zoomValue percent of this context's resolution.
        /// </summary>
        public override int RenderToStream(BaseDocument srcDoc, float zoomValue, Stream des)
        {
            return RenderToStream(srcDoc, (int)Math.Round(resolutionX * zoomValue / 100), des);
        }

        public override int RenderToStream(BaseDocument srcDoc, int resolution, Stream des)
        {
            if (srcDoc == null || des == null)
                return 1;
            srcDoc.GetPage(0).RenderToContext(this, resolution);
            return RenderToStream(des);
        }

        /// <summary>
        /// A bitmap context writes no vector image; it returns 1, the failure code.
        /// </summary>
        public override int SaveVectorImage(BasePage page, string directory, string fileName, RelativeType type, int pageIndex)
        {
            return 1;
        }

        #endregion

        #region Helpers

        private static float UnitScale(Units unit, float resolution)
        {
            return new RELength(1, unit).ToPixel(resolution);
        }

        private static int Pixels(RELength length, float resolution)
        {
            return Math.Max(1, (int)Math.Round(length.ToPixel(resolution)));
        }

        private void NewPage()
        {
            if (graphics != null)
            {
                graphics.Dispose();
                canvas.Dispose();
            }
            graphics = null;
            canvas = null;
            clipPaths.Clear();
        }

        /// <summary>
        /// The drawing surface, made on first use: transparent, so the background can go under it.
        /// </summary>
        private Graphics Canvas()
        {
            if (graphics == null)
            {
                canvas = new Bitmap(Pixels(width, resolutionX), Pixels(height, resolutionY), PixelFormat.Format32bppArgb);
                canvas.SetResolution(resolutionX, resolutionY);
                graphics = Graphics.FromImage(canvas);
                if (validRegion.HasValue)
                {
                    graphics.SetClip(validRegion.Value);
                }
            }
            return graphics;
        }

        /// <summary>
        /// The surface with the matrix applied in the given unit, then that unit taken to pixels.
        /// </summary>
        private Graphics Prepare(REMatrix matrix, Units unit)
        {
            Graphics g = Canvas();
            g.Transform = matrix.ToNetMatrix();
            g.ScaleTransform(UnitScale(unit, resolutionX), UnitScale(unit, resolutionY), MatrixOrder.Append);
            return g;
        }

        /// <summary>
        /// A character kept as text: its value and its box in pixels.
        /// </summary>
        private class CharOperator : REOperator
        {
            private readonly RERectangle rectangle;

            internal CharOperator(REMatrix matrix, BaseBrush brush, BaseChar baseChar, List<RELength> points, RERectangle rectangle)
                : base(DrawType.DrawChar, matrix, brush, points, baseChar)
            {
                this.rectangle = rectangle;
            }

            public override int GetCharval()
            {
                return ReChar.GetCharVal();
            }

            public override RERectangle GetCharRectangle()
            {
                return rectangle;
            }

            public override BaseOperator Clone()
            {
                return new CharOperator(Transform, Brush, ReChar, Points, rectangle.Clone());
            }
        }

        #endregion
    }
}
