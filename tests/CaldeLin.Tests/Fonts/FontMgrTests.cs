/*
 * Tests the static FontMgr and MatchFont with fonts that TestFonts derives from DejaVu: renamed
 * families whose glyphs all have a known advance, so widths, ems and descents can be checked
 * exactly. Tests that load fonts first set FontMgrT to null, and the next access to FontMgrT
 * yields a manager that holds only what the test loads. Other tests check installed fonts, the
 * folder and name helpers, PANOSE matching, and the fallbacks for missing fonts, characters and
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using CaldeLin.Imaging.Basic.Fonts;
using Xunit;

namespace CaldeLin.Tests.Fonts
{
    /// <summary>
    /// FontMgr is one manager per process; each test starts a new one, as a new program would.
    /// </summary>
    public class FontMgrTests
    {
        [Fact]
        public void MeasuresALoadedTrueTypeFontThenUnloadsIt()
        {
            // Clearing the instance drops faces an earlier test loaded, so the family counts as
            // absent until LoadFont is called.
            FontMgr.FontMgrT = null;
            // The font has advance 1000 in DejaVu's 2048-unit em, left bearing 100, ascender 1548
            // and descender -500.
            string path = TestFonts.Write("TestVuSans.ttf", TestFonts.Make("DejaVuSans.ttf", "TestVu", 1000, 100, 1548, -500));
            Assert.False(FontMgr.isExist("TestVu Sans"));

            FontMgr.FontMgrT.LoadFont(path);
            Assert.True(FontMgr.isExist("TestVu Sans"));
            // GetCharWidth gives the raw advance in font units; GetCharWidthInEM divides it by the
            // em, 1000/2048 = 0.48828125.
            Assert.Equal(1000f, FontMgr.GetCharWidth('A', "TestVu Sans", false, false));
            Assert.Equal(1000f / 2048, FontMgr.GetCharWidthInEM('A', "TestVu Sans", false, false));
            Assert.Equal(-500, FontMgr.GetFontDesent("TestVu Sans", false, false));
            RFont font = new RFont("TestVu Sans", 12, false, false, false, false);
            // Worked through: 1000/2048 × 12 = 5.859375 pt, times 20 = 117.1875 twips, times 96/72
            // = 156.25.
            Assert.Equal(156.25f, FontMgr.getCharWidthInTwips('A', font)); // 1000/2048 em * 12 pt * 20 * 96/72
            Assert.Equal(5.859375f, font.getMaxDigitWidthInPts()); // 1000/2048 em * 12 pt

            // After unloading, the family is unknown again and its width falls to 0 instead of
            // throwing.
            FontMgr.FontMgrT.UnloadFont(path);
            Assert.False(FontMgr.isExist("TestVu Sans"));
            Assert.Equal(0f, FontMgr.GetCharWidth('A', "TestVu Sans", false, false));
        }

        [Fact]
        public void MeasuresTheFontOfATtcCollection()
        {
            FontMgr.FontMgrT = null;
            byte[] ttf = TestFonts.Make("DejaVuSerif.ttf", "TtcfVu", 900, 50, 1648, -400);
            // The same kind of font is wrapped as a one-font .ttc, so LoadFont has to follow the
            // collection header to reach the tables.
            string path = TestFonts.Write("TtcfVuSerif.ttc", TestFonts.ToTtc(ttf));

            FontMgr.FontMgrT.LoadFont(path);
            Assert.True(FontMgr.isExist("TtcfVu Serif"));
            Assert.Equal(900f, FontMgr.GetCharWidth('A', "TtcfVu Serif", false, false));
            Assert.Equal(-400, FontMgr.GetFontDesent("TtcfVu Serif", false, false));
            // The PANOSE read from the collection equals that of the bare font, so GetPANOSE also
            // reaches the OS/2 table through the ttcf header.
            Assert.Equal(FontMgr.GetPANOSE(ttf), FontMgr.GetPANOSE(File.ReadAllBytes(path)));
        }

        [Fact]
        public void WidthsFollowTheStyleAndThePrefixAndSkipSurrogates()
        {
            FontMgr.FontMgrT = null;
            // Regular and bold faces of one family get different advances and descenders, so the
            // result shows which face was chosen.
            FontMgr.FontMgrT.LoadFont(TestFonts.Write("RuleVuSans.ttf", TestFonts.Make("DejaVuSans.ttf", "RuleVu", 1000, 0, 1548, -500)));
            FontMgr.FontMgrT.LoadFont(TestFonts.Write("RuleVuSansBold.ttf", TestFonts.Make("DejaVuSans-Bold.ttf", "RuleVu", 1200, 0, 1448, -600)));

            // Asking for bold picks the bold face: advance 1200 and descender -600.
            Assert.Equal(1200f, FontMgr.GetCharWidth('A', "RuleVu Sans", true, false));
            Assert.Equal(-600, FontMgr.GetFontDesent("RuleVu Sans", true, false));
            // No Bold Italic face: the first face loaded is measured.
            Assert.Equal(1000f, FontMgr.GetCharWidth('A', "RuleVu Sans", true, true));
            // The name with "2b" in front of the family still resolves to RuleVu Sans and gives
            // 1000/2048.
            Assert.Equal(1000f / 2048, FontMgr.GetCharWidthInEM('A', "2bRuleVu Sans", false, false));
            // U+D800 and U+DFFF, the two ends of the surrogate range, measure 0 even though every
            // glyph in the font has advance 1000.
            Assert.Equal(0f, FontMgr.GetCharWidthInEM('\uD800', "RuleVu Sans", false, false));
            Assert.Equal(0f, FontMgr.GetCharWidthInEM('\uDFFF', "RuleVu Sans", false, false));
        }

        [Fact]
        public void ThePlainFaceNamedBookIsMeasuredWhenBoldIsLoadedFirst()
        {
            FontMgr.FontMgrT = null;
            FontMgr.FontMgrT.LoadFont(TestFonts.Write("BookVuSansBold.ttf", TestFonts.Make("DejaVuSans-Bold.ttf", "BookVu", 1200, 0, 1448, -600)));
            FontMgr.FontMgrT.LoadFont(TestFonts.Write("BookVuSans.ttf", TestFonts.Make("DejaVuSans.ttf", "BookVu", 1000, 0, 1548, -500)));

            // Unlike the missing Bold Italic case, a plain request finds the plain face (1000 and
            // -500) even though the bold face was loaded first.
            Assert.Equal(1000f, FontMgr.GetCharWidth('W', "BookVu Sans", false, false));
            Assert.Equal(-500, FontMgr.GetFontDesent("BookVu Sans", false, false));
        }

        [Fact]
        public void LoadFontRejectsWhatIsNotAFont()
        {
            string path = TestFonts.Write("NotAFont.ttf", Encoding.ASCII.GetBytes("This text is not a TrueType font."));
            // Plain ASCII text fails to load as a font, while GetPANOSE returns an empty string
            // for it instead of throwing.
            Assert.ThrowsAny<Exception>(() => FontMgr.FontMgrT.LoadFont(path));
            Assert.Equal("", FontMgr.GetPANOSE(File.ReadAllBytes(path)));
            Exception e = Assert.ThrowsAny<Exception>(() => FontMgr.FontMgrT.LoadFont(path + ".missing"));
            // A missing path throws with this exact message, path included.
            Assert.Equal("No font file found: " + path + ".missing", e.Message);
        }

        [Fact]
        public void MatchFontFindsTheInstalledFontOfAPanose()
        {
            string panose = FontMgr.GetPANOSE(File.ReadAllBytes(Path.Combine(TestFonts.DejaVu, "DejaVuSansMono.ttf")));
            // The ten hex pairs are the query's values below: 02 0b 06 09 03 08 04 02 02 04 are 2,
            // 11, 6, 9, 3, 8, 4, 2, 2, 4.
            Assert.Equal("020b0609030804020204", panose);
            OS2_PANOSE query = new OS2_PANOSE(2, 11, 6, 9, 3, 8, 4, 2, 2, 4);

            // The font files read for the first match are closed again.
            typeof(MatchFont).GetField("map_fontname_panose", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // With the private map_fontname_panose set to null by reflection, the first
            // MatchingFont call reads the font files again. Open descriptors in /proc/self/fd are
            // counted before that call and may grow by at most two after it.
            int open = Directory.GetFiles("/proc/self/fd").Length;
            Assert.Equal("DejaVuSansMono.ttf", MatchFont.MatchingFont(query));
            Assert.InRange(Directory.GetFiles("/proc/self/fd").Length, 0, open + 2);
            // With a second argument, the match comes back as an object whose Name is the family,
            // not the file name.
            Assert.Equal("DejaVu Sans Mono", MatchFont.MatchingFont(query, 0).Name);
            // The integer overloads return a family name; the test pins these two results.
            Assert.Equal("Times New Roman", MatchFont.MatchingFont(17));
            Assert.Equal("Arial", MatchFont.MatchingFont(7));
        }

        [Fact]
        public void NameHelpersLookInTheFontsFolder()
        {
            Assert.True(Directory.Exists(FontMgr.GetFontFolder()));
            Assert.True(FontMgr.isExist("dejavu serif"));
            Assert.False(FontMgr.isExist("No Such Font"));
            Assert.True(FontMgr.IsFontFileExist(TestFonts.DejaVu, "DejaVuSerif.ttf"));
            // getEnglishFontName ignores case and returns the installed spelling, while an unknown
            // name comes back unchanged.
            Assert.Equal("DejaVu Serif", FontMgr.getEnglishFontName("dejavu serif"));
            Assert.Equal("No Such Font", FontMgr.getEnglishFontName("No Such Font"));
            Assert.False(FontMgr.isCJKFont("DejaVu Serif"));
            Assert.True(FontMgr.IsSystemFont("Arial"));
            Assert.False(FontMgr.IsSystemFont("DejaVu Serif"));
        }

        [Fact]
        public void MissingFontsAndCharactersAreMeasuredWithoutFailing()
        {
            // Before any font is parsed there is no descent to look up.
            Dictionary<string, Dictionary<string, int>> descents = FontMgr.DescentCache;
            // The cache is swapped out and restored in finally, so later tests keep the descents
            // already parsed.
            FontMgr.DescentCache = null;
            try
            {
                // With no cache, the lookup returns 0 rather than throwing.
                Assert.Equal(0, FontMgr.GetFontDesent("No Such Font", false, false));
            }
            finally
            {
                FontMgr.DescentCache = descents;
            }
            // A symbol font that is not installed has no character map to convert through.
            Assert.Equal(0f, FontMgr.GetCharWidth('a', "Wingdings", false, false));

            // A character the family lacks is measured in the default font; the family's own
            // characters are still divided by its own em (1000 units).
            const string family = "DejaVu Math TeX Gyre";
            // U+4E00 is a character this family lacks, and the result of this call is dropped. It
            // only has to run before the 'A' check, so that any em carried over from the fallback
            // font would show there.
            FontMgr.GetCharWidthInEM('\u4E00', family, false, false);
            // The expected value divides by the em that System.Drawing reports for the family, so
            // the check does not rest on a fixed number.
            Assert.Equal(FontMgr.GetCharWidth('A', family, false, false) / new FontFamily(family).GetEmHeight(FontStyle.Regular), FontMgr.GetCharWidthInEM('A', family, false, false));
        }

        [Fact]
        public void RFontHeightIsTheLineSpacingInTwips()
        {
            FontFamily family = new FontFamily("DejaVu Sans");
            float lineSpacing = (float)family.GetLineSpacing(FontStyle.Regular) / family.GetEmHeight(FontStyle.Regular);
            // The expected twips are line spacing over em, times 12 pt, times 20 twips per point,
            // times 96/72, compared to three decimal places.
            Assert.Equal(lineSpacing * 12 * 20 * 96 / 72, new RFont("DejaVu Sans", 12, false, false, false, false).getHeightInTwips(), 3);
        }
    }
}
