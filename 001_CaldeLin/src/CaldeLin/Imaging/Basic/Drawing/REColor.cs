/*
 * Stores a colour as four int channels kept within 0 to 255 and converts it to and from
 * System.Drawing.Color, packed ARGB ints and names. Int input passes through CheckColorRangeValue
 * in the constructors and setters, so out-of-range values are clamped rather than rejected. The
 * Color constructor copies bytes that are already in range. A name is either a known colour name
 * handed to Color.FromName or a '#' hex string in RRGGBB or AARRGGBB form. FromName parses it into
 * this instance, and GetColorFromName parses it into a new Color.
 */
using System;
using System.Drawing;
using App.Logging;

namespace CaldeLin.Imaging.Basic.Drawing
{
    public class REColor
    {
        private int tAlpha;
        private int tRed;
        private int tGreen;
        private int tBlue;

        /// <summary>
        /// The default is opaque white.
        /// </summary>
        public REColor()
        {
            this.tAlpha = 255;
            this.tRed = 255;
            this.tGreen = 255;
            this.tBlue = 255;
        }

        public REColor(System.Drawing.Color color)
        {
            this.tAlpha = color.A;
            this.tRed = color.R;
            this.tGreen = color.G;
            this.tBlue = color.B;
        }

        /// <summary>
        /// Each channel is clamped: (300, -5, 128, 0) stores alpha 255, red 0, green 128, blue 0.
        /// </summary>
        public REColor(int A, int R, int G, int B)
        {
            this.tAlpha = CheckColorRangeValue(A);
            this.tRed = CheckColorRangeValue(R);
            this.tGreen = CheckColorRangeValue(G);
            this.tBlue = CheckColorRangeValue(B);
        }

        /// <summary>
        /// Copies the channels of another colour.
        /// </summary>
        public REColor(REColor color)
            : this(color.tAlpha, color.tRed, color.tGreen, color.tBlue)
        {
        }

        /// <summary>
        /// Alpha is fixed at 255, fully opaque.
        /// </summary>
        public REColor(int R, int G, int B)
        {
            this.tAlpha = 255;
            this.tRed = CheckColorRangeValue(R);
            this.tGreen = CheckColorRangeValue(G);
            this.tBlue = CheckColorRangeValue(B);
        }

        /// <summary>
        /// Equal only when all four channels match; any other type, or null, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is REColor)
            {
                REColor color =(REColor) obj;
                if (color.tAlpha == this.Alpha && color.tBlue == this.Blue && color.tRed == this.Red && color.tGreen == this.Green)
                    return true;

                return false;
            }
            return false;
        }

        /// <summary>
        /// Clamps to the byte range: -5 becomes 0 and 300 becomes 255.
        /// </summary>
        private int CheckColorRangeValue(int val)
        {
            if (val < 0)
                return 0;

            if (val > 255)
                return 255;

            return val;
        }

        /// <summary>
        /// Packs through Color, so alpha sits in the top byte, followed by red, green and blue.
        /// Alpha 128 with pure red gives 0x80FF0000.
        /// </summary>
        public int ToArgb()
        {
            return System.Drawing.Color.FromArgb(this.tAlpha, this.tRed, this.tGreen, this.tBlue).ToArgb();
        }

        /// <summary>
        /// Inverse of ToArgb: 0x80FF0000 splits into alpha 128, red 255, green 0, blue 0.
        /// </summary>
        public static REColor FromArgb(int num)
        {
            System.Drawing.Color tem = System.Drawing.Color.FromArgb(num);
            REColor retColor = new REColor(tem.A,tem.R,tem.G,tem.B);
            return retColor;
        }

