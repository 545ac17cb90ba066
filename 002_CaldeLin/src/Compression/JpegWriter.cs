using System.Drawing.Imaging;
using CaldeLin.Imaging.Basic.IO;
using ImageModel;
using JpegDecoder;

namespace Compression
{
    /// <summary>
    /// Writes a PixelImage as a baseline JFIF stream; System.Drawing does the coding.
    /// </summary>
    internal class JpegWriter
    {
        internal static void EncodeImage(PixelImage image, FileIOMgr file)
        {
            ImageFileWriter.Write(image, file, ImageFormat.Jpeg);
        }
    }
}
