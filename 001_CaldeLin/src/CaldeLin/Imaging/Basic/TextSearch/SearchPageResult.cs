using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity contains the text search result for the specified page.
    /// </summary>
	public class SearchPageResult
	{
        private int pageIndex;
        private List<int> charIndex;
        private List<StringWithArea> stringWithArea;

        /// <summary>
        /// constrution function and initialize members.
        /// </summary>
        public SearchPageResult()
        {
            // Both lists are created here, so a new instance never returns null from its getters.
            // Only the internal setters can replace them.
            charIndex = new List<int>();
            stringWithArea = new List<StringWithArea>();
        }

        /// <summary>
        /// the collection of index of all the char belongs to the same text when add a line break.
        /// </summary>
        public List<int> CharIndex
        {
            get { return charIndex; }
            internal set { charIndex = value; }
        }

        /// <summary>
        /// the specified page index.
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            internal set { pageIndex = value; }
        }

        /// <summary>
        /// the stringwitharea collection, this class contains the information of a string and its areas.
        /// </summary>
        public List<StringWithArea> StringWithArea
        {
            get { return stringWithArea; }
            internal set { stringWithArea = value; }
        }
    }
}
