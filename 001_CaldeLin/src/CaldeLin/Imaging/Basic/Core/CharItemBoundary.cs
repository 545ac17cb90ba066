/*
 * Holds the box of a single character, its position X and Y and its size W and H, together with a
 * numeric style id and a font style object.
 */
using System;

namespace CaldeLin.Imaging.Basic.Core
{
    public class CharItemBoundary
    {
        private float _X;
        private float _Y;
        private float _W;
        private float _H;
        private int _StyleID;
        private CaldeLin.Imaging.Basic.Fonts.SelectFontStyle _Style;

        public CharItemBoundary(float x, float y, float w, float h)
        {
            // The constructor rounds each value to two decimals, e.g. 10.456 becomes 10.46; the
            // property setters below store values unrounded.
            this._X = (float)Math.Round(x,2);
            this._Y = (float)Math.Round(y,2);
            this._W = (float)Math.Round(w,2);
            this._H = (float)Math.Round(h,2);
        }



        /// <summary>
        /// 字符框的起始X坐标值
        /// </summary>
        public float X
        {
            get { return _X; }
            set { _X = value; }
        }

        /// <summary>
        /// 字符框的起始Y坐标值
        /// </summary>
        public float Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        public float W
        {
            get
            {
                return this._W;
            }
            set
            {
                this._W = value;
            }
        }
        public float H
        {
            get { return _H; }
            set { _H = value; }
        }

        public int StyleId
        {
            get { return _StyleID; }
            set { _StyleID = value; }
        }

        /// <summary>
        /// Write-only; getStyle reads the value back, and it is kept apart from StyleId.
        /// </summary>
        public CaldeLin.Imaging.Basic.Fonts.SelectFontStyle Style
        {
            set { _Style = value; }
        }

        /// <summary>
        /// Returns null until Style has been set.
        /// </summary>
        public CaldeLin.Imaging.Basic.Fonts.SelectFontStyle getStyle()
        {
            return _Style;
        }

    }
}
