using CaldeLin.Imaging.Basic.Core;
namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity contains the information of char in the user search keyword 
    /// </summary>
    public class CharSearchResult
    {
        /// <summary>
        /// the page index where the char located.
        /// </summary>
        public int PageIndex;
        /// <summary>
        /// the value of char.
        /// </summary>
        public int CharValue;
        /// <summary>
        /// the absolute index in whole document.
        /// </summary>
        public int CharIndex;
        /// <summary>
        /// the offset index at Page. 
        /// </summary>
        public int IndexAtPage;
        /// <summary>
        /// the char system font flag.
        /// </summary>
        public bool IsSystemFont;
        /// <summary>
        /// the char location rectangle.
        /// </summary>
        public RERectangle Rec;

        /// <summary>
        /// constructor
        /// </summary>
        public CharSearchResult(int pageIndex, int charValue, int charIndex, RERectangle rec)
        {
            // This constructor leaves IndexAtPage at 0 and IsSystemFont false. Rec keeps the
            // reference it was given and is not cloned.
            this.PageIndex = pageIndex;
            this.CharValue = charValue;
            this.CharIndex = charIndex;
            this.Rec = rec;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public CharSearchResult() { }
    }
}
