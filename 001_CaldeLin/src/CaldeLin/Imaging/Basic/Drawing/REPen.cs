using System.Drawing;

namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// A pen: the colour and width of a stroked line.
    /// </summary>
    public class REPen
    {
        private Color tColor;
        private float tWidth;

        public REPen(Color color, float width)
        {
            this.tColor = color;
            this.tWidth = width;
        }

        public Color Color
        {
            get { return this.tColor; }
            set { this.tColor = value; }
        }

        public float Width
        {
            get { return this.tWidth; }
            set { this.tWidth = value; }
        }

        /// <summary>
        /// Creates the GDI+ pen; the caller owns and disposes it.
        /// </summary>
        public Pen ToNetPen()
        {
            return new Pen(this.tColor, this.tWidth);
        }

        public REPen Clone()
        {
            return new REPen(this.tColor, this.tWidth);
        }

        public override bool Equals(object obj)
        {
            REPen pen = obj as REPen;
            return pen != null && pen.tColor.ToArgb() == this.tColor.ToArgb() && pen.tWidth == this.tWidth;
        }

        public override int GetHashCode()
        {
            return this.tColor.ToArgb() ^ this.tWidth.GetHashCode();
        }
    }
}
