using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Files;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// BaseDocumentEncoder
    /// </summary>
    public abstract class DocumentEncoder : ImageEncoder
    {
        /// <summary>
        /// convert to a document.
        /// </summary>
        /// <param name="images">image list</param>
        /// <param name="fileIOMgr">fileIOMgr</param>
        public abstract void EncodeDocument(List<BaseImage> images, FileIOMgr fileIOMgr);

        /// <summary>
        /// convet to a document.
        /// </summary>
        /// <param name="document">document</param>
        /// <param name="fileIOMgr">fileIOMgr</param>
        public abstract void EncodeDocument(BaseDocument document, FileIOMgr fileIOMgr);

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="name"></param>
        public DocumentEncoder(string name)
            : base(name)
        {
        }
    }
}
