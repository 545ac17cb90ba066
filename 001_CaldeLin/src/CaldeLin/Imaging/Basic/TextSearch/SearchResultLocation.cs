using CaldeLin.Imaging.Basic.Core;
namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// matched string in the specified page.
    /// </summary>
    public class SearchResultLocation
    {
        /// <summary>
        /// the page index
        /// </summary>
        public int PageIndex;
        /// <summary>
        /// the area rectangle at specified page.
        /// </summary>
        public RERectangle Area;

        /// <summary>
        /// construnction function witch specified the pageindex and the area rectange of the matched string.
        /// </summary>
        public SearchResultLocation(int index, RERectangle area)
        {
            // Area keeps the passed reference, so later changes to that rectangle show up here.
            PageIndex = index;
            Area = area;
        }
    }
}
