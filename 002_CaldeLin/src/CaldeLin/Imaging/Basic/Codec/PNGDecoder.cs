using System;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// Class for PNG image decoder.
    /// </summary>
    public class PNGDecoder : ImageDecoder
    {
        internal const String DecoderName = "PNGDecoder";

        /// <summary>
        /// Constructor method.
        /// </summary>
        public PNGDecoder()
            : base(DecoderName)
        {
        }


        /// <summary>
        /// Decode the image data, including all frames.
        /// </summary>
        /// <param name="fileIOMgr">Specify the FileIOMgr instance.</param>
        /// <returns>Return a BaseImage object. Return null if the image could not be read.</returns>
        public override CaldeLin.Imaging.Basic.BaseImage DecodeImage(FileIOMgr fileIOMgr)
        {
            try
            {
                // A null image from the reader means the data could not be read as a PNG, and that
                // is returned as null rather than thrown.
                ImageModel.PixelImage pixelImage = JpegDecoder.PngChunkReader.ReadImage(fileIOMgr);
                if (pixelImage == null)
                {
                    return null;
                }

                return ImageConversion.ImageConverter.ToRasterImage(pixelImage);
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as RECodecException carrying only the message, so the
                // original exception type and stack trace are lost.
                throw new RECodecException("Fail to decode the image: " + ex.Message);
            }
        }

        /// <summary>
        /// Get image metadata.
        /// </summary>
        /// <param name="fileIOMgr">Specify the FileIOMgr instance.</param>
        /// <returns>Always throws, metadata is not supported for PNG.</returns>
        public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
        {
            // Callers should use GetXMPMetadata for PNG metadata, since this method always throws.
            throw new RECodecException("The method or operation is not supported for PNG decoder.");
        }

        /// <summary>
        /// Get the XML string for the metadata encoded with XMP format.
        /// </summary>
        /// <param name="fileIOMgr">Specify the FileIOMgr instance.</param>
        /// <returns>Return the XMP metadata encoded as an XML string. Return with null if exception is catched.</returns>
        public override String GetXMPMetadata(FileIOMgr fileIOMgr)
        {
            try
            {
                // Any failure while reading gives null, so null does not show whether XMP is
                // missing or unreadable.
                return XmpExtraction.XmpExtractor.ReadPngXmp(fileIOMgr);
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
