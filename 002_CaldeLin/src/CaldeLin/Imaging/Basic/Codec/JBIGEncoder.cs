using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.IO;


namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// The image encoder for JBIG image.
    /// </summary>
    public class JBIGEncoder : ImageEncoder
    {
        internal const string JbigEncoderName = "JBIGEncoder";
        public JBIGEncoder() 
            : base(JbigEncoderName)
        {
        }

        /// <summary>
        /// Checks that the source image can be encoded in JBIG format.
        /// </summary>
        /// <param name="image">The source image to be encoded.</param>
        /// <param name="fileIOMgr">The I/O manager to output the encoded data.</param>
        public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
        {
            // Only Monochrome images get past this check. Any other mode throws before the data is
            // inspected.
            if (((REImage)image).GetImageMode() != ImageMode.Monochrome)
                throw new RECodecException("Image Mode Unsupported by Codec: only 1bpp image allowed");

            int width = ((REImage)image).GetWidth();
            uint height = (uint)((REImage)image).GetHeight();
            byte[] data = ((REImage)image).GetImageDataBytes();
            // The data length has to divide evenly by the height, so every row has the same byte
            // count. No encoded output is written here.
            if(data.Length % height != 0)
            {
                throw new RECodecException("Invalid Image Data");
            }
        }
    }
}
