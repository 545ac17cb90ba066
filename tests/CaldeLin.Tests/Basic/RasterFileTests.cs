/*
 * Runs the raster codecs and the file helpers end to end. REFile opens, saves and converts images
 * through a decoder, an encoder or a codec selector, and WorkRegistry hands out the codec classes.
 * FileIOMgr and BufferIOMgr are checked for refused writes and reopened files. The PBM, PGM, PPM,
 * XBM and XPM readers and writers are round-tripped on small images built in memory. All tests
 * share one temp folder and the Decode and Encode helpers, and most checks compare pixels as ARGB
 * or compare only the trailing raw samples, since header text may be written differently.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Tests.Codec;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    /// <summary>
    /// Picks codecs from the registry by the file's extension, as a library caller hands one in.
    /// </summary>
    internal class ExtensionSelector : BaseCodecSelector
    {
        private static ImageType TypeOf(string path)
        {
            // The extension loses its dot, is upper-cased and is parsed as an ImageType name, so
            // "open.ppm" gives PPM. A path with no extension, or one that parses to no member,
            // gives UNDEF.
            ImageType type;
            return Enum.TryParse(Path.GetExtension(path).TrimStart('.').ToUpperInvariant(), out type) ? type : ImageType.UNDEF;
        }

        public override BaseDecoder GetDecoderByFilePath(string filePath)
        {
            // UNDEF yields null without asking the registry. A test below expects REFile to answer
            // that null for the "abc" extension with ImageFormatNotSupportedException.
            return TypeOf(filePath) == ImageType.UNDEF ? null : WorkRegistry.GetImageDecoder(TypeOf(filePath));
        }

        public override BaseEncoder GetEncoderByFilePath(string filePath)
        {
            return TypeOf(filePath) == ImageType.UNDEF ? null : WorkRegistry.GetImageEncoder(TypeOf(filePath));
        }
    }

    public class RasterFileTests
    {
        /// <summary>
        /// CreateDirectory returns an existing folder as it is, so every run reuses the same temp
        /// folder and each test overwrites its files by name.
        /// </summary>
        internal static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caldelin-tests", "raster")).FullName;

        internal static byte[] Pnm(string header, params byte[] data)
        {
            // The ASCII header text comes first and the raw sample bytes follow it unchanged.
            return Encoding.ASCII.GetBytes(header).Concat(data).ToArray();
        }

        // 3x2 PPM: red, green, blue / (10,20,30), (40,50,60), (70,80,90)
        internal static readonly byte[] Ppm = Pnm("P6\n3 2\n255\n", 255, 0, 0, 0, 255, 0, 0, 0, 255, 10, 20, 30, 40, 50, 60, 70, 80, 90);
        // 5x2 PGM
        internal static readonly byte[] Pgm = Pnm("P5\n5 2\n255\n", 0, 50, 100, 150, 200, 255, 128, 64, 32, 16);
        // 10x3 PBM, 1 = black: row 0 all black, row 1 white, row 2 alternating
        internal static readonly byte[] Pbm = Pnm("P4\n10 3\n", 0xFF, 0xC0, 0x00, 0x00, 0xAA, 0x80);

        internal static string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        internal static REImage Decode(ImageType type, byte[] bytes)
        {
            // The bytes are read through a FileIOMgr over a MemoryStream, so no file is touched.
            // The cast expects the decoder to return an REImage.
            return (REImage)WorkRegistry.GetImageDecoder(type).DecodeImage(new FileIOMgr(new MemoryStream(bytes)));
        }

        internal static byte[] Encode(ImageType type, REImage image)
        {
            return REFile.GetByteArrayFromImage(image, WorkRegistry.GetImageEncoder(type));
        }

        /// <summary>
        /// Sizes are compared first, so a mismatch is reported as such rather than as a failed read
        /// of a pixel outside the smaller bitmap.
        /// </summary>
        private static void AssertSamePixels(Bitmap expected, Bitmap actual)
        {
            Assert.Equal(expected.Size, actual.Size);
            for (int y = 0; y < expected.Height; y++)
                for (int x = 0; x < expected.Width; x++)
                    Assert.Equal(expected.GetPixel(x, y).ToArgb(), actual.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void OpenAndSaveThroughDecoderEncoderAndSelector()
        {
            string input = Write("open.ppm", Ppm);
            REImage byDecoder = REFile.OpenImageFile(input, WorkRegistry.GetImageDecoder(ImageType.PPM));
            REImage bySelector = REFile.OpenImageFile(input, new ExtensionSelector());
            Assert.Equal(3, byDecoder.GetWidth());
            Assert.Equal(2, bySelector.GetHeight());

            string byEncoder = Path.Combine(Dir, "saved1.ppm"), viaSelector = Path.Combine(Dir, "saved2.ppm");
            REFile.SaveImageFile(byDecoder, byEncoder, WorkRegistry.GetImageEncoder(ImageType.PPM));
            REFile.SaveImageFile(byDecoder, viaSelector, new ExtensionSelector());
            byte[] saved = File.ReadAllBytes(byEncoder);
            Assert.Equal(saved, File.ReadAllBytes(viaSelector));
            // All four outputs (two files, a stream and an array) must be byte for byte the same.
            Assert.Equal(saved, REFile.GetStreamFromImage(byDecoder, WorkRegistry.GetImageEncoder(ImageType.PPM)).ToArray());
            Assert.Equal(saved, REFile.GetByteArrayFromImage(byDecoder, WorkRegistry.GetImageEncoder(ImageType.PPM)));
            // Only the last 18 bytes are compared: 3x2 pixels of three samples each are the raw
            // data, so the saved header may differ from the input's.
            Assert.Equal(Ppm.Skip(Ppm.Length - 18), saved.Skip(saved.Length - 18));
        }

        [Fact]
        public void ImageFromStreamAndFileUrl()
        {
            ImageDecoder decoder = WorkRegistry.GetImageDecoder(ImageType.PGM);
            REImage fromStream = REFile.GetImageFromStream(new MemoryStream(Pgm), decoder);
            REImage fromUrl = REFile.GetImageFromURL(new Uri(Write("url.pgm", Pgm)).AbsoluteUri, decoder);
            // Pixel (1,1) is the second sample of row 1, which is 128, and it must come out with
            // equal red, green and blue.
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), fromStream.ToBitmap().GetPixel(1, 1).ToArgb());
            AssertSamePixels(fromStream.ToBitmap(), fromUrl.ToBitmap());
        }

        [Fact]
        public void FileErrorsGiveNullEmptyOrTheLibrarysException()
        {
            string input = Write("broken.pgm", Encoding.ASCII.GetBytes("P2 not binary"));
            // "P2" marks the text form of PGM, which the binary reader refuses here; OpenImageFile
            // returns null instead of throwing.
            Assert.Null(REFile.OpenImageFile(input, WorkRegistry.GetImageDecoder(ImageType.PGM)));
            Assert.Null(REFile.OpenImageFile(Path.Combine(Dir, "missing.pgm"), WorkRegistry.GetImageDecoder(ImageType.PGM)));
            Assert.Null(REFile.GetImageFromStream(new MemoryStream(Pgm), null));
            // A null encoder gives an empty array, not null.
            Assert.Empty(REFile.GetByteArrayFromImage(Decode(ImageType.PGM, Pgm), null));
            Assert.Throws<ImageFormatNotSupportedException>(() => REFile.OpenImageFile(Write("notes.abc", Pgm), new ExtensionSelector()));
            // The cast selects the selector overload, and a null selector surfaces as
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => REFile.SaveImageFile(Decode(ImageType.PGM, Pgm), input, (BaseCodecSelector)null));

            // The opened file is closed again; a save that fails reaches the caller.
            string opened = Write("opened.ppm", Ppm);
            Assert.NotNull(REFile.OpenImageFile(opened, WorkRegistry.GetImageDecoder(ImageType.PPM)));
            // Opening with FileShare.None fails while any other handle is open, so this line
            // passes only if OpenImageFile closed the file.
            using (new FileStream(opened, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            REImage colour = Decode(ImageType.PPM, Ppm);
            Assert.ThrowsAny<Exception>(() => REFile.SaveImageFile(colour, Path.Combine(Dir, "no-such-folder", "x.ppm"), WorkRegistry.GetImageEncoder(ImageType.PPM)));
            // A colour image handed to the JBIG encoder must raise RECodecException rather than a
            // general error.
            Assert.Throws<RECodecException>(() => REFile.SaveImageFile(colour, Path.Combine(Dir, "colour.jbig"), WorkRegistry.GetImageEncoder(ImageType.JBIG)));
        }

        [Fact]
        public void IOManagersCountAFailedWriteAsNothingAndCreateMissingFiles()
        {
            // The stream refuses writes, so WriteBytes must report 0 bytes and leave Offset at 0.
            FileIOMgr readOnly = new FileIOMgr(new MemoryStream(new byte[4], false));
            Assert.Equal(0, readOnly.WriteBytes(new byte[] { 1, 2 }, 0, 2));
            Assert.Equal(0, readOnly.Offset);
            BufferIOMgr buffer = new BufferIOMgr(new byte[2]);
            // Three bytes do not fit in a 2-byte buffer. The write counts as nothing, not as the 2
            // bytes that would fit, and Offset does not move.
            Assert.Equal(0, buffer.writeBytes(new byte[] { 1, 2, 3 }, 0, 3));
            Assert.Equal(0, buffer.Offset);

            string path = Path.Combine(Dir, "created.bin");
            File.Delete(path);
            FileIOMgr created = new FileIOMgr();
            // OpenOrCreateFile returns 0 on success, here for a file deleted just before.
            Assert.Equal(0, created.OpenOrCreateFile(path));
            created.Close();
            Assert.True(File.Exists(path));

            // A file created after another was read starts empty, and stays writable when reopened.
            File.WriteAllBytes(path, new byte[10]);
            FileIOMgr reused = new FileIOMgr();
            reused.OpenFile(path);
            Assert.Equal(10, reused.ReadBytes(new byte[10], 0, 10));
            reused.Close();
            string second = Path.Combine(Dir, "second.bin");
            // CreateFile on a manager that last read a 10-byte file must start the new file empty;
            // the final contents check shows no leftover bytes.
            Assert.Equal(0, reused.CreateFile(second));
            Assert.Equal(2, reused.WriteBytes(new byte[] { 1, 2 }, 0, 2));
            reused.Close();
            // Open with no path reopens the last file created. The byte written next lands after
            // the two already there, so the file reads 1, 2, 3.
            Assert.Equal(0, reused.Open());
            Assert.Equal(1, reused.WriteByte(3));
            reused.Close();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(second));
        }

        [Fact]
        public void RegistryLoadsRasterCodecsAndNamesMissingAssemblies()
        {
            foreach (ImageType type in new[] { ImageType.PBM, ImageType.PGM, ImageType.PPM, ImageType.XBM, ImageType.XPM })
            {
                ImageDecoder decoder = WorkRegistry.GetImageDecoder(type);
                ImageEncoder encoder = WorkRegistry.GetImageEncoder(type);
                // The codec classes are expected by name from the type; PBM, for example, gives
                // CaldeLin.Imaging.Raster.Codec.PBMDecoder, loaded from the CaldeLin.Imaging.Basic
                // assembly.
                Assert.Equal("CaldeLin.Imaging.Raster.Codec." + type + "Decoder", decoder.GetType().FullName);
                Assert.Equal("CaldeLin.Imaging.Raster.Codec." + type + "Encoder", encoder.GetType().FullName);
                Assert.Equal("CaldeLin.Imaging.Basic", decoder.GetType().Assembly.GetName().Name);
                // A second request returns the same instance, so the registry keeps the decoders
                // it has already loaded.
                Assert.Same(decoder, WorkRegistry.GetImageDecoder(type));
            }
            // DICOM must fail, with a message that names the dll the registry looked for.
            Exception missing = Assert.ThrowsAny<Exception>(() => WorkRegistry.GetImageDecoder(ImageType.DICOM));
            Assert.Contains("CaldeLin.Imaging.DICOM.dll", missing.Message);
        }

        [Fact]
        public void PbmAndXbmKeepBlackAndWhite()
        {
            REImage pbm = Decode(ImageType.PBM, Pbm);
            Bitmap bitmap = pbm.ToBitmap();
            // PBM packs the 10 pixels of a row into 2 bytes, high bit first. Row 0 (0xFF, 0xC0)
            // sets all ten, and in row 2 the byte 0xAA has pixel 1's bit clear, so (1,2) is white.
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(9, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(4, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 2).ToArgb());

            byte[] pbmAgain = Encode(ImageType.PBM, pbm);
            // The last 6 bytes are the three 2-byte rows, so the writer must pack and pad each row
            // exactly as the input did.
            Assert.Equal(Pbm.Skip(Pbm.Length - 6), pbmAgain.Skip(pbmAgain.Length - 6));
            byte[] xbm = Encode(ImageType.XBM, pbm);
            AssertSamePixels(bitmap, Decode(ImageType.XBM, xbm).ToBitmap());
            // XBM is C source: every name it defines is a C identifier
            foreach (Match name in Regex.Matches(Encoding.ASCII.GetString(xbm), @"(?:#define|char)\s+(\S+?)(?:\[\])?\s"))
                Assert.Matches("^[A-Za-z_][A-Za-z0-9_]*$", name.Groups[1].Value);
        }

        [Fact]
        public void XbmReadsTheNumberAfterEachDefine()
        {
            // XBM bits are read low bit first, with 11 pixels taking 2 bytes a row. 0x04 in row
            // 0's second byte is pixel 8 + 2 = 10, and 0x02 in row 1 is pixel 1. Height is defined
            // before width, so the 11x2 size shows they are not taken in order.
            byte[] xbm = Encoding.ASCII.GetBytes("#define icon2_height 2\n#define icon2_width 11\nstatic char icon2_bits[] = {\n0x01, 0x04, 0x02, 0x00 };\n");
            Bitmap bitmap = Decode(ImageType.XBM, xbm).ToBitmap();
            Assert.Equal(new Size(11, 2), bitmap.Size);
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(10, 0).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
        }

        [Fact]
        public void OneBitWritersFollowThePalette()
        {
            // entry 0 white, entry 1 black, as a BMP file may have it: the first pixel is black
            REImage image = new REImage(8, 1, ImageMode.Indexed1bpp, new byte[] { 0x80, 0, 0, 0 }, new[] { new RColor(255, 255, 255), new RColor(0, 0, 0) });
            // The single 8-pixel row fits in one byte. Palette entry 1 is black, which is PBM's
            // set bit, so the first pixel must still give 0x80 even though entry 0 is white.
            Assert.Equal(0x80, Encode(ImageType.PBM, image).Last());
            Bitmap xbm = Decode(ImageType.XBM, Encode(ImageType.XBM, image)).ToBitmap();
            Assert.Equal(Color.Black.ToArgb(), xbm.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), xbm.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void PgmEightAndSixteenBitRoundTrip()
        {
            REImage eight = Decode(ImageType.PGM, Pgm);
            Assert.Equal(ImageMode.Indexed8bpp, eight.GetImageMode());
            byte[] written = Encode(ImageType.PGM, eight);
            // The last 10 bytes are the 5x2 samples, which must come back unchanged from the 8-bit
            // image.
            Assert.Equal(Pgm.Skip(Pgm.Length - 10), written.Skip(written.Length - 10));

            // The 2x2 image with maxval 65535 has two bytes per sample, so its data is the last 8
            // bytes. The writer must keep the byte order and put "65535\n" right before the data.
            byte[] sixteen = Pnm("P5\n2 2\n65535\n", 0x12, 0x34, 0xFF, 0xFE, 0x00, 0x01, 0x80, 0x00);
            REImage deep = Decode(ImageType.PGM, sixteen);
            Assert.Equal(ImageMode.GrayScale16bpp, deep.GetImageMode());
            written = Encode(ImageType.PGM, deep);
            Assert.EndsWith("65535\n", Encoding.ASCII.GetString(written, 0, written.Length - 8));
            Assert.Equal(sixteen.Skip(sixteen.Length - 8), written.Skip(written.Length - 8));
        }

        [Fact]
        public void PpmKeepsItsColours()
        {
            REImage ppm = Decode(ImageType.PPM, Ppm);
            Bitmap bitmap = ppm.ToBitmap();
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            // Pixel (2,0) is the third sample triple of row 0, which is pure blue.
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(2, 0).ToArgb());
            Assert.Equal(Color.FromArgb(40, 50, 60).ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
            // The image is re-encoded from the Bitmap, not from the decoded REImage, so the
            // colours must also survive the trip through System.Drawing.
            byte[] written = Encode(ImageType.PPM, new REImage(bitmap));
            Assert.Equal(Ppm.Skip(Ppm.Length - 18), written.Skip(written.Length - 18));
        }

        [Fact]
        public void XpmRoundTripAndColourForms()
        {
            REImage grey = Decode(ImageType.PGM, Pgm);
            // A greyscale PGM written as XPM and read back must give identical pixels.
            REImage xpm = Decode(ImageType.XPM, Encode(ImageType.XPM, grey));
            AssertSamePixels(grey.ToBitmap(), xpm.ToBitmap());

            // The header "4 1 4 1" gives width, height, colour count and characters per pixel. The
            // colours use a 6-digit hex form, a 12-digit form with four digits per channel (ffff
            // gives green 255), a name, and a 3-digit form.
            byte[] forms = Encoding.ASCII.GetBytes("/* XPM */\nstatic char *x[] = {\n\"4 1 4 1\",\n\"a c #FF0000\",\n\"b c #0000ffff0000\",\n\"c c white\",\n\"d c #00F\",\n\"abcd\"\n};\n");
            Bitmap colours = Decode(ImageType.XPM, forms).ToBitmap();
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), colours.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), colours.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), colours.GetPixel(2, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), colours.GetPixel(3, 0).ToArgb());
        }

        [Fact]
        public void XpmReadsCharsPerPixelAndColourNamesInAnyCase()
        {
            // With two characters per pixel, "ab", "ba" and "aa" map to red, blue and None. "Blue"
            // is capitalised and must still be recognised.
            byte[] two = Encoding.ASCII.GetBytes("/* XPM */\nstatic char *x[] = {\n\"3 1 3 2\",\n\"aa c None\",\n\"ab c #FF0000\",\n\"ba c Blue\",\n\"abbaaa\"\n};\n");
            Bitmap pixels = Decode(ImageType.XPM, two).ToBitmap();
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), pixels.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), pixels.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void XpmWriterWritesPrintableCodesInCStrings()
        {
            // 70 colours: more than one printable character a pixel can name
            RColor[] palette = new RColor[70];
            // The byte cast wraps large palette values; for i = 69 the blue value 483 is stored as
            // 227.
            byte[] data = new byte[72];
            for (int i = 0; i < palette.Length; i++)
            {
                palette[i] = new RColor((byte)(i * 3), (byte)(255 - i * 3), (byte)(i * 7));
                data[i] = (byte)i;
            }
            byte[] written = Encode(ImageType.XPM, new REImage(70, 1, ImageMode.Indexed8bpp, data, palette));
            string text = Encoding.ASCII.GetString(written);
            Assert.StartsWith("/* XPM */\n", text);
            // With 70 colours the writer must use two characters per pixel, and the header carries
            // two zeros after the four usual fields.
            Assert.Contains("\"70 1 70 2 0 0\",\n", text);
            // Every written byte is checked by AssertPrintable before the text is decoded again
            // and compared pixel by pixel.
            Assert.All(written, AssertPrintable);
            Bitmap read = Decode(ImageType.XPM, written).ToBitmap();
            for (int i = 0; i < palette.Length; i++)
                Assert.Equal(Color.FromArgb(palette[i].R, palette[i].G, palette[i].B).ToArgb(), read.GetPixel(i, 0).ToArgb());
        }

        private static void AssertPrintable(byte b)
        {
            // Only a newline or printable ASCII from space to tilde is allowed.
            Assert.True(b == 0x0A || (b >= 0x20 && b <= 0x7E), "byte " + b);
        }

        /// <summary>
        /// The exception is returned instead of thrown, so WithinTime, which takes a delegate
        /// returning object, can pass it back. Null means the header, which stops after the width,
        /// was accepted.
        /// </summary>
        private static object DecodeCutHeader()
        {
            try
            {
                Decode(ImageType.PBM, Pnm("P4\n13"));
            }
            catch (Exception e)
            {
                return e;
            }
            return null;
        }

        [Fact]
        public void PnmHeaderFieldsEndAtAnyWhitespaceOrAtTheEnd()
        {
            // each read runs within a time limit, so a reader that loops for ever fails the test and does not hang the run
            REImage pbmOnLines = (REImage)CodecImages.WithinTime(delegate { return Decode(ImageType.PBM, Pnm("P4\n13\n5\n", new byte[10])); });
            REImage pgmOnLines = (REImage)CodecImages.WithinTime(delegate { return Decode(ImageType.PGM, Pnm("P5\n7\n4\n255\n", new byte[28])); });
            REImage ppmOnLines = (REImage)CodecImages.WithinTime(delegate { return Decode(ImageType.PPM, Pnm("P6\r\n2\t1\r\n255\n", 1, 2, 3, 4, 5, 6)); });
            Exception cutHeader = (Exception)CodecImages.WithinTime(DecodeCutHeader);
            // The cut header must fail with the same "error stream" message the PNM readers give
            // for other broken input.
            Assert.Contains("error stream", cutHeader.Message);
            Assert.Equal(new Size(13, 5), pbmOnLines.ToBitmap().Size);
            Assert.Equal(new Size(7, 4), pgmOnLines.ToBitmap().Size);
            Assert.Equal(Color.FromArgb(4, 5, 6).ToArgb(), ppmOnLines.ToBitmap().GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void BrokenFilesGiveTheReadersError()
        {
            byte[] junk = Encoding.ASCII.GetBytes("hello, not an image\n");
            foreach (ImageType type in new[] { ImageType.PBM, ImageType.PGM, ImageType.PPM })
                Assert.Contains("error stream", Assert.ThrowsAny<Exception>(() => Decode(type, junk)).Message);
            Assert.IsType<REException>(Assert.ThrowsAny<Exception>(() => Decode(ImageType.XBM, junk)));
            // a header that promises more rows than the file holds
            Assert.Contains("error stream", Assert.ThrowsAny<Exception>(() => Decode(ImageType.PGM, Pnm("P5\n40 40\n255\n", 1, 2))).Message);
            // The XPM text promises 2 rows but holds one, and it has neither the leading comment
            // nor the array line.
            Assert.IsType<REException>(Assert.ThrowsAny<Exception>(() => Decode(ImageType.XPM, Encoding.ASCII.GetBytes("\"2 2 1 1\",\n\"a c #000000\",\n\"aa\"\n"))));
        }
    }
}
