namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// This enumeration specifies the type of Office file.
    /// </summary>
    public enum OfficeFileType
    {
        /// <summary>
        /// Specify the word file
        /// </summary>
        Word,

        /// <summary>
        /// Specify the Excel file
        /// </summary>
        Excel,

        /// <summary>
        /// Specify the PPT file
        /// </summary>
        PPT
    }

}
