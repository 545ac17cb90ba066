using CaldeLin.Imaging.Basic.Files;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// BaseImageEncoder
    /// </summary>
    public abstract class ImageEncoder : BaseEncoder
    {
        /// <summary>
        /// encode an image into a file.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="fileIOMgr"></param>
        public abstract void EncodeImage(BaseImage image, FileIOMgr fileIOMgr);

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="name"></param>
        public ImageEncoder(string name)
            : base(name)
        {
        }
    }
}
