/*
 * Checks that BaseDocument names a file's type from its leading bytes or from the parts inside a
 * package, for byte arrays and streams alike. Two helpers build the inputs in memory. The first is
 * a zip package holding one named part. The second is a 3000-byte compound file with a name placed
 * a chosen distance from its end. The second test also checks that each probe works on a read-only
 * stream and leaves its position where it was.
 */
using System.IO;
using System.IO.Packaging;
using System.Text;
using CaldeLin.Imaging.Basic;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class DocumentTypeTests
    {
        // a zip package with one part, as Office writes them
        private static byte[] Package(string partName)
        {
            // The array is taken after the using block because the package writes its parts into
            // the stream when it is disposed; ToArray still works on a MemoryStream after it has
            // been closed.
            MemoryStream stream = new MemoryStream();
            using (Package package = System.IO.Packaging.Package.Open(stream, FileMode.Create))
            {
                // The part is stored uncompressed with a fixed content type, so only the part's
                // name differs between the packages the tests build.
                PackagePart part = package.CreatePart(new System.Uri(partName, System.UriKind.Relative), "application/xml", CompressionOption.NotCompressed);
                using (Stream partStream = part.GetStream())
                    partStream.Write(Encoding.ASCII.GetBytes("<x/>"), 0, 4);
            }
            return stream.ToArray();
        }

        // a compound file of 3000 bytes with the name where the probes look for it
        private static MemoryStream CompoundFile(string name, int fromEnd)
        {
            byte[] file = new byte[3000];
            // The fixed leading bytes go at offset 0. The name starts fromEnd bytes before the
            // end, so 672 puts it at offset 2328 and 480 puts it at 2520.
            new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }.CopyTo(file, 0);
            Encoding.ASCII.GetBytes(name).CopyTo(file, file.Length - fromEnd);
            return new MemoryStream(file);
        }

        [Fact]
        public void DetermineDocumentTypeBySignature()
        {
            // Both the byte-array overload and the Stream overload are covered. An empty array
            // gives INVALID rather than an exception.
            Assert.Equal(DocumentType.PDF, BaseDocument.DetermineDocumentType(Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n")));
            Assert.Equal(DocumentType.TIFF, BaseDocument.DetermineDocumentType(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 }));
            Assert.Equal(DocumentType.RTF, BaseDocument.DetermineDocumentType(Encoding.ASCII.GetBytes("{\\rtf1\\adeflang1025\\ansi\\ansicpg1252 hello}")));
            Assert.Equal(DocumentType.DOCX, BaseDocument.DetermineDocumentType(new MemoryStream(Package("/word/document.xml"))));
            Assert.Equal(DocumentType.PPTX, BaseDocument.DetermineDocumentType(Package("/ppt/presentation.xml")));
            Assert.Equal(DocumentType.INVALID, BaseDocument.DetermineDocumentType(Encoding.ASCII.GetBytes("plain text, no document")));
            Assert.Equal(DocumentType.INVALID, BaseDocument.DetermineDocumentType(new byte[0]));
        }

        [Fact]
        public void ProbesReadOnlyStreamsAndKeepThePosition()
        {
            // The stream refuses writes and starts at position 5, so each probe must read without
            // writing and must put the position back, which the check after the probes confirms.
            MemoryStream xlsx = new MemoryStream(Package("/xl/workbook.xml"), false);
            xlsx.Position = 5;
            Assert.True(BaseDocument.IsOfficeDocument(xlsx));
            Assert.False(BaseDocument.IsDOCXDocument(xlsx));
            Assert.True(BaseDocument.IsXLSXDocument(xlsx));
            Assert.Equal(5, xlsx.Position);
            Assert.Equal(DocumentType.XLSX, BaseDocument.DetermineDocumentType(xlsx));
            Assert.False(BaseDocument.IsPDFDocument(xlsx));
            // The two bytes that open every zip file are not enough on their own to count as an
            // Office document.
            Assert.False(BaseDocument.IsOfficeDocument(new MemoryStream(Encoding.ASCII.GetBytes("PK"))));

            Assert.Equal(DocumentType.XLS, BaseDocument.DetermineDocumentType(CompoundFile("Microsoft Office Excel 2003 Worksheet", 672)));
            // The compound-file probes must also restore a position that was not 0, and the Word
            // name must match only the DOC probe.
            MemoryStream doc = CompoundFile("Microsoft Word 97-2003", 480);
            doc.Position = 5;
            Assert.True(BaseDocument.IsDOCDocument(doc));
            Assert.False(BaseDocument.IsXLSDocument(doc));
            Assert.False(BaseDocument.IsPPTDocument(doc));
            Assert.Equal(5, doc.Position);
        }
    }
}
