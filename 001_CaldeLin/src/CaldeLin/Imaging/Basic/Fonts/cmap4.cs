/*
 * Holds one character-mapping subtable. Its header counts come first, then parallel lists of
 * segment end and start characters, deltas and range offsets, and then glyph ids. Each list stays
 * null until it is assigned, and copies of the struct share the same lists.
 */
using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct cmap4
    {
        internal int format;
        internal int length;
        internal int language;
        internal int segCountX2;
        internal int searchRange;
        internal int entrySelector;
        internal int rangeShift;
        internal List<int> endCharacter;
        internal int reservedPad;
        internal List<int> startCharacter;
        internal List<int> idDelta;
        internal List<int> idRangeOffset;
        internal List<int> glyphIdArray;
    }
}
