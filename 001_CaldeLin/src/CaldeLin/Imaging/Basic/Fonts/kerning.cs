/*
 * Kerning table header holding its version and table count.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct kerning
    {
        internal int version;
        internal int nTables;
    }
}
