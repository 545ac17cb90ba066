/*
 * Holds a font collection header: tag, version, font count and a list of offsets. Copies of the
 * struct share that list.
 */
using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct TTCHeader
    {
        internal string TTCTag;
        internal float Version;
        internal uint numFonts;
        internal List<uint> OffsetTable;
    }
}
