using System;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The BaseOperator class is mainly used as the Text Character position extraction,
    /// it will provide the character location and try to define the text string bounds
    /// </summary>
    public abstract class BaseOperator
    {
        /// <summary>
        /// Gets the character value of the operator.
        /// </summary>
        /// <returns>The character value, 0 by default</returns>
        public virtual int GetCharval()
        {
            // Operators that do not override this report 0, which callers cannot tell from a real
            // zero character value.
            return 0;
        }

        /// <summary>
        /// Gets the charactor being handled.
        /// </summary>
        /// <returns>The charactor being handled</returns>
        public abstract BaseChar GetCharValue();

        /// <summary>
        /// Gets the baseline start point of the charactor.
        /// </summary>
        /// <returns>The baseline start point of the charactor.</returns>
        public abstract REPoint GetCharLocation();

        /// <summary>
        /// Gets a rectangle instance which contains the charactor.
        /// </summary>
        /// <returns>The rectangle instance which contains the charactor.</returns>
        public virtual RERectangle GetCharRectangle()
        {
            // Returns null by default; callers must check for null before using the rectangle.
            return null;
        }

        /// <summary>
        /// Gets a matrix representing the "transform" property of the charactor, like the rotate angle.
        /// </summary>
        /// <returns>The matrix instance</returns>
        public virtual REMatrix GetTransform()
        {
            // Returns null by default, not an identity matrix, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Convert the character location to the specified unit and resolution
        /// </summary>
        /// <param name="unit">the output unit type</param>
        /// <param name="resolution">the output resolution</param>
        public abstract BaseOperator ConvertToSpecifiedUnit(Units unit, float resolution);

        /// <summary>
        /// Clone the current object
        /// </summary>
        /// <returns>return the cloned object instance if success, else null</returns>
        public abstract BaseOperator Clone();

        /// <summary>
        /// Get the text draw type
        /// </summary>
        /// <returns>return the text draw type if success, else null</returns>
        public abstract DrawType GetDrawType();
    }
}
