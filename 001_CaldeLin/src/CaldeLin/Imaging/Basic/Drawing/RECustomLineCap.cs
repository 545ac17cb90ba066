/*
 * Describes a line-end decoration by shape type, width and height, and builds the matching GDI+
 * CustomLineCap on demand. ToCustomLineCap draws each shape around the cap-space origin, which is
 * where the line ends. Solid shapes get a fill path and the open arrow gets a stroke path.
 * Triangle uses the built-in AdjustableArrowCap. Equals and Clone use only the three stored
 * values, which have no setters.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Logging;


namespace CaldeLin.Imaging.Basic.Drawing
{
    public class RECustomLineCap
    {
        private RECustomLineCapType tType;
        private float tWidth;
        private float tHeight;

        public RECustomLineCap(RECustomLineCapType type, float width, float height)
        {
            this.tType = type;
            this.tWidth = width;
            this.tHeight = height;
        }

        /// <summary>
        /// Builds a new cap on each call. A type with no shape is logged and gives null.
        /// </summary>
        public CustomLineCap ToCustomLineCap()
        {
            CustomLineCap retCap = null;
            GraphicsPath temPath = new GraphicsPath();
            float w = this.tWidth;
            float h = this.tHeight;
            switch (this.tType)
            {
                case RECustomLineCapType.Arrow:
                    // Open V: two strokes meet at the origin, each reaching 0.6 of the width
                    // sideways and the full height back. It is drawn as a stroke path with round
                    // ends, so nothing is filled.
                    GraphicsPath strArrow = new GraphicsPath();
                    strArrow.AddLine(new PointF(-this.tWidth * 0.6f, -this.tHeight), new PointF(0, 0));
                    strArrow.AddLine(new PointF(0, 0), new PointF(this.tWidth * 0.6f, -this.tHeight));
                    retCap = new CustomLineCap(null, strArrow, LineCap.Round, 0f);
                    retCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    break;
                case RECustomLineCapType.Diamond:
                    // Halves both sizes so the corners sit at about ±w/2 and ±h/2, widened by half
                    // a unit. The base inset of half the height makes the line stop inside the
                    // shape.
                    w = this.tWidth / 2;
                    h = h / 2;
                    temPath.AddLine(-0.5f, -h, -w - 0.5f, 0);
                    temPath.AddLine(-w - 0.5f, 0, 0, h + 0.5f);
                    temPath.AddLine(0, h + 0.5f, w + 0.5f, 0);
                    temPath.AddLine(w + 0.5f, 0, 0.5f, -h);
                    temPath.CloseFigure();
                    retCap = new CustomLineCap(temPath, null, LineCap.Flat, h);
                    break;
                case RECustomLineCapType.Oval:
                    // Ellipse centred on the line end with the full width and height and no inset.
                    temPath.AddEllipse(-this.tWidth / 2, -this.tHeight / 2, w, h);
                    retCap = new CustomLineCap(temPath, null, LineCap.Flat, 0f);
                    break;
                case RECustomLineCapType.Stealth:
                    // Notched arrowhead with its tip at the origin, wings at (±w/2, -h) and a
                    // one-unit-wide notch from -3h/4 to -h/2. For width 8 and height 8, the wings
                    // end at (±4, -8) and the notch spans y from -6 to -4. The inset is half the
                    // height.
                    w = w / 2;
                    h = h / 2;
                    temPath.AddLine(-w, -h * 2, 0, 0);
                    temPath.AddLine(0, 0, w, -h * 2);
                    temPath.AddLine(w, -h * 2, 0.5f, -h * 2 * 3 / 4);
                    temPath.AddLine(0.5f, -h * 2 * 3 / 4, 0.5f, -h);
                    temPath.AddLine(0.5f, -h, -0.5f, -h);
                    temPath.AddLine(-0.5f, -h, -0.5f, -h * 2 * 3 / 4);
                    temPath.CloseFigure();
                    temPath.FillMode = FillMode.Winding;
                    retCap = new CustomLineCap(temPath, null, LineCap.Triangle, h);
                    break;
                case RECustomLineCapType.Triangle:
                    // Width and height go straight to the GDI+ arrow cap.
                    retCap = new AdjustableArrowCap(this.tWidth, this.tHeight);
                    break;
                default:
                    LogWriter.WriteAttention("RECustomLineCapType is None");
                    break;
            }

            return retCap;
        }

        /// <summary>
        /// Compares the type and the exact float sizes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (obj is RECustomLineCap)
            {
                RECustomLineCap cap = (RECustomLineCap)obj;
                if (cap.Type == this.Type && cap.Width == this.Width && cap.Height == this.Height)
                    return true;
            }

            return false;
        }

        public RECustomLineCap Clone()
        {
            return new RECustomLineCap(this.tType, this.tWidth, this.tHeight);
        }

        public RECustomLineCapType Type
        {
            get { return this.tType; }
        }

        public float Width
        {
            get { return this.tWidth; }
        }

        public float Height
        {
            get { return this.tHeight; }
        }

    }
}
