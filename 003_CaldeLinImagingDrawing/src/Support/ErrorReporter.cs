using App.Logging;

namespace Support
{
    /// <summary>
    /// Hands the drawing part's error and warning messages to the library's log (App.Logging).
    /// </summary>
    internal static class ErrorReporter
    {
        internal static void Error(string message)
        {
            LogWriter.WriteError(message);
        }

        internal static void Report(string message)
        {
            LogWriter.WriteError(message);
        }

        internal static void Warn(string message)
        {
            LogWriter.WriteWarning(message);
        }
    }
}
