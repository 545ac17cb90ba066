/*
 * Searches cached page text for a literal query and maps each hit back to per-character positions,
 * pages and rectangles. The cache file is a sequence of entries appended by WriteCacheEntry and
 * read back one at a time by ReadNextCacheEntry: a begin marker, the text, an end marker, a line
 * with page and operator offsets, a line of page start offsets, then one line per character
 * operator. The path-based Search streams entries and hands each one to the text-based Search.
 * That method finds matches, also retries the query with ligature characters, builds a spaced-out
 * context string from character geometry, and can filter for whole words before adding items to
 * the shared SearchResult.
 */
using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using System.Text.RegularExpressions;
using System.IO;
using CaldeLin.Imaging.Basic.TextSearch;
using System.Text;
using System.Globalization;
namespace TextSearchCache
{
    /// <summary>
    /// Holds no instance state; every method works only on its arguments and the two static
    /// ligature tables, so one instance can serve any number of cache files.
    /// </summary>
    class CacheTextSearcher
    {
        internal static char[] LigatureChars = new char[] { 'ﬁ', 'ﬀ', 'ﬂ', 'ﬃ', 'ﬄ' };//special words caused by ligature.
        /// <summary>
        /// Parallel to LigatureChars: index k of one array pairs with index k of the other, so both
        /// must keep the same length and order.
        /// </summary>
        internal static string[] LigatureExpansions = new string[] { "fi", "ff", "fl", "ffi", "ffl" };

        internal CacheTextSearcher() { }

        /// <summary>
        /// Reads entries until one comes back with empty text or the reader reports no further
        /// entry; each non-empty entry is searched with its own page and operator offsets so that
        /// results carry document-wide indices.
        /// </summary>
        public void Search(string cacheFilePath, RESearchOption query, SearchResult result)
        {
            List<BaseOperator> operatorList = null;
            List<int> offsets = null;
            string wholeDocumentText = "";
            int pageIndexOffset = 0;
            int operatorIndexOffset = 0;
            // The reader stays open across entries because each ReadNextCacheEntry call continues
            // where the previous one stopped.
            StreamReader operatorRead = new StreamReader(cacheFilePath, System.Text.Encoding.UTF8);

            bool haveNextPageOperators = true;

            
            while (true)
            {
                // Only the first call must consume the begin marker itself; later calls start
                // after the marker that the previous call already read when it returned true.
                bool count = ReadNextCacheEntry(operatorRead, cacheFilePath, out wholeDocumentText, out operatorList, out offsets, out pageIndexOffset, out operatorIndexOffset, haveNextPageOperators);
                // An empty text ends the search, which also covers a file whose first line is not
                // the begin marker.
                if (wholeDocumentText.Length == 0)
                {
                    operatorRead.Close();
                    return;
                }
                Search(wholeDocumentText, operatorList, offsets, query, result, pageIndexOffset, operatorIndexOffset);
                haveNextPageOperators = false;
                // False means the stream ended after this entry, so the entry just searched was
                // the last.
                if (count == false)
                {
                    break;
                }
            }
            operatorRead.Close();
            
        }


