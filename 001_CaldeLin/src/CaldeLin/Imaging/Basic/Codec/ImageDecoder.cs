using System.Linq;
using CaldeLin.Imaging.Basic.Files;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// BaseImageDecoder
    /// </summary>
    public abstract class ImageDecoder: BaseDecoder
    {

        /// <summary>
        /// decode an image from a file.
        /// </summary>
        /// <param name="fileIOMgr"></param>
        /// <returns></returns>
        public abstract BaseImage DecodeImage(FileIOMgr fileIOMgr);

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="name"></param>
        public ImageDecoder(string name)
            : base(name)
        {
        }
        #region IImageDecoder Members

        /// <summary>
        /// get metadata from a file.
        /// </summary>
        /// <param name="fileIOMgr">FileIOMgr</param>
        /// <returns>Metadata</returns>
        public abstract BaseMetadata GetMetadata(FileIOMgr fileIOMgr);

        /// <summary>
        /// get xmp metadata from a file.
        /// </summary>
        /// <param name="fileIOMgr">FileIOMgr</param>
        /// <returns>xmp metadata</returns>
        public abstract string GetXMPMetadata(FileIOMgr fileIOMgr);
        #endregion
    }
}
