/*
 * Holds head table values. The two byte-array fields are null until they are set, and copies of
 * the struct share them.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct headTable
    {
        internal int TableVersionNumber;
        internal int fontRevision;
        internal byte[] checkSumAdjustment;
        internal byte[] magickNumber;
        internal ushort flags;
        internal ushort unitsPerEm;
    }
}
