using System.Drawing;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Describes a color by its HSL values (hue, saturation, luminosity), optionally with alpha.
    /// </summary>
    public class HSL
    {
        /// <summary>
        /// Hue value
        /// </summary>
        private double h;
        /// <summary>
        /// Alpha
        /// </summary>
        private double a = 255;
        /// <summary>
        /// Saturate value
        /// </summary>
        private double s = 1;
        /// <summary>
        /// L value
        /// </summary>
        private double l = 1;

        /// <summary>
        /// define hsl structure
        /// </summary>
        public HSL()
        {

        }

        /// <summary>
        /// define hsl structure
        /// </summary>
        /// <param name="h">h</param>
        /// <param name="s">s</param>
        /// <param name="l">l</param>
        public HSL(double h, double s, double l)
        {
            // The constructor stores the values directly, skipping the range checks done by the
            // properties.
            this.h = h;
            this.l = l;
            this.s = s;
        }

        /// <summary>
        /// Define HSL from Color
        /// </summary>
        /// <param name="color">color
        /// </param>
        public HSL(Color color)
        {
            a = color.A;
            SetFromRgb(color);
        }

        /// <summary>
        /// Hue component, in degrees [0, 360].
        /// </summary>
        public double Hue
        {
            get
            {
                return h;
            }
            set
            {
                // Only one turn is added, so -30 becomes 330 but -400 stays negative at -40.
                if (value < 0)
                {
                    h = value + 360.0;
                }
                else if (value > 360)
                {
                    // Exactly 360 is kept as is, while 370 becomes 10.
                    h = value % 360.0;
                }
                else
                {
                    h = value;
                }
            }
        }

        /// <summary>
        /// Saturation component, as a value in [0.0, 1.0].
        /// </summary>
        public double Saturation
        {
            get
            {
                return s;
            }
            set
            {
                if (value < 0.0)
                {
                    s = 0.0;
                }
                else
                {
                    s = System.Math.Min(value, 1.0);
                }
            }
        }

        /// <summary>
        /// Luminance component, as a value in [0.0, 1.0].
        /// </summary>
        public double Lightness
        {
            get
            {
                return l;
            }
            set
            {
                if (value < 0.0)
                {
                    l = 0.0;
                }
                else
                {
                    l = System.Math.Min(value, 1.0);
                }
            }
        }

        /// <summary>
        /// transform HSL to RGB
        /// </summary>
        /// <returns>color</returns>
        public Color ToRGB()
        {
            byte red;
            byte green;
            byte blue;
            // Zero saturation means grey, so every channel comes from lightness alone; for
            // example, 0.5 gives 127.
            if (s == 0)
            {
                red = (byte)(l * 255.0);
                green = red;
                blue = red;
            }
            else
            {
                double t3 = Hue / 360.0;
                // t2 is the upper channel bound and t1 = 2L - t2 the lower one; for L = 0.5 and S
                // = 1, t2 = 1 and t1 = 0.
                double t2 = Lightness < 0.5 ? Lightness * (1.0 + Saturation) : Lightness + Saturation - (Lightness * Saturation);
                double t1 = (2.0 * Lightness) - t2;

                // Red and blue are offset by a third of a turn on either side of green; HueRGB
                // wraps any offset that falls outside 0..1.
                red = (byte)(255.0 * HueRGB(t1, t2, t3 + (1.0 / 3.0)));
                green = (byte)(255.0 * HueRGB(t1, t2, t3));
                blue = (byte)(255.0 * HueRGB(t1, t2, t3 - (1.0 / 3.0)));
            }
            // Alpha is passed on here, so a translucent source colour keeps its transparency.
            return Color.FromArgb((int)a, red, green, blue);
        }

        /// <summary>
        /// transform RGB to HSL
        /// </summary>
        /// <param name="color">
        /// color
        /// </param>
        private void SetFromRgb(Color color)
        {
            var red = color.R / 255.0;
            var green = color.G / 255.0;
            var blue = color.B / 255.0;

            var min = System.Math.Min(System.Math.Min(red, green), blue);
            var max = System.Math.Max(System.Math.Max(red, green), blue);
            var delta = max - min;
            // luminance is average of largest and smallest color components
            l = (max + min) / 2.0;

            // When max equals min the colour is grey and hue has no meaning, so it is set to 0.
            if (delta == 0)
            {
                // no chroma
                h = 0;
                s = 0.0;
            }
            else
            {
                // non-zero chroma
                // saturation
                s = l < 0.5 ? delta / (max + min) : delta / (2.0 - max - min);

                double hue;
                // Each delta measures a channel's distance from max, scaled so the hue lands in
                // 0..1 before the final multiplication by 360.
                var deltaR = (((max - red) / 6.0) + (delta / 2.0)) / delta;
                var deltaG = (((max - green) / 6.0) + (delta / 2.0)) / delta;
                var deltaB = (((max - blue) / 6.0) + (delta / 2.0)) / delta;

                if (red == max)
                {
                    hue = deltaB - deltaG;
                }
                else if (green == max)
                {
                    hue = (1.0 / 3.0) + deltaR - deltaB;
                }
                else
                {
                    // blue == max;
                    hue = (2.0 / 3.0) + deltaG - deltaR;
                }

                if (hue < 0)
                {
                    // correct wrap-around
                    hue += 1.0;
                }
                if (hue > 1)
                {
                    // correct wrap-around
                    hue -= 1.0;
                }

                // The hue is rounded to the nearest whole degree, so yellow (255,255,0) gives 60
                // and converts back unchanged.
                h = System.Math.Round(hue * 360.0);
            }
        }

        /// <summary>
        /// help method for transforming from hsl to rgb
        /// </summary>
        /// <param name="m1">m1</param>
        /// <param name="m2">m2</param>
        /// <param name="h">h</param>
        /// <returns>result</returns>
        private double HueRGB(double m1, double m2, double h)
        {
            if (h < 0)
            {
                h++;
            }
            else if (h > 1)
            {
                h--;
            }

            // The hue circle is split into sixths: rising from m1 to m2, holding at m2, falling
            // back, then holding at m1.
            if ((6.0 * h) < 1)
            {
                return m1 + ((m2 - m1) * 6.0 * h);
            }
            else if ((2.0 * h) < 1)
            {
                return m2;
            }
            else if ((3.0 * h) < 2.0)
            {
                return m1 + ((m2 - m1) * ((2.0 / 3.0) - h) * 6.0);
            }

            return m1;
        }
    }
}
