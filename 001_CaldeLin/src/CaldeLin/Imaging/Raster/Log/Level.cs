namespace CaldeLin.Imaging.Raster.Log
{
    /// <summary>
    /// Logger level
    /// </summary>
    internal enum Level
    {
        /// <summary>
        /// Error
        /// </summary>
        ERROR = 0,

        /// <summary>
        /// Warning
        /// </summary>
        WARN = 1,

        /// <summary>
        /// Main info
        /// </summary>
        ATTENTION = 2,

        /// <summary>
        /// Common info
        /// </summary>
        INFO = 3,

        /// <summary>
        /// Info for debug store
        /// </summary>
        DEBUG = 4,

        /// <summary>
        /// Trace
        /// </summary>
        TRACE = 5
    }

}
