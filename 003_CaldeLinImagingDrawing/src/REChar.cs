using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Class for the character, mainly use in character analysis, text extraction and text redaction
    /// </summary>
    public class REChar : BaseChar
    {
        /// <summary>
        /// Read first by FontName, FontFamily and FontStyle, so when this GDI+ font is set its
        /// values override the stored name, family and style strings.
        /// </summary>
        private System.Drawing.Font m_Opfont;
        private int m_CharVal;
        private int m_OriginalCharVal;
        private REFont m_CurrReFontSingle;
        private BaseFont m_CurrentBaseFontSingle;
        private RELength m_CharSize;
        private bool m_IsType3Flags;
        private System.Drawing.RectangleF m_BBox;
        private BaseImage m_EmbededGlyphImage;

        #region Public Variants
        /// <summary>
        /// default text matrix
        /// </summary>
        public REMatrix textMatrix;

        /// <summary>
        /// current transformation matrix
        /// </summary>
        public REMatrix charMatrix;

        /// <summary>
        /// we need to convert pdf coordinate to displayed coordinate space
        /// </summary>
        public float ScaleFactor;
        public float PageHeight;
        public float Width;
        public float Height;
        /// <summary>
        /// the distance between two text base line
        /// </summary>
        public float Top;

        /// <summary>
        /// text render mode
        /// </summary>
        public string renderMode;

        /// <summary>
        /// default font char color
        /// </summary>
        public REColor CharColor;

        /// <summary>
        /// char scale factor
        /// </summary>
        public float CharScale = 1.0f;

        public string HtmlToPdfFontFileName;

        private string fontName;

        /// <summary>
        /// Returns the family name of Opfont whenever one is set. The value given to the setter is
        /// then only kept for the case where Opfont is null.
        /// </summary>
        public string FontName
        {
            get
            {
                if (Opfont != null)
                    return Opfont.FontFamily.Name;
                return fontName;
            }
            set
            {
                fontName = value;
            }
        }

        private string fontFamily;
        /// <summary>
        /// Get the font family of this char
        /// </summary>
        public string FontFamily
        {
            get
            {
                if (Opfont != null)
                    return Opfont.FontFamily.Name.ToString();
                return fontFamily;
            }
            set
            {
                fontFamily = value;
            }
        }

        private string fontStyle;
        /// <summary>
        /// Get the font style of this char
        /// </summary>
        public string FontStyle
        {
            get
            {
                if (Opfont != null)
                    return Opfont.Style.ToString();
                return fontStyle;
            }
            set
            {
                fontStyle = value;
            }
        }

        #endregion

        #region Intenal Variants
        public REChar()
        {
        }

        /// <summary>
        /// clone this re char
        /// </summary>
        public override BaseChar Clone()
        {
            // Matrices, the char size and the GDI+ font are cloned. The REFont and the glyph image
            // are shared by reference with the copy. BBox, Top, CharColor, the base font and
            // HtmlToPdfFontFileName are not copied, so the clone starts with their defaults.
            try
            {
                REChar newchar = new REChar();
                if (m_Opfont != null)
                    newchar.Opfont = (System.Drawing.Font)m_Opfont.Clone();
                if (m_CurrReFontSingle != null)
                    newchar.m_CurrReFontSingle = m_CurrReFontSingle;
                newchar.m_CharVal = m_CharVal;
                newchar.m_OriginalCharVal = m_OriginalCharVal;
                if (m_CharSize != null)
                    newchar.m_CharSize = m_CharSize.Clone();
                if (charMatrix != null)
                    newchar.charMatrix = charMatrix.Clone();
                if (textMatrix != null)
                    newchar.textMatrix = textMatrix.Clone();
                newchar.PageHeight = PageHeight;
                newchar.ScaleFactor = ScaleFactor;
                if (m_EmbededGlyphImage != null)
                    newchar.m_EmbededGlyphImage = m_EmbededGlyphImage;
                newchar.fontName = this.fontName;
                newchar.fontStyle = this.fontStyle;
                newchar.fontFamily = this.fontFamily;
                newchar.CharScale = this.CharScale;
                newchar.m_IsType3Flags = m_IsType3Flags;
                newchar.Width = this.Width;
                newchar.Height = this.Height;
                newchar.renderMode = this.renderMode;
                return newchar;
            }
            catch (Exception re)
            {
                // Any failure is rethrown as a plain Exception whose message is the original
                // message with a suffix, so the original exception type and stack trace are lost.
                throw new Exception(re.Message + "REChar' Clone() have problem");
            }
        }
        /// <summary>
        /// determines whether the specified REChar is equal to the current object
        /// </summary>
        /// <param name="obj">the REChar to compare</param>
        /// <returns>true or false</returns>
        public override bool Equals(object obj)
        {
            // CharSize is compared first. If the sizes differ, or obj is not an REChar, the method
            // falls through and returns false.
            if (obj is REChar)
            {
                REChar newchar = (REChar)obj;
                if (BaseContextUtil.IsEqual(CharSize, newchar.CharSize))
                {
                    if (m_CharVal != newchar.m_CharVal)
                        return false;
                    // then compare the pdf rendering matrixs
                    if (!BaseContextUtil.IsEqual(charMatrix, newchar.charMatrix)) return false;
                    if (!BaseContextUtil.IsEqual(textMatrix, newchar.textMatrix)) return false;

                    if (m_OriginalCharVal != newchar.m_OriginalCharVal)
                        return false;
                    if (m_IsType3Flags != newchar.m_IsType3Flags)
                        return false;
                    // These compare the backing strings, not the properties, so two chars whose
                    // Opfont values give the same family name can still differ here.
                    if (fontStyle != newchar.fontStyle) return false;
                    if (fontName != newchar.fontName) return false;
                    if (fontFamily != newchar.fontFamily) return false;
                    // The fonts must both be null or both be set. When both are set, only family,
                    // size and style are compared.
                    if (m_Opfont != null && newchar.m_Opfont != null)
                    {
                        if (!BaseContextUtil.IsEqual(m_Opfont.FontFamily, newchar.m_Opfont.FontFamily)) return false;
                        if (m_Opfont.Size != newchar.m_Opfont.Size) return false;
                        if (m_Opfont.Style != newchar.m_Opfont.Style) return false;
                    }
                    else if (m_Opfont != null || newchar.m_Opfont != null) return false;
                    // Glyph images are compared only by their pixel width and height, never by
                    // content.
                    if (m_EmbededGlyphImage != null && newchar.m_EmbededGlyphImage != null)
                    {
                        if (m_EmbededGlyphImage.GetWidth() != newchar.m_EmbededGlyphImage.GetWidth()) return false;
                        if (m_EmbededGlyphImage.GetHeight() != newchar.m_EmbededGlyphImage.GetHeight()) return false;
                    }
                    else if (m_EmbededGlyphImage != null || newchar.m_EmbededGlyphImage != null) return false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the size of this character
        /// </summary>
        public override float GetCharSize()
        {
            // The size is converted to pixels at 96 dpi. For example, 12 pt gives 12 * 96 / 72 =
            // 16.
            return m_CharSize.ConvertToSpecifiedUnits(Units.Pixels, 96f).Value;
        }

        /// <summary>
        /// get the char original val
        /// </summary>
        public override int GetOriginalCharVal()
        {
            return m_OriginalCharVal;
        }
        /// <summary>
        /// get the char val
        /// </summary>
        public override int GetCharVal()
        {
            return m_CharVal;
        }
        /// <summary>
        /// Get the font object
        /// </summary>
        public override System.Drawing.Font GetFont()
        {
            return m_Opfont;
        }
        /// <summary>
        /// The opfont object read from the REChar object
        /// </summary>
        public System.Drawing.Font Opfont
        {
            get
            {
                return m_Opfont;
            }
            set
            {
                m_Opfont = value;
            }
        }
        /// <summary>
        /// The char value 
        /// </summary>
        public int CharVal
        {
            get
            {
                return m_CharVal;
            }
            set
            {
                m_CharVal = value;
            }
        }
        /// <summary>
        /// The original char value
        /// </summary>
        public int OriginalCharVal
        {
            get
            {
                return m_OriginalCharVal;
            }
            set
            {
                m_OriginalCharVal = value;
            }
        }

        /// <summary>
        /// The REFont of this character
        /// </summary>
        public REFont CurrReFontSingle
        {
            get
            {
                return m_CurrReFontSingle;
            }
            set
            {
                m_CurrReFontSingle = value;
            }
        }

        /// <summary>
        /// The char size of this character
        /// </summary>
        public RELength CharSize
        {
            get
            {
                return m_CharSize;
            }
            set
            {
                m_CharSize = value;
            }
        }

        /// <summary>
        /// whether we need to draw this char
        /// </summary>
        public bool IsType3Flags
        {
            get
            {
                return m_IsType3Flags;
            }
            set
            {
                m_IsType3Flags = value;
            }
        }

        /// <summary>
        /// the bbox of this char
        /// </summary>
        public System.Drawing.RectangleF BBox
        {
            get
            {
                return m_BBox;
            }
            set
            {
                m_BBox = value;
            }
        }

        /// <summary>
        /// the glyph image of this char, used for most Type3 font
        /// </summary>
        public BaseImage EmbededGlyphImage
        {
            get
            {
                return m_EmbededGlyphImage;
            }
            set
            {
                m_EmbededGlyphImage = value;
            }
        }

        /// <summary>
        /// the base font for this char
        /// </summary>
        public BaseFont CurrentBaseFontSingle
        {
            get
            {
                return m_CurrentBaseFontSingle;
            }
            set
            {
                m_CurrentBaseFontSingle = value;
            }
        }

        /// <summary>
        /// the char height
        /// </summary>
        public override float GetHeight()
        {
            return Height;
        }

        /// <summary>
        /// The char width
        /// </summary>
        public override float GetWidth()
        {
            return Width;
        }

        /// <summary>
        /// the em ascent for this char, used for html to pdf font creation
        /// </summary>
        public float getAscent()
        {
            // Prefers the REFont metrics. Without an REFont this needs Opfont and CharSize both
            // set, or it throws a NullReferenceException.
            if (CurrReFontSingle != null)
                return CurrReFontSingle.GetEmAscent(CharSize.Value);
            // Scales the cell ascent from font design units to CharSize. For example, a cell
            // ascent of 1854 on a 2048 em at size 12 gives about 10.86.
            return (float)(Opfont.FontFamily.GetCellAscent(Opfont.Style) * CharSize.Value / Opfont.FontFamily.GetEmHeight(Opfont.Style));
        }
        /// <summary>
        /// create a char with system font
        /// </summary>
        /// <param name="aChar">char value</param>
        /// <param name="font">system font</param>
        /// <returns>Returns an REChar object that represents the char</returns>
        public static REChar CreateREChar(char aChar, System.Drawing.Font font)
        {
            // Only the char value and font are set, so CharSize stays null and GetCharSize or
            // getAscent would throw on this char.
            REChar newchar = new REChar();
            newchar.m_CharVal = aChar;
            newchar.m_Opfont = font;
            return newchar;
        }

        /// <summary>
        /// create a char with a transforming font
        /// </summary>
        public static REChar CreateREChar(char aChar, BaseFont font)
        {
            // No GDI+ font or size is set here, so getAscent would throw unless CurrReFontSingle
            // is assigned later.
            REChar newchar = new REChar();
            newchar.m_CharVal = aChar;
            newchar.CurrentBaseFontSingle = font;
            return newchar;
        }

        /// <summary>
        /// create a char for html to pdf
        /// </summary>
        public static REChar CreateREChar(char aChar, string HtmlToPdfFontFileName, float charSize)
        {
            REChar newchar = new REChar();
            newchar.CharVal = aChar;
            newchar.HtmlToPdfFontFileName = HtmlToPdfFontFileName;
            newchar.CharSize = new RELength(charSize);
            return newchar;
        }

        #endregion
    }
}
