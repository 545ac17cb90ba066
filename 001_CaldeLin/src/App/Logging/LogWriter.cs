 #region Using directives

using System;
using System.Runtime;
using System.Resources;
using System.Runtime.CompilerServices;
using CaldeLin.Imaging.Basic.Inner.Log;
using CaldeLin.Imaging.Basic.IO;

#endregion

namespace App.Logging
{
    /// <summary>
    /// Helper class for logging (not yet implemented).
    /// </summary>
    internal class LogWriter
    {
        /// <summary>
        /// Writes the message to logger.
        /// </summary>
        /// <param name="level">
        /// A <see cref="CaldeLin.Imaging.Basic.Inner.Log.Level"/> instance.
        /// </param>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void Write(Level level, string message)
        {
            // A level not listed here falls through and writes nothing.
            switch (level)
            {
                case Level.ERROR:
                    // Every WriteX method below has an empty body, so each case currently returns
                    // without output.
                    WriteError(message);
                    break;
                case Level.WARN:
                    WriteWarning(message);
                    break;
                case Level.ATTENTION:
                    WriteAttention(message);
                    break;
                case Level.INFO:
                    WriteInfo(message);
                    break;
                case Level.DEBUG:
                    WriteDebug(message);
                    break;
                case Level.TRACE:
                    WriteTrace(message);
                    break;
            }
        }

        /// <summary>
        /// Writes the message to logger with Level.ERROR.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteError(string message)
        {
        }

        /// <summary>
        /// Writes the message to logger with Level.WARN.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteWarning(string message)
        {
        }

        /// <summary>
        /// Writes the message to logger with Level.ATTENTION.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteAttention(string message)
        {
        }

        /// <summary>
        /// Writes the message to logger with Level.INFO.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteInfo(string message)
        {
        }

        /// <summary>
        /// Writes the message to logger with Level.DEBUG.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteDebug(string message)
        {
        }

        /// <summary>
        /// Writes the message to logger with Level.TRACE.
        /// </summary>
        /// <param name="message">
        /// A <see cref="System.String"/> instance.
        /// </param>
        internal static void WriteTrace(string message)
        {
        }
    }
}
