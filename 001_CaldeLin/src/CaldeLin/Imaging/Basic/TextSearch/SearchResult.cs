using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity contains the search result .
    /// </summary>
    public class SearchResult
    {
        private List<SearchResultItem> result;
        private bool haveMatched;

        /// <summary>
        /// construction funtion.
        /// </summary>
        public SearchResult()
        {
            // Result starts empty.
            result = new List<SearchResultItem>();
        }

        /// <summary>
        /// boolean value that indicate the search whether matched.
        /// </summary>
        public bool HaveMatched
        {
            // Computed from Result.Count, so it is true exactly when at least one item has been
            // added.
            get { return result.Count != 0; }
            internal set { haveMatched = value; }
        }

        /// <summary>
        /// the collection of matched result.
        /// </summary>
        public List<SearchResultItem> Result
        {
            get { return result; }
            internal set { result = value; }
        }
    }
}
