using CaldeLin.Imaging.Basic.Core;
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity is used to hold  the information of a string and its areas.
    /// </summary>
    public class StringWithArea
    {
        private string content;
        private List<RERectangle> pageArea;

        /// <summary>
        /// construnction function.
        /// </summary>
        public StringWithArea()
        {
            // Content starts empty and PageArea as an empty list, so neither is null on a new
            // instance.
            content = "";
            pageArea = new List<RERectangle>();
        }
        /// <summary>
        /// list of the rectangle of the specifed string.
        /// </summary>
        public List<RERectangle> PageArea
        {
            get { return pageArea; }
            internal set { pageArea = value; }
        }

        /// <summary>
        /// string content.
        /// </summary>
        public string Content
        {
            get { return content; }
            internal set { content = value; }
        }
    }
}