        /// <summary>
        /// Finds every literal occurrence of the query in wholeDocumentText and appends one
        /// SearchResultItem per accepted hit to result. charOperaterList must hold one operator per
        /// character of the text, because text index m is used directly as the operator index.
        /// </summary>
        public void Search(string wholeDocumentText, List<BaseOperator> charOperaterList, List<int> offsets, RESearchOption query, SearchResult result, int pageOffset, int operatorOffset)
        {
            // When the text contains a ligature and the query contains its expansion, the query is
            // repeated with the expansion replaced by the single ligature char, e.g. "find" also
            // searches "ﬁnd". The recursive call adds its hits to the same result and may
            // substitute further ligatures in the rewritten query.
            for (var ii = 0; ii < LigatureChars.Length; ii++)
            {
                if ((wholeDocumentText.IndexOf(LigatureChars[ii]) != -1 && query.MatchString.Contains(LigatureExpansions[ii])))
                {
                    RESearchOption optionWithSpecialWords = query.Clone();
                    string SpecialWord = "" + LigatureChars[ii];
                    optionWithSpecialWords.MatchString = optionWithSpecialWords.MatchString.Replace(LigatureExpansions[ii], SpecialWord);
                    Search(wholeDocumentText, charOperaterList, offsets, optionWithSpecialWords, result, pageOffset, operatorOffset);
                }
            }

            Regex rex;
            // Escaping makes the query a literal string, so characters such as '.' or '(' match
            // only themselves.
            string matchStr = Regex.Escape(query.MatchString);
            if (query.IgnoreCase)
            {
                rex = new Regex(matchStr, RegexOptions.IgnoreCase);
            }
            else
            {
                rex = new Regex(matchStr);
            }
            MatchCollection results = rex.Matches(wholeDocumentText);
            foreach (Match item in results)
            {
                int i;
                int j;
                i = 0;
                j = 0;
                // i is the first matched index and j the index just past the match.
                i = item.Index;
                j = item.Index + item.Length;

                SearchResultItem ResultItem = new SearchResultItem();
                int start, end;
                start = 0;
                end = 0;
                try
                {
                    // The context window runs from start to end inclusive, clamped to the text.
                    // Example: text length 100, match at 10 with length 4, ContextExpansion 5
                    // gives i=10, j=14, start=5, end=19 and a 15-character context.
                    start = (i - query.ContextExpansion) >= 0 ? i - query.ContextExpansion : 0;
                    end = (j + query.ContextExpansion) <= wholeDocumentText.Length - 1 ? j + query.ContextExpansion : wholeDocumentText.Length - 1;
                    ResultItem.ContextString = wholeDocumentText.Substring(start, end - start + 1);
                }
                catch
                {
                    // If the substring cannot be taken, the context falls back to the query text.
                    System.Console.WriteLine("context calculation error");
                    ResultItem.ContextString = query.MatchString;
                }
                ResultItem.MatchedString = query.MatchString;
                List<CharSearchResult> chrResultList = new List<CharSearchResult>();
                // Every context character gets geometry and page data; only those inside [i, j)
                // become the item's CharResults, while the full list feeds ComposeContextString.
                for (int m = start; m <= end; m++)
                {
                    CharSearchResult chrResult = new CharSearchResult();

                    GetCharacterInformationIndex(charOperaterList, offsets, m, chrResult, pageOffset, operatorOffset);
                    chrResultList.Add(chrResult);
                    if (m >= i && m < j)
                    {
                        ResultItem.CharResults.Add(chrResult);
                    }
                }
                int[] flags = null;
                // Match bounds are passed relative to the context start; flags come back as [space
                // inserted at match start, space inserted right after the match, count of spaces
                // inserted at or before the match start].
                ResultItem.ContextString = ComposeContextString(ResultItem.ContextString, chrResultList, i - start, i - start + (j - i), out flags);
                // Spaces inserted before the match shift it in the composed string: with i-start=5
                // and two inserted spaces the keyword starts at 7.
                ResultItem.KeywordOffset = (i - start) + (flags[2]);
                // Whole-word checking builds a tiny string of the query and its neighbouring
                // characters and tests it with \b anchors; a visual gap reported in flags counts
                // as a word break and is written as a space.
                if (query.WholeWord)
                {
                    int contextStart = 0;
                    int contextEnd = 0;
                    // Near the end of the text no shift by flags[1] is applied; positions past the
                    // end read as a space below.
                    if (j + 1 > wholeDocumentText.Length - 1)
                    {
                        contextEnd = j;
                    }
                    else
                    {
                        contextEnd = j + flags[1];
                    }
                    if (i > 0)
                    {
                        contextStart = i - 1;
                    }
                    char cha = i > 0 ? wholeDocumentText[contextStart] : ' ';
                    char chb;
                    if (contextEnd >= wholeDocumentText.Length)
                    {
                        chb = ' ';
                    }
                    else
                    {
                        chb = wholeDocumentText[contextEnd];
                    }
                    // With gaps on both sides the hit is accepted as a whole word without any
                    // regex test.
                    if ( (flags[0] != 1 || flags[1] != 1))
                    {
                        if (flags[0] == 1)
                        {
                            string testwhole = " "+query.MatchString+ chb;
                            if (query.IgnoreCase)
                            {
                                rex = new Regex("\\b" + matchStr + "\\b", RegexOptions.IgnoreCase);
                            }
                            else
                            {
                                rex = new Regex("\\b" + matchStr + "\\b");
                            }
                            MatchCollection test = rex.Matches(testwhole);
                            if (test.Count == 0)
                            {
                                // continue drops this hit: the item is neither merged nor added to
                                // result.
                                continue;
                            }
                        }
                        else if (flags[1] == 1)
                        {
                            string testwhole = cha + query.MatchString +" ";
                            if (query.IgnoreCase)
                            {
                                rex = new Regex("\\b" + matchStr + "\\b", RegexOptions.IgnoreCase);
                            }
                            else
                            {
                                rex = new Regex("\\b" + matchStr + "\\b");
                            }
                            MatchCollection test = rex.Matches(testwhole);
                            if (test.Count == 0)
                            {
                                continue;
                            }
                        }

                        else
                        {
                            string testwhole = cha + query.MatchString +chb;
                            if (query.IgnoreCase)
                            {
                                rex = new Regex("\\b" + matchStr + "\\b", RegexOptions.IgnoreCase);
                            }
                            else
                            {
                                rex = new Regex("\\b" + matchStr + "\\b");
                            }
                            MatchCollection test = rex.Matches(testwhole);
                            if (test.Count == 0)
                            {
                                continue;
                            }
                        }
                    }
                }

                // CombineAdjacentAreas runs only on accepted hits, just before the item joins the
                // shared result list.
                ResultItem.CombineAdjacentAreas();
                result.Result.Add(ResultItem);
            }
        }

