/*
 * Formats each log item as a line, appends it to a UTF-8 file without a byte order mark, and rolls
 * the file over when the next line would pass the size limit. Log flushes after every line, so the
 * file on disk stays current. After Stop, later Log calls do nothing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace CaldeLin
{
    /// <summary>
    /// Writes log items to the file prefix.log in the output directory. When the file would pass
    /// the maximum size it is renamed prefix.1.log (or the next free number) and a new one begins.
    /// </summary>
    internal class LogMgr
    {
        private readonly string m_filePath;
        private readonly int m_maxFileSize;
        private StreamWriter m_writer;

        internal LogMgr(string outputDir, string fileNamePrefix, int maxFileSize, int maxProjectIDLen, bool isAppend)
        {
            Directory.CreateDirectory(outputDir);
            m_filePath = Path.Combine(outputDir, fileNamePrefix + ".log");
            m_maxFileSize = maxFileSize;
            MaxProjectIDLen = maxProjectIDLen;
            m_writer = new StreamWriter(m_filePath, isAppend, new UTF8Encoding(false));
        }

        internal int MaxProjectIDLen { get; private set; }

        internal void Log(LogItem item)
        {
            if (m_writer == null)
                return;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}",
                item.Timestamp, item.Level, item.ProjectID == null ? "" : "[" + item.ProjectID + "] ", item.Message);
            // Flushing first makes the stream length include text still held in the writer's
            // buffer.
            m_writer.Flush();
            // Two bytes are allowed for the line ending, and an empty file is never rolled, so a
            // line longer than the limit is still written. With a limit of 1000, a length of 990
            // and a 9-byte line, 990+9+2=1001 passes the limit.
            if (m_writer.BaseStream.Length > 0 && m_writer.BaseStream.Length + Encoding.UTF8.GetByteCount(line) + 2 > m_maxFileSize)
            {
                m_writer.Close();
                // Takes the first unused number, so if prefix.1.log and prefix.2.log exist the
                // file becomes prefix.3.log.
                int n = 1;
                while (File.Exists(Path.ChangeExtension(m_filePath, n + ".log")))
                    n++;
                File.Move(m_filePath, Path.ChangeExtension(m_filePath, n + ".log"));
                m_writer = new StreamWriter(m_filePath, false, new UTF8Encoding(false));
            }
            m_writer.WriteLine(line);
            m_writer.Flush();
        }

        internal void Stop()
        {
            if (m_writer != null)
                m_writer.Close();
            m_writer = null;
        }
    }

    /// <summary>
    /// One log record.
    /// </summary>
    internal class LogItem
    {
        internal PDFLogLevel Level;
        internal DateTime Timestamp;
        internal string ProjectID;
        internal string Message;
    }
}
