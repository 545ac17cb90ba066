using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.PlugIn;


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
        /// Encodes a 1bpp image as a JBIG1 stream.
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
            // count.
            if(data.Length % height != 0)
            {
                throw new RECodecException("Invalid Image Data");
            }

            // The decoder's layout undone: top row first, no padding, and 1 = black, so the bits
            // are inverted only where palette entry 0 is the darker colour.
            byte invert = (byte)(Codecs.PbmBitWriter.ZeroIsDarker(image) ? 0xFF : 0);
            int srcRowStride = ((REImage)image).GetBytesPerRow();
            int dstRowStride = (width + 7) / 8;
            byte[] row = new byte[srcRowStride];
            byte[] plane = new byte[dstRowStride * height];
            for (int iRow = 0; iRow < height; iRow++)
            {
                ((REImage)image).GetImageData(row, iRow, srcRowStride);
                for (int i = 0; i < dstRowStride; i++)
                    plane[dstRowStride * iRow + i] = (byte)(row[i] ^ invert);
            }
            JbigInterop.encode_jbg(plane, width, (int)height, fileIOMgr);
        }
    }
}
