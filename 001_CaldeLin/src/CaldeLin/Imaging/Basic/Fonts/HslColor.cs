namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// Holds hue, saturation and lightness as plain doubles. No range is enforced, so the
    /// constructor and setters store any value exactly as given.
    /// </summary>
    public class HslColor
    {
        /// <summary>
        /// These scales are static, so a change applies to every HslColor in the process. Being
        /// internal, only this assembly can set them.
        /// </summary>
        internal static double HueScale = 1;
        internal static double SaturationScale = 1;

        /// <summary>
        /// hue
        /// </summary>
        private double h;
        /// <summary>
        /// saturation
        /// </summary>
        private double s;
        /// <summary>
        /// lightness
        /// </summary>
        private double l;

        /// <summary>
        /// constructor
        /// </summary>
        public HslColor()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="h"></param>
        /// <param name="s"></param>
        /// <param name="l"></param>
        public HslColor(double h, double s, double l)
        {
            this.h = h;
            this.s = s;
            this.l = l;
        }

        /// <summary>
        /// Hue
        /// </summary>
        public double Hue
        {
            get { return h; }
            set { h = value; }
        }

        /// <summary>
        /// Saturation
        /// </summary>
        public double Saturation
        {
            get { return s; }
            set { s = value; }
        }

        /// <summary>
        /// Lightness
        /// </summary>
        public double Lightness
        {
            get { return l; }
            set { l = value; }
        }
    }    
}
