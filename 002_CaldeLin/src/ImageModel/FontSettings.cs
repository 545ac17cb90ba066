/*
 * Holds font choices with defaults of Arial for both names, size 12, and no bold, italic or
 * underline.
 */
namespace ImageModel 
{
	internal class FontSettings
	{
		internal string FontName;
		internal string FallbackFontName;
		internal float FontSize;
		internal bool Bold;
		internal bool Italic;
		internal bool Underline;
		internal FontSettings()
		{
			FontName = "Arial";
			FallbackFontName = "Arial";
			FontSize = 12;
			Bold = false;
			Italic = false;
			Underline = false;
		}
	}
}
