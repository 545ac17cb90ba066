using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    // WorkRegistry caches its codecs in plain dictionaries, so its callers do not run in parallel.
    public class CodecRegistryTests
    {
        [Theory]
        [InlineData(ImageType.BMP, typeof(BMPDecoder), typeof(BMPEncoder))]
        [InlineData(ImageType.GIF, typeof(GIFDecoder), typeof(GIFEncoder))]
        [InlineData(ImageType.JBIG, typeof(JBIGDecoder), typeof(JBIGEncoder))]
        [InlineData(ImageType.JPEG, typeof(JPGDecoder), typeof(JPGEncoder))]
        [InlineData(ImageType.PNG, typeof(PNGDecoder), typeof(PNGEncoder))]
        public void LoadsTheCodecsFromTheCodecAssembly(ImageType type, System.Type decoder, System.Type encoder)
        {
            ImageDecoder foundDecoder = WorkRegistry.GetImageDecoder(type);
            ImageEncoder foundEncoder = WorkRegistry.GetImageEncoder(type);

            Assert.IsType(decoder, foundDecoder);
            Assert.IsType(encoder, foundEncoder);
            Assert.Equal("CaldeLin.Imaging.Basic.Codec", foundDecoder.GetType().Assembly.GetName().Name);
            Assert.Same(foundDecoder, WorkRegistry.GetImageDecoder(type));
        }
    }
}
