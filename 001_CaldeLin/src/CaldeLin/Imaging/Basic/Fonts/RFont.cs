/*
 * Describes a font by name, em size and style flags, and derives measurements from it.
 * getHeightInTwips resolves the name, with substitutions through FontMgr, builds a
 * System.Drawing.Font, adjusts the height for a few named faces, multiplies by 20 and stores the
 * result in a static three-level dictionary keyed by name, style and size, so every RFont instance
 * shares one height cache. getMaxDigitWidthInPts computes and keeps its own per-instance width.
 * Clone copies every setting including color, while toSubSuperScriptFont keeps only the name, a
 * reduced size and the four flags. Dispose only clears the name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using CaldeLin.Imaging.Basic.Fonts;
using CaldeLin.Imaging.Basic.Files;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    ///  class RFont
    /// </summary>
    public class RFont : IDisposable
    {
        /// <summary>
        /// Divisor that toSubSuperScriptFont applies to the em size, so a 12 pt font yields an 8 pt
        /// sub or superscript font.
        /// </summary>
        public const float SubSuperRatio = 1.5f;

        /// <summary>
        /// Single static instance of 10 em with no styles; its setters are public, so a change made
        /// through this field is seen by every reader of it.
        /// </summary>
        public static RFont DefaultFont = new RFont(FontMgr.getDefaultFontName(), 10, false, false, false, false);

        // the fontname of a font
        private string _FontName;
        // the font em size 
        private float _Size;
        // whether it is bold
        private bool fBold;
        // whether it is italic
        private bool fItalic;
        // whether it has the underline
        private bool fUnderline;
        // whether it has the strikethrough line in the middle
        private bool fStrikeout;

        /// <summary>
        /// IsStrikeout
        /// </summary>
        public bool IsStrikeout
        {
            get { return fStrikeout; }
            set { fStrikeout = value; }
        }

        /// <summary>
        /// IsUnderline
        /// </summary>
        public bool IsUnderline
        {
            get { return fUnderline; }
            set { fUnderline = value; }
        }

        /// <summary>
        /// underline type
        /// </summary>
        private int _UnderlineType;

        /// <summary>
        /// UnderlineType
        /// </summary>
        public int UnderlineType
        {
            get { return _UnderlineType; }
            set { _UnderlineType = value; }
        }

        /// <summary>
        /// subscript or superscript
        /// </summary>
        private int _VertAlign;

        /// <summary>
        /// VertAlign
        /// </summary>
        public int VertAlign
        {
            get { return _VertAlign; }
            set { _VertAlign = value; }
        }

        /// <summary>
        /// CapType
        /// </summary>
        private int _CapType;
        /// <summary>
        /// CapType
        /// </summary>
        public int CapType
        {
            get { return _CapType; }
            set { _CapType = value; }
        }

        // the color of a font
        private RColor _Color;

        /// <summary>
        /// Color property
        /// </summary>
        public RColor Color
        {
            get
            {
                // The getter never returns null: an unset color reads as RColor.BLACK, but the
                // field itself stays null, which Clone relies on.
                return _Color == null ? RColor.BLACK : _Color;
            }
            set
            {
                _Color = value;
            }
        }

        // the width in points of the widest digit, default: -1.            
        private float _GlyphWidthInInchesPerPrototypeChar = -1;

        /// <summary>
        /// store Dictionary&lt;string FontName, Dictionary&lt;Style, Dictionary&lt;Size, height&gt;&gt;&gt; 
        /// </summary>
        private static Dictionary<string, Dictionary<FontStyle, 
            Dictionary<float, float>>> _WHfont = new Dictionary<string, Dictionary<FontStyle,
            Dictionary<float, float>>>();

        /// <summary>
        /// RFont()
        /// </summary>
        public RFont()
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name">font name</param>
        /// <param name="em">size</param>
        /// <param name="fBold">bold</param>
        /// <param name="fItalic">italic</param>
        /// <param name="fUnderline">underline</param>
        /// <param name="fStrikeout">strikeout</param>
        public RFont(string name, float em, bool fBold, bool fItalic, bool fUnderline, bool fStrikeout)
        {
            this._FontName = name;
            this._Size = em;
            this.fBold = fBold;
            this.fItalic = fItalic;
            this.fUnderline = fUnderline;
            this.fStrikeout = fStrikeout;
        }

        /// <summary>
        /// constuctor
        /// </summary>
        /// <param name="font"></param>
        public RFont(System.Drawing.Font font)
        {
            // Stores Font.Name rather than OriginalFontName, so when GDI+ substituted a family the
            // substitute's name is kept.
            this._FontName = font.Name;
            this._Size = font.Size;
            this.fBold = font.Bold;
            this.fItalic = font.Italic;
            this.fUnderline = font.Underline;
            this.fStrikeout = font.Strikeout;
        }


        #region FontName
        /// <summary>
        /// getFamilyName
        /// </summary>
        /// <returns></returns>
        public string getFamilyName()
        {
            return _FontName;
        }
        #endregion

        /// <summary>
        /// getFontSize()
        /// </summary>
        /// <returns></returns>
        public float getFontSize()
        {
            return _Size;
        }

        /// <summary>
        /// getHeight
        /// </summary>
        /// <returns></returns>
        public float getHeightInTwips()
        {
            String fontname = _FontName;
            // The replaced name is also the cache key, so both names share one cached entry.
            if (fontname.Equals("Cambria Math"))
            {
                // "Cambria Math" is measured as "Cambria".
                fontname = "Cambria";
            }
            float size = _Size;
            FontStyle style = getFontStyle();
            // Any size below 0.001, including zero and negatives, is measured and cached as size
            // 10.
            if (size - 0 < 0.001)
            {
                size = 10;
            }
            Font font = null;
            try
            {
                // Cache levels are created on first use and entries are never removed, so the
                // dictionary grows with each distinct name, style and size combination.
                if (!_WHfont.ContainsKey(fontname))
                {
                    _WHfont[fontname] = new Dictionary<FontStyle, Dictionary<float, float>>();
                }
                if (!_WHfont[fontname].ContainsKey(style))
                {
                    _WHfont[fontname][style] = new Dictionary<float, float>();
                }
                if (!_WHfont[fontname][style].ContainsKey(size))
                {
                    float result = 0.0f;
                    // This face is always built italic, whatever the bold flag, yet the value is
                    // cached under the style computed from the flags.
                    if (fontname == "Monotype Corsiva")
                    {
                        font = new Font(fontname, size, FontStyle.Italic);
                    }
                    else if (FontMgr.FontNameReplace != null && FontMgr.FontNameReplace.ContainsKey(fontname))
                    {
                        // When FontMgr.FontNameReplace maps the name, the mapped family is loaded.
                        // If GDI+ resolved it to another face, the height comes from
                        // FontMgr.GetFontHeight for the mapped name; for example 12 gives 12 * 20
                        // * 96 / 72 = 320. A result below 0.001 falls through to the GDI+ height
                        // of the resolved face.
                        font = new Font(FontMgr.FontNameReplace[fontname], size, style);
                        if (!font.Name.Equals(font.OriginalFontName))
                        {
                            result = FontMgr.GetFontHeight(font.OriginalFontName, size) * 20 * 96 / 72;
                            if (result >= 0.001)
                            {
                                _WHfont[fontname][style][size] = result;
                                return result;
                            }
                        }
                    }
                    else
                    {
                        font = new Font(fontname, size, style);
                    }
                    // A few faces add or subtract a fraction of the size to GetHeight before
                    // scaling by 20; for Arial Unicode MS at size 10 with GetHeight 15 the result
                    // is (15 + 5.3) * 20 = 406.
                    if (font.Name.Equals("Arial Unicode MS"))
                    {
                        result = (font.GetHeight() + size * 0.53f) * 20;
                    }
                    else if (font.Name.Equals("Microsoft YaHei UI")
                            || font.Name.Equals("微软雅黑"))
                    {
                        result = (font.GetHeight() + size * 0.5f) * 20;
                    }
                    else if (font.Name.Equals("Lucida Sans Unicode"))
                    {
                        result = (font.GetHeight() - size * 0.38f) * 20;
                    }
                    else
                    {
                        result = font.GetHeight() * 20;
                    }
                    _WHfont[fontname][style][size] = result;
                }
                // May return a value computed earlier by another RFont with the same name, style
                // and size.
                return _WHfont[fontname][style][size];
            }
            catch (Exception)
            {
                // A failure such as an exception while constructing the Font yields 0 and caches
                // nothing, so the next call retries. A null name throws before the try, so it is
                // not caught here.
                return 0.0f;
            }
        }

        /// <summary>
        /// create a sub super script font with the same size, colour, name as the current font
        /// </summary>
        /// <returns></returns>
        public RFont toSubSuperScriptFont()
        {
            // Underline type, vertical alignment, cap type, baseline settings and color are not
            // carried over and revert to their defaults.
            return new RFont(_FontName, _Size / SubSuperRatio, fBold, fItalic, fUnderline, fStrikeout);
        }

        /// <summary>
        /// check whether it is bold
        /// </summary>
        /// <returns></returns>
        public bool isBold()
        {
            return fBold;
        }

        /// <summary>
        /// check whether it is italic
        /// </summary>
        /// <returns></returns>
        public bool isItalic()
        {
            return fItalic;
        }

        /// <summary>
        /// get the FontStyle
        /// </summary>
        /// <returns></returns>
        public FontStyle getFontStyle()
        {
            // Only bold and italic are included, so fonts that differ only in underline or
            // strikeout share the heights cached by getHeightInTwips.
            FontStyle style = FontStyle.Regular;
            if (fBold)
            {
                style |= FontStyle.Bold;
            }
            if (fItalic)
            {
                style |= FontStyle.Italic;
            }
            return style;
        }

        /// <summary>
        /// compare whether two fonts are the same or not.
        /// </summary>
        /// <param name="aFont"></param>
        /// <returns></returns>
        public Boolean isEqual(RFont aFont)
        {
            // Compares by reference first, then name, exact size and the four flags; color,
            // underline type, vertical alignment, cap type and baseline settings are ignored. A
            // null argument throws at the name comparison.
            if (this == aFont)
                return true;
            if (!_FontName.Equals(aFont._FontName))
                return false;
            if (_Size != aFont._Size)
                return false;
            if (fBold != aFont.fBold)
                return false;
            if (fItalic != aFont.fItalic)
                return false;
            if (fUnderline != aFont.fUnderline)
                return false;
            if (fStrikeout != aFont.fStrikeout)
                return false;

            return true;
        }

        /// <summary>
        /// convert into a Font 
        /// </summary>
        /// <returns></returns>
        public Font toFont()
        {
            // Unlike getFontStyle, strikeout and underline are added too. Each call creates a new
            // Font.
            FontStyle style = FontStyle.Regular;
            if (isBold())
            {
                style |= FontStyle.Bold;
            }
            if (isItalic())
            {
                style |= FontStyle.Italic;
            }
            if (this.IsStrikeout)
            {
                style |= FontStyle.Strikeout;
            }
            if (this.IsUnderline)
            {
                style |= FontStyle.Underline;
            }
            Font font = new Font(this.getFamilyName(), getFontSize(), style);
            return font;
        }

        public float getMaxDigitWidthInPts()
        {
            // A value of zero or less means not yet computed. The result is kept for the life of
            // the instance, so later changes to EmSize or FamilyName do not refresh it, and digits
            // that all measure 0 cause a recomputation on each call.
            if (_GlyphWidthInInchesPerPrototypeChar <= 0)
            {
                float maxDigitWidth = 0.0f;
                for (int i = 0; i <= 9; i++)
                {
                    // i.ToString()[0] gives the characters '0' through '9'.
                    char digitChar = i.ToString()[0];
                    float thiswidth = FontMgr.GetCharWidthInEM(digitChar, _FontName, fBold, fItalic);
                    if (thiswidth > maxDigitWidth)
                    {
                        maxDigitWidth = thiswidth;
                    }
                }
                // The widest digit in em units times the em size; for example 0.55 em at size 11
                // gives 6.05.
                _GlyphWidthInInchesPerPrototypeChar = maxDigitWidth * _Size;
            }
            return _GlyphWidthInInchesPerPrototypeChar;
        }

        /// <summary>
        /// The cached digit width is not copied, so the clone measures it again on first use. The
        /// color goes through RColor.Clone only when set, so an unset color stays unset and still
        /// reads as black.
        /// </summary>
        public RFont Clone()
        {
            RFont font = new RFont(_FontName, _Size, fBold, fItalic, fUnderline, fStrikeout);
            font.UnderlineType = this.UnderlineType;
            font.VertAlign = this._VertAlign;
            font.CapType = this._CapType;
            font.BaselinePercent = this._BaselinePercent;
            font.HasBaselineModified = this._HasBaselineModified;
            if (this._Color != null)
            {
                font.Color = this._Color.Clone();
            }
            return font;
        }

        #region  public double properties
        /// <summary>
        /// data member: _FontName operation
        /// </summary>
        public string FamilyName
        {
            get { return _FontName; }
            set { _FontName = value; }
        }

        /// <summary>
        /// data member: _Size operation
        /// </summary>
        public float EmSize
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// data member : fBold operation
        /// </summary>
        public bool FBold
        {
            get { return fBold; }
            set { fBold = value; }
        }

        /// <summary>
        /// data member : FItalic operation
        /// </summary>
        public bool FItalic
        {
            get { return fItalic; }
            set { fItalic = value; }
        }

        /// <summary>
        /// data member : FUnderline operation
        /// </summary>
        public bool FUnderline
        {
            get { return fUnderline; }
            set { fUnderline = value; }
        }

        /// <summary>
        /// data member : FStrikeout operation
        /// </summary>
        public bool FStrikeout
        {
            get { return fStrikeout; }
            set { fStrikeout = value; }
        }

        /// <summary>
        /// BaselinePercent and HasBaselineModified are only stored here and copied by Clone.
        /// </summary>
        private float _BaselinePercent;
        /// <summary>
        /// BaselinePercent
        /// </summary>
        public float BaselinePercent
        {
            get { return _BaselinePercent; }
            set { _BaselinePercent = value; }
        }

        private bool _HasBaselineModified = false;

        /// <summary>
        /// HasBaselineModified
        /// </summary>
        public bool HasBaselineModified
        {
            get { return _HasBaselineModified; }
            set { _HasBaselineModified = value; }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Only the name is cleared; later calls that read it, such as getHeightInTwips, isEqual or
        /// toFont, fail on the null name.
        /// </summary>
        public void Dispose()
        {
            _FontName = null;
        }
        #endregion
    }
}
