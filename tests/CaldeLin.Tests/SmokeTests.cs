using System.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using Xunit;

namespace CaldeLin.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void PbmRoundTrip()
        {
            string dir = Path.Combine(Path.GetTempPath(), "caldelin-smoke");
            Directory.CreateDirectory(dir);
            string pbm = Path.Combine(dir, "a.pbm");
            File.WriteAllBytes(pbm, new byte[] { (byte)'P', (byte)'4', 10, (byte)'3', 32, (byte)'2', 10, 0xA0, 0x40 });
            REImage image = REFile.OpenImageFile(pbm, WorkRegistry.GetImageDecoder(ImageType.PBM));
            Assert.NotNull(image);
            Assert.Equal(3, image.GetWidth());
        }
    }
}
