/*
 * Wraps a cached character code and its bounding rectangle as a BaseOperator, so code that reads a
 * character's value and rectangle can work from stored data. GetCharval and GetCharRectangle
 * return the fields set by the constructors. GetTransform defers to the base class.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;

namespace TextSearchCache
{
    class CachedCharOperator : BaseOperator
    {
        internal int CharCode;
        internal RERectangle CharRectangle;
        internal bool IsSystemFont;
        /// <summary>
        /// This overload leaves IsSystemFont false.
        /// </summary>
        internal CachedCharOperator(int charCode, RERectangle charRectangle)
        {
            this.CharCode = charCode;
            this.CharRectangle = charRectangle;
        }
        /// <summary>
        /// IsSystemFont becomes true only when the flag is exactly the string "1"; any other value,
        /// null included, leaves it false.
        /// </summary>
        internal CachedCharOperator(int charCode, RERectangle charRectangle, string systemFontFlag)
        {
            this.CharCode = charCode;
            this.CharRectangle = charRectangle;
            if (systemFontFlag == "1")
            {
                IsSystemFont = true;
            }
        }
		public  override int GetCharval()
        {
            return CharCode;
        }

        public override RERectangle GetCharRectangle()
        {
            return CharRectangle;
        }
        /// <summary>
        /// Joins the code with the raw X, Y, Width and Height values, e.g. "65,10,20,5,8"; the
        /// floats are formatted with the current culture.
        /// </summary>
        public override string ToString()
        {
            return CharCode + "," + CharRectangle.X.Value + "," + CharRectangle.Y.Value + "," + CharRectangle.Width.Value + "," + CharRectangle.Height.Value;
        }

        public override BaseChar GetCharValue()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override BaseOperator ConvertToSpecifiedUnit(Units unit, float resolution)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override REPoint GetCharLocation()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override REMatrix GetTransform()
        {
            return base.GetTransform();
        }

        public override BaseOperator Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override DrawType GetDrawType()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
