using System;
using System.Threading;

namespace CaldeLin
{
    /// <summary>
    /// RELogger recorder
    /// </summary>
    public class RELogger
    {
        /// <summary>
        /// Shared by every caller; Init sets it, and Start and Log read it.
        /// </summary>
        private static RELoggerConfig s_LoggerConfig = null;
        private static bool s_isInited = false;
        private static bool s_isStarted = false;
        /// <summary>
        /// Busy flag shared by Start, Stop and Log. Log drops a message rather than wait while it
        /// is set.
        /// </summary>
        private static bool s_lock = false;
        private static readonly object s_lockSync = new object();
        private static LogMgr s_LogMgr = null;

        /// <summary>
        /// Initialize the logger
        /// </summary>
        /// <param name="config">Configuration</param>
        /// <returns>If configuration can not be used, return -1; if successful, return 0</returns>
        public static int Init(RELoggerConfig config)
        {
            // Only stores the reference. The configuration is not checked until Start builds the
            // log manager from it.
            try
            {
                s_LoggerConfig = config;
            }
            catch (Exception ex)
            {
                s_isInited = false;
                s_isStarted = false;
                s_lock = false;
                return -1;
            }
            // Init always leaves the logger stopped, so Start must be called again before anything
            // is written.
            s_isInited = true;
            s_isStarted = false;
            s_lock = false;
            return 0;
        }

        /// <summary>
        /// Start logging
        /// </summary>
        /// <returns>0 if logging was started; -1 if there is no configuration or the log could not be created;
        /// -2 if the logger is busy.</returns>
        public static int Start()
        {            
            if (s_LoggerConfig == null)
            {
                return -1;
            }

            int ret = 0;

            // Returns at once rather than waiting, so a caller can retry Start when it gets -2.
            if (!TryTakeLock())
            {
                return -2;
            }
            s_lock = true;
                        
            try
            {                
                // The output directory, prefix, size limit, project id length and append mode are
                // read here. Changing the configuration later has no effect until the next Start.
                s_LogMgr = new LogMgr(s_LoggerConfig.OutputDir, s_LoggerConfig.FileNamePrefix, s_LoggerConfig.MaxFileSize, s_LoggerConfig.MaxProjectIDLen, s_LoggerConfig.IsAppend);
            }
            catch (Exception ex)
            {
                ret = -1;
                s_isStarted = false;
            }

            if (ret == 0)
            {
                s_isStarted = true;
            }

            // Released on both the success and failure paths, so a failed Start does not block
            // later calls.
            s_lock = false;

            return ret;
        }

        /// <summary>
        /// Stop logging
        /// </summary>
        /// <returns>If return 0, it is ok; -1 means an exception; -2 means waiting timeout.</returns>
        public static int Stop()
        {
            // Polls the busy flag once a second. If it is still set after about five seconds, the
            // countdown drops below zero and -2 is returned.
            int over_time = 5;
            while(!TryTakeLock() && over_time-- > 0)
            {
                Thread.Sleep(1000);
            }

            if (over_time < 0)
            {
                return -2;
            }

            int ret = 0;

            // Held while the manager stops, so Log calls arriving meanwhile are dropped.
            s_lock = true;
            
            try
            {
                if (s_LogMgr != null)
                {
                    s_LogMgr.Stop();
                }
            }
            catch (Exception ex)
            {
                ret = -1;
            }

            // Cleared even when stopping threw, so later messages are ignored either way.
            s_isStarted = false;

            s_lock = false;

            return ret;
        }   
             
        /// <summary>
        /// Error logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="msg">Logs info</param>
        public static void Error(string msg)
        {
            Error(null, msg);
        }

        /// <summary>
        /// Warning logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="msg">Logs info</param>
        public static void Warning(string msg)
        {
            Warning(null, msg);
        }

        /// <summary>
        /// Info logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="msg">Logs info</param>
        public static void Info(string msg)
        {
            Info(null, msg);
        }

        /// <summary>
        /// Error logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="projectID">Project id</param>
        /// <param name="msg">Logs info</param>
        public static void Error(string projectID, string msg)
        {  
            if (s_isInited == false)
            {
                return;
            }

            // if not started then return directly
            if (s_isStarted == false)
            {
                return;
            }

            Log(PDFLogLevel.ERROR, projectID, msg);
        }

        /// <summary>
        /// Warning logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="projectID">Project id</param>
        /// <param name="msg">Logs info</param>
        public static void Warning(string projectID, string msg)
        {
            if (s_isInited == false)
            {
                return;
            }

            // if not started then return directly
            if (s_isStarted == false)
            {
                return;
            }

            Log(PDFLogLevel.WARNING, projectID, msg);
        }

        /// <summary>
        /// Info logs. Please make sure th maxlength of the msg is less than 2048 bytes.
        /// </summary>
        /// <param name="projectID">Project id</param>
        /// <param name="msg">Logs info</param>
        public static void Info(string projectID, string msg)
        {
            if (s_isInited == false)
            {
                return;
            }

            // if not started then return directly
            if (s_isStarted == false)
            {
                return;
            }

            Log(PDFLogLevel.INFO, projectID, msg);
        }

        private static void Log(PDFLogLevel level, string projectID, string msg)
        {
            // Lower levels are more severe (ERROR 0, WARNING 1, INFO 2). With Level WARNING, INFO
            // messages are skipped and errors and warnings pass.
            if (s_LoggerConfig.Level < level)
            {
                return;
            }

            // A message arriving while another call holds the flag is dropped, not queued.
            if (!TryTakeLock())
            {
                return;
            }

            s_lock = true;
            try
            {
                // The length limit comes from the log manager, not straight from the
                // configuration.
                int maxProjectIDLen = LogMgr.MaxProjectIDLen;

                LogItem item = new LogItem();

                item.Level = level;
                item.Timestamp = DateTime.Now;

                // Null, empty, or a non-positive limit all give no project id. Otherwise the id is
                // cut to the limit, so with a limit of 4, "ABCDEFG" becomes "ABCD".
                if (projectID == null || projectID.Length == 0)
                {
                    item.ProjectID = null;
                }
                else
                {
                    if (maxProjectIDLen > 0)
                    {
                        if (maxProjectIDLen < projectID.Length)
                        {
                            item.ProjectID = projectID.Substring(0, maxProjectIDLen);
                        }
                        else
                        {
                            item.ProjectID = projectID;
                        }
                    }
                    else
                    {
                        item.ProjectID = null;
                    }
                }

                item.Message = msg;

                // Any exception from building or writing the item is swallowed, so logging never
                // throws to the caller.
                s_LogMgr.Log(item);
            }
            catch (Exception ex)
            {                
            }
            // Reached after both success and a caught exception, so the flag is always released.
            s_lock = false;
        }

        internal static bool IsInitialized()
        {
            return (s_isInited == true);
        }

        internal static void SetInitFlag(bool isInit)
        {
            s_isInited = isInit;
        }

        private static bool TryTakeLock()
        {
            lock (s_lockSync)
            {
                if (s_lock)
                {
                    return false;
                }
                s_lock = true;
                return true;
            }
        }

        internal static LogMgr LogMgr
        {
            get{ return s_LogMgr; }
        }
    }
}
