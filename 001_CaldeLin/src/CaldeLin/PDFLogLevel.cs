namespace CaldeLin
{
    /// <summary>
    /// Logger level
    /// </summary>
    public enum PDFLogLevel
    {
        /// <summary>
        /// Error
        /// </summary>
        ERROR = 0,

        /// <summary>
        /// Warning
        /// </summary>
        WARNING = 1,

        /// <summary>
        /// Info
        /// </summary>
        INFO = 2
    }
}
