using System;
using System.IO;
using System.Net;
using System.Collections.Generic;

using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using Codecs;
using ImageBuffers;

namespace CaldeLin.Imaging.Raster
{
    /// <summary> 
    /// The class of File operation encapsulation. 
    /// 
    /// Use this utility in conjunction with  the codecs(e.x. PngDecoder).
    /// </summary>
    public class REFile
    {
        /// <summary>
        /// Get image object from URL.
        /// </summary>
        /// <returns>The decoded image</returns>
        public static REImage GetImageFromURL(string url, BaseDecoder dec)
        {
            // Any scheme that WebRequest serves works, file:// included. GetResponse throws
            // WebException on failure outside any try block, so network errors reach the caller
            // while decode errors become null.
            WebRequest WebR = WebRequest.Create(url);
            WebResponse response = WebR.GetResponse();
            // The response body is copied fully into memory before decoding, so the decoder never
            // reads from the network directly.
            using (Stream istm = response.GetResponseStream())
                return GetImageFromStream(istm, dec);
        }

        /// <summary>
        /// Get document object from URL.
        /// </summary>
        /// <returns>The decoded document</returns>
        public static BaseDocument GetDocumentFromURL(string url, BaseDecoder dec)
        {
            HttpWebRequest WebR = (HttpWebRequest)WebRequest.Create(url);
            WebResponse response = WebR.GetResponse();
            using (Stream istm = response.GetResponseStream())
                return GetDocumentFromStream(istm, dec);
        }
        /// <summary>
        /// Get image object from InputStream.
        /// </summary>
        /// <returns>The decoded image</returns>
        public static REImage GetImageFromStream(System.IO.Stream stream, BaseDecoder dec)
        {
            // Every failure returns null rather than throwing, including a null or wrong-kind
            // decoder or a null stream.
            REImage iRet = null;
            try
            {
                // The copy happens before the decoder checks, so the source stream is read to its
                // end even when the decoder is rejected.
                System.IO.MemoryStream is1 = FromStream(stream);
                //In case unexpected thing.
                if (dec == null)
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                // check if the decoder is an image decoder or not
                if (!(dec is ImageDecoder))
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                FileIOMgr inputStream1 = new FileIOMgr(is1);
                iRet = (REImage)((ImageDecoder)dec).DecodeImage(inputStream1);
                if (iRet == null)
                    ErrorCodes.Throw(ErrorCodes.UnknownError);
            }
            catch (Exception ex)
            {
                iRet = null;
            }
            return iRet;
        }

        /// <summary>
        /// Get document object from InputStream.
        /// </summary>
        /// <returns>The decoded document</returns>
        public static BaseDocument GetDocumentFromStream(System.IO.Stream stream, BaseDecoder dec)
        {
            // Every failure returns null rather than throwing, the same as GetImageFromStream.
            BaseDocument document = null;
            try
            {
                System.IO.MemoryStream is1 = FromStream(stream);

                //In case unexpected thing.
                if (dec == null)
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                // check if the decoder is a document decoder or not
                if (!(dec is DocumentDecoder))
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                FileIOMgr inputStream1 = new FileIOMgr(is1);
                document = ((DocumentDecoder)dec).DecodeDocument(inputStream1);
                if (document == null)
                    ErrorCodes.Throw(ErrorCodes.UnknownError);
            }
            catch (Exception e)
            {
                document = null;
            }

            return document;
        }

        /// <summary>
        /// A seekable input is rewound to 0 first, so the whole stream is copied whatever its
        /// current position. The copy is read in 8192-byte chunks; for example, 20000 bytes arrive
        /// as 8192, 8192 and 3616. The loop stops only when Read returns 0, because a single Read
        /// may return fewer bytes than asked.
        /// </summary>
        private static MemoryStream FromStream(System.IO.Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            Byte[] buffer = new Byte[8192];

            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);

