/*
 * Holds a build version constant and a debug flag that is fixed at false.
 */
#region Using directives

using CaldeLin.Imaging.Basic.Core;

#endregion

namespace App.Build
{
    /// <summary>
    /// Debug flags.
    /// </summary>
    internal static class BuildMode
    {
        internal const int DefaultVersion = 1;
        internal static bool IsDebug
        {
            get
            {
                // Constant false, so the REItem constructors that test IsDebug always run their
                // non-debug branch.
                return false;
            }
        }
    }
}