        /// <summary>
        /// Updates this colour in place. Text after the first '#' is read as hex: '#FF8000' gives
        /// opaque 255, 128, 0, and '#80FF0000' gives alpha 128 with red 255. Any other hex length
        /// gives opaque black. Names without '#' go to Color.FromName.
        /// </summary>
        public void FromName(string name)
        {
            try
            {
                if (name.Contains("#"))
                {
                    string[] str = name.Split('#');
                    string hexValue = str[1];
                    if (hexValue.Length == 6)
                    {
                        this.tAlpha = 255;
                        this.tRed = Convert.ToByte(hexValue.Substring(0, 2), 16);
                        this.tGreen = Convert.ToByte(hexValue.Substring(2, 2), 16);
                        this.tBlue = Convert.ToByte(hexValue.Substring(4, 2), 16);
                    }
                    else if (hexValue.Length == 8)
                    {
                        this.tAlpha = Convert.ToByte(hexValue.Substring(0, 2), 16);
                        this.tRed = Convert.ToByte(hexValue.Substring(2, 2), 16);
                        this.tGreen = Convert.ToByte(hexValue.Substring(4, 2), 16);
                        this.tBlue = Convert.ToByte(hexValue.Substring(6, 2), 16);
                    }
                    else
                    {
                        this.tAlpha = 255;
                        this.tRed = 0;
                        this.tGreen = 0;
                        this.tBlue = 0;
                    }
                }
                else
                {
                    System.Drawing.Color color = System.Drawing.Color.FromName(name);
                    this.tAlpha = color.A;
                    this.tRed = color.R;
                    this.tGreen = color.G;
                    this.tBlue = color.B;
                }
            }
            catch (Exception ex)
            {
                // Bad hex digits or a null name are only logged. Channels assigned before the
                // failure keep their new values, and the rest keep their old ones.
                LogWriter.WriteDebug(ex.Message);
            }
        }

        /// <summary>
        /// Static form of the same parsing that returns a Color. Null, empty text or any parse
        /// failure yields White.
        /// </summary>
        public static System.Drawing.Color GetColorFromName(string name)
        {           
            if (name == null)
                return System.Drawing.Color.White;
            if (name == "")
                return System.Drawing.Color.White;
            try
            {
                if (name.Contains("#"))
                {
                    string[] str = name.Split('#');
                    string hexValue = str[1];
                    // These defaults are overwritten in every branch below.
                    byte tempA = 255;
                    byte tempR = 255;
                    byte tempG = 255;
                    byte tempB = 255;
                    if (hexValue.Length == 6)
                    {
                        tempA = 255;
                        tempR = Convert.ToByte(hexValue.Substring(0, 2), 16);
                        tempG = Convert.ToByte(hexValue.Substring(2, 2), 16);
                        tempB = Convert.ToByte(hexValue.Substring(4, 2), 16);
                    }
                    else if (hexValue.Length == 8)
                    {
                        tempA = Convert.ToByte(hexValue.Substring(0, 2), 16);
                        tempR = Convert.ToByte(hexValue.Substring(2, 2), 16);
                        tempG = Convert.ToByte(hexValue.Substring(4, 2), 16);
                        tempB = Convert.ToByte(hexValue.Substring(6, 2), 16);
                    }
                    else
                    {
                        tempA = 255;
                        tempR = 0;
                        tempG = 0;
                        tempB = 0;
                    }
                   return System.Drawing.Color.FromArgb(tempA, tempR, tempG, tempB);
                }
                else
                {
                    return System.Drawing.Color.FromName(name);
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteDebug(ex.Message);
            }

            return System.Drawing.Color.White;
        }

        public System.Drawing.Color ToNetColor()
        {
            return System.Drawing.Color.FromArgb(this.tAlpha, this.tRed, this.tGreen, this.tBlue);
        }

        /// <summary>
        /// Goes through the clamping constructor; the values are already in range, so the copy is
        /// exact.
        /// </summary>
        public REColor Clone()
        {
            REColor tem = new REColor(tAlpha, tRed, tGreen, tBlue);
            return tem;
        }

        /// <summary>
        /// The setters clamp, so assigning 256 stores 255. The A, R, G and B shorthands route
        /// through these setters too.
        /// </summary>
        public int Alpha
        {
            get { return this.tAlpha; }
            set { this.tAlpha = CheckColorRangeValue(value); }
        }

        public int Red
        {
            get { return this.tRed; }
            set { this.tRed = CheckColorRangeValue(value); }
        }

        public int Green
        {
            get { return this.tGreen; }
            set { this.tGreen = CheckColorRangeValue(value); }
        }

        public int Blue
        {
            get { return this.tBlue; }
            set { this.tBlue = CheckColorRangeValue(value); }
        }        

        /// <summary>
        /// A, R, G and B are the short names of Alpha, Red, Green and Blue.
        /// </summary>
        public int A
        {
            get { return Alpha; }
            set { Alpha = value; }
        }

        public int R
        {
            get { return Red; }
            set { Red = value; }
        }

        public int G
        {
            get { return Green; }
            set { Green = value; }
        }

        public int B
        {
            get { return Blue; }
            set { Blue = value; }
        }


    }
}
