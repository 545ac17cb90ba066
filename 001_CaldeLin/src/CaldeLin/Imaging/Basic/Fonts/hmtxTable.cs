/*
 * Holds a list of longHorMetric records and a separate list of left side bearings.
 */
using System.Collections.Generic;
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct hmtxTable
    {
        internal List<longHorMetric> hMetrics;
        internal List<int> leftSideBearings;
    }
}
