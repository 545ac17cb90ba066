/*
 * Font offset table header: a float version, the table count and three binary-search helper
 * fields.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct offsetTable
    {
        internal float version;
        internal int numTables;
        internal int searchRange;
        internal int entrySelector;
        internal int rangeShift;
    }
}
