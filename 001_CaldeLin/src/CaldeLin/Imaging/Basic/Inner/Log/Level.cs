/*
 * Log severities run from ERROR at 0 to TRACE at 5. The values follow declaration order, so
 * inserting a member renumbers every member after it.
 */
namespace CaldeLin.Imaging.Basic.Inner.Log
{
    internal enum Level
    {
        ERROR,
        WARN,
        ATTENTION,
        INFO,
        DEBUG,
        TRACE
    }
}
