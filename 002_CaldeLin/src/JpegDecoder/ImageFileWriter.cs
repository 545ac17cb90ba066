using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CaldeLin.Imaging.Basic.IO;
using ImageModel;

namespace JpegDecoder
{
    /// <summary>
    /// Writes a PixelImage as an image file. The pixels go to a System.Drawing bitmap through the
    /// raster image the codecs share, and System.Drawing codes the file.
    /// </summary>
    internal class ImageFileWriter
    {
        internal static void Write(PixelImage image, FileIOMgr file)
        {
            Write(image, file, ImageFormat.Png);
        }

        internal static void Write(PixelImage image, FileIOMgr file, ImageFormat format)
        {
            MemoryStream stream = new MemoryStream();
            using (Bitmap bitmap = ImageConversion.ImageConverter.ToRasterImage(image).ToBitmap())
            {
                bitmap.Save(stream, format);
            }
            file.WriteBytes(stream.GetBuffer(), 0, (int)stream.Length);
        }
    }
}
