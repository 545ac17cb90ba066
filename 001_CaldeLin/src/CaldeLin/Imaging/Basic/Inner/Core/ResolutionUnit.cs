/*
 * Lists the units a resolution value can be expressed in.
 */
namespace CaldeLin.Imaging.Basic.Inner.Core
{
    internal enum ResolutionUnit
    {
        /// <summary>
        /// Zero, so a default-initialized value means inches.
        /// </summary>
        Inch = 0,
        CM = 1,
        Meter = 2
    }
}
