using System;
using System.IO;
using ImageModel;
using Compression;
using ImageConversion;
using XmpExtraction;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.PlugIn;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>The image decoder for JPG image.</summary>
    public class JPGDecoder : ImageDecoder
    {
        internal const string JpgDecoderName = "JPGDecoder";

        /// <summary>Default constructor.</summary>
        public JPGDecoder()
            : base(JpgDecoderName)
        {
        }

        /// <overloads>Decodes a (sub)image from a JPEG image.</overloads>
        /// <summary>
        /// Decodes a (sub)image from the JPG stream defined in the I/O manager's stream.
        /// </summary>
        /// <param name="fileIOMgr">The input I/O manager that contain the JPEG bits stream.</param>
        /// <returns>The decoded image.</returns>
        public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
        {
            try
            {
                var callback = JpegReader.DecodeJFIFStreamCommon(fileIOMgr, null);
                if (callback == null)
                {
                    return null;
                }
                else
                {
                    return ImageConverter.ToRasterImage(callback);
                }
            }
            catch (Exception e)
            {
                // Every failure is wrapped as an RECodecException that keeps only the message. A
                // null result from the reader is returned as null and is not thrown.
                throw new RECodecException("Fail to decode the image: " + e.Message);
            }
        }

        /// <summary>
        /// Decodes a (sub)image from the JPG stream defined in the I/O manager's stream.
        /// </summary>
        /// <param name="fileIOMgr">The input I/O manager that contain the JPEG bits stream.</param>
        /// <param name="jpegTbl">JPEG Tables(quantization and huffman)</param>
        /// <returns>The decoded image.</returns>
        public static BaseImage DecodeImage(FileIOMgr fileIOMgr, byte[] jpegTbl)
        {

            if (jpegTbl != null)
            {
                FileIOMgr jpegTableFileIOMgr = new FileIOMgr(new MemoryStream(jpegTbl));
                // The separate tables must be loaded before the image stream is decoded, because
                // the stream relies on them. This call runs outside the try block, so a failure
                // here propagates as the raw exception rather than an RECodecException.
                JpegReader.LoadTables(268435456, jpegTableFileIOMgr);
            }

            try
            {
                PixelImage proc = JpegReader.DecodeJFIFStreamCommon(fileIOMgr, null);
                if (proc == null)
                {
                    return null;
                }
                else
                {
                    return ImageConverter.ToRasterImage(proc);
                }
            }
            catch (Exception e)
            {
                throw new RECodecException("Fail to decode the image: " + e.Message);
            }
        }

        /// <summary>
        /// Decodes the JPEG image in memory buffer.
        /// </summary>
        /// <param name="buf">The buffer to store the JPEG image data.</param>
        /// <returns>The generated baseimage object.</returns>
        public static BaseImage DecodeImage(byte[] buf)
        {
            try
            {
                JPGDecoder dcd = new JPGDecoder();
                // This overload turns any exception, including the RECodecException above, into a
                // null result.
                return dcd.DecodeImage(new FileIOMgr(new MemoryStream(buf)));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Decodes the JPEG image in memory buffer.
        /// </summary>
        /// <param name="buf">The buffer to store the JPEG image data.</param>
        /// <param name="jpegTbl">JPEG Tables(quantization and huffman)</param>
        /// <returns>The generated baseimage object.</returns>
        public static BaseImage DecodeImage(byte[] buf, byte[] jpegTbl)
        {
            try
            {
                return DecodeImage(new FileIOMgr(new MemoryStream(buf)), jpegTbl);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Decodes the JPEG image for TIFF.
        /// In case of error, an exception is thrown with proper description of the error encountered.
        /// </summary>
        /// <param name="fileIOMgr">The input I/O manager that contain the JPEG bits stream.</param>
        /// <param name="jpegTbl">JPEG Tables(quantization and huffman)</param>
        /// <param name="option">The option control for the special color space.</param>
        /// <returns>The decoded image.</returns>
        public static BaseImage DecodeImageForTIFF(FileIOMgr fileIOMgr, byte[] jpegTbl, TIFFOption option)
        {
            if (jpegTbl != null)
            {
                FileIOMgr jpegTableFileIOMgr = new FileIOMgr(new MemoryStream(jpegTbl));
                // The tables are loaded outside the try block, just as in DecodeImage with tables.
                JpegReader.LoadTables(268435456, jpegTableFileIOMgr);
            }

            try
            {
                // The option is passed to the reader, while the non-TIFF paths pass null.
                PixelImage proc = JpegReader.DecodeJFIFStreamCommon(fileIOMgr, option);
                if (proc == null)
                {
                    return null;
                }
                else
                {
                    return ImageConverter.ToRasterImage(proc);
                }
            }
            catch (Exception e)
            {
                throw new RECodecException("Fail to decode the image: " + e.Message);
            }
        }

        /// <summary>
        /// Decodes the JPEG image for TIFF in memory buffer.
        /// </summary>
        /// <param name="buf">The buffer to store the JPEG image data.</param>
        /// <param name="jpegTbl">The quantization table in the buffer.</param>
        /// <param name="option">The option control for the special color space.</param>
        /// <returns>The decoded BaseImage object. </returns>
        public static BaseImage DecodeImageForTIFF(byte[] buf, byte[] jpegTbl, TIFFOption option)
        {
            try
            {
                return DecodeImageForTIFF(new FileIOMgr(new MemoryStream(buf)), jpegTbl, option);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Get the JPEG segments list from the image directed by the IO manager.
        /// </summary>
        /// <param name="fileIOMgr">The input I/O manager that contain the JPEG bits stream.</param>
        /// <returns>The JPEG segments in the image stream.</returns>
        public static JPGSegmentMgr GetSegmentMgr(FileIOMgr fileIOMgr)
        {
            try
            {
                // A parse failure gives null instead of an exception.
                return JpegParser.TryParse(fileIOMgr);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Get the JPEG segments list from the specified memory buffer.
        /// </summary>
        /// <param name="buf">The memory buffer that contains the JPEG image tbits stream.</param>
        /// <returns>The JPEG segments in the image stream.</returns>
        public static JPGSegmentMgr GetSegmentMgr(byte[] buf)
        {
            try
            {
                MemoryStream memStream = new MemoryStream(buf);
                FileIOMgr fileIOMgr = new FileIOMgr(memStream);

                return JpegParser.TryParse(fileIOMgr);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Get the metadata of this image file.
        /// Now it can't support decoding JPEG image file for its meta information.
        /// </summary>
        /// <param name="fileIOMgr">The I/O manager that contains the image file.</param>
        /// <returns>The metadata contained in the image file.</returns>
        public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
        {
            throw new RECodecException("The method or operation is not supported for JPG decoder.");
        }

        /// <overloads>Gets the XMP metadata stored in a JPEG image.</overloads>
        /// <summary>Gets the XMP metadata stored in the JPEG image located in the stream of input I/O manager.</summary>
        /// <param name="fileIOMgr">I/O manager that contains the JPEG image.</param>
        /// <returns>The JPEG XMP Metadata.</returns>
        public override string GetXMPMetadata(FileIOMgr fileIOMgr)
        {
            try
            {
                // Any failure during extraction gives null, so null means either no XMP or
                // unreadable data.
                return XmpExtractor.ReadJpegXmp(fileIOMgr);
            }
            catch (Exception e)
            {
            }

            return null;
        }

        private static void RevertCMYK(byte[] s, int i, byte[] d, int k, int j)
        {
            int r = 255 - s[i];
            int g = 255 - s[i + 1];
            int b = 255 - s[i + 2];
            int c = 255 - s[i + 3];
            // The fourth byte scales the other three. For example, with c = 255 the factor is 1,
            // the sum reaches at least 255, and every output channel becomes 0.
            float factor = c / 255.0f;
            // Output channel 0 is taken from input channel 2 and output channel 2 from channel 0,
            // so red and blue are swapped in the result. Each value is clamped at 255 before it is
            // subtracted.
            byte r1 = (byte)(255.0f - Math.Min(255.0f, (b * factor + c)));
            byte g1 = (byte)(255.0f - Math.Min(255.0f, (g * factor + c)));
            byte b1 = (byte)(255.0f - Math.Min(255.0f, (r * factor + c)));

            d[k] = r1;
            d[k + 1] = g1;
            d[k + 2] = b1;
        }
    }
}
