#if JSUNITTEST

#else
using System;
using System.Drawing;
using CaldeLin.Imaging.Basic.Fonts;


namespace CaldeLin.Imaging.Basic.Core
{
    /**
     * A color with alpha, red, green and blue components.
     */
    public class RColor
    {
        /**
         * Threshold value used when comparing doubles.
         */
        private const double EPSILON_DOUBLE = 2.220446049250313e-16;
        public static RColor LightGray = new RColor(Color.LightGray);
        /**
         * Black has RGB of (0,0,0)
         */
        public static RColor BLACK = new RColor(255, 0, 0, 0);

        /// <summary>
        /// Gets the R component value of rColors, as Red.
        /// </summary>
        public byte R { get { return r; } set { r = value; } }
        /// <summary>
        /// Gets the G component value of rColors, as Green.
        /// </summary>
        public byte G { get { return g; } set { g = value; } }
        /// <summary>
        /// Gets the B component value of rColors, as Blue.
        /// </summary>
        public byte B { get { return b; } set { b = value; } }
        /**
         * Red has RGB of (255,0,0)
         */

        public static RColor RED = new RColor(255, 255, 0, 0);
        /**
         * Light blue has RGB of (0,0,128)
         */
        public static RColor LIGHTBLUE = new RColor(255, 0, 0, 128);
        /**
         * White has RGB of (255,255,255)
         */

        public static RColor WHITE = new RColor(255, 255, 255, 255);
        /// <summary>
        /// Gets the A (alpha) component value of rColors.
        /// </summary>
        private byte a;

        /// <summary>
        /// Gets the R (red) component value of rColors.
        /// </summary>
        private byte r;

        /// <summary>
        /// Gets the G (green) component value of rColors.
        /// </summary>
        private byte g;

        /// <summary>
        /// Gets the B (blue) component value of rColors.
        /// </summary>
        private byte b;

        /// <summary>
        /// Constructs a new color with the specified values.
        /// </summary>
        /// <param name="r">The red component value.</param>
        /// <param name="g">The green component value.</param>
        /// <param name="b">The blue component value.</param>
        public RColor(byte r, byte g, byte b)
        {
            this.a = 255;
            this.R = r;
            this.G = g;
            this.B = b;
        }
        public RColor() { }
        /// <summary>
        /// Constructs a new color with the color string of 8-digit ARGB(alpha, red, green, blue) or 6-digit RGB(red, green, blue).
        /// </summary>
        /// <param name="argb">UInt64 value</param>
        /// <returns>A new RColor</returns>
        public RColor(ulong argb)
        {
            a = (byte)((argb >> 24) & 0xFF);
            r = (byte)((argb >> 16) & 0xFF);
            g = (byte)((argb >> 8) & 0xFF);
            b = (byte)((argb >> 0) & 0xFF);
        }

        /// <summary>
        /// Constructs a new color with the specified values.
        /// </summary>
        /// <param name="a">The alpha component value.</param>
        /// <param name="r">The red component value.</param>
        /// <param name="g">The green component value.</param>
        /// <param name="b">The blue component value.</param>
        public RColor(byte a, byte r, byte g, byte b)
        {
            this.a = a;
            this.r = r;
            this.g = g;
            this.b = b;
        }

        /// <summary>
        /// Constructs a new color with the specified values.
        /// </summary>
        /// <param name="r">The red component value.</param>
        /// <param name="g">The green component value.</param>
        /// <param name="b">The blue component value.</param>
        public RColor(float r, float g, float b)
        {
            this.a = 255;
            this.r = (byte)r;
            this.g = (byte)g;
            this.b = (byte)b;
        }
        /// <summary>
        /// Constructs a new color with the color string of 8-digit ARGB(alpha, red, green, blue) or 6-digit RGB(red, green, blue) in hexadecimal.
        /// </summary>
        /// <param name="color">e.g. FF00FF or FF00FF00</param>
        /// <returns></returns>
        public RColor(string color)
        {
            if (color.Length == 6)
            {
                a = 255;
                this.r = (byte)System.Convert.ToInt32(color.Substring(0, 2), 16);
                this.g = (byte)System.Convert.ToInt32(color.Substring(2, 2), 16);
                this.b = (byte)System.Convert.ToInt32(color.Substring(4, 2), 16);
            }
            else if (color.Length == 8)
            {
                a = (byte)System.Convert.ToInt32(color.Substring(0, 2), 16);
                this.r = (byte)System.Convert.ToInt32(color.Substring(2, 2), 16);
                this.g = (byte)System.Convert.ToInt32(color.Substring(4, 2), 16);
                this.b = (byte)System.Convert.ToInt32(color.Substring(6, 2), 16);
            }
            else
            {
                a = 255;
                this.r = 0;
                this.g = 0;
                this.b = 0;
            }
        }

