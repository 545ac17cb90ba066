namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// This enumration specify the types of metadata. 
    /// </summary>
    public enum BaseMetadataType
    {
        /// <summary>
        /// invalid
        /// </summary>
        Invalid,

        /// <summary>
        /// Extensible Metadata Platform
        /// </summary>
        XMP,

        /// <summary>
        /// Industry-wide standard for news copyright 
        /// </summary>
        IPTC,

        /// <summary>
        /// Exchangeable image file supported by TIFF
        /// </summary>
        EXIF,

        /// <summary>
        /// Image header information
        /// </summary>
        TIFFTags,

        /// <summary>
        /// Customrized data
        /// </summary>
        CUSTOM
    }
}
