using System.Linq;
using CaldeLin.Imaging.Basic.Codec;
using Xunit;

namespace CaldeLin.Tests.Codec
{
    public class CcittTests
    {
        // 16 x 3, 1 = black: white rows around one of 4 white, 4 black and 8 white.
        private static readonly byte[] Image = { 0x00, 0x00, 0x0F, 0x00, 0x00, 0x00 };

        // T.4 code words.
        private const string Eol = "000000000001", White4 = "1011", Black4 = "011", White8 = "10011", White16 = "101010";
        private const string Horizontal = "001", Pass = "0001", V0 = "1";

        private static string Bits(byte[] data)
        {
            return string.Concat(data.Select(b => System.Convert.ToString(b, 2).PadLeft(8, '0')));
        }

        /// <summary>
        /// The encoded bits are the expected code words, then only zero fill.
        /// </summary>
        private static void AssertCodes(string expected, byte[] encoded)
        {
            string bits = Bits(encoded);
            Assert.True(bits.Length >= expected.Length, bits);
            Assert.Equal(expected, bits.Substring(0, expected.Length));
            Assert.DoesNotContain('1', bits.Substring(expected.Length));
        }

        private static byte[] Encode(CCITTConfig config)
        {
            CCITTEncoder encoder = new CCITTEncoder();
            encoder.Init(config);
            return encoder.Apply(Image);
        }

        [Fact]
        public void ModifiedHuffmanCodesEachRowToAByte()
        {
            byte[] encoded = Encode(new CCITTConfig(CCITTType.G31D, false, 16, 3));
            Assert.Equal(White16 + "00" + White4 + Black4 + White8 + "0000" + White16 + "00", Bits(encoded));
        }

        [Fact]
        public void Group3TwoDimensionalCodesKLinesWithTagBits()
        {
            CCITTConfig config = new CCITTConfig(CCITTType.G32D, false, 16, 3, 0);
            config.K = 3;
            // One 1-D line (tag 1), then K-1 = 2 2-D lines (tag 0), each against the line above.
            AssertCodes(Eol + "1" + White16 + Eol + "0" + Horizontal + White4 + Black4 + V0 + Eol + "0" + Pass + V0, Encode(config));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Group4CodesAgainstTheLineAboveThenEndsWithTwoEols(bool blackIsZero)
        {
            // The first row is coded against a white line, whatever 0 and 1 mean.
            CCITTEncoder encoder = new CCITTEncoder();
            encoder.Init(new CCITTConfig(CCITTType.G42D, blackIsZero, 16, 3));
            byte[] image = blackIsZero ? Image.Select(b => (byte)~b).ToArray() : Image;
            AssertCodes(V0 + Horizontal + White4 + Black4 + V0 + Pass + V0 + Eol + Eol, encoder.Apply(image));
        }

        [Fact]
        public void RefusesEmptyInput()
        {
            Assert.Null(new CCITTEncoder().Apply(new byte[0]));
        }
    }
}
