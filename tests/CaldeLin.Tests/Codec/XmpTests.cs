/*
 * Tests XMP reading from a JPEG APP1 segment and a PNG iTXt chunk, each built by splicing a
 * segment or chunk into encoder output. Files without one must give null, and a PNG chunk length
 * running past the data must also give null. BigEndian is shared with PngTests.
 */
using System.IO;
using System.Linq;
using System.Text;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using ICSharpCode.SharpZipLib.Checksum;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class XmpTests
    {
        private const string Packet = "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF/></x:xmpmeta>";

        internal static byte[] BigEndian(int value)
        {
            // Writes the value as four bytes, most significant first.
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>The JPEG with an APP1 XMP segment after its SOI marker.</summary>
        private static byte[] JpegWithXmp(byte[] jpeg)
        {
            byte[] payload = Encoding.ASCII.GetBytes("http://ns.adobe.com/xap/1.0/\0" + Packet);
            // The APP1 length field is two big-endian bytes that count themselves plus the
            // payload, so the low two bytes of payload.Length + 2 are kept.
            byte[] app1 = JpegTests.Join(new byte[] { 0xFF, 0xE1 }, BigEndian(payload.Length + 2).Skip(2).ToArray(), payload);
            // The segment goes straight after the 2-byte SOI marker.
            return JpegTests.Join(jpeg.Take(2).ToArray(), app1, jpeg.Skip(2).ToArray());
        }

        /// <summary>The PNG with an uncompressed iTXt XMP chunk after its IHDR chunk.</summary>
        private static byte[] PngWithXmp(byte[] png)
        {
            // After the keyword's terminator come compression flag 0, compression method 0, and an
            // empty language tag and an empty translated keyword, each ended by a zero byte. The
            // four type bytes lead the body so the CRC covers them.
            byte[] body = JpegTests.Join(Encoding.ASCII.GetBytes("iTXtXML:com.adobe.xmp\0\0\0\0\0"), Encoding.UTF8.GetBytes(Packet));
            Crc32 crc = new Crc32();
            crc.Update(body);
            // The length excludes the 4 type bytes at the front of the body.
            byte[] chunk = JpegTests.Join(BigEndian(body.Length - 4), body, BigEndian((int)crc.Value));
            // 33 bytes are the 8-byte signature plus the IHDR chunk (4 length + 4 type + 13 data +
            // 4 CRC).
            return JpegTests.Join(png.Take(33).ToArray(), chunk, png.Skip(33).ToArray());
        }

        [Fact]
        public void ReadsTheXmpOfAJpegAndAPng()
        {
            byte[] jpeg = JpegTests.Jpeg(16, 16);
            byte[] png = CodecImages.Encode(new PNGEncoder(), CodecImages.Grey(16, 16));
            Assert.Equal(Packet, new JPGDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(JpegWithXmp(jpeg)))));
            Assert.Equal(Packet, new PNGDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(PngWithXmp(png)))));
            Assert.Null(new JPGDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(jpeg))));
            Assert.Null(new PNGDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(png))));
        }

        [Fact]
        public void GivesNullForAPngChunkLengthOutsideTheData()
        {
            byte[] png = CodecImages.Encode(new PNGEncoder(), CodecImages.Grey(16, 16));
            // A chunk length of 0xFFFFFFF4 with type tEXt is inserted after IHDR, far beyond the
            // remaining bytes.
            byte[] bad = JpegTests.Join(png.Take(33).ToArray(), new byte[] { 0xFF, 0xFF, 0xFF, 0xF4 }, Encoding.ASCII.GetBytes("tEXt"), png.Skip(33).ToArray());
            Assert.Null(CodecImages.WithinTime(delegate { return new PNGDecoder().GetXMPMetadata(new FileIOMgr(new MemoryStream(bad))); }));
        }
    }
}
