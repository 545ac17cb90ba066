/*
 * One horizontal metric: advance width and lsb, both ints.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct longHorMetric
    {
        internal int advanceWidth;
        internal int lsb;
    }
}
