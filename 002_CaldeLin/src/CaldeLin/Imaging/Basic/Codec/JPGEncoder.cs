/*
 * Encodes an REImage as JPEG by first converting it to a PixelImage with 8-bit RGB pixels and
 * passing that to JpegWriter.EncodeImage. The stream overload writes to the caller's FileIOMgr and
 * lets every exception propagate. The other overload writes to a private MemoryStream and returns
 * the JpegParser.TryParse result, or null on any exception. ConvertREImageToBaseImage picks one of
 * the private per-mode converters by image mode and otherwise falls back to
 * ImageConverter.FromRasterImage. Each per-mode converter fills a 3-byte-per-pixel buffer with
 * rows padded to a multiple of 4 bytes, reorders or expands channels, and reverses row order when
 * the source has UpsideDown set.
 */
using System;
using System.IO;
using ImageModel;
using Compression;
using ImageConversion;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>The image encoder for JPG image.</summary>
    public class JPGEncoder : ImageEncoder
    {
        /// <summary>
        /// Name handed to the ImageEncoder base constructor.
        /// </summary>
        internal const string JpgEncoderName = "JPGEncoder";

        /// <summary>Default constructor.</summary>
        public JPGEncoder()
            : base(JpgEncoderName)
        {
        }

        /// <summary>
        /// Encode the source image in JPEG format and output to the destination file I/O manager.
        /// </summary>
        /// <param name="image">The source image to be encoded.</param>
        /// <param name="fileIOMgr">The I/O manager to output the encoded data.</param>
        public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
        {
            try
            {
                // The cast requires an REImage; any other BaseImage type fails here with an
                // InvalidCastException.
                PixelImage iImage = ConvertREImageToBaseImage((REImage)image);

                // Null can only come from the ImageConverter.FromRasterImage fallback, since every
                // per-mode converter either returns a new PixelImage or throws.
                if (iImage == null)
                {
                    throw new Exception("Unsupported Image Mode");
                }

                // Every failure in this method, the unsupported-mode exception above included,
                // reaches the caller.
                JpegWriter.EncodeImage(iImage, fileIOMgr);
            }
            catch (Exception ex)
            {
                // A bare throw passes on the original exception with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Encode the source image in JPEG format and output to the destination file I/O manager.
        /// </summary>
        /// <param name="image">The source image to be encoded.</param>
        /// <returns>The generated JPEG segments list.</returns>
        public JPGSegmentMgr EncodeImage(BaseImage image)
        {
            // Unlike the stream overload, every failure here, the cast and the unsupported-mode
            // case included, ends in a null return rather than an exception.
            try
            {
                // The encoded bytes live only in this stream and leave the method solely as the
                // parsed segment list.
                MemoryStream memStream = new MemoryStream();
                FileIOMgr fileIOMgr = new FileIOMgr(memStream);

                PixelImage iImage = ConvertREImageToBaseImage((REImage)image);

                if (iImage == null)
                {
                    throw new Exception("Unsupported Image Mode");
                }

                JpegWriter.EncodeImage(iImage, fileIOMgr);

                // The parser reads the same FileIOMgr the writer has just filled.
                return JpegParser.TryParse(fileIOMgr);
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the image mode. Modes that are not listed, such as Monochrome or RGB, go
        /// to ImageConverter.FromRasterImage, whose result may be null.
        /// </summary>
        static PixelImage ConvertREImageToBaseImage(REImage reImg)
        {
            PixelImage iImg = null;
            if (reImg.GetImageMode() == ImageMode.Grayscale)
            {
                iImg = _REImage2BaseImage_Gray(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.Palette)
            {
                iImg = _REImage2BaseImage_Palette(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.Index8)
            {
                iImg = _REImage2BaseImage_Index8(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.BGR)
            {
                iImg = _REImage2BaseImage_BGR(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.BGRA
                || reImg.GetImageMode() == ImageMode.ABGR
                || reImg.GetImageMode() == ImageMode.ARGB
                || reImg.GetImageMode() == ImageMode.RGBA)
            {
                iImg = _REImage2BaseImage_ARGB(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.Y10
                || reImg.GetImageMode() == ImageMode.Y11
                || reImg.GetImageMode() == ImageMode.YC10)
            {
                iImg = _REImage2BaseImage_YC(reImg);
            }
            else if (reImg.GetImageMode() == ImageMode.RGB555
                || reImg.GetImageMode() == ImageMode.RGB565
                || reImg.GetImageMode() == ImageMode.BGR565
                || reImg.GetImageMode() == ImageMode.ARGB1555)
            {
                iImg = _REImage2BaseImage_16bppMode(reImg);
            }
            else
            {
                // Only this branch can produce null.
                iImg = ImageConverter.FromRasterImage(reImg);
            }

            return iImg;
        }

        /// <summary>
        /// Builds an RGB pixel by copying each gray byte into all three channels, so gray 128
        /// becomes 128,128,128.
        /// </summary>
        static PixelImage _REImage2BaseImage_Gray(REImage reImg)
        {
            // The mode check repeats the dispatcher's, so a direct call with another mode throws
            // instead of misreading the buffer.
            if (reImg.GetImageMode() != ImageMode.Grayscale)
            {
                throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();

            // The target pixel format is always RGB, whatever the source mode, so the JPEG writer
            // sees one layout.
            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            int reRowStride = reImg.RowStride;
            // The expression rounds the 3-byte row up to a multiple of 4: width 5 gives 15 bytes,
            // rounded to 16. The loop assumes CreateImageData laid out its buffer with this same
            // padded stride.
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                // Source offsets use the image's own RowStride, so any padding at the end of a
                // source row is skipped; GetImageDataBytes must return rows laid out with that
                // stride.
                int srcRowBase = row * reRowStride;
                // With UpsideDown set, source row 0 lands in the last destination row: for h = 4,
                // row 0 goes to row 3 and row 3 to row 0.
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col];
                    rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col];
                    rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col];
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Converts 4-bit palette indices, two pixels per byte, into RGB through the image palette.
        /// </summary>
        static PixelImage _REImage2BaseImage_Palette(REImage reImg)
        {
            if (reImg.GetImageMode() != ImageMode.Palette)
            {
                throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();

            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            RColor[] palette = reImg.GetColorPalette();
            // A null or empty palette throws, because no index could be resolved.
            if (palette == null || palette.Length == 0)
            {
                throw new Exception("Missing Palette in Image Mode " + reImg.GetImageMode().ToString());
            }

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    int recVal = 0;
                    // Even columns take the high nibble and odd columns the low one: byte 0x3A
                    // gives index 3 for column 0 and index 10 for column 1.
                    if ((col % 2) == 0)
                    {
                        recVal = (0xF0 & data[srcRowBase + col / 2]) >> 4;
                    }
                    else
                    {
                        recVal = 0x0F & data[srcRowBase + col / 2];
                    }
                    // An index past the palette's end writes nothing, so that pixel keeps whatever
                    // CreateImageData put in the buffer.
                    if (recVal < palette.Length)
                    {
                        rowData.Values[dstRowBase + col * 3 + 0] = palette[recVal].R;
                        rowData.Values[dstRowBase + col * 3 + 1] = palette[recVal].G;
                        rowData.Values[dstRowBase + col * 3 + 2] = palette[recVal].B;
                    }
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Converts one-byte palette indices into RGB; with a 16-entry palette, index 200 fails the
        /// bound check below and is skipped.
        /// </summary>
        static PixelImage _REImage2BaseImage_Index8(REImage reImg)
        {
            if (reImg.GetImageMode() != ImageMode.Index8)
            {
                throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();

            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            RColor[] palette = reImg.GetColorPalette();
            if (palette == null || palette.Length == 0)
            {
                throw new Exception("Missing Palette in Image Mode " + reImg.GetImageMode().ToString());
            }

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    // One source byte per pixel, so the index can range from 0 to 255.
                    int recVal = data[srcRowBase + col];
                    if (recVal < palette.Length)
                    {
                        rowData.Values[dstRowBase + col * 3 + 0] = palette[recVal].R;
                        rowData.Values[dstRowBase + col * 3 + 1] = palette[recVal].G;
                        rowData.Values[dstRowBase + col * 3 + 2] = palette[recVal].B;
                    }
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Reverses the byte order of each 3-byte pixel.
        /// </summary>
        static PixelImage _REImage2BaseImage_BGR(REImage reImg)
        {
            if (reImg.GetImageMode() != ImageMode.BGR)
            {
                throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] reData = reImg.GetImageDataBytes();

            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;

            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    // Source bytes B,G,R = 10,20,30 become destination bytes 30,20,10, so red ends
                    // up first.
                    rowData.Values[dstRowBase + col * 3 + 0] = reData[srcRowBase + col * 3 + 2];
                    rowData.Values[dstRowBase + col * 3 + 1] = reData[srcRowBase + col * 3 + 1];
                    rowData.Values[dstRowBase + col * 3 + 2] = reData[srcRowBase + col * 3 + 0];
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Drops the alpha byte of each 4-byte pixel and writes the three color bytes in
        /// red-green-blue order; alpha is discarded, not blended.
        /// </summary>
        static PixelImage _REImage2BaseImage_ARGB(REImage reImg)
        {
            ImageMode mode = reImg.GetImageMode();
            if (mode != ImageMode.ARGB && mode != ImageMode.ABGR
                && mode != ImageMode.RGBA && mode != ImageMode.BGRA)
            {
                throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();

            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    // Only the byte positions differ between modes: ARGB copies bytes 1 to 3 in
                    // order, ABGR copies them reversed, RGBA copies bytes 0 to 2 in order, and
                    // BGRA copies them reversed.
                    switch (mode)
                    {
                        case ImageMode.ARGB:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 1];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 2];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 3];
                            break;
                        case ImageMode.ABGR:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 3];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 2];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 1];
                            break;
                        case ImageMode.RGBA:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 0];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 1];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 2];
                            break;
                        case ImageMode.BGRA:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 2];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 1];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 0];
                            break;
                    }
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Expands 16-bit packed pixels to 8 bits per channel through the ColorLookup tables.
        /// </summary>
        static PixelImage _REImage2BaseImage_16bppMode(REImage reImg)
        {
            ImageMode mode = reImg.GetImageMode();
            switch (mode)
            {
                case ImageMode.RGB555:
                case ImageMode.RGB565:
                case ImageMode.BGR565:
                // ARGB1555 is read exactly like RGB555 below, and its top bit never reaches the
                // output.
                case ImageMode.ARGB1555: // alpha channel is ignored
                    break;
                default:
                    throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }

            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();
            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    // The byte at offset 0 is the high byte and the byte at offset 1 the low byte.
                    // Bytes 0x7C,0x00 give 0x7C00, whose RGB555 red field (0x7C00 >> 10) & 0x1F is
                    // 31, while green and blue are 0.
                    ushort val = (ushort)(data[srcRowBase + col * 2 + 1] + (data[srcRowBase + col * 2 + 0] << 8));
                    switch (mode)
                    {
                        case ImageMode.RGB555: // high bit is not in use
                        case ImageMode.ARGB1555: // alpha channel is ignored                            
                            // The 0x1F mask keeps each field in 0..31, within the 5-bit table's
                            // index range, and drops bit 15.
                            rowData.Values[dstRowBase + col * 3 + 0] = ColorLookup.Expand5To8[(val >> 10) & 0x1F];
                            rowData.Values[dstRowBase + col * 3 + 1] = ColorLookup.Expand5To8[(val >> 5) & 0x1F];
                            rowData.Values[dstRowBase + col * 3 + 2] = ColorLookup.Expand5To8[(val >> 0) & 0x1F];
                            break;
                        case ImageMode.RGB565:
                            // In RGB565, red takes the top 5 bits, green the middle 6 bits through
                            // the 6-bit table, and blue the low 5 bits.
                            rowData.Values[dstRowBase + col * 3 + 0] = ColorLookup.Expand5To8[(val >> 11) & 0x1F];
                            rowData.Values[dstRowBase + col * 3 + 1] = ColorLookup.Expand6To8[(val >> 5) & 0x3F];
                            rowData.Values[dstRowBase + col * 3 + 2] = ColorLookup.Expand5To8[(val >> 0) & 0x1F];
                            break;
                        case ImageMode.BGR565:
                            // BGR565 swaps the red and blue field positions of RGB565, so red
                            // comes from the low 5 bits.
                            rowData.Values[dstRowBase + col * 3 + 0] = ColorLookup.Expand5To8[(val >> 0) & 0x1F];
                            rowData.Values[dstRowBase + col * 3 + 1] = ColorLookup.Expand6To8[(val >> 5) & 0x3F];
                            rowData.Values[dstRowBase + col * 3 + 2] = ColorLookup.Expand5To8[(val >> 11) & 0x1F];
                            break;
                    }
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }

        /// <summary>
        /// Reads 4-byte pixels, skips the first byte of each and writes the other three in one of
        /// two orders.
        /// </summary>
        static PixelImage _REImage2BaseImage_YC(REImage reImg)
        {
            ImageMode mode = reImg.GetImageMode();
            switch (mode)
            {
                case ImageMode.Y10:
                case ImageMode.Y11:
                case ImageMode.YC10:
                    break;
                default:
                    throw new Exception("Unmatched Image Mode: " + reImg.GetImageMode().ToString());
            }


            ImageMode lightMode = ImageMode.RGB;
            int w = reImg.GetWidth();
            int h = reImg.GetHeight();
            byte[] data = reImg.GetImageDataBytes();

            PixelFormat rawMode = ImageFactory.CreatePixelFormat(lightMode, ByteOrder.LittleEndian);
            Resolution resVal = new Resolution(reImg.GetResolutionHori(), reImg.GetResolutionVert());
            PixelBuffer rowData = ImageFactory.CreateImageData((uint)w, (uint)h, rawMode, true);

            int reRowStride = reImg.RowStride;
            int iRowStride = (w * 3 + 3) / 4 * 4;
            for (int row = 0; row < h; row++)
            {
                int srcRowBase = row * reRowStride;
                int dstRowBase = (reImg.UpsideDown ? (h - 1 - row) : row) * iRowStride;
                for (int col = 0; col < w; col++)
                {
                    // Y10 and YC10 copy bytes 1 to 3 in order; Y11 copies the same bytes reversed,
                    // so byte 3 becomes the first output byte.
                    switch (mode)
                    {
                        case ImageMode.Y10:
                        case ImageMode.YC10:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 1];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 2];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 3];
                            break;
                        case ImageMode.Y11:
                            rowData.Values[dstRowBase + col * 3 + 0] = data[srcRowBase + col * 4 + 3];
                            rowData.Values[dstRowBase + col * 3 + 1] = data[srcRowBase + col * 4 + 2];
                            rowData.Values[dstRowBase + col * 3 + 2] = data[srcRowBase + col * 4 + 1];
                            break;
                    }
                }
            }

            return new PixelImage((uint)w, (uint)h, rawMode, resVal, true, false, null, rowData);
        }
    }
}