        /// <summary>
        /// Rebuilds the context with a space before each character that sits visually apart from
        /// the previous one, judged by x positions from charResult, whose index k must describe
        /// contextString[k]. contextStart is the match start and contextEnd the index just past the
        /// match, both relative to the context; characters strictly inside the match are copied
        /// without any gap test. The first character is copied as is and never gets a space before
        /// it.
        /// </summary>
        private string ComposeContextString(string contextString, List<CharSearchResult> charResult, int contextStart, int contextEnd, out int[] flags)
        {
            string composeString = "";
            int[] tem = new int[3];
            flags = tem;
            float previousX = charResult[0].Rec.X.Value;
            float previousWidth = charResult[0].Rec.Width.Value;
            composeString += contextString[0];
            for (int i = 1; i < contextString.Length; i++)
            {
                if (i > contextStart && i < contextEnd)
                {
                    previousX = charResult[i].Rec.X.Value;
                    previousWidth = charResult[i].Rec.Width.Value;
                    composeString += contextString[i];
                }
                else
                {
                    bool isWord = false;

                    // A gap counts as a word break when the x distance exceeds 1.25 times the
                    // previous width: with previousX=100 and width 8 the limit is 10, so a char at
                    // x=112 gets a space and one at x=109 does not.
                    if (Math.Abs(previousX - charResult[i].Rec.X.Value) > ((previousWidth * 5) / 4))
                    { isWord = true; }
                    if (isWord)
                    {
                        composeString += " ";
                        composeString += contextString[i];
                        // flags[2] counts spaces placed at or before the match start, which
                        // KeywordOffset adds; flags[0] and flags[1] mark a gap directly at the
                        // first match character and at the first character after the match.
                        if (i <= contextStart)
                        {
                            flags[2]++;
                        }
                        if (i == contextStart)
                            flags[0] = 1;
                        if (i == contextEnd)
                            flags[1] = 1;
                    }
                    else
                    {
                        composeString += contextString[i];
                    }
                    // Tracking moves on to this character whether or not a space was added.
                    previousX = charResult[i].Rec.X.Value;
                    previousWidth = charResult[i].Rec.Width.Value;
                }
            }
            return composeString;
        }

