using System;
using System.Linq;
using CaldeLin.Imaging.Basic.Files;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// BaseDocumentDecoder
    /// </summary>
    public abstract class DocumentDecoder : ImageDecoder
    {
        /// <summary>
        /// decode a document from a file path.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public abstract BaseDocument DecodeDocument(string filePath);
        /// <summary>
        /// decode a document from a file.
        /// </summary>
        /// <param name="ioMgr"></param>
        /// <returns></returns>
        public abstract BaseDocument DecodeDocument(FileIOMgr ioMgr);
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="name"></param>
        public DocumentDecoder(string name)
            : base(name)
        {
        }
        #region IImageDecoder Members
        /// <summary>
        /// get metadata from a file.
        /// </summary>
        /// <param name="fileIOMgr">FileIOMgr</param>
        /// <returns>Metadata</returns>
        public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// get xmp metadata from a file.
        /// </summary>
        /// <param name="fileIOMgr">FileIOMgr</param>
        /// <returns>xmp metadata</returns>
        public override string GetXMPMetadata(FileIOMgr fileIOMgr)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

    }
}
