namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
   /// the class of CMYK color
   /// </summary>
    public class CMYKColor
    {
        /// <summary>
        /// value of cyan
        /// </summary>
        public byte Cyan;
        /// <summary>
        /// value of magenta
        /// </summary>
        public byte Magenta;
        /// <summary>
        /// value of yellow
        /// </summary>
        public byte Yellow;
        /// <summary>
        /// value of black
        /// </summary>
        public byte Black;
        public CMYKColor(byte c,byte m, byte y, byte k)
        {
            this.Cyan = c;
            this.Magenta = m;
            this.Yellow = y;
            this.Black = k;
        }
        /// <summary>
        /// change RGB to CMYK
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public CMYKColor(byte r, byte g, byte b)
        {
            // The RGB channels are scaled to the range 0 to 1, and the smallest one becomes black.
            float c = r / 255f;
            float m = g / 255f;
            float y = b / 255f;
            float fmin = c < m ? (c < y ? c : y) : (m < y ? m : y);
            // Example: pure red (255,0,0) gives fmin 0, which yields C=0, M=255, Y=255, K=0. The
            // byte casts truncate.
            this.Cyan = (byte)(((1 - c - fmin) / (1 - fmin)) * 255);
            this.Magenta = (byte)(((1 - m - fmin) / (1 - fmin)) * 255);
            this.Yellow = (byte)(((1 - y - fmin) / (1 - fmin)) * 255);
            this.Black = (byte)(255 * fmin);
        }

    }
}
