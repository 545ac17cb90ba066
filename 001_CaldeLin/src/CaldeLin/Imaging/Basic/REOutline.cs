/*
 * Holds an outline as a list of REEntry objects, starting empty; the Entry setter can swap in
 * another list or null.
 */
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// REOutline
    /// </summary>
    public class REOutline
    {
        private List<REEntry> entries;

        /// <summary>
        /// Entry
        /// </summary>
        public List<REEntry> Entry
        {
            get { return entries; }
            set { entries = value; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public REOutline()
        {
            entries = new List<REEntry>();
        }

    }
}
