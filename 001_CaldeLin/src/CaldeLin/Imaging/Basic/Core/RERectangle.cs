using System;
using System.Drawing;
using App.Logging;

namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
    /// Rectangle whose position and size are RELength values, each carrying its own unit.
    /// </summary>
    public class RERectangle
    {
        private CaldeLin.Imaging.Basic.Core.RELength  tX;
        private CaldeLin.Imaging.Basic.Core.RELength  tY;
        private CaldeLin.Imaging.Basic.Core.RELength  tWidth;
        private CaldeLin.Imaging.Basic.Core.RELength  tHeight;

        /// <summary>
        /// X-axis value
        /// </summary>
        public CaldeLin.Imaging.Basic.Core.RELength  X
        {
            get { return this.tX; }
            set { this.tX = value; }
        }

        /// <summary>
        /// Y-axis value
        /// </summary>
        public CaldeLin.Imaging.Basic.Core.RELength  Y
        {
            get { return this.tY; }
            set { this.tY = value; }
        }

        /// <summary>
        /// width value
        /// </summary>
        public CaldeLin.Imaging.Basic.Core.RELength  Width
        {
            get { return this.tWidth; }
            set { this.tWidth = value; }
        }

        /// <summary>
        /// height value
        /// </summary>
        public CaldeLin.Imaging.Basic.Core.RELength  Height
        {
            get { return this.tHeight; }
            set { this.tHeight = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Core.RERectangle" /> class.
        /// </summary>
        public RERectangle()
        {
            // The default is a 1 by 1 rectangle at the origin.
            this.tX = new CaldeLin.Imaging.Basic.Core.RELength(0f);
            this.tY = new CaldeLin.Imaging.Basic.Core.RELength(0f);
            this.tWidth = new CaldeLin.Imaging.Basic.Core.RELength(1f);
            this.tHeight = new CaldeLin.Imaging.Basic.Core.RELength(1f);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Core.RERectangle" /> class.
        /// </summary>
        /// <param name="x">X-axis value, Unit: PX</param>
        /// <param name="y">Y-axis value</param>
        /// <param name="width">width value</param>
        /// <param name="height">height value</param>
        public RERectangle(float x, float y, float width, float height)
            : this(CaldeLin.Imaging.Basic.Units.PX, x, y, width, height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Core.RERectangle" /> class.
        /// </summary>
        /// <param name="unit">unit</param>
        /// <param name="x">X-axis value</param>
        /// <param name="y">Y-axis value</param>
        /// <param name="width">width value</param>
        /// <param name="height">height value</param> 
        public RERectangle(CaldeLin.Imaging.Basic.Units unit, float x, float y, float width, float height)
        {
            // All four values share the one given unit.
            this.tX = new CaldeLin.Imaging.Basic.Core.RELength(x, unit);
            this.tY = new CaldeLin.Imaging.Basic.Core.RELength(y, unit);
            this.tWidth = new CaldeLin.Imaging.Basic.Core.RELength(width, unit);
            this.tHeight = new CaldeLin.Imaging.Basic.Core.RELength(height, unit);
        }

        /// <summary>
        /// Returns a new rtectangle instance that has exactly the same values as the current rectangle instance.
        /// </summary>
        /// <returns></returns>
        public CaldeLin.Imaging.Basic.Core.RERectangle Clone()
        {
            CaldeLin.Imaging.Basic.Core.RERectangle rectangle = new CaldeLin.Imaging.Basic.Core.RERectangle();
            // Each length is cloned so the copy shares no RELength object with this rectangle.
            rectangle.X = this.tX.Clone();
            rectangle.Y = this.tY.Clone();
            rectangle.Width = this.tWidth.Clone();
            rectangle.Height = this.tHeight.Clone();
            return rectangle;
        }

        /// <summary>
        /// Convert RERectangle to Rectangle object of .NET Frameword
        /// </summary>
        /// <returns>the converted Rectangle</returns>
        public System.Drawing.Rectangle ToNetRectangle()
        {
            // A zero or negative width or height is only logged. The conversion still goes ahead
            // and may produce an empty or negative-sized rectangle.
            if (this.tWidth.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangle() width should be postive");
            }
            if (this.tHeight.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangle() height should be postive");
            }
            // Each value goes through ToPixel and is then truncated toward zero by the int cast,
            // so an x of 10.7 px becomes 10.
            return new System.Drawing.Rectangle((int)
                     this.tX.ToPixel(),
                     (int)this.tY.ToPixel(),
                     (int)this.tWidth.ToPixel(),
                     (int)this.tHeight.ToPixel()
            );
        }

        /// <summary>
        /// Convert RERectangle to Rectangle object of .NET Frameword
        /// </summary>
        /// <param name="resolution">the resolution</param>
        /// <returns>the converted Rectangle</returns>		
        public System.Drawing.Rectangle ToNetRectangle(float resolution)
        {
            // These are the same checks as above; here conversion to PX uses the resolution passed
            // in.
            if (this.tWidth.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangle(float resolution) width should be postive");
            }
            if (this.tHeight.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangle(float resolution) height should be postive");
            }
            // Each length is converted on its own and then truncated, so rounding is not shared
            // between position and size.
            return new System.Drawing.Rectangle((int)
                this.tX.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                (int)this.tY.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                (int)this.tWidth.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                (int)this.tHeight.ConvertToSpecifiedUnits(Units.PX, resolution).Value
            );
        }

        /// <summary>
        /// Convert RERectangle to RectangleF object of .NET Frameword
        /// </summary>
        /// <returns>the converted RectangleF</returns>		

        public System.Drawing.RectangleF ToNetRectangleF()
        {
            // The float version keeps fractional pixels instead of truncating them.
            if (this.tWidth.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangleF() width should be postive");
            }
            if (this.tHeight.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangleF() height should be postive");
            }
            return new System.Drawing.RectangleF(
                        this.tX.ToPixel(),
                        this.tY.ToPixel(),
                        this.tWidth.ToPixel(),
                        this.tHeight.ToPixel()
                    );
        }

        /// <summary>
        /// Convert RERectangle to RectangleF object of .NET Frameword
        /// </summary>
        /// <param name="resolution">the resolution</param>
        /// <returns>the converted RectangleF</returns>		
        public System.Drawing.RectangleF ToNetRectangleF(float resolution)
        {
            // These are the same checks as above, with conversion to PX using the given
            // resolution.
            if (this.tWidth.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangleF(float resolution) width should be postive");
            }
            if (this.tHeight.Value <= 0f)
            {
                LogWriter.WriteDebug("RERectangle ToNetRectangleF(float resolution) height should be postive");
            }
            return new System.Drawing.RectangleF(
                        this.tX.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                        this.tY.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                        this.tWidth.ConvertToSpecifiedUnits(Units.PX, resolution).Value,
                        this.tHeight.ConvertToSpecifiedUnits(Units.PX, resolution).Value
            );
		}

        /// <summary>
        /// Determines whether the current rectangle instance has the same values as
        /// another specified rectangle instance
        /// </summary>
        /// <param name="obj">The rectangle to be compared</param>
        public override bool Equals(object obj)
        {
            // Two rectangles are equal only when all four lengths match by RELength.Equals, which
            // decides whether differing units count as different.
            if (obj is RERectangle)
            {
                RERectangle rectangle = (RERectangle)obj;
                if ((((this.tX.Equals(rectangle.tX) && this.tY.Equals(rectangle.tY)) && this.tWidth.Equals(rectangle.tWidth)) && this.tHeight.Equals(rectangle.tHeight)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
