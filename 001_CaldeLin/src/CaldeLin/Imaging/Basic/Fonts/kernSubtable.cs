/*
 * Header of one kerning subtable: version, length and coverage, each an int.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct kernSubtable
    {
        internal int version;
        internal int length;
        internal int coverage;
    }
}
