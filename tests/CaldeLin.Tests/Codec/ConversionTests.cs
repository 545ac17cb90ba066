using System.Drawing;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    /// <summary>
    /// Conversions as the example program makes them: decoder and encoder from the registry,
    /// files through REFile, across the formats of both parts.
    /// </summary>
    // WorkRegistry caches its codecs in plain dictionaries, so its callers do not run in parallel.
    public class ConversionTests
    {
        private static REImage Convert(REImage image, ImageType via, ImageType to)
        {
            string first = CodecImages.TempFile("convert." + via), second = CodecImages.TempFile("convert." + to);
            REFile.SaveImageFile(image, first, WorkRegistry.GetImageEncoder(via));
            REImage middle = REFile.OpenImageFile(first, WorkRegistry.GetImageDecoder(via));
            REFile.SaveImageFile(middle, second, WorkRegistry.GetImageEncoder(to));
            return REFile.OpenImageFile(second, WorkRegistry.GetImageDecoder(to));
        }

        [Fact]
        public void KeepsThePicture()
        {
            REImage image = CodecImages.Grey(20, 12);
            using (Bitmap expected = image.ToBitmap())
            using (Bitmap actual = Convert(image, ImageType.GIF, ImageType.PGM).ToBitmap())
                CodecImages.AssertSamePixels(expected, actual);
        }
    }
}
