/*
 * Tests that REFile with BasicCodecSelector chooses the codec from the file extension, both to
 * save and to open. It also checks that an extension with no codec is refused both ways, and how
 * CodecManager registers codecs and toggles their enabled state by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class SelectorTests
    {
        [Theory]
        [InlineData("bmp", "BM")]
        [InlineData("gif", "GIF8")]
        [InlineData("JPG", "\xFF\xD8\xFF")]
        [InlineData("png", "\x89PNG")]
        public void REFilePicksTheCodecByExtension(string extension, string signature)
        {
            // Index values form flat 8 by 8 blocks: x / 8 * 60 + y / 8 * 20 gives 0, 60, 120 on
            // the top row of blocks and 20, 80, 140 below.
            REImage image = CodecImages.Indexed(ImageMode.Indexed8bpp, 8, 24, 16, (x, y) => x / 8 * 60 + y / 8 * 20);
            string path = CodecImages.TempFile("selected." + extension);
            // Removing any earlier file means the signature read below comes from this save.
            File.Delete(path);
            REFile.SaveImageFile(image, path, new BasicCodecSelector());
            byte[] file = File.ReadAllBytes(path);
            // The upper-case "JPG" row expects the JPEG signature, so the extension is matched
            // regardless of case.
            for (int i = 0; i < signature.Length; i++)
                Assert.Equal((byte)signature[i], file[i]);

            // What the decoder gives, another codec writes as it is: here BMP, as the example
            // converts.
            REImage opened = REFile.OpenImageFile(path, new BasicCodecSelector());
            string bmp = CodecImages.TempFile("converted.bmp");
            REFile.SaveImageFile(opened, bmp, new BasicCodecSelector());
            using (Bitmap expected = image.ToBitmap())
            using (Bitmap read = opened.ToBitmap())
            using (Bitmap converted = new Bitmap(bmp))
            {
                // JPEG is lossy, so only that case is compared with a tolerance instead of
                // exactly.
                if (extension == "JPG")
                    JpegTests.AssertClose(expected, read, 255, 10);
                else
                    CodecImages.AssertSamePixels(expected, read);
                // The BMP copy is compared with what was opened, not with the original, so JPEG
                // losses do not count against the conversion.
                CodecImages.AssertSamePixels(read, converted);
            }
        }

        [Fact]
        public void REFileRefusesAnExtensionNoCodecHas()
        {
            string path = CodecImages.TempFile("selected.tif");
            REImage image = CodecImages.Grey(4, 4);
            Assert.Throws<ImageFormatNotSupportedException>(() => REFile.SaveImageFile(image, path, new BasicCodecSelector()));
            // Opening is refused as well as saving for the same extension.
            Assert.Throws<ImageFormatNotSupportedException>(() => REFile.OpenImageFile(path, new BasicCodecSelector()));
        }

        [Fact]
        public void CodecManagerRegistersItsCodecsDisabledUntilEnabled()
        {
            CodecManager manager = new CodecManager(new List<BaseCodec> { new JBIGDecoder(), new PNGDecoder() });
            // Only two decoders were passed in, yet five decoders and four encoders are reported,
            // so the manager adds codecs of its own besides the list.
            Assert.Equal(5, manager.GetAllDecoders().Count);
            Assert.Equal(4, manager.GetAllEncoders().Count);
            Assert.True(manager.IsCodecExist("JPGEncoder"));
            Assert.False(manager.IsCodecEnabled("JPGEncoder"));

            // Codecs are switched by name, and enabling the JPEG encoder leaves the JPEG decoder
            // disabled.
            manager.EnableCodec("JPGEncoder");
            Assert.True(manager.IsCodecEnabled("JPGEncoder"));
            Assert.False(manager.IsCodecEnabled("JPGDecoder"));
            manager.DisableCodec("JPGEncoder");
            Assert.False(manager.IsCodecEnabled("JPGEncoder"));
        }
    }
}
