/*
 * Records one hyperlink: the page it sits on, its target URL, the lines of text it covers and the
 * rectangles it occupies.
 */
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Core
{
    public   class HyperlinkEntry
    {
        private int _PageIndex;
        /// <summary>
        /// Both lists stay null until their first Add call, so readers of TextLst and Bounds must
        /// expect null.
        /// </summary>
        private List<string> _TextLst ;
        private string _TartgetURL;

        private List<System.Drawing.RectangleF> _Bounds;

        /// <summary>
        /// 页面索引
        /// </summary>
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// 超链接对应数据的单行文本
        /// </summary>
        public List<string> TextLst
        {
            get { return _TextLst; }
        }

        /// <summary>
        ///  超链接的目标URL地址
        /// </summary>
        public string TartgetURL
        {
            get { return _TartgetURL; }
            set { _TartgetURL = value; }
        }

        public List<System.Drawing.RectangleF> Bounds
        {
            get { return _Bounds; }
        }

        public HyperlinkEntry()
        {
        }
        /// <summary>
        /// Leaves TartgetURL, TextLst and Bounds unset.
        /// </summary>
        public HyperlinkEntry(int pageIndex)
        {
            this._PageIndex = pageIndex;
        }

        /// <summary>
        /// Rectangles are kept in the order added, one per call.
        /// </summary>
        public  void AddBound(System.Drawing.RectangleF bound)
        {
            if (_Bounds == null)
            {
                _Bounds = new System.Collections.Generic.List<System.Drawing.RectangleF>();
            }
            _Bounds.Add(bound);
        }

        /// <summary>
        /// Appends the given string to TextLst, creating the list on first use; it does not touch
        /// TartgetURL.
        /// </summary>
        public  void AddURLString(string url )
        {
            if (_TextLst == null)
            {
                _TextLst = new List<string>();
            }
            _TextLst.Add(url);
        }



    }
}
