/*
 * Checks that TrueType fonts embedded in a DOCX reach FontMgr. Each test builds a renamed DejaVu
 * font with known metrics, XORs its first 32 bytes with the key to make a .odttf part, and passes
 * the part with a font list to AddEmbedFont or hands raw bytes to ParseEmbedFontFile. FontMgr then
 * reports the names, widths and heights, which the tests compare. FontMgr state is static, and one
 * test clears FontMgr.FontMgrT before adding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Fonts;
using CaldeLin.Imaging.Basic.Types;
using Xunit;

namespace CaldeLin.Tests.Fonts
{
    public class EmbeddedFontTests
    {
        private const string Key = "{6C3A1F20-94B7-4E5D-8A2C-13F0B9D7E4A6}";

        /// <summary>
        /// A DOCX font part (.odttf): the first 32 bytes of the font XORed with the 16 bytes of the
        /// key, which are the key's hex digit pairs from last to first.
        /// </summary>
        private static byte[] Obfuscate(byte[] font)
        {
            // Removing braces and hyphens leaves 32 hex digits, which make 16 byte pairs.
            string hex = Key.Replace("{", "").Replace("}", "").Replace("-", "");
            // The caller's font array stays unmasked, because only the clone is changed.
            byte[] odttf = (byte[])font.Clone();
            for (int i = 0; i < 32; i++)
            {
                // For i = 0 this takes hex digits 30 and 31, the last pair. For i = 15 it takes
                // digits 0 and 1. From i = 16 the i % 16 starts the pairs again, so bytes 16 to 31
                // use the same key bytes as bytes 0 to 15.
                odttf[i] ^= Convert.ToByte(hex.Substring(30 - 2 * (i % 16), 2), 16);
            }
            return odttf;
        }

        private static DocFont Font(string name, string regularPart)
        {
            FontRel part = new FontRel { Id = new TypeString(regularPart), FontKey = new TypeString(Key) };
            // A null regularPart leaves EmbedRegular null, so that font has no embedded part.
            return new DocFont { Name = new TypeString(name), EmbedRegular = regularPart == null ? null : part };
        }

        [Fact]
        public void AddEmbedFontReadsTheObfuscatedFontPart()
        {
            FontMgr.FontMgrT = null;
            Dictionary<string, byte[]> parts = new Dictionary<string, byte[]>
            {
                { "rId7", Obfuscate(TestFonts.Make("DejaVuSans.ttf", "EmbdVu", 1100, 0, 1500, -548)) },
            };
            // The index 1 given to AddEmbedFont matches the position of "Doc Font" in this list.
            ArrayList fonts = new ArrayList { Font("Plain", null), Font("Doc Font", "rId7") };

            FontMgr.AddEmbedFont(parts, fonts, 1, false, false);
            Assert.Equal("EmbdVu Sans", FontMgr.ForceChangeTheFontName("Doc Font"));
            // An advance of 1100 units on a 2048-unit em gives 1100/2048 em.
            Assert.Equal(1100f / 2048, FontMgr.GetCharWidthInEM('A', "Doc Font", false, false));
            Assert.Equal(12f, FontMgr.GetFontHeight("Doc Font", 12)); // (1500 + 548) / 2048 em * 12 pt
            Assert.Equal(320f, new RFont("Doc Font", 12, false, false, false, false).getHeightInTwips()); // 12 pt * 20 * 96/72

            FontMgr.ParseEmbedFontFile(TestFonts.Make("DejaVuSerif.ttf", "PrsdVu", 700, 0, 1500, -548));
            Assert.Equal(700f, FontMgr.GetCharWidth('A', "PrsdVu Serif", false, false));
        }

        [Fact]
        public void FontWithoutAWindowsCharacterMapStillParses()
        {
            // Every Windows (platform 3) cmap record is relabelled Unicode (platform 0).
            byte[] font = TestFonts.Make("DejaVuSans.ttf", "NoWinV", 1000, 0, 1500, -548);
            int cmap = TestFonts.TableOffset(font, "cmap");
            // The cmap header holds two 2-byte fields, and font[cmap + 3] is the low byte of the
            // record count. Each record is 8 bytes, with the low byte of its platform ID at record
            // + 1.
            for (int record = cmap + 4; record < cmap + 4 + 8 * font[cmap + 3]; record += 8)
                if (font[record + 1] == 3)
                    font[record + 1] = 0;
            FontMgr.ParseEmbedFontFile(font);
            Assert.Equal(0f, FontMgr.GetCharWidth('A', "NoWinV Sans", false, false));
        }

        [Fact]
        public void AddEmbedFontTakesOnlyTheStyleAskedForFromAKnownPart()
        {
            Dictionary<string, byte[]> parts = new Dictionary<string, byte[]>
            {
                { "rId1", Obfuscate(TestFonts.Make("DejaVuSans.ttf", "StylVu", 1000, 0, 1500, -548)) },
            };
            ArrayList fonts = new ArrayList { Font("Regular Only", "rId1"), Font("Lost Part", "rId9") };

            FontMgr.AddEmbedFont(parts, fonts, 0, true, false);
            Assert.Equal("Regular Only", FontMgr.ForceChangeTheFontName("Regular Only"));
            // Index 1 points at "Lost Part", whose rId9 is not in parts.
            Exception e = Assert.ThrowsAny<Exception>(() => FontMgr.AddEmbedFont(parts, fonts, 1, false, false));
            Assert.Equal("Information Error !!! ", e.Message);
        }
    }
}
