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
            // Each channel's lack of light, from 0 to 1; the smallest lack becomes black, and
            // C, M and Y are what is left of the others. Example: pure red (255,0,0) gives
            // C=0, M=255, Y=255, K=0; black gives K=255 alone. The byte casts truncate.
            float c = 1 - r / 255f;
            float m = 1 - g / 255f;
            float y = 1 - b / 255f;
            float fmin = c < m ? (c < y ? c : y) : (m < y ? m : y);
            float scale = fmin < 1 ? 255 / (1 - fmin) : 0;
            this.Cyan = (byte)((c - fmin) * scale);
            this.Magenta = (byte)((m - fmin) * scale);
            this.Yellow = (byte)((y - fmin) * scale);
            this.Black = (byte)(255 * fmin);
        }

    }
}
