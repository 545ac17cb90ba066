using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CaldeLin.Imaging.Basic.Codec;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class FilterTests
    {
        /// <summary>
        /// Text with repeats, then bytes 128-255 with repeats, so every filter has runs to find.
        /// </summary>
        private static readonly byte[] Data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("CaldeLin filters: aaaaaaaa bbbb 0123456789. ", 40)))
            .Concat(Enumerable.Range(0, 3000).Select(i => (byte)(128 + i / 24 % 128))).ToArray();

        [Fact]
        public void FlateRoundTripIsZlib()
        {
            EncodedData encoded = FlateEncoder.Apply(Data, Data.Length);
            Assert.True(encoded.Length < Data.Length / 4);
            Assert.Equal(0x78, encoded.Data[0]);
            // A zlib stream: a 2-byte header, raw deflate, then the Adler-32 of the data.
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(encoded.Data, 2, encoded.Length - 2), CompressionMode.Decompress))
            {
                MemoryStream plain = new MemoryStream();
                inflate.CopyTo(plain);
                Assert.Equal(Data, plain.ToArray());
            }
            Assert.Equal(Data, FlateDecoder.Apply(encoded.Data).Data);
            Assert.Null(FlateDecoder.Apply(Encoding.ASCII.GetBytes("this is not deflated")));
        }

        [Fact]
        public void FlateTakesDataThatDoesNotShrink()
        {
            // Random bytes: deflate's output comes out a little larger than its input.
            byte[] noise = new byte[6000000];
            new System.Random(7).NextBytes(noise);
            EncodedData encoded = FlateEncoder.Apply(noise, noise.Length);
            Assert.NotNull(encoded);
            Assert.Equal(noise, FlateDecoder.Apply(encoded.Data).Data);
        }

        [Fact]
        public void LzwRoundTripFollowsTheStandardCodes()
        {
            // The example of the PDF reference: codes 256 45 258 258 65 259 66 257, in 9 bits.
            byte[] sample = Encoding.ASCII.GetBytes("-----A---B");
            byte[] codes = { 0x80, 0x0B, 0x60, 0x50, 0x22, 0x0C, 0x0C, 0x85, 0x01 };
            Assert.Equal(codes, LZWEncoder.Apply(sample).Data);
            Assert.Equal(sample, LZWDecoder.Apply(codes).Data);

            EncodedData encoded = LZWEncoder.Apply(Data);
            Assert.True(encoded.Length < Data.Length / 2);
            Assert.Equal(Data, LZWDecoder.Apply(encoded.Data).Data);
            // Clear, 'A', then code 300 while the table ends at 258: refused.
            Assert.Null(LZWDecoder.Apply(new byte[] { 0x80, 0x10, 0x65, 0x80 }));
        }

        [Fact]
        public void RunLengthRoundTripFollowsPackBits()
        {
            // The PackBits example: literal and repeat runs, in the format PDF and TIFF share.
            byte[] packed = { 0xFE, 0xAA, 0x02, 0x80, 0x00, 0x2A, 0xFD, 0xAA, 0x03, 0x80, 0x00, 0x2A, 0x22, 0xF7, 0xAA };
            byte[] plain = { 0xAA, 0xAA, 0xAA, 0x80, 0x00, 0x2A, 0xAA, 0xAA, 0xAA, 0xAA, 0x80, 0x00, 0x2A, 0x22,
                0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
            Assert.Equal(plain, RunLengthDecoder.Apply(packed).Data);

            EncodedData encoded = RunLengthEncoder.Apply(Data);
            Assert.True(encoded.Length < Data.Length);
            Assert.Equal(Data, RunLengthDecoder.Apply(encoded.Data).Data);
            Assert.Equal(Data.Skip(5).Take(100), RunLengthDecoder.Apply(RunLengthEncoder.Apply(Data, 5, 100).Data).Data);
            // 0xFF repeats the next byte twice; 0x80 is skipped.
            Assert.Equal(new byte[] { 7, 7, 1, 9 }, RunLengthDecoder.Apply(new byte[] { 0xFF, 7, 0, 1, 0x80, 0, 9 }).Data);
            Assert.Null(RunLengthDecoder.Apply(new byte[0]));
        }
    }
}
