/*
 * Tests text search over a cache file. A TextDocument writes each character's page and rectangle
 * to a fresh temp file with CacheSearchInfo, either whole or by page range. BaseDocument.Search
 * then reads that file back for a RESearchOption and fills a SearchResult. The Search and
 * AssertArea helpers run one query and check that a match has a single combined area one line
 * high. The cases cover case and whole-word rules, tab-separated words, blank pages, a
 * hand-written entry, entries split by length, a comma-decimal culture, and the style ids and
 * packed style table of SelectCharsInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Fonts;
using CaldeLin.Imaging.Basic.TextSearch;
using Xunit;

namespace CaldeLin.Tests.Drawing
{
    public class TextSearchTests
    {
        /// <summary>
        /// A new Guid on each call gives every test its own cache file, so no search reads
        /// characters another test wrote.
        /// </summary>
        private static string CacheFile()
        {
            return Path.Combine(Path.GetTempPath(), "caldelin-search-" + Guid.NewGuid() + ".txt");
        }

        [Fact]
        public void CharacterStylesGetIdsAndPackWhenSomeCharactersHaveNone()
        {
            // Two 5 by 10 characters sit side by side, and a Style is set on the second only.
            CharItemBoundary plain = new CharItemBoundary(0, 0, 5, 10);
            CharItemBoundary styled = new CharItemBoundary(5, 0, 5, 10);
            styled.Style = new SelectFontStyle("Serif", "#000000", 12, false, false, false, false);
            LineCharBoundary line = new LineCharBoundary { StringVale = "ab", CharBoundaryLst = new List<CharItemBoundary> { plain, styled } };
            SelectCharsInfo info = new SelectCharsInfo
            {
                CharStyleLst = new List<SelectFontStyle>(),
                Lines = new List<LineCharBoundary> { line },
            };
            // Id 0 stays with the character that has no style, and styled characters are numbered
            // from 1, even though CharStyleLst starts empty.
            info.SetAllStyleIdByStyle();
            Assert.Equal(0, plain.StyleId);
            Assert.Equal(1, styled.StyleId);
            // The style table: its header, the empty row of the unstyled character, then Serif.
            List<object> styles = (List<object>)SelectCharsInfo.PackList(info)[2];
            Assert.Equal(3, styles.Count);
            Assert.Equal("Serif", ((object[])styles[2])[0]);
        }

        /// <summary>
        /// Runs one query against the cache file and returns what BaseDocument.Search filled in.
        /// Both flags default to off, so a bare call is case-sensitive and matches inside words.
        /// </summary>
        private static SearchResult Search(string cache, string word, bool ignoreCase = false, bool wholeWord = false)
        {
            RESearchOption option = new RESearchOption { MatchString = word, IgnoreCase = ignoreCase, WholeWord = wholeWord };
            SearchResult result = new SearchResult();
            BaseDocument.Search(cache, option, result);
            return result;
        }

        /// <summary>
        /// Checks that the match is one rectangle on one page with height TextChar.Height, that is,
        /// a single line. Comparing arrays shows all four values when one differs.
        /// </summary>
        private static void AssertArea(SearchResultItem item, int page, float x, float y, float width)
        {
            Assert.Single(item.CombinedResultArea);
            Assert.Equal(page, item.CombinedResultArea[0].PageIndex);
            RERectangle area = item.CombinedResultArea[0].Area;
            Assert.Equal(new[] { x, y, width, TextChar.Height }, new[] { area.X.Value, area.Y.Value, area.Width.Value, area.Height.Value });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CachedDocumentFindsWordsWithTheirPagesAndAreas(bool byRange)
        {
            // Page 1 holds "a hello" and then "1+1=2" on a second line. byRange caches the range
            // 0, 2, which covers both pages, and must give the same results as caching the whole
            // document.
            TextDocument document = new TextDocument("Hello world", "a hello\n1+1=2");
            string cache = CacheFile();
            if (byRange)
                document.CacheSearchInfo(cache, 0, 2);
            else
                document.CacheSearchInfo(cache);

            SearchResult hello = Search(cache, "hello", ignoreCase: true);
            Assert.Equal(2, hello.Result.Count);
            AssertArea(hello.Result[0], 0, 0, 0, 5 * TextChar.Width);
            // The second hello follows "a ", so its x is 2 character widths. Both matches are 5
            // widths wide.
            AssertArea(hello.Result[1], 1, 2 * TextChar.Width, 0, 5 * TextChar.Width);
            CharSearchResult h = hello.Result[1].CharResults[0];
            Assert.Equal('h', h.CharValue);
            Assert.Equal(1, h.PageIndex);
            // IndexAtPage counts from the first character of the page: 'a' is 0, the space is 1
            // and 'h' is 2.
            Assert.Equal(2, h.IndexAtPage);
            Assert.Equal(TextChar.Width, h.Rec.Width.Value);

            // The search is case-sensitive, so only the lowercase hello on page 1 matches, not
            // "Hello".
            Assert.Single(Search(cache, "hello").Result);
            Assert.Equal(2, Search(cache, "HELLO", ignoreCase: true, wholeWord: true).Result.Count);
            // The "hell" in "hello" is followed by 'o', so it is not a whole word.
            Assert.False(Search(cache, "hell", ignoreCase: true, wholeWord: true).HaveMatched);
            Assert.False(Search(cache, "absent").HaveMatched);
            // The '=' after "1+1" counts as a word boundary. The match sits on the second line of
            // page 1, at y 20.
            AssertArea(Search(cache, "1+1", wholeWord: true).Result[0], 1, 0, 20, 3 * TextChar.Width);
        }

        [Fact]
        public void WholeWordsDrawnApartWithoutSpaces()
        {
            string cache = CacheFile();
            // The words are separated only by tab characters.
            new TextDocument("mouse\tran\thome").CacheSearchInfo(cache);
            foreach (string word in new[] { "mouse", "ran", "home" })
                Assert.True(Search(cache, word, wholeWord: true).HaveMatched, word);
            // "ho" is only the start of "home", so the whole-word search finds nothing.
            Assert.False(Search(cache, "ho", wholeWord: true).HaveMatched);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BlankPageBetweenPagesOfText(bool byRange)
        {
            // The empty middle page still takes index 1, so the second hello is reported on page
            // 2, at the same x as in a two-page document.
            TextDocument document = new TextDocument("Hello world", "", "a hello");
            string cache = CacheFile();
            if (byRange)
                document.CacheSearchInfo(cache, 0, 3);
            else
                document.CacheSearchInfo(cache);

            SearchResult hello = Search(cache, "hello", ignoreCase: true);
            Assert.Equal(2, hello.Result.Count);
            AssertArea(hello.Result[0], 0, 0, 0, 5 * TextChar.Width);
            AssertArea(hello.Result[1], 2, 2 * TextChar.Width, 0, 5 * TextChar.Width);
        }

        [Fact]
        public void WholeWordsAtTheEndOfACacheEntryAndPagesAfterAFullRange()
        {
            // An entry whose text ends with the word, without the space the document's cache puts there.
            string cache = CacheFile();
            // Each character row gives its code, then x in steps of 7.5 (0, 7.5, 15, 22.5, 30), y
            // 0, width 7.5, height 16 and 0. The invariant culture writes these decimals with a
            // point.
            File.WriteAllText(cache, "BeginText+kaishi\nhelloEOCO+jiesu\n0,0\n0\n" + string.Concat("hello".Select((c, i) => (int)c + "," + (7.5 * i).ToString(CultureInfo.InvariantCulture) + ",0,7.5,16,0\n")));
            Assert.True(Search(cache, "hello", wholeWord: true).HaveMatched);

            // Over 200000 characters close a range, so the second page is the cache's next entry.
            cache = CacheFile();
            new TextDocument(new string('x', 200001), "a hello").CacheSearchInfo(cache);
            // The 200001 x's fill the first range and "a hello" follows in the next entry, yet h
            // still reports page 1 and is third on that page.
            CharSearchResult h = Search(cache, "hello", wholeWord: true).Result[0].CharResults[0];
            Assert.Equal(1, h.PageIndex);
            Assert.Equal(2, h.IndexAtPage);
        }

        [Fact]
        public void CacheReadsBackUnderACommaDecimalCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so the cache is written and
            // read under it. "world" must still land at x 6 widths.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string cache = CacheFile();
                new TextDocument("Hello world").CacheSearchInfo(cache);
                AssertArea(Search(cache, "world").Result[0], 0, 6 * TextChar.Width, 0, 5 * TextChar.Width);
            }
            finally
            {
                // The culture is restored in finally, so a failing assertion does not leave later
                // tests under the German culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
