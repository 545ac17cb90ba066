using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Text;
using CaldeLin.Imaging.Basic.Core;
using TextSearchCache;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
	/// This class is the base class for all support document format.
	/// You can use this class to call the common methods listed as below:
	/// GetPageCount()
	/// GetPage()
	/// Save()
	/// ConvertToDocument()
    /// </summary>
    public abstract class BaseDocument
    {
        private bool saveSVGJson;

        public bool SaveSVGJson
        {
            get { return saveSVGJson; }
            set { saveSVGJson = value; }
        }
        /// <summary>
        /// Get the document type.
        /// </summary>
        /// <returns>document type</returns>
        public abstract DocumentType GetDocumentType();

        /// <summary>
        /// Get how many pages that the document has.
        /// </summary>
        /// <returns>Coutn of pages</returns>
        public abstract int GetPageCount();

        /// <summary>
        /// Check the page exists in document or not.
        /// </summary>
        /// <returns>true or false</returns>
        public abstract bool IsPageExist(int pageIdx);

        /// <summary>
        /// Check the page has been loaded in document or not.
        /// </summary>
        /// <returns>true or false</returns>
        public abstract bool IsPageLoaded(int pageIdx);

        /// <summary>
        /// Get the page from document.
        /// </summary>
        /// <returns>Page to get</returns>
        public abstract BasePage GetPage(int pageIdx);

        /// <summary>
        /// Save document to local file system with the specific path.
        /// </summary>
        /// <param name="filePath">file path</param>
        public abstract void Save(string filePath);

        /// <summary>
        /// Save document to stream
        /// </summary>
        /// <param name="stream">document stream</param>
        public abstract void SaveToStream(Stream stream);

        public abstract byte[] SaveToBytes();

        /// <summary>
        ///  Convert document to anther type.
        /// </summary>
        /// <param name="targetType">the target type to convert.</param>
        /// <param name="stream">the output stream</param>
        public abstract void ConvertToDocument(DocumentType targetType, Stream stream);

        /// <summary>
        ///  Convert document to anther type.
        /// </summary>
        /// <param name="targetType">the target type to convert.</param>
        /// <param name="filePath">the output file path</param>
        public abstract void ConvertToDocument(DocumentType targetType, string filePath);

        /// <summary>
        ///  Convert document to anther type.
        /// </summary>
        /// <param name="targetType">the target type to convert.</param>
        /// <param name="compression">the target compression to convert.</param>
        /// <param name="filePath">the output file path</param>
        public abstract void ConvertToDocument(DocumentType targetType, ImageCompress compression, string filePath);

        public abstract void ConvertToDocument(DocumentType targetType, ImageCompress compression, Stream desStream);

        public abstract void ConvertToDocument(DocumentType targetType, float zoomValue, string filePath);

        public abstract void ConvertToDocument(DocumentType targetType, float zoomValue, Stream desStream);

        public abstract void ConvertToDocument(DocumentType targetType, int resolution, string filePath);

        public abstract void ConvertToDocument(DocumentType targetType, int resolution, Stream desStream);

        public abstract void ConvertToDocument(DocumentType targetType, Stream desStream, ImageOutputOption options);

        public abstract void ConvertToDocument(DocumentType targetType, string filePath, ImageOutputOption options);

        /// <summary>
        /// Convert the document to target images.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="streams">array of streams stored images.</param>
        public abstract void ConvertToImages(ImageType targetType, Stream[] streams);
        /// <summary>
        /// Formats without an implementation throw here rather than silently doing nothing.
        /// </summary>
        public virtual void ConvertToImages(ImageType targetType, ImageOutputOption option, String directory, String fileName)
        {
            throw new Exception("This method is not implemented!!");
        }

        public virtual void ConvertToImages(ImageType targetType, ImageOutputOption option, Stream[] streams)
        {
            throw new Exception("This method is not implemented!!");
        }

        /// <summary>
        /// Convert the document to target images with specified zoomValue.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="zoomValue">The zoom value to specify the image size.</param>
        /// <param name="streams">array of streams stored images.</param>
        public abstract void ConvertToImages(ImageType targetType, float zoomValue, Stream[] streams);
        /// <summary>
        /// Convert the document to target images with specified resolution.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="resolution">Resolution to generate images.</param>
        /// <param name="streams">array of streams stored images.</param>
        public abstract void ConvertToImages(ImageType targetType, int resolution, Stream[] streams);
        /// <summary>
        /// Convert the document to target images.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="directory">directory to store the images.</param>
        /// <param name="fileName">file name of the output images.</param>
        public abstract void ConvertToImages(ImageType targetType, string directory, string fileName);
        /// <summary>
        /// Convert the document to target images with specified zoomValue.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="zoomValue">The zoom value to specify the image size.</param>
        /// <param name="directory">directory to store the images.</param>
        /// <param name="fileName">file name of the output images.</param>
        public abstract void ConvertToImages(ImageType targetType, float zoomValue, string directory, string fileName);
        /// <summary>
        /// Convert the document to target images with specified resolution.
        /// </summary>
        /// <param name="targetType">target image type.</param>
        /// <param name="resolution">Resolution to generate images.</param>
        /// <param name="directory">directory to store the images.</param>
        /// <param name="fileName">file name of the output images.</param>
        public abstract void ConvertToImages(ImageType targetType, int resolution, string directory, string fileName);

        /// <summary>
        /// Convert the document to target vector images with specified output path.
        /// </summary>
        /// <param name="targetType">target context type.</param>
        /// <param name="directory">directory to store the images.</param>
        /// <param name="fileName">file name of the output images.</param>
        /// <param name="type">relative type.</param>
        public abstract void ConvertToVectorImages(ContextType targetType, string directory, string fileName, RelativeType type);

        /// <summary>
        /// The default does nothing and writes no output.
        /// </summary>
        public virtual void ConvertToVectorImages(ContextType targetType, String directory, string fileName, RelativeType type, RELength width, RELength height)
        {
        }

        public virtual void ConvertToHtml(String directory, string fileName, RelativeType type)
        {
        }

        /// <summary>
		/// Update the page in document.
		/// </summary>
		/// <param name="newPage">new page to be updated.</param>
		/// <param name="pageIdx">index of the page to replace.</param>
		public abstract int UpdatePage(BasePage newPage, int pageIdx);

        /// <summary>
        /// Duplicate the page to document.
        /// </summary>
        /// <param name="pageIdx">index of the page to be duplicated.</param>
        public abstract BasePage DuplicatePage(int pageIdx);

        /// <summary>
        /// Append a document at the end of this document.
        /// </summary>
        /// <param name="appendDoc">document to be appended.</param>
        public abstract int AppendDocument(BaseDocument appendDoc);

        /// <summary>
        /// Get a new page to be added in document.
        /// </summary>
        /// <returns>New page</returns>
        public abstract BasePage GetNewPage();

        /// <summary>
        /// Add a page to document.
        /// </summary>
        /// <param name="newPage">New Page to add in document</param>
        public abstract void AddPage(BasePage newPage);

        /// <summary>
        /// Add a page to document.
        /// </summary>
        /// <param name="pages">array of pages</param>
        public abstract void AddPages(BasePage[] pages);

        /// <summary>
        /// Insert a page to document at specified offset.
        /// </summary>
        /// <param name="page">New Page to insert in document</param>
        /// <param name="pageOffset">page offset where the new page inserted to</param>
        public abstract void InsertPage(BasePage page, int pageOffset);

        /// <summary>
        /// Insert pages to document at specified offset.
        /// </summary>
        /// <param name="pages">pages to insert in document</param>
        /// <param name="pageOffset">page offset where the new pages inserted to</param>
        public abstract void InsertPages(BasePage[] pages, int pageOffset);

        /// <summary>
        /// Delete a page to document at specified offset position.
        /// </summary>
        /// <param name="pageOffset">page offset where the page need to be deleted to</param>
        public abstract void DeletePage(int pageOffset);

        /// <summary>
        /// Delete pages from document at specified offset position.
        /// </summary>
        /// <param name="pageOffset">page offset where the page need to be deleted to</param>
        /// <param name="pageCount">count of pages to delete</param>
        public abstract void DeletePages(int pageOffset, int pageCount);

        /// <summary>
        /// sort the pages in document with the ordered index.
        /// </summary>
        /// <param name="pageOrders">index in array</param>
        public abstract void SortPage(int[] pageOrders);

        /// <summary>
        /// swap two pages in document.
        /// </summary>
        /// <param name="pageIndex1">page index to be swaped</param>
        /// <param name="pageIndex2">page index to be swaped with</param>
        public abstract void SwapTwoPages(int pageIndex1, int pageIndex2);

        /// <summary>
        /// Extract pages from document.
        /// </summary>
        /// <param name="extractIds">page indexes to be extracted</param>
        /// <param name="filePath">file path of the extracted document</param>
        public abstract void ExtractPages(int[] extractIds, string filePath);

        public abstract void ExtractPages(int[] extractIds, Stream stream);

        /// <summary>
        /// Get document outline
        /// </summary>
        /// <returns></returns>
        public abstract REOutline GetOutline();

        /// <summary>
        /// Burnning the document annotations
        /// </summary>
        public abstract void BurnAnnotation();

        /// <summary>
        /// Dispose document to release resource.
        /// </summary>
        public abstract void Dispose();

        public abstract BaseDocument Clone();

        #region Check Document Type Macro

        public static Boolean IsPDFDocument(Stream stream)
        {
            Boolean check = false;
            // Every probe saves the caller's position and seeks back to it afterwards, so that
            // probes can be chained on one stream.
            long orgPos = stream.Position;

            if (stream.Position != 0)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            try
            {
                byte[] buffer = new byte[4];
                // A short read leaves zero bytes in the buffer, which do not match, so a stream
                // under four bytes reports false.
                stream.Read(buffer, 0, 4);
                if (buffer[0] == 0x25 && buffer[1] == 0x50 && buffer[2] == 0x44 && buffer[3] == 0x46)
                {
                    check = true;
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsTIFFDocument(Stream stream)
        {
            Boolean check = false;
            long orgPos = stream.Position;
            try
            {
                byte[] buffer = new byte[2];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(buffer, 0, 2);
                // The two byte-order marks of a TIFF header are "II" and "MM". Only these first
                // two bytes are checked.
                if (new ASCIIEncoding().GetString(buffer).Equals("II") || new ASCIIEncoding().GetString(buffer).Equals("MM"))
                {
                    check = true;
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsDICOMDocument(Stream stream)
        {
            Boolean check = false;
            long orgPos = stream.Position;
            try
            {
                byte[] buffer = new byte[4];
                // The DICOM marker follows a 128-byte preamble, so a file shorter than 132 bytes
                // does not match.
                stream.Seek(128, SeekOrigin.Begin);
                stream.Read(buffer, 0, 4);
                if (new ASCIIEncoding().GetString(buffer).Equals("DICM"))
                {
                    check = true;
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsDOCXDocument(Stream stream)
        {
            Boolean check = false;
            long orgPos = stream.Position;

            try
            {
                if (IsOfficeDocument(stream))
                {
                    // Package.Open reads the whole ZIP directory. Part URIs are compared against
                    // the main part path, which identifies a Word document.
                    ZipPackage package = (ZipPackage)Package.Open(stream);
                    PackagePartCollection parts = package.GetParts();
                    foreach (PackagePart part in parts)
                    {
                        if (part.Uri.Equals(new Uri(@"/word/document.xml", UriKind.Relative)))
                        {
                            check = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsXLSXDocument(Stream stream)
        {
            Boolean check = false;
            long orgPos = stream.Position;

            try
            {
                if (IsOfficeDocument(stream))
                {
                    ZipPackage package = (ZipPackage)Package.Open(stream);
                    PackagePartCollection parts = package.GetParts();
                    foreach (PackagePart part in parts)
                    {
                        if (part.Uri.Equals(new Uri(@"/xl/workbook.xml", UriKind.Relative)))
                        {
                            check = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsPPTXDocument(Stream stream)
        {
            Boolean check = false;
            long orgPos = stream.Position;

            try
            {
                if (IsOfficeDocument(stream))
                {
                    ZipPackage package = (ZipPackage)Package.Open(stream);
                    PackagePartCollection parts = package.GetParts();
                    foreach (PackagePart part in parts)
                    {
                        if (part.Uri.Equals(new Uri(@"/ppt/presentation.xml", UriKind.Relative)))
                        {
                            check = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsOfficeDocument(Stream stream)
        {
            // This check starts as true and becomes false only on a mismatch, so an exception
            // thrown during reading reports a match.
            Boolean check = true;
            long orgPos = stream.Position;

            if (stream.Position != 0)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            try
            {
                /*
                 ver 2007
                 * 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x06, 0x00, 0x08, 0x00,

                ver 2003
                 * 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x00, 0x00, 0x08, 0x00,

                ver 1997-2000
                 * 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x00, 0x00, 0x00, 0x00,
                 */

                int[] bytes_2007 = new int[] { 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x06, 0x00, 0x08, 0x00 };
                int[] bytes_2003 = new int[] { 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x00, 0x00, 0x08, 0x00 };
                int[] bytes_1997 = new int[] { 0x50, 0x4B, 0x03, 0x04, 0x14, 0x00, 0x00, 0x00, 0x00, 0x00 };

                // Each of the 10 bytes may match any of the three patterns independently, so mixed
                // sequences also pass. ReadByte returns -1 at end of stream, which matches no
                // pattern, so a stream shorter than 10 bytes fails.
                for (int i = 0; i < 10; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != bytes_2007[i] && bit != bytes_2003[i] && bit != bytes_1997[i])
                    {
                        check = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsDOCDocument(Stream stream)
        {
            Boolean check = true;
            long orgPos = stream.Position;

            try
            {
                if (IsOffice2003Document(stream))
                {
                    // The read starts at Length - 480. If the Word 97-2003 name is not found there,
                    // a second name is checked at absolute offset 2080.
                    stream.Seek(-480, SeekOrigin.End);
                    string docVersion = "Microsoft Word 97-2003";
                    for (int i = 0; i < docVersion.Length; i++)
                    {
                        int bit = stream.ReadByte();
                        if (bit != docVersion[i])
                        {
                            docVersion = "Microsoft Word 6.0 Document";
                            if (stream.Length <= 2080)
                            {
                                // A stream too short to hold the second name at offset 2080 is
                                // rejected.
                                check = false;
                                break;
                            }
                            stream.Seek(2080, SeekOrigin.Begin);
                            for (i = 0; i < docVersion.Length; i++)
                            {
                                bit = stream.ReadByte();
                                if (bit != docVersion[i])
                                {
                                    check = false;
                                    break;
                                }
                            }
                            // The break also ends the outer loop, so check tells whether the
                            // second name matched.
                            break;
                        }
                    }
                }
                else
                {
                    check = false;
                }
            }
            catch (Exception)
            {
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsPPTDocument(Stream stream)
        {
            Boolean check = true;
            long orgPos = stream.Position;

            try
            {
                if (IsOffice2003Document(stream))
                {
                    // The read starts at Length - 512. The name is compared one character per two
                    // bytes, skipping each high byte as in little-endian UTF-16 text.
                    stream.Seek(-512, SeekOrigin.End);
                    string docVersion = "PowerPoint Document";
                    for (int i = 0; i < docVersion.Length; i++)
                    {
                        int bit = stream.ReadByte();
                        if (bit != docVersion[i])
                        {
                            check = false;
                            break;
                        }
                        stream.ReadByte();
                    }
                }
                else
                {
                    check = false;
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsXLSDocument(Stream stream)
        {
            Boolean check = true;
            long orgPos = stream.Position;

            try
            {
                if (IsOffice2003Document(stream))
                {
                    // The read starts at Length - 672. It compares a single-byte name.
                    stream.Seek(-672, SeekOrigin.End);
                    string docVersion = "Microsoft Office Excel 2003 Worksheet";
                    for (int i = 0; i < docVersion.Length; i++)
                    {
                        int bit = stream.ReadByte();
                        if (bit != docVersion[i])
                        {
                            check = false;
                            break;
                        }
                    }
                }
                else
                {
                    check = false;
                }
            }
            catch (Exception)
            {
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsOffice2003Document(Stream stream)
        {
            Boolean check = true;
            long orgPos = stream.Position;

            if (stream.Position != 0)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            try
            {
                int[] bytes_2003 = new int[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

                for (int i = 0; i < 8; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != bytes_2003[i])
                    {
                        check = false;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }

        public static Boolean IsODTDocument(Stream stream)
        {
            Boolean check = true;
            // The stream is rewound before orgPos is read, so the caller's position is not
            // restored. On a mismatch or an exception the method returns without seeking back.
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                // Skips the 30-byte ZIP local file header, so the stored name "mimetype" and its
                // uncompressed content follow. The trailing "PK" is the start of the next ZIP
                // header, which makes a longer mimetype value such as a template fail this test.
                stream.Seek(30, SeekOrigin.Current); 

                string value = "mimetypeapplication/vnd.oasis.opendocument.textPK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }


        public static Boolean IsOTTDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                stream.Seek(30, SeekOrigin.Current);

                string value = "mimetypeapplication/vnd.oasis.opendocument.text-templatePK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }


        public static Boolean IsODSDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                stream.Seek(30, SeekOrigin.Current);

                string value = "mimetypeapplication/vnd.oasis.opendocument.spreadsheetPK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }


        public static Boolean IsOTSDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                stream.Seek(30, SeekOrigin.Current);

                string value = "mimetypeapplication/vnd.oasis.opendocument.spreadsheet-templatePK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }


        public static Boolean IsODPDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                stream.Seek(30, SeekOrigin.Current);

                string value = "mimetypeapplication/vnd.oasis.opendocument.presentationPK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }


        public static Boolean IsOTPDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                stream.Seek(30, SeekOrigin.Current);

                string value = "mimetypeapplication/vnd.oasis.opendocument.presentation-templatePK";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }
        public static Boolean IsRTFDocument(Stream stream)
        {
            Boolean check = true;
            stream.Seek(0, SeekOrigin.Begin);
            long orgPos = stream.Position;
            try
            {
                // Only RTF with this exact header prefix is recognised. Other RTF headers return
                // INVALID.
                string value = "{\\rtf1\\adeflang1025\\ansi\\";
                for (int i = 0; i < value.Length; i++)
                {
                    int bit = stream.ReadByte();
                    if (bit != value[i])
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            stream.Seek(orgPos, SeekOrigin.Begin);
            return check;
        }
        #endregion

        #region Determine Document Type

        public static DocumentType DetermineDocumentType(Byte[] content)
        {
            try
            {
                // Read errors inside the probes are swallowed, so any failure gives INVALID
                // instead of an exception.
                MemoryStream ms = new MemoryStream(content);
                return DetermineDocumentType(ms);
            }
            catch (Exception)
            {
            }

            return DocumentType.INVALID;
        }

        /// <summary>
        /// Order matters: the ZIP-based checks for DOCX, XLSX and PPTX come before the OpenDocument
        /// ones, and DOC comes before XLS and PPT. The first true check wins. Every check except
        /// the OpenDocument and RTF ones restores the stream position, so the following checks
        /// rewind for themselves.
        /// </summary>
        public static DocumentType DetermineDocumentType(Stream stream)
        {
            try
            {
                if (IsPDFDocument(stream))
                {
                    return DocumentType.PDF;
                }
                else if (IsTIFFDocument(stream))
                {
                    return DocumentType.TIFF;
                }
                else if (IsDICOMDocument(stream))
                {
                    return DocumentType.DICOM;
                }
                else if (IsDOCXDocument(stream))
                {
                    return DocumentType.DOCX;
                }
                else if (IsXLSXDocument(stream))
                {
                    return DocumentType.XLSX;
                }
                else if (IsPPTXDocument(stream))
                {
                    return DocumentType.PPTX;
                }
                else if (IsDOCDocument(stream))
                {
                    return DocumentType.DOC;
                }
                else if (IsXLSDocument(stream))
                {
                    return DocumentType.XLS;
                }
                else if (IsPPTDocument(stream))
                {
                    return DocumentType.PPT;
                }
                else if (IsODTDocument(stream))
                {
                    return DocumentType.ODT;
                }
                else if (IsOTTDocument(stream))
                {
                    return DocumentType.OTT;
                }
                else if (IsODSDocument(stream))
                {
                    return DocumentType.ODS;
                }
                else if (IsOTSDocument(stream))
                {
                    return DocumentType.OTS;
                }
                else if (IsODPDocument(stream))
                {
                    return DocumentType.ODP;
                }
                else if (IsOTPDocument(stream))
                {
                    return DocumentType.OTP;
                }
                else if (IsRTFDocument(stream))
                {
                    return DocumentType.RTF;
                }
            }
            catch (Exception)
            {
            }

            return DocumentType.INVALID;
        }

        #endregion

        #region Cache SearchInformation Functions

        /// <summary>
        /// Renders every page to a BMP context to collect its text and text operators, then writes
        /// them to cacheFile in ranges. The out values hold only the contents of the last,
        /// unflushed range, which is empty after the final page is written.
        /// </summary>
        private void CacheSearchInfoDetails(string cacheFile, out string textChars, out List<BaseOperator> charsOperator, out List<int> fileOffsetList)
        {
            int pageCount = GetPageCount();

            textChars = "";
            charsOperator = new List<BaseOperator>();
            fileOffsetList = new List<int>();
            int operatorCount = 0;

            int curRangePageIdx = 0;
            int curRangeOperatorIdx = 0;

            for (int i = 0; i < pageCount; i++)
            {
                // Get the raw context text and operators
                BasePage page = GetPage(i);
                // A fresh BMP context is taken per page. Only its text output is used here.
                BaseContext ctx = WorkRegistry.GetContext(ContextType.BMP);
                page.RenderToContext(ctx);
                string wholeText = ctx.GetContextText();
                textChars += wholeText;

                List<BaseOperator> pageOperators = ctx.GetTextOperators();
                // Records where this page's operators begin within the current range. This value
                // is not reset on flush, so after the first range it counts from the document
                // start rather than the range start.
                fileOffsetList.Add(operatorCount);
                operatorCount += pageOperators.Count;
                charsOperator.AddRange(pageOperators);

                // The space keeps the last word of one page from running into the first word of
                // the next. The page's last operator is appended again so that the operator list
                // gains one entry alongside that extra character; a page without text adds neither.
                // The null check comes after pageOperators.Count has already been read above, so a
                // null list would fail before reaching it.
                if (pageOperators != null && pageOperators.Count > 0)
                {
                    textChars += " ";
                    charsOperator.Add(pageOperators[pageOperators.Count - 1]);
                    operatorCount++;
                }

                // Storage the search information in file.
                if (charsOperator.Count > 200000 || i == pageCount - 1)
                {
                    CacheTextSearcher cacheHelper = new CacheTextSearcher();
                    cacheHelper.WriteCacheEntry(cacheFile, textChars, charsOperator, fileOffsetList, curRangePageIdx, curRangeOperatorIdx);

                    // The next range's operator base is the running total of operators already
                    // written. Example: ranges of 120 and 80 operators give bases 0, 120 and 200.
                    curRangeOperatorIdx = curRangeOperatorIdx + charsOperator.Count;
                    curRangePageIdx = i + 1;
                    // Begin a new range
                    textChars = "";
                    charsOperator = new List<BaseOperator>();
                    fileOffsetList = new List<int>();
                }
            }
        }

        /// <summary>
        /// Builds the search cache for the whole document. The values returned from the helper are
        /// discarded.
        /// </summary>
        public void CacheSearchInfo(string cacheFile)
        {
            CacheTextSearcher cacheHelper = new CacheTextSearcher();
            string textChars = "";
            List<int> fileOffsetList = new List<int>();
            List<BaseOperator> charsOperator = new List<BaseOperator>();
            CacheSearchInfoDetails(cacheFile, out textChars, out charsOperator, out fileOffsetList);
        }

        /// <summary>
        /// This is the ranged form of the cache builder. It uses the same per-page steps as the
        /// whole-document form, but range bases start at offset instead of zero.
        /// </summary>
        private void CacheSearchInfoDetails(string cacheFile, out string textChars, out List<BaseOperator> charsOperator, out List<int> fileOffsetList, int offset, int pageCount)
        {
            int totalPageCount = GetPageCount();

            textChars = "";
            charsOperator = new List<BaseOperator>();
            fileOffsetList = new List<int>();
            int operatorCount = 0;

            int rangeStart = offset;
            int rangeCout = 0;
            // An offset at or past the page count writes nothing and leaves the outputs empty.
            if (rangeStart >= totalPageCount)
            {
                return;
            }

            int gotTemCourt = 0;
            // Renders pages offset through offset + pageCount - 1 and flushes a range when the
            // pending operators pass 200000, at the last page of the document or once pageCount
            // pages are done. Page indexes at or past the document end are not clamped here, so
            // the caller must keep offset + pageCount within GetPageCount().
            for (int i = offset; i < offset + pageCount; i++)
            {
                // Get the raw context text and operators
                BasePage page = GetPage(i);
                BaseContext ctx = WorkRegistry.GetContext(ContextType.BMP);
                page.RenderToContext(ctx);
                string wholeText = ctx.GetContextText();
                textChars += wholeText;

                List<BaseOperator> pageOperators = ctx.GetTextOperators();
                fileOffsetList.Add(operatorCount);
                operatorCount += pageOperators.Count;
                charsOperator.AddRange(pageOperators);

                gotTemCourt++;
                if (pageOperators != null && pageOperators.Count > 0)
                {
                    textChars += " ";
                    charsOperator.Add(pageOperators[pageOperators.Count - 1]);
                    operatorCount++;
                }

                // Storage the search information in file.
                if (charsOperator.Count > 200000 || i == totalPageCount - 1 || gotTemCourt == pageCount)
                {
                    CacheTextSearcher cacheHelper = new CacheTextSearcher();
                    cacheHelper.WriteCacheEntry(cacheFile, textChars, charsOperator, fileOffsetList, rangeStart, rangeCout);

                    // Running operator total across flushed ranges, passed as the base index of
                    // the next entry. Example: a first range of 150 operators makes the next range
                    // start at operator 150.
                    rangeCout += charsOperator.Count;
                    rangeStart = i + 1;
                    // Begin a new range
                    textChars = "";
                    charsOperator = new List<BaseOperator>();
                    fileOffsetList = new List<int>();
                }
            }
        }
        /// <summary>
        /// Used for search the Document in Specified range.
        /// </summary>
        /// <param name="cacheFile"></param>
        /// <param name="offset"></param>
        /// <param name="pageCount"></param>
        public void CacheSearchInfo(string cacheFile, int offset, int pageCount)
        {
            // The range must lie within the document, since pages beyond the end are still
            // requested.
            CacheTextSearcher cacheHelper = new CacheTextSearcher();
            string textChars = "";
            List<int> fileOffsetList = new List<int>();
            List<BaseOperator> charsOperator = new List<BaseOperator>();
            CacheSearchInfoDetails(cacheFile, out textChars, out charsOperator, out fileOffsetList, offset, pageCount);
        }

        /// <summary>
        /// Search function
        /// </summary>
        /// <param name="cacheFile">Path to store Cached file.</param>
        /// <param name="query">Query options</param>
        /// <param name="result">Result</param>
        public static void Search(string cacheFile, Basic.TextSearch.RESearchOption query, Basic.TextSearch.SearchResult result)
        {
            // Search runs only against cacheFile and needs no document instance, so the cache must
            // be built first.
            CacheTextSearcher cacheHelper = new CacheTextSearcher();
            cacheHelper.Search(cacheFile, query, result);
        }

        #endregion

        #region document outline

        public virtual void SetOutline(REOutline reOutline)
        {
        }

        

        /// <summary>
        /// Retrieve the chars rectangle.
        /// </summary>
        /// <param name="pageIndex">page index</param>
        /// <returns></returns>
        public abstract SelectCharsInfo GetCharsRectangle(int pageIndex);
        /// <summary>
        /// Retrieve the hyper link.
        /// </summary>
        /// <returns></returns>
        public abstract List<HyperlinkEntry> GetHyperlink();


        public abstract Dictionary<int, float> GetFontGlyphWidths(String FontFileName);


        #endregion
    }
}
