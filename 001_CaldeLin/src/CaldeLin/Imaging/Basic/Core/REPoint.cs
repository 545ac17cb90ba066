using System;
using System.Web;
using System.Drawing;

namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
    /// Represents a point with an X-coordinate and a Y-coordinate.
    /// </summary>
    public class REPoint
    {
        /// <summary>
        /// Gets or sets the X-coordinate
        /// </summary>
        public RELength X
        {
            get { return this.tX; }
            set { this.tX = value; }
        }

        /// <summary>
        /// Gets or sets the Y-coordinate
        /// </summary>
        public RELength Y
        {
            get { return this.tY; }
            set { this.tY = value; }
        }

        /// <summary>
        /// The internal constructor repeats these initialisers. Either way a new point starts at
        /// zero lengths built by the one-argument RELength constructor.
        /// </summary>
        private RELength tX = new RELength(0f);

        private RELength tY = new RELength(0f);

        internal REPoint()
        {
            this.tX = new RELength(0f);
            this.tY = new RELength(0f);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Core.REPoint" /> class.
        /// </summary>
        /// <param name="x">X-coordinate</param>
        /// <param name="y">Y-coordinate</param>
        public REPoint(float x, float y)
        {
            this.tX = new RELength(x, CaldeLin.Imaging.Basic.Units.PX);
            this.tY = new RELength(y, CaldeLin.Imaging.Basic.Units.PX);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Core.REPoint" /> class.
        /// </summary>
        /// <param name="x">X-coordinate in specified units</param>
        /// <param name="y">Y-coordinate in specified units</param>
        public REPoint(RELength x, RELength y)
        {
            // The lengths are cloned so later changes to the caller's RELength objects do not move
            // this point.
            this.tX = x.Clone();
            this.tY = y.Clone();
        }

        /// <summary>
        /// convert point structure to specified unit
        /// </summary>
        /// <param name="unit">unit to which to convert </param>
        /// <param name="resolution">resolution</param>
        /// <returns></returns>
        public REPoint ConvertToSpecifiedUnit(CaldeLin.Imaging.Basic.Units unit, float resolution)
        {
            // When both coordinates already use the target unit, a plain copy is returned and no
            // conversion runs. The result is always a new instance, never this one.
            if (this.tX.Unit == unit && this.tY.Unit == unit)
            {
                return this.Clone();
            }
            REPoint point = this.Clone();
            point.X = point.X.ConvertToSpecifiedUnits(unit, resolution);
            point.Y = point.Y.ConvertToSpecifiedUnits(unit, resolution);
            return point;
        }

        /// <summary>
        /// Determines whether the current REPoint instance has the same values 
        /// with another specified REPoint instance
        /// </summary>
        /// <param name="obj">The object to be compared</param>
        public override bool Equals(object obj)
        {
            if (obj is REPoint)
            {
                REPoint point = (REPoint)obj;
                // Each coordinate is compared through RELength.Equals, so that method decides
                // whether units must match.
                if (this.tX.Equals(point.tX) && this.tY.Equals(point.tY))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convert this point to PointF object of .NET Framework
        /// </summary>
        /// <returns></returns>
        public PointF ToNetPointF()
        {
            // Values are taken as stored, with no unit conversion. Callers must convert to PX
            // first if the point holds another unit.
            return new PointF(this.tX.Value, this.tY.Value);
        }

        /// <summary>
        /// Convert this point to Point object of .NET Framework
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Point ToNetPoint()
        {
            // The int cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
            return new System.Drawing.Point((int)this.tX.Value, (int)this.tY.Value);
        }

        /// <summary>
        /// Returns a new point instance that has exactly the same values as the current point instance.
        /// </summary>
        /// <returns></returns>
        public REPoint Clone()
        {
            return new REPoint(this.tX.Clone(),
                               this.tY.Clone());
        }              
    }
}
