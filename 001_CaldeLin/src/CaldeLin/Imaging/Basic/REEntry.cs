using System.Drawing;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// Entrys of REOutline
    /// </summary>
    public abstract class REEntry
    {
        /// <summary>
        /// Set Level
        /// </summary>
        /// <param name="level"></param>
        public abstract void SetLevel(int level);
        /// <summary>
        /// Get Level
        /// </summary>
        /// <returns></returns>
        public abstract int GetLevel();

        /// <summary>
        /// SetText
        /// </summary>
        /// <param name="text"></param> 
        public abstract void SetText(string text);

        /// <summary>
        /// GetText
        /// </summary>
        /// <returns></returns>
        public abstract string GetText();

        /// <summary>
        /// SetPageIndex
        /// </summary>
        /// <param name="pageIndex"></param>
        public abstract void SetPageIndex(int pageIndex);

        /// <summary>
        /// GetPageIndex
        /// </summary>
        /// <returns></returns>
        public abstract int GetPageIndex();
        /// <summary>
        /// SetLocation
        /// </summary>
        /// <param name="location"></param>
        public abstract void SetLocation(PointF location);

        /// <summary>
        /// GetLocation
        /// </summary>
        /// <returns></returns>
        public abstract PointF GetLocation();
        /// <summary>
        /// GetParentREEntry
        /// </summary>
        /// <returns></returns>
        public abstract REEntry GetParentREEntry();
        /// <summary>
        /// SetParentREEntry
        /// </summary>
        /// <param name="parentREEntry"></param>
        public abstract void SetParentREEntry(REEntry parentREEntry);

        /// <summary>
        /// Protected so that only derived classes can construct entries.
        /// </summary>
        protected REEntry()
        {
        }
    }
}
