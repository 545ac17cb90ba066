/*
 * Holds one search match and builds two derived views of it. CombineAdjacentAreas walks the
 * per-character rectangles in CharResults. It merges consecutive characters on the same page and
 * line into single rectangles and stores them in CombinedResultArea. toCompressObject flattens a
 * list of matches into nested object arrays, led by a header row of column names.
 * ConvertRECTToRectFloat reduces every rectangle to pixel floats.
 */
using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Core;
using System;

namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity contains the matched result. 
    /// </summary>
    public class SearchResultItem
    {
        /// <summary>
        /// the matched string.
        /// </summary>
        public string MatchedString;
        /// <summary>
        /// the whole string in the context.
        /// </summary>
        public string ContextString;
        /// <summary>
        /// the offset of the string.
        /// </summary>
        public int KeywordOffset;
        /// <summary>
        /// the length of the matched string.
        /// </summary>
        public int KeywordLength;
        /// <summary>
        /// all char location in the string.
        /// </summary>
        public List<CharSearchResult> CharResults;
        /// <summary>
        /// the area of the matched string.
        /// </summary>
        public List<SearchResultLocation> CombinedResultArea;

        /// <summary>
        /// constuction function
        /// </summary>
        public SearchResultItem()
        {
            // CombinedResultArea is left null here and is only filled by CombineAdjacentAreas;
            // toCompressObject checks it for null.
            CharResults = new List<CharSearchResult>();
            MatchedString = "";
        }

        private RERectangle ModifyRectangle(RERectangle rec)
        {
            // Changes the rectangle it receives, so callers pass a clone to keep the running
            // rectangle intact; e.g. a width of 12 becomes 11.
            rec.Width.Value -= 1;
            return rec;
        }

        /// <summary>
        /// CharResults must hold at least one entry, because the rectangle flushed after the loop
        /// is cloned unconditionally. Each page's characters must also be contiguous, since adding
        /// a page index to the dictionary a second time throws.
        /// </summary>
        internal void CombineAdjacentAreas()
        {
            CombinedResultArea = new List<SearchResultLocation>();
            Dictionary<int, List<RERectangle>> areasInPage = new Dictionary<int, List<RERectangle>>();

            List<RERectangle> rectangles = new List<RERectangle>();

            // prevChr is the open run being grown; prevPg uses -1 as "no page yet" until the first
            // character sets it.
            RERectangle prevChr = null;
            int prevPg = -1;

            for (int i = 0; i < CharResults.Count; i++)
            {
                CharSearchResult temp = CharResults[i];
                if (prevPg == -1)
                    prevPg = temp.PageIndex;

                // The first character seeds the run with a clone, so widening the run never alters
                // the character's own Rec.
                if (null == prevChr)
                    prevChr = temp.Rec.Clone();
                else
                {
                    // A page change closes the run and that page's rectangle list, then starts
                    // both afresh from the current character.
                    if (prevPg != temp.PageIndex)
                    {
                        rectangles.Add(ModifyRectangle(prevChr.Clone()));
                        areasInPage.Add(prevPg, rectangles);
                        rectangles = new List<RERectangle>();

                        prevPg = temp.PageIndex;
                        prevChr = temp.Rec.Clone();
                    }
                    else if (prevChr.X.Value > temp.Rec.X.Value)
                    {
                        // A character left of the run's start means the text wrapped to a new
                        // line, so the run is closed.
                        rectangles.Add(ModifyRectangle(prevChr.Clone()));
                        prevChr = temp.Rec.Clone();
                    }
                    else if (prevChr.Y.Value + prevChr.Height.Value < temp.Rec.Y.Value)
                    {
                        // A character whose top lies below the run's bottom is on a lower line and
                        // starts a new run.
                        rectangles.Add(ModifyRectangle(prevChr.Clone()));
                        prevChr = temp.Rec.Clone();
                    }
                    else
                    {
                        // Otherwise the run grows to span the character: the top becomes the
                        // smaller Y, the width reaches the character's right edge, and the height
                        // reaches the lower bottom. E.g. run (10,20,5,8) with char (16,19,6,10):
                        // Y=19, width=16-10+6=12, bottoms 28 and 29 give height 29-19=10.
                        float h1 = prevChr.Y.Value + prevChr.Height.Value;
                        float h2 = temp.Rec.Y.Value + temp.Rec.Height.Value;
                        prevChr.Y.Value = Math.Min(prevChr.Y.Value, temp.Rec.Y.Value);
                        prevChr.Width.Value = temp.Rec.X.Value - prevChr.X.Value + temp.Rec.Width.Value;

                        prevChr.Height.Value = h2 > h1 ? h2 - prevChr.Y.Value : h1 - prevChr.Y.Value;
                    }
                }
            }
            // Flushes the last open run into the list of the page it belongs to.
            rectangles.Add(prevChr.Clone());
            areasInPage.Add(prevPg, rectangles);

            // Each stored rectangle becomes one SearchResultLocation tagged with its page index.
            foreach (KeyValuePair<int, List<RERectangle>> p in areasInPage)
            {
                foreach (RERectangle recs in p.Value)
                {
                    SearchResultLocation lt = new SearchResultLocation(p.Key, recs);
                    CombinedResultArea.Add(lt);
                }
            }
        }

        /// <summary>
        /// convert the search result to compress object, to be used by wcf
        /// </summary>
        public static List<Object> toCompressObject(List<SearchResultItem> items)
        {
            // Null or empty input returns an empty list with no header row.
            List<Object> allItems = new List<Object>();
            if (items == null || items.Count <= 0)
                return allItems;

            //add the column header
            string[] itemColumns = {
                                    "MatchedString",
                                    "ContextString",
                                    "KeywordOffset",
                                    "KeywordLength",
                                    "CharResults[PageIndex,CharValue,CharIndex,IndexAtPage,IsSystemFont,Rec]",
                                    "CombinedResultArea[PageIndex,Area]"
                                   };

            // The header comes first; each following element is an object array holding the six
            // values in the same order.
            allItems.Add(itemColumns);

            //add the value
            foreach (SearchResultItem item in items)
            {
                List<Object> charResults = new List<Object>();
                if (item.CharResults != null)
                {
                    foreach (CharSearchResult charResult in item.CharResults)
                    {
                        // An exception while building one character entry drops only that entry,
                        // and the loop continues.
                        try
                        {
                            // IsSystemFont is sent as 1 or 0 rather than as a bool.
                            Object charResultItem = new Object[]{
                                                charResult.PageIndex,
                                                charResult.CharValue,
                                                charResult.CharIndex,
                                                charResult.IndexAtPage,
                                                charResult.IsSystemFont?1:0,
                                                ConvertRECTToRectFloat(charResult.Rec)
                                                };
                            charResults.Add(charResultItem);
                        }
                        catch (Exception) { }
                    }
                }

                List<Object> combinedResultArea = new List<Object>();
                if (item.CombinedResultArea != null)
                {
                    foreach (SearchResultLocation resultArea in item.CombinedResultArea)
                    {
                        try
                        {
                            Object resultItem = new Object[]{
                                                resultArea.PageIndex,
                                                ConvertRECTToRectFloat(resultArea.Area)
                                                };
                            combinedResultArea.Add(resultItem);
                        }
                        catch (Exception) { }
                    }
                }

                // The two nested collections stay as List<object>, not arrays.
                Object itemObj = new Object[]{
                                    item.MatchedString,
                                    item.ContextString,
                                    item.KeywordOffset,
                                    item.KeywordLength,
                                    charResults,
                                    combinedResultArea};

                allItems.Add(itemObj);
            }


            return allItems;
        }

        /// <summary>
        /// convert RERectangle to float Array
        /// </summary>
        static private float[] ConvertRECTToRectFloat(RERectangle rec)
        {
            // A null rectangle maps to null instead of an array.
            if (rec == null)
                return null;

            // Each value is converted with ToPixel, then rounded to two decimals; e.g. 12.3456
            // becomes 12.35.
            float x = (float)System.Math.Round(rec.X.ToPixel(), 2);
            float y = (float)System.Math.Round(rec.Y.ToPixel(), 2);
            float width = (float)System.Math.Round(rec.Width.ToPixel(), 2);
            float height = (float)System.Math.Round(rec.Height.ToPixel(), 2);
            return new float[] { x, y, width, height };
        }
    }
}
