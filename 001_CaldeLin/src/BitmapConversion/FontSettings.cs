/*
 * Holds font choices in plain mutable fields; the constructor defaults to 12-size Arial with no
 * bold, italic or underline.
 */
namespace BitmapConversion
{
    /// <summary>
    /// Font settings.
    /// </summary>
    internal class FontSettings
    {
        internal FontSettings()
        {
            this.FontName = "Arial";
            // The fallback starts out the same as FontName, so changing only FontName leaves Arial
            // as the fallback.
            this.FallbackFontName = "Arial";
            this.FontSize = 12;
            this.Bold = false;
            this.Italic = false;
            this.Underline = false;
        }

        internal string FontName;

        internal string FallbackFontName;

        internal float FontSize;

        internal bool Bold;

        internal bool Italic;

        internal bool Underline;
    }
}