            int count = 0;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, count);
            }

            // The decoder expects to start reading at the first byte.
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Encode Image object into Stream with the specified Encoder.
        /// </summary>
        /// <returns>The encoded output Stream</returns>
        public static System.IO.MemoryStream GetStreamFromImage(REImage image, BaseEncoder enc)
        {
            // A null result means encoding failed; the message has already been written to the
            // trace log.
            System.IO.MemoryStream output = null;
            try
            {
                output = new System.IO.MemoryStream();
                if (enc == null)
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

                // check if the encoder is an image encoder or not
                if (!(enc is ImageEncoder))
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

                FileIOMgr re = new FileIOMgr(output);
                ((ImageEncoder)enc).EncodeImage(image, re);
                re.Close();
            }
            catch (Exception ex)
            {
                Logging.Logger.WriteTrace(ex.Message);
                output = null;
            }

            return output;
        }

        /// <summary>
        /// Encode Image object into Bytes Array with the specified Encoder.
        /// </summary>
        /// <returns>The encoded output bytes array.</returns>
        public static byte[] GetByteArrayFromImage(REImage image, BaseEncoder enc)
        {
            // Failure yields an empty array, never null.
            System.IO.MemoryStream ms = GetStreamFromImage(image, enc);
            if (ms == null)
                return new byte[0];

            // ToArray copies the whole buffer regardless of Position, and it still works on a
            // MemoryStream that has been closed.
            return ms.ToArray();
        }

        /// <summary>
        /// This method open the image file, which the path is specified.
        /// It will get a suitable decoder from the codec selector for the specified file.
        ///  If can't selector a decoder, this method will throw a exception
        /// </summary>
        /// <param name="filePath">The path of file you wish to open.</param>
        /// <param name="codecSelector">A codec selector,it is usually an instance of the BitmapCodecSelector.</param>
        /// <returns>The opened REImage instance.</returns>
        public static REImage OpenImageFile(string filePath, BaseCodecSelector codecSelector)
        {
            // Unlike the decoder overload, a missing selector or an unmatched file path throws
            // here instead of returning null.
            if (codecSelector == null)
                throw new System.NullReferenceException("Codec Selector can not be null");
            BaseDecoder bdec = codecSelector.GetDecoderByFilePath(filePath);

            if (bdec == null)
                throw new ImageFormatNotSupportedException();
            return OpenImageFile(filePath, bdec);
        }

        /// <summary>
        /// This method will open the Image file with a specified Decoder.
        /// </summary>
        /// <param name="filePath">The path of file you wish to open.</param>
        /// <param name="dec">An Decoder instance, for example, a BMPDecoder</param>
        /// <returns>The opened REImage instance.</returns>
        public static REImage OpenImageFile(string filePath, BaseDecoder dec)
        {
            // acquire license verification
            if (!DebugFlags.IsDebug)
                new LicenseManager(DebugFlags.DefaultLicenseLevel);

            // The licence object is created before the try block, so anything its constructor
            // throws reaches the caller. Debug builds skip it.
            REImage iRet = null;
            try
            {
                //In case unexpected thing.
                if (dec == null)
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

                // check if the decoder is an image decoder or not
                if (!(dec is ImageDecoder))
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

                FileIOMgr fIOMgr = new FileIOMgr();
                try
                {
                    fIOMgr.OpenFile(filePath);
                    // Any failure inside this block, including a missing or unreadable file, yields
                    // null.
                    iRet = (REImage)((ImageDecoder)dec).DecodeImage(fIOMgr);
                }
                finally
                {
                    fIOMgr.Close();
                }
                if (iRet == null)
                    ErrorCodes.Throw(ErrorCodes.UnknownError);
            }
            catch (Exception e)
            {
                iRet = null;
            }
            return iRet;
        }
        
        /// <summary>
        /// This method will open a document file, which the path is specified.
        /// It will get a suitable decoder from the codec selector for the specified file.
        ///  If can't selector a decoder, this method will throw a exception
        /// </summary>
        /// <param name="filePath">The path of image files you wish to open.</param>
        /// <param name="codecSelector">A codec selector,it is usually an instance of the BitmapCodecSelector.</param>
        /// <returns>The opened BaseDocument instance.</returns>
        public static BaseDocument OpenDocumentFile(string filePath, BaseCodecSelector codecSelector)
        {
            // A missing selector or an unmatched file path throws here, while the decoder overload
            // returns null.
            if (codecSelector == null)
                throw new System.NullReferenceException("Codec Selector can not be null");
            BaseDecoder bdec = codecSelector.GetDecoderByFilePath(filePath);
			
			if(bdec == null)
				throw new ImageFormatNotSupportedException();
			return OpenDocumentFile(filePath, bdec);
        }

		/// <summary>
		/// This method open the Document file with a specified Decoder.
		/// </summary>
		/// <param name="filePath">The path of file you wish to open.</param>
		/// <param name="dec">An Decoder instance, for example, a BMPDecoder</param>
		/// <returns>The opened BaseDocument instance.</returns>
		public static BaseDocument OpenDocumentFile(string filePath, BaseDecoder dec)
        {
            BaseDocument document = null;
            try
            {
                //In case unexpected thing.
                if (dec == null)
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                // check if the decoder is a document decoder or not
                if (!(dec is DocumentDecoder))
                    ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);
                // Document decoders receive the path itself and open the file on their own, unlike
                // image decoders, which receive a FileIOMgr.
                document = ((DocumentDecoder)dec).DecodeDocument(filePath);
                if (document == null)
                    ErrorCodes.Throw(ErrorCodes.UnknownError);
            }
            catch (Exception e)
            {
                document = null;
            }

            return document;
        }

        /// <summary>
        /// Save the specified image instance to a file. The encoder is chosen by the codecSelector that depends on the extension of the input filePath.
        /// </summary>
        public static void SaveImageFile(REImage image, string filePath, BaseCodecSelector codecSelector)
		{
            // The encoder is chosen from the output path, so an unknown extension throws before
            // any file is created.
            if (codecSelector == null)
                throw new System.NullReferenceException("Codec Selector can not be null");
            BaseEncoder benc = codecSelector.GetEncoderByFilePath(filePath);
			
			if(benc == null)
				throw new ImageFormatNotSupportedException();
            SaveImageFile(image, filePath, benc);
        }

        /// <summary>
        /// This method save the specified image object into the specified file path.
        /// </summary>
        public static void SaveImageFile(REImage image, string filePath, BaseEncoder enc)
		{
			// Failures are written to the trace log and rethrown to the caller.
			try
			{
				//In case unexpected thing.
				if(enc == null)
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				// check if the encoder is an image encoder or not
				if(!(enc is ImageEncoder))
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				FileIOMgr fIOMgr = new FileIOMgr();
				if(fIOMgr == null)
					throw new ImageFormatException(ErrorCodes.NullObject);
				if(fIOMgr.CreateFile(filePath) != 0)
					ErrorCodes.Throw(ErrorCodes.FailToOpenFile);
				((ImageEncoder)enc).EncodeImage(image, fIOMgr);
				fIOMgr.Close();
			}
			catch(Exception ex)
			{
                Logging.Logger.WriteTrace(ex.Message);
				throw;
			}
		}

        /// <summary>
        /// Save the image object into a document file with the specified encoder.
        /// </summary>
        /// <param name="image">Image to save.</param>
        /// <param name="filePath">Path of the output file.</param>
        /// <param name="enc">Encoder used to save the image.</param>
        public static void SaveDocumentFile(BaseImage image, string filePath, BaseEncoder enc)
        {
            // A single image becomes a one-element list; a null image becomes a list holding one
            // null entry.
            List<BaseImage> lbaseimg = new List<BaseImage>();
            lbaseimg.Add(image);
            SaveDocumentFile(lbaseimg, filePath, enc);
        }

        /// <summary>
        /// This method save the list specified document object into the specified file path.
        /// </summary>
        public static void SaveDocumentFile(List<BaseImage> images, string filePath, BaseEncoder enc)
		{
			// Encoding failures reach the caller, and no trace message is written.
			try
			{
				//first check enc.
				if(enc == null)
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				// check if the encoder is a document encoder or not
				if(!(enc is DocumentEncoder))
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				FileIOMgr fIOMgr = new FileIOMgr();
				if(fIOMgr == null)
					throw new ImageFormatException(ErrorCodes.NullObject);
				if(fIOMgr.CreateFile(filePath) != 0)
					ErrorCodes.Throw(ErrorCodes.FailToOpenFile);
				((DocumentEncoder)enc).EncodeDocument(images, fIOMgr);
				fIOMgr.Close();
			}
			catch(Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Save the specified document instance to a file. Not supported.
		/// </summary>
		public static void SaveDocumentFile(BaseDocument document, string filePath)
		{
			// This always throws; the overload that takes an encoder performs the save.
			throw new FeatureNotSupportException();
		}

		/// <summary>
		/// This method save the specified document object into the specified file path.
		/// </summary>
		public static void SaveDocumentFile(BaseDocument document, string filePath, BaseEncoder enc)
		{
			// Failures are written to the trace log and rethrown.
			try
			{
				//In case unexpected thing.
				if(enc == null)
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				// check if the encoder is a document encoder or not
				if(!(enc is DocumentEncoder))
					ErrorCodes.Throw(ErrorCodes.UnsupportedCodec);

				FileIOMgr fIOMgr = new FileIOMgr();
				if(fIOMgr == null)
					throw new ImageFormatException(ErrorCodes.NullObject);
				if(fIOMgr.CreateFile(filePath) != 0)
					ErrorCodes.Throw(ErrorCodes.FailToOpenFile);
				((DocumentEncoder)enc).EncodeDocument(document, fIOMgr);
				fIOMgr.Close();
			}
			catch(Exception ex)
			{
                Logging.Logger.WriteTrace(ex.Message);
				throw;
			}
		}

    }
}
