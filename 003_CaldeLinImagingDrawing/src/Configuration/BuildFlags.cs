/*
 * Holds fixed build settings: a log level of 2 and a debug flag that is always false.
 */
using CaldeLin.Imaging.Basic;


namespace Configuration
{
    internal static class BuildFlags
    {

        internal const int LogLevel = 2;
        internal static bool IsDebug
        {
            get
            {
                bool result = false;
                return result;
            }
        }

    }
}