        /// <summary>
        /// Reads one entry from the current reader position. With Siginal true the next line must
        /// be the begin marker, else it returns false with empty text. Text lines are joined with
        /// "\n" up to the line containing the end marker, whose last 10 characters (the marker's
        /// length) are cut off. Returns true when it reaches and consumes the next begin marker,
        /// false at end of stream.
        /// </summary>
        internal bool ReadNextCacheEntry(StreamReader read, string cacheFilePath, out string wholeDocumentText, out List<BaseOperator> charOperaterList, out List<int> offsets, out int pageIndexOffset, out int operatorIndexOffset, bool Siginal)
        {
            wholeDocumentText = "";
            string line = "";
            charOperaterList = new List<BaseOperator>();
            offsets = new List<int>();
            pageIndexOffset = 0;
            operatorIndexOffset = 0;
            if (Siginal)
            {
                line = read.ReadLine();
                if (!(line.Equals("BeginText+kaishi", StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }
            while ((line = read.ReadLine()) != null)
            {
                if (line.Contains("EOCO+jiesu"))
                {
                    try {
                        // The writer puts the marker straight after the text, so a text without a
                        // trailing newline shares its last line with the marker.
                        wholeDocumentText = wholeDocumentText + line.Substring(0, line.Length - 10);
                    }
                    catch  {
                        return false;
                    }
                    break;
                }
                wholeDocumentText = wholeDocumentText + line + "\n";
            }
            string[] mixString = null;
            line = read.ReadLine();
            mixString = line.Split(',');
            // First line after the text: page index offset and operator index offset,
            // comma-separated; a non-numeric field makes int.Parse throw.
            pageIndexOffset = int.Parse(mixString[0]);

            operatorIndexOffset = int.Parse(mixString[1]);

            string[] offsetstring = null;
            line = read.ReadLine();
            // Second line: page start positions as global operator indices, which GetPageIndex and
            // IndexAtPage use.
            offsetstring = line.Split(',');
            foreach (string offsetvalue in offsetstring)
            {
                offsets.Add(int.Parse(offsetvalue));
            }
            while (!read.EndOfStream)
            {
                line = read.ReadLine();
                if (line.Equals("BeginText+kaishi", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                string[] Mix = line.Split(',');
                // Operator lines carry char value, x, y, width and height, plus an optional sixth
                // field handed to CachedCharOperator as is; floats use the invariant culture to
                // match WriteCacheEntry, and lines with any other field count are skipped.
                if (Mix.Length == 5)
                {
                    CachedCharOperator oper = new CachedCharOperator(int.Parse(Mix[0]), new RERectangle(Units.PX, float.Parse(Mix[1], CultureInfo.InvariantCulture), float.Parse(Mix[2], CultureInfo.InvariantCulture), float.Parse(Mix[3], CultureInfo.InvariantCulture), float.Parse(Mix[4], CultureInfo.InvariantCulture)));
                    charOperaterList.Add(oper);
                }
                else if (Mix.Length == 6)
                {
                    CachedCharOperator oper = new CachedCharOperator(int.Parse(Mix[0]), new RERectangle(Units.PX, float.Parse(Mix[1], CultureInfo.InvariantCulture), float.Parse(Mix[2], CultureInfo.InvariantCulture), float.Parse(Mix[3], CultureInfo.InvariantCulture), float.Parse(Mix[4], CultureInfo.InvariantCulture)), Mix[5]);
                    charOperaterList.Add(oper);
                }
                else { continue; }
            }
            return false;
        }

        /// <summary>
        /// Appends one entry to the cache file in the layout ReadNextCacheEntry expects, so
        /// repeated calls build a multi-entry file. offsets must hold at least one value, since
        /// trimming the trailing comma of an empty string throws.
        /// </summary>
        internal void WriteCacheEntry(string cachefilepath, string wholeDocumentText, List<BaseOperator> charOperaterList, List<int> offsets, int pageIndexOffset, int operatorIndexOffset)
        {
            StreamWriter write = new StreamWriter(cachefilepath, true, System.Text.Encoding.UTF8);
            write.WriteLine("BeginText+kaishi");
            write.Write(wholeDocumentText);
            write.WriteLine("EOCO+jiesu");
            string offsetString = "";
            foreach (int offsetIndex in offsets)
            {
                offsetString += offsetIndex + ",";
            }
            offsetString = offsetString.Substring(0, offsetString.Length - 1);
            write.WriteLine(pageIndexOffset + "," + operatorIndexOffset);
            write.WriteLine(offsetString);

            foreach (BaseOperator item in charOperaterList)
            {
                RERectangle charRectangle = item.GetCharRectangle();
                int charValue = item.GetCharval();
                BaseChar baseChar = item.GetCharValue();
                string combinestring;
                // The sixth field is 1 when the character's BaseChar returns a font and 0
                // otherwise.
                if (baseChar.GetFont() != null)
                {
                    combinestring = ""+charValue+","+ charRectangle.X.Value.ToString(CultureInfo.InvariantCulture) +","+ charRectangle.Y.Value.ToString(CultureInfo.InvariantCulture)  +","+ charRectangle.Width.Value.ToString(CultureInfo.InvariantCulture)  +","+ charRectangle.Height.Value.ToString(CultureInfo.InvariantCulture) +","+1;
                }
                else
                {
                    combinestring = ""+charValue+","+ charRectangle.X.Value.ToString(CultureInfo.InvariantCulture) +","+ charRectangle.Y.Value.ToString(CultureInfo.InvariantCulture) +","+ charRectangle.Width.Value.ToString(CultureInfo.InvariantCulture) +","+ charRectangle.Height.Value.ToString(CultureInfo.InvariantCulture) +","+0;
                }
                write.WriteLine(combinestring);
            }
            write.Close();

        }

        /// <summary>
        /// Fills chrResult for text index idx. CharIndex adds operatorOffset to make the index
        /// global; IndexAtPage subtracts the start offset of the found page, looked up in offsets
        /// after removing pageOffset from the page index.
        /// </summary>
        private void GetCharacterInformationIndex(List<BaseOperator> charOeratorList, List<int> offsets, int idx, CharSearchResult chrResult, int pageOffset, int operatorOffset)
        {
            BaseOperator chrOperator = charOeratorList[idx];
            chrResult.CharValue = chrOperator.GetCharval();
            chrResult.CharIndex = operatorOffset + idx;
            chrResult.PageIndex = GetPageIndex(offsets, idx, pageOffset, operatorOffset);
            chrResult.IndexAtPage = idx + operatorOffset - offsets[chrResult.PageIndex - pageOffset];
            // IsSystemFont is set only for operators read back from the cache; other operators
            // leave it at its default value.
            if (chrOperator is CachedCharOperator)
                chrResult.IsSystemFont = ((CachedCharOperator)chrOperator).IsSystemFont;

            chrResult.Rec = chrOperator.GetCharRectangle();
        }

        /// <summary>
        /// Finds the first offset greater than the global index and returns the page before it plus
        /// pageOffset. Example: offsets [0, 120, 300], pageOffset 4, operatorOffset 0 and index 150
        /// stop at 300 (i=2), giving page 5, and IndexAtPage becomes 150-120=30. An index not below
        /// any offset maps to the last page.
        /// </summary>
        private int GetPageIndex(List<int> offsets, int index, int pageOffset, int operatorOffset)
        {
            for (int i = 0; i < offsets.Count; ++i)
            {
                if (offsets[i] > (index + operatorOffset))
                    return ((i - 1) >= 0) ? ((i - 1) + pageOffset) : pageOffset;
            }
            return (offsets.Count - 1) + pageOffset;
        }

        /// <summary>
        /// Joins dicChar values for keys contextStart through contextLeng, both inclusive, so
        /// contextLeng acts as an end index; a missing key throws KeyNotFoundException.
        /// </summary>
        internal string ConcatRange(Dictionary<int, string> dicChar, int contextStart, int contextLeng)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = contextStart; i <= contextLeng; i++)
            {
                sb.Append(dicChar[i]);
            }
            return sb.ToString();
        }

    }
}
