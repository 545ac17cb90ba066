/*
 * One kerning entry, holding left, right and value as ints.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct kernValueTable
    {
        internal int left;
        internal int right;
        internal int value;
    }
}
