/*
 * One text line: its string, height range and per-character boxes; the list starts null.
 */
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Core
{
    public class LineCharBoundary
    {
        public string StringVale;
        public float MinHeight;
        public float MaxHeight;
        public List<CharItemBoundary> CharBoundaryLst;
    }
}
