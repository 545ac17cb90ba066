/*
 * Kerning subtable body: the pair count, three binary-search helper values and the kernValueTable
 * list, which is null until assigned.
 */
using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct kernFormat0
    {
        internal int nPairs;
        internal int searchRange;
        internal int entrySelector;
        internal int rangeShift;
        internal List<kernValueTable> kernvalue;
    }
}
