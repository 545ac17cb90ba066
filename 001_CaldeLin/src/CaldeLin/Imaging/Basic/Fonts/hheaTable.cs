/*
 * Holds horizontal header values: a float version, then as ints the ascender, descender, line gap,
 * width and bearing extremes, caret slope and offset, four reserved slots, metricDataFormat and
 * numberOfHmerics.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct hheaTable
    {
        internal float version;
        internal int ascender;
        internal int descender;
        internal int lineGap;
        internal int adanvanceWidthMax;
        internal int minLeftSideBearing;
        internal int minRightSideBearing;
        internal int xMaxExtent;
        internal int careSlopeRise;
        internal int careSlopeRun;
        internal int caretOffset;
        internal int reserved1;
        internal int reserved2;
        internal int reserved3;
        internal int reserved4;
        internal int metricDataFormat;
        internal int numberOfHmerics;
    }
}
