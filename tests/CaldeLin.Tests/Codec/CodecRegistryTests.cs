using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    // WorkRegistry caches its codecs in plain dictionaries, so its callers do not run in parallel.
    public class CodecRegistryTests
    {
        [Fact]
        public void LoadsTheCodecsFromTheCodecAssembly()
        {
            ImageDecoder foundDecoder = WorkRegistry.GetImageDecoder(ImageType.BMP);
            ImageEncoder foundEncoder = WorkRegistry.GetImageEncoder(ImageType.BMP);

            Assert.IsType<BMPDecoder>(foundDecoder);
            Assert.IsType<BMPEncoder>(foundEncoder);
            Assert.Equal("CaldeLin.Imaging.Basic.Codec", foundDecoder.GetType().Assembly.GetName().Name);
            Assert.Same(foundDecoder, WorkRegistry.GetImageDecoder(ImageType.BMP));
        }
    }
}
