using System;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;
using ImageModel;

namespace Compression
{
    /// <summary>
    /// Decodes a JPEG stream with JpegDecoder2 and turns its samples into a top-down PixelImage
    /// without row padding. JpegDecoder2 gives grey samples as they are; three components come as
    /// signed Y, Cb, Cr (the value less 128) and four components come inverted in that signed form.
    /// The Adobe colour transform says what the components hold: 0 on three components is R, G, B
    /// and 2 on four is YCCK; otherwise three are YCbCr and four are CMYK.
    /// Grey stays grey; RGB, YCbCr, CMYK and YCCK become colour in B,G,R order, as System.Drawing
    /// bitmaps and BMP files hold it; a TIFF option that asks for YCbCr gets Y, Cb, Cr as they are.
    /// </summary>
    internal class JpegReader
    {
        /// <summary>
        /// Hands the quantization and Huffman tables of an abbreviated stream to the decoder; the
        /// next decode uses them for a stream that holds no tables of its own, then drops them.
        /// </summary>
        internal static void LoadTables(int flags, FileIOMgr tables)
        {
            JpegDecoder2.TableSource = tables;
            JpegDecoder2.SavedPosition = flags;
        }

        internal static PixelImage DecodeJFIFStreamCommon(FileIOMgr input, TIFFOption option)
        {
            Chunk chunk;
            try
            {
                chunk = JpegDecoder2.DecodeImage(input);
            }
            finally
            {
                JpegDecoder2.TableSource = null;
            }
            if (chunk == null)
            {
                return null;
            }
            int pixels = chunk.Offset * chunk.Length;
            byte[] source = chunk.Data;
            byte[] data = source;
            bool keepYCbCr = chunk.Index == 3 && option != null && option.ColorSpace == TIFFColorSpace.YCbCr;
            if (keepYCbCr)
            {
                data = new byte[pixels * 3];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (byte)(source[i] ^ 0x80);
                }
            }
            else if (chunk.Index == 3 && chunk.Transform == 0)
            {
                data = new byte[pixels * 3];
                for (int i = 0; i < data.Length; i += 3)
                {
                    data[i] = (byte)(source[i + 2] ^ 0x80);
                    data[i + 1] = (byte)(source[i + 1] ^ 0x80);
                    data[i + 2] = (byte)(source[i] ^ 0x80);
                }
            }
            else if (chunk.Index == 3)
            {
                data = new byte[pixels * 3];
                for (int i = 0; i < data.Length; i += 3)
                {
                    double y = (sbyte)source[i] + 128;
                    double cb = (sbyte)source[i + 1];
                    double cr = (sbyte)source[i + 2];
                    ToRgb(y, cb, cr, out data[i + 2], out data[i + 1], out data[i]);
                }
            }
            else if (chunk.Index == 4)
            {
                data = new byte[pixels * 3];
                for (int i = 0; i < pixels * 4 && chunk.Transform == 2; i += 4)
                {
                    // YCCK: Y, Cb, Cr give R, G, B, and 255 less each is C, M, Y as Adobe CMYK
                    // stores them; they go back in the decoder's form for the loop below.
                    double y = 255 - (source[i] ^ 0x80);
                    double cb = 127 - (source[i + 1] ^ 0x80);
                    double cr = 127 - (source[i + 2] ^ 0x80);
                    byte r, g, b;
                    ToRgb(y, cb, cr, out r, out g, out b);
                    source[i] = (byte)(r ^ 0x80);
                    source[i + 1] = (byte)(g ^ 0x80);
                    source[i + 2] = (byte)(b ^ 0x80);
                }
                for (int i = 0; i < pixels; i++)
                {
                    int black = 255 - (source[i * 4 + 3] ^ 0x80);
                    for (int c = 0; c < 3; c++)
                    {
                        data[i * 3 + 2 - c] = (byte)((255 - (source[i * 4 + c] ^ 0x80)) * black / 255);
                    }
                }
            }
            ImageMode mode = chunk.Index == 1 ? ImageMode.Gray : keepYCbCr ? ImageMode.Rgb : ImageMode.Bgr24;
            PixelBuffer buffer = new PixelBuffer();
            buffer.Values = data;
            return new PixelImage((uint)chunk.Offset, (uint)chunk.Length, ImageFactory.CreatePixelFormat(mode, ByteOrder.LittleEndian),
                new Resolution(), false, false, null, buffer);
        }

        /// <summary>
        /// Y, Cb and Cr, with Cb and Cr less 128, to R, G and B.
        /// </summary>
        private static void ToRgb(double y, double cb, double cr, out byte r, out byte g, out byte b)
        {
            r = Clamp(y + 1.402 * cr);
            g = Clamp(y - 0.344136 * cb - 0.714136 * cr);
            b = Clamp(y + 1.772 * cb);
        }

        private static byte Clamp(double value)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(value)));
        }
    }
}
