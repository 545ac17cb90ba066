/*
 * Holds characters selected from an image page, either as plain lines or as table cells, along
 * with a style list that each character points into by index. SetAllStyleIdByStyle walks whichever
 * container IsCellBoundry selects. It gives each character the index of its style and appends
 * styles not yet listed. PackList then flattens the flag, the styles and the characters into
 * nested object lists with header rows. A StyleId is a position in CharStyleLst, so reordering
 * that list after numbering would point characters at other styles.
 */
using CaldeLin.Imaging.Basic.Fonts;
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
    /// Characters info selected in images.
    /// If IsCellBoundry is false, the characters are held by Lines;
    /// if IsCellBoundry is true, the characters are held by Cells.
    /// CharStyleLst holds the styles referenced by the characters' StyleId.
    /// </summary>
    public class SelectCharsInfo
    {
        /// <summary>
        /// Selects the live container: Cells when true, Lines when false. SetAllStyleIdByStyle and
        /// PackList ignore the other one.
        /// </summary>
        private bool tIsCellBoundry;
        /// <summary>
        /// Distinct styles in first-seen order; a character's StyleId indexes this list.
        /// GetStyleIdByStyle creates it if it is still null.
        /// </summary>
        private List<SelectFontStyle> tCharStyleLst;
        private List<LineCharBoundary> tLineCharBoundaryLst;
        private List<CellCharBoundary> tCellCharBoundaryLst;
        /// <summary>
        /// The style matched last and its index. They are kept across calls so a run of characters
        /// with the same style skips the list scan.
        /// </summary>
        private SelectFontStyle tLastStyle;
        private int tLastStyleID;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectCharsInfo()
        {
            // Only the flag is set here. The three lists start null, and PackList and
            // SetAllStyleIdByStyle enumerate them, so they need assigning first.
            this.tIsCellBoundry = false;
        }

        /// <summary>
        /// Gets whether the form is existed or not.
        /// </summary>
        public bool IsCellBoundry
        {
            get { return this.tIsCellBoundry; }
            set { this.tIsCellBoundry = value; }
        }

        /// <summary>
        /// Gets styles of characters selected.
        /// </summary>
        public List<SelectFontStyle> CharStyleLst
        {
            get { return this.tCharStyleLst; }
            set { this.tCharStyleLst = value; }
        }

        /// <summary>
        /// Gets all the lines in the page of document.
        /// </summary>
        public List<LineCharBoundary> Lines
        {
            get { return this.tLineCharBoundaryLst; }
            set { this.tLineCharBoundaryLst = value; }
        }

        /// <summary>
        /// Gets the character bounday information of table cell.
        /// </summary>
        public List<CellCharBoundary> Cells
        {
            get { return this.tCellCharBoundaryLst; }
            set { this.tCellCharBoundaryLst = value; }
        }

        /// <summary>
        /// Result layout: [0] header names, [1] IsCellBoundry, [2] style table, [3] content. The
        /// style table is a title row, then one seven-value row per style in list order, so row i+1
        /// matches StyleId i.
        /// </summary>
        public static List<object> PackList(SelectCharsInfo charsinfo)
        {
            List<object> retList = new List<object>();

            List<object> styleLst = new List<object>();
            List<SelectFontStyle> temList = charsinfo.tCharStyleLst;

            string[] sheet0_content = new string[] { "isCell", "Style", "Content" };
            retList.Add(sheet0_content);
            retList.Add(charsinfo.IsCellBoundry);
            string[] title = new string[] { "Fontname", "FontSize", "Color", "Blod", "Italic", "Underline", "Strikeout" };
            styleLst.Add(title);
            foreach (SelectFontStyle tem1 in temList)
            {
                // A null style still takes a row, of seven nulls, so the rows after it keep their
                // index.
                object[] styleNode = tem1 == null ? new object[title.Length] : new object[] { tem1.FontName, tem1.Size, tem1.Color, tem1.Bold, tem1.Italic, tem1.Underline, tem1.Strikeout };
                styleLst.Add(styleNode);
            }
            retList.Add(styleLst);
            // Cell mode: a header row, then for each cell its X, Y, Width, Height and its packed
            // lines.
            if (charsinfo.IsCellBoundry) // TableInfo
            {
                List<object> tableLst = new List<object>();
                string[] sheet2_table = new string[] { "X", "Y", "Width", "Height", "CellBoundaryList" };
                tableLst.Add(sheet2_table);
                foreach (CellCharBoundary tem1 in charsinfo.Cells)
                {
                    // Passing false makes the nested line list start with the int 0 instead of a
                    // header row.
                    object[] tableNode = new object[] { tem1.X, tem1.Y, tem1.Width, tem1.Height, PackLineLst(tem1.CellBoundaryLst,false) };
                    tableLst.Add(tableNode);
                }
                retList.Add(tableLst);
            }
            else // LineInfo
            {
                // Line mode packs the page lines with their header row.
                retList.Add(PackLineLst(charsinfo.Lines,true));
            }

            return retList;
        }
        /// <summary>
        /// Each line becomes [StringVale, MinHeight, MaxHeight, chars], and each char becomes [X,
        /// Y, W, H, StyleId]. The list's first element is a header row when isValid is true,
        /// otherwise the int 0.
        /// </summary>
        private static List<object> PackLineLst(List<LineCharBoundary> lstLine, bool isValid)
        {
            List<object> retList = new List<object>();
            if (isValid)
            {
                string[] sheet1_lines = new string[] { "StringVale", "MinHeight", "MaxHeight", "CharBoundaryLst" };
                retList.Add(sheet1_lines);
            }
            else {
                int lines = 0;
                retList.Add(lines);
            }
            foreach (LineCharBoundary tem1 in lstLine)
            {
                List<object> charLst = new List<object>();
                foreach (CharItemBoundary tem in tem1.CharBoundaryLst)
                {
                    object[] charNode = new object[] { tem.X, tem.Y, tem.W, tem.H,tem.StyleId };
                    charLst.Add(charNode);
                }
                object[] lineNode = new object[]{
                                      tem1.StringVale,tem1.MinHeight,tem1.MaxHeight,charLst
                                  };
                retList.Add(lineNode);
            }
            return retList;
        }

        
        /// <summary>
        /// Fills both the style list that PackList writes and the StyleId each character carries,
        /// so it belongs after the characters are in place and before packing.
        /// </summary>
        public void SetAllStyleIdByStyle()
        {
            if (this.tIsCellBoundry)
            {
                foreach (CellCharBoundary cell in this.tCellCharBoundaryLst)
                {
                    foreach (LineCharBoundary line in cell.CellBoundaryLst)
                    {
                        foreach (CharItemBoundary charItem in line.CharBoundaryLst)
                        {
                            charItem.StyleId = this.GetStyleIdByStyle(charItem.getStyle());
                        }
                    }
                }
            }
            else
            {
                foreach (LineCharBoundary line in this.tLineCharBoundaryLst)
                {
                    foreach (CharItemBoundary charItem in line.CharBoundaryLst)
                    {
                        charItem.StyleId = this.GetStyleIdByStyle(charItem.getStyle());
                    }
                }
            }
        }
        /// <summary>
        /// Returns the index of temp in CharStyleLst and appends temp when it is absent. Trace from
        /// an empty list: s1 is appended at 0. A second s1 hits the last-style cache and gets 0. s2
        /// scans past index 0, the counter becomes 1, and s2 is appended at 1. s1 again misses the
        /// cache, matches at i=0 and returns 0.
        /// </summary>
        private int GetStyleIdByStyle(SelectFontStyle temp)
        {
            if (this.tCharStyleLst == null)
            {
                this.tCharStyleLst = new List<SelectFontStyle>();
            }
            int styleId = 0;

            bool isEqual = false;
            if (this.tLastStyle != null)
                isEqual = this.tLastStyle.IsSameFontStyle(temp);
            if (isEqual)
            {
                styleId = this.tLastStyleID;
            }
            else {
                // tLastStyleID doubles as the scan counter. It grows once per non-matching entry,
                // so on a match it equals i.
                this.tLastStyleID = 0;
                // A null style skips the scan. Unless the cached last style reports it as the
                // same, it is appended as a new entry.
                if (temp != null)
                {
                    for (int i = 0; i < this.tCharStyleLst.Count; i++)
                    {
                        isEqual = this.tCharStyleLst[i] != null && this.tCharStyleLst[i].IsSameFontStyle(temp);
                        if (isEqual)
                        {
                            this.tLastStyle = this.tCharStyleLst[i];
                            styleId = this.tLastStyleID;
                            break;
                        }
                        this.tLastStyleID++;
                    }
                }

                //not find style in list
                if (!isEqual)
                {
                    // New styles go at the end, so ids already handed out stay valid.
                    this.tCharStyleLst.Add(temp);
                    this.tLastStyle = temp;
                    styleId = this.tCharStyleLst.Count - 1;
                    this.tLastStyleID = styleId;
                }
            }
            return styleId;

        }      
    }
}
