/*
 * Describes a cell's rectangle by X, Y, Width and Height and collects the boundaries of the text
 * lines inside it, appended in order through AddLineBound.
 */
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Core
{
    public class CellCharBoundary
    {
        private float _X;
        private float _Y;
        private float _Width;
        private float _Height;
        private System.Collections.Generic.List<LineCharBoundary> _CellBoundaryLst;

        public float X
        {
            get { return _X; }
            set { _X = value; }
        }

        public float Y
        {
            get { return _Y; }
            set { _Y = value; }
        }

        public float Width
        {
            get
            {
                return this._Width;
            }
            set
            {
                this._Width = value;
            }
        }

        public float Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        /// <summary>
        /// The setter can replace the list or set it to null; AddLineBound copes with the null
        /// case.
        /// </summary>
        public List<LineCharBoundary> CellBoundaryLst
        {
            get { return _CellBoundaryLst; }
            set { _CellBoundaryLst = value; }
        }

        public CellCharBoundary()
        {
            _CellBoundaryLst = new System.Collections.Generic.List<LineCharBoundary>();
        }

        public void AddLineBound(LineCharBoundary lineBound)
        {
            // Recreates the list if the property was set to null, so adding after that still
            // works, starting from an empty list.
            if (_CellBoundaryLst == null)
            {
                _CellBoundaryLst = new System.Collections.Generic.List<LineCharBoundary>();
            }
            _CellBoundaryLst.Add(lineBound);
        }
    }
}
