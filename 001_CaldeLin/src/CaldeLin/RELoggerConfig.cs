namespace CaldeLin
{
    /// <summary>
    /// RELogger configuration
    /// </summary>
    public class RELoggerConfig
    {
        /// <summary>
        /// 4194304 bytes is 4 * 1024 * 1024. The constructor uses it as the default maximum file
        /// size.
        /// </summary>
        internal const int MaxFileSizeLowBound = 4194304; // 4M

        internal const int MAX_Project_ID_LOWBOUND = 4;

        private string m_outputDir;
        private string m_FileNamePrefix;
        private PDFLogLevel m_Level;
        private int m_MaxFileSize;
        private int m_MaxProjectIDLen;
        private bool m_IsAppend;

        /// <summary>
        /// Append configuration
        /// </summary>
        /// <param name="outputDir">Output directory</param>
        public RELoggerConfig(string outputDir)
        {
            // Defaults: "~Log" prefix, INFO level (all three levels logged), 4 MB files,
            // 4-character project ids, and appending to existing files.
            m_outputDir = outputDir;
            m_FileNamePrefix = DEFAULT_File_Name_Prefix;
            m_Level = PDFLogLevel.INFO;
            m_MaxFileSize = MaxFileSizeLowBound;
            m_MaxProjectIDLen = MAX_Project_ID_LOWBOUND;
            m_IsAppend = true;
        }

        internal string OutputDir
        {
            get{return m_outputDir;}
        }

        /// <summary>
        /// Get or set FileNamePrefix
        /// </summary>
        public string FileNamePrefix
        {
            get { return m_FileNamePrefix; }
            set {
                    // A null value is ignored and the previous prefix is kept.
                    if (value != null)
                    {
                        m_FileNamePrefix = value;
                    }                
            }
        }

        /// <summary>
        /// Get or set logger level
        /// </summary>
        public PDFLogLevel Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }         

        /// <summary>
        /// Get or set the max file size
        /// </summary>
        public int MaxFileSize
        {
            get{ return m_MaxFileSize; }
            set{
                    // Zero or negative values are ignored, so the size limit stays positive.
                    if (value > 0)
                    {
                        m_MaxFileSize = value;
                    }                
                }
        }

        /// <summary>
        /// Get or set the max length of project id.
        /// </summary>
        public int MaxProjectIDLen
        {
            get { return m_MaxProjectIDLen; }
            set {
                // Zero or negative values are ignored and the previous length is kept.
                if (value > 0)
                {
                    m_MaxProjectIDLen =  value;
                }                
            }
        }

        /// <summary>
        /// Get or set whether to append
        /// </summary>
        public bool IsAppend
        {
            get{ return m_IsAppend; }
            set{ m_IsAppend = value; }
        }

        internal static string DEFAULT_File_Name_Prefix = "~Log";
    }
}
