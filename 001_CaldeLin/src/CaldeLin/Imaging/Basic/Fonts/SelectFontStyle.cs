/*
 * Holds a flat snapshot of font attributes, with the color as a string, so two selections can be
 * compared with IsSameFontStyle. It is built from an RFont, from a System.Drawing.Font plus a
 * color string, or from raw values. Later changes to the source font are not reflected in the
 * snapshot.
 */
using System;
using CaldeLin.Imaging.Basic.Fonts;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// SelectFontStyle
    /// </summary>
    public class SelectFontStyle
    {
        /// <summary>
        /// Font name
        /// </summary>
        private string _FontName;
        /// <summary>
        /// Font color
        /// </summary>
        private string _Color;
        /// <summary>
        /// Size
        /// </summary>
        private float _Size;
        /// <summary>
        /// Bold.
        /// </summary>
        private bool _Bold;
        /// <summary>
        ///Italic
        /// </summary>
        private bool _Italic;
        /// <summary>
        ///Underline
        /// </summary>
        private bool _Underline;
        /// <summary>
        ///Strike
        /// </summary>
        private bool _Strikeout;

        public SelectFontStyle(RFont font)
        {
            _FontName = font.getFamilyName();
            // RFont.Color falls back to RColor.BLACK, so an unset RFont color is captured as the
            // hex string of black.
            _Color = font.Color.toHex6String();
            _Size = font.getFontSize();
            _Bold = font.isBold();
            _Italic = font.isItalic();
            _Underline = font.IsUnderline;
            _Strikeout = font.IsStrikeout;
        }

        public SelectFontStyle(System.Drawing.Font font, string color)
        {
            // OriginalFontName is the name requested when the Font was created, so a family that
            // GDI+ substituted is still recorded under the requested name. Name is used only when
            // OriginalFontName is null.
            _FontName = font.OriginalFontName;
            if (_FontName == null)
            {
                _FontName = font.Name;
            }
            _Size = font.Size;
            _Bold = font.Bold;
            _Italic = font.Italic;
            _Underline = font.Underline;
            _Strikeout = font.Strikeout;
            // The color string is stored as given and may be null. IsSameFontStyle then throws
            // when the other side's color is null, and returns false when only this side's color
            // is null.
            _Color = color;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public SelectFontStyle(string fontname, string color, float fontsize, bool b, bool i, bool u, bool s)
        {
            _FontName = fontname;
            _Color = color;
            _Size = fontsize;
            _Bold = b;
            _Italic = i;
            _Underline = u;
            _Strikeout = s;
        }

        /// <summary>
        /// Font name
        /// </summary>
        public string FontName
        {
            get
            {
                return _FontName;
            }
            set
            {
                _FontName = value;
            }
        }

        /// <summary>
        /// Size
        /// </summary>
        public float Size
        {
            get
            {
                return _Size;

            }
            set
            {
                _Size = value;
            }
        }

        /// <summary>
        /// Font color
        /// </summary>
        public string Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
            }
        }

        /// <summary>
        /// Bold.
        /// </summary>
        public bool Bold
        {
            get
            {
                return _Bold;
            }
            set
            {
                _Bold = value;
            }
        }

        /// <summary>
        ///Italic
        /// </summary>
        public bool Italic
        {
            get
            {
                return _Italic;
            }
            set
            {
                _Italic = value;
            }
        }

        /// <summary>
        ///Underline
        /// </summary>
        public bool Underline
        {
            get
            {
                return _Underline;
            }
            set
            {
                _Underline = value;
            }
        }

        /// <summary>
        ///Strike
        /// </summary>
        public bool Strikeout
        {
            get
            {
                return _Strikeout;
            }
            set
            {
                _Strikeout = value;
            }
        }

        /// <summary>
        /// determine whether is same to the other FontStyle
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool IsSameFontStyle(SelectFontStyle other)
        {
            // Checks run in this order: a null other, then color as an exact case-sensitive string
            // comparison, then the four flags, then the name, and finally the size.
            if (other == null)
            {
                return false;
            }
            if (!other.Color.Equals(this.Color))
            {
                return false;
            }
            if (other.Bold != this.Bold)
            {
                return false;
            }
            if (other.Italic != this.Italic)
            {
                return false;
            }
            if (other.Underline != this.Underline)
            {
                return false;
            }
            if (other.Strikeout != this.Strikeout)
            {
                return false;
            }
            // Both names must be non-null to match; two null names count as different.
            if (other.FontName != null && this.FontName != null)
            {
                if (!other.FontName.Equals(this.FontName))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            // Sizes match within 0.0001, so 12 and 12.00005 are equal while 12 and 12.001 are not.
            if (!((other.Size - this.Size) < 0.0001 && (other.Size - this.Size) > -0.0001))
            {
                return false;
            }
            return true;
        }
    }
}