        /// <summary>
        /// Constructs a new color with the specified System.Drawing.Color.
        /// </summary>
        /// <param name="color">A System.Drawing.Color color.</param>
        public RColor(System.Drawing.Color color)
        {
            this.a = color.A;
            this.r = color.R;
            this.g = color.G;
            this.b = color.B;
        }

        /// <summary>
        /// Gets or sets the A (alpha) component value of this rColors.
        /// </summary>
        public byte Alpha
        {
            get { return this.a; }
            set { this.a = value; }
        }

        /// <summary>
        /// Gets or sets the R (red) component value of this rColors.
        /// </summary>
        public byte Red
        {
            get { return this.r; }
            set { this.r = value; }
        }

        /// <summary>
        /// Gets or sets the G (green) component value of this rColors.
        /// </summary>
        public byte Green
        {
            get { return this.g; }
            set { this.g = value; }
        }

        /// <summary>
        /// Gets or sets the B (blue) component value of this rColors.
        /// </summary>
        public byte Blue
        {
            get { return this.b; }
            set { this.b = value; }
        }
        /// <summary>
        /// Gets percent value of the r property.
        /// </summary>
        public float NormalizedRed
        {
            get { return ((float)this.r) / 255; }
        }
        /// <summary>
        /// Gets percent value of the g property.
        /// </summary>
        public float NormalizedGreen
        {
            get { return ((float)this.g) / 255; }
        }
        /// <summary>
        /// Gets percent value of the b property.
        /// </summary>
        public float NormalizedBlue
        {
            get { return ((float)this.b) / 255; }

        }
        /**
         * Returns true if objects color equals aColor's
         * @param color color to test against
         * @return true if objects color equals aColor's
         */
        public Boolean isEqual(RColor aColor)
        {
            if (this == aColor)
            {
                return true;
            }
            if (a != aColor.a)
            {
                return false;
            }
            if (r != aColor.r)
            {
                return false;
            }
            if (g != aColor.g)
            {
                return false;
            }
            if (b != aColor.b)
            {
                return false;
            }
            return true;
        }
        public Boolean isBlack()
        {
            return isEqualWithoutA(BLACK);
        }
        /**
       * Returns true if objects without A color equals aColor's
       * @param aColor color to test against
       * @return true if objects color equals aColor's
       */
        public Boolean isEqualWithoutA(RColor aColor)
        {
            if (this == aColor)
            {
                return true;
            }
            if (r != aColor.Red)
            {
                return false;
            }
            if (g != aColor.Green)
            {
                return false;
            }
            if (b != aColor.Blue)
            {
                return false;
            }
            return true;
        }

        public Boolean isWhite()
        {
            return isEqualWithoutA(WHITE);
        }


        public String toHexString()
        {

            String a1 = System.Convert.ToString(a, 16);
            String red = System.Convert.ToString(r, 16);
            String green = System.Convert.ToString(g, 16);
            String blue = System.Convert.ToString(b, 16);
            if (a1.Length == 1)
            {
                a1 = "0" + a1;
            }
            if (red.Length == 1)
            {
                red = "0" + red;
            }
            if (green.Length == 1)
            {
                green = "0" + green;
            }
            if (blue.Length == 1)
            {
                blue = "0" + blue;
            }
            return (a1 + red + green + blue);
        }
        public string toHex6String()
        {
            String red = System.Convert.ToString(r, 16);
            String green = System.Convert.ToString(g, 16);
            String blue = System.Convert.ToString(b, 16);
            if (red.Length == 1)
            {
                red = "0" + red;
            }
            if (green.Length == 1)
            {
                green = "0" + green;
            }
            if (blue.Length == 1)
            {
                blue = "0" + blue;
            }
            return (red + green + blue);
        }
        /**
         * <summary>  
         * Convert rColors to UInt64 value.  
         * </summary>
          * <returns >UInt64 value</returns> 
        */
        public ulong toULong()
        {
            return (ulong)(a * Math.Pow(16, 6)) + (ulong)(r * Math.Pow(16, 4)) + (ulong)(g * Math.Pow(16, 2)) + (ulong)b;

        }
        /// <summary>
        /// Convert RColor to System.Drawing.Color
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Color toSystemColor()
        {
            return System.Drawing.Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Copy an RColor object 
        /// </summary>
        /// <returns></returns>
        public RColor Clone()
        {
            return new RColor(a, r, g, b);
        }
        public System.Drawing.Color toColor()
        {
            return System.Drawing.Color.FromArgb(a, r, g, b);
        }
        /// <summary>
        /// Creates a shade of a color by reducing its luminance towards 0
        /// Example: MyColor.ApplyRGBShade(Color.FromArgb(255,0,102,204), 0.75);
        /// </summary>
        /// <param name="rColor">The RColor base color</param>
        /// <param name="rate">The percentage of the alpha value [0-1]</param>
        /// <returns>The modified color</returns>
        public static RColor ApplyRGBShade(RColor rColor, double rate)
        {
            if (rColor == null)
                return null;
            if (rate == 0)
                return rColor.Clone();

            if (rate < 0)
                rate = -rate;

            try
            {
                HslColor t = ToHsl(rColor);
                //Luminance is in the 0-255 (0-100%) range
                t.Lightness = t.Lightness * rate;
                return FromHsl(t);

            }
            catch
            {
                return rColor; // some error has occured.
            }
        }


        /// <summary>
        /// Creates a tint of a color by increasing its luminance towards 255
        /// Example: MyColor.ApplyRGBTint(Color.FromArgb(255,0,102,204), 0.75);
        /// </summary>
        /// <param name="rColor">The RColor base color</param>
        /// <param name="rate">The percentage of the alpha value [0-1]</param>
        /// <returns>The modified color</returns>
        public static RColor ApplyRGBTint(RColor rColor, double rate)
        {
            if (rColor == null)
                return null;
            if (rate == 0)
                return rColor.Clone();

            //Negative percentages is the same as tint
            if (rate < 0)
                rate = -rate;

            try
            {
                HslColor t = ToHsl(rColor);

                //Luminance is in the 0-255 (0-100%) range
                t.Lightness = t.Lightness * rate + (1 - rate);

                return FromHsl(t);

            }
            catch
            {
                return rColor; // some error has occured.
            }
        }
        /// <summary>
        /// Darkens each color component by the given rate in linear sRGB space.
        /// </summary>
        /// <param name="rColor"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public static RColor SetColorShade(RColor rColor, double rate)
        {
            if (rColor == null)
                return null;
            if (rate == 0)
                return rColor.Clone();

            //Negative percentages is the same as tint
            if (rate < 0)
                return SetColorTint(rColor, Math.Abs(rate));

            RColor color = new RColor();
            color.Alpha = rColor.Alpha;
            color.Red = RColor.ShadeCommend(rColor.Red, (float)rate);
            color.Green = RColor.ShadeCommend(rColor.Green, (float)rate);
            color.Blue = RColor.ShadeCommend(rColor.Blue, (float)rate);

            return color;
        }
        /// <summary>
        /// Lightens each color component by the given rate in linear sRGB space.
        /// </summary>
        /// <param name="rColor"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public static RColor SetColorTint(RColor rColor, double rate)
        {

            if (rColor == null)
                return null;
            if (rate == 0)
                return rColor.Clone();

            //Negative percentages is the same as shade
            if (rate < 0)
                return SetColorShade(rColor, Math.Abs(rate));

            RColor color = new RColor();
            color.Alpha = rColor.Alpha;
            color.Red = RColor.TintCommend(rColor.Red, (float)rate);
            color.Green = RColor.TintCommend(rColor.Green, (float)rate);
            color.Blue = RColor.TintCommend(rColor.Blue, (float)rate);

            return color;
        }
        /// <summary>
        /// Darkens one color component by the given rate in linear sRGB space.
        /// </summary>
        /// <param name="numClr"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public static byte ShadeCommend(Byte numClr, float rate)
        {
            if (rate == 0)
                return numClr;

            double temp = 0;
            float fNum = ((float)numClr) / 255;
            if (fNum <= 0.04045)
                temp = ((double)fNum) / 12.92;
            else
                temp = Math.Pow(((double)fNum + 0.055) / 1.055, 2.4f);
            temp = rate * temp;
            if (temp <= 0.0031308)
                return (byte)(temp * 12.92 * 255);
            else
                return (byte)((1.055 * Math.Pow(temp, 1 / 2.4) - 0.055) * 255);

        }
        /// <summary>
        /// Lightens one color component by the given rate in linear sRGB space.
        /// </summary>
        /// <param name="numClr"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public static byte TintCommend(Byte numClr, float rate)
        {
            if (rate == 0)
                return numClr;

            double temp = 0;
            float fNum = 1F - ((float)numClr) / 255;
            if (fNum <= 0.04045)
                temp = ((double)fNum) / 12.92;
            else
                temp = Math.Pow(((double)fNum + 0.055) / 1.055, 2.4f);
            temp *= (1 - rate);
            if (temp <= 0.0031308)
                return (byte)(numClr + temp * 12.92 * 255);
            else
                return (byte)(numClr + (1.055 * Math.Pow(temp, 1 / 2.4) - 0.055) * 255);

        }

        public static RColor setColorLum(RColor rColor, double tint)
        {
            if (isEqual(tint))
                return rColor;

            HslColor rHsl = ToHsl(rColor);
            if (tint < 0)
            {

                rHsl.Lightness = rHsl.Lightness * (1.0 + tint);
            }
            else if (tint > 0)
            {
                rHsl.Lightness = rHsl.Lightness * (1.0 - tint) + (HslColor.HueScale - (HslColor.HueScale * (1.0 - tint)));

            }
            RColor rgb = FromHsl(rHsl);
            rgb.Alpha = rColor.Alpha;
            return rgb;
        }

        /// <summary>
        /// Return a new rColors value from a HslColor instance.
        /// </summary>
        /// <param name="hsl"></param>
        /// <returns></returns>
        internal static RColor FromHsl(HslColor hsl)
        {
            double r = 0, g = 0, b = 0;
            if (hsl.Lightness == 0)
            {
                r = g = b = 0;
            }
            else
            {
                if (hsl.Saturation == 0)
                {
                    r = g = b = hsl.Lightness;
                }
                else
                {
                    double temp2 = hsl.Lightness <= 0.5 ? hsl.Lightness * (1.0 + hsl.Saturation) : hsl.Lightness + hsl.Saturation - hsl.Lightness * hsl.Saturation;
                    double temp1 = 2.0 * hsl.Lightness - temp2;

                    double[] t3 = new double[] { hsl.Hue + 0.333333333333333333, hsl.Hue, hsl.Hue - 0.333333333333333333 };
                    double[] clr = new double[] { 0, 0, 0 };
                    for (int i = 0; i < 3; i++)
                    {
                        if (t3[i] < 0)
                            t3[i] += 1.0;
                        if (t3[i] > 1)
                            t3[i] -= 1.0;
                        if (6.0 * t3[i] < 1)
                            clr[i] = temp1 + (temp2 - temp1) * t3[i] * 6.0;
                        else if (2.0 * t3[i] < 1)
                            clr[i] = temp2;
                        else if (3.0 * t3[i] < 2.0)
                            clr[i] = (temp1 + (temp2 - temp1) * ((0.666666666666666666) - t3[i]) * 6.0);
                        else
                            clr[i] = temp1;
                    }
                    r = clr[0];
                    g = clr[1];
                    b = clr[2];
                }
            }
            return new RColor((float)(int)(255 * r), (float)(int)(255 * g), (float)(int)(255 * b));
        }
        /// <summary>
        /// Return a HslColor struct, which is converted from the param.
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        internal static HslColor ToHsl(RColor rc)
        {
            System.Drawing.Color cc = rc.toColor();

            HslColor rs = new HslColor();
            rs.Hue = cc.GetHue() / 360.0;
            rs.Lightness = cc.GetBrightness();
            rs.Saturation = cc.GetSaturation();
            return rs;
        }
        internal static HslColor ComputeHsl(RColor rc)
        {
            double max = Math.Max(Math.Max(rc.NormalizedRed, rc.NormalizedGreen), rc.NormalizedBlue);
            double min = Math.Min(Math.Min(rc.NormalizedRed, rc.NormalizedGreen), rc.NormalizedBlue);
            double delta = max - min;
            double h = 0, l, s = 0;
            l = (max + min) / 2.0;
            if (delta != 0)
            {
                if (l < 0.5)
                {
                    s = delta / (max + min);
                }
                else
                {
                    s = delta / (2 - max - min);
                }

                double rt = ((max - rc.NormalizedRed) / 6.0 + delta / 2.0) / delta;
                double gt = ((max - rc.NormalizedGreen) / 6.0 + delta / 2.0) / delta;
                double bt = ((max - rc.NormalizedBlue) / 6.0 + delta / 2.0) / delta;

                if (rc.NormalizedRed == max)
                    h = bt - gt;
                else if (rc.NormalizedGreen == max)
                    h = (1 / 3.0) + rt - bt;
                else if (rc.NormalizedBlue == max)
                    h = (2 / 3.0) + gt - rt;
                if (h < 0)
                    h++;
                if (h > 1)
                    h--;
            }
            return new HslColor(h, s, l);
        }

        private static Boolean isEqual(double d)
        {
            return (Math.Abs(d) < EPSILON_DOUBLE);
        }
    }
}
#endif
