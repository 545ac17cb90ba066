/*
 * Minimal character, page and document types that let a context render text without a real file.
 * TextDocument keeps one string per page, and each GetPage call wraps that string in a new
 * TextPage. The page's RenderToContext sets the context to 100 x 50 and calls DrawChar with a
 * TextChar for each character. Apart from the TextChar getters, GetPageCount, GetPage and the two
 * RenderToContext overloads, every override throws NotSupportedException, so a render path that
 * needs more than these fails at once. ContextTests passes one to RenderToStream with a resolution
 * of 192.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Drawing;

namespace CaldeLin.Tests.Drawing
{
    /// <summary>
    /// A character of the test pages: 7.5 x 16 pixels, drawn in the context's default font.
    /// </summary>
    internal class TextChar : BaseChar
    {
        /// <summary>
        /// Width is the step between columns in TextPage.RenderToContext; Height is what GetHeight
        /// returns.
        /// </summary>
        internal const float Width = 7.5f, Height = 16;
        /// <summary>
        /// The character code as given; GetCharVal and GetOriginalCharVal both return it.
        /// </summary>
        private readonly int value;

        internal TextChar(int value) { this.value = value; }

        public override int GetCharVal() { return value; }
        public override int GetOriginalCharVal() { return value; }
        public override float GetCharSize() { return 12; }
        public override float GetWidth() { return Width; }
        public override float GetHeight() { return Height; }
        public override Font GetFont() { return null; }
        /// <summary>
        /// Clone returns the same instance. Its only field is readonly, so sharing it between
        /// callers cannot change a character.
        /// </summary>
        public override BaseChar Clone() { return this; }
    }

    /// <summary>
    /// A 100 x 50 page that draws its text character by character, a line every 20 pixels; a tab
    /// is not drawn but leaves a 12 pixel gap.
    /// </summary>
    internal class TextPage : BasePage
    {
        /// <summary>
        /// Each character, including newline, is drawn once; only a tab is skipped. A null text
        /// would throw when the loop starts.
        /// </summary>
        private readonly string text;

        internal TextPage(string text) { this.text = text; }

        public override void RenderToContext(BaseContext context)
        {
            // The size is set on every call, replacing whatever size the context had before.
            context.SetWidth(new RELength(100));
            context.SetHeight(new RELength(50));
            // column counts the characters drawn on the current line, and line moves the y
            // position down 20. gap grows by 12 for each tab and is not cleared at a newline, so a
            // tab also shifts every later line.
            int column = 0, line = 0, gap = 0;
            foreach (char c in text)
            {
                if (c == '\t')
                {
                    gap += 12;
                    continue;
                }
                // x = gap + column x 7.5 and y = line x 20. For "a\tb", 'a' is drawn at x 0, the
                // tab adds 12, and 'b' is drawn at 12 + 1 x 7.5 = 19.5.
                context.DrawChar(new RESolidBrush(Color.Black), gap + column * TextChar.Width, line * 20, new TextChar(c));
                column++;
                // The newline itself has already been drawn at its column; only the next character
                // starts at column 0 on the new line.
                if (c == '\n')
                {
                    line++;
                    column = 0;
                }
            }
        }

        public override void RenderToContext(BaseContext context, int resolution)
        {
            // The resolution is set before RenderToContext sets the size. ContextTests still
            // expects a 100 x 50 bitmap at 192, so the page sizes stay in pixels.
            context.SetResolution(resolution, resolution);
            RenderToContext(context);
        }

        /// <summary>
        /// Gives each unsupported override a fresh exception to throw.
        /// </summary>
        private static Exception No() { return new NotSupportedException(); }
        public override bool BottomToTop() { throw No(); }
        public override float GetWidth() { throw No(); }
        public override float GetHeight() { throw No(); }
        public override void RenderToContext(BaseContext context, int resolutionX, int resolutionY) { throw No(); }
        public override void Dispose() { throw No(); }
        public override void DrawTextOnToContext(BaseContext context) { throw No(); }
        public override Bitmap ConvertToImage() { throw No(); }
        public override Bitmap ConvertToImage(float zoomValue) { throw No(); }
        public override Bitmap ConvertToImage(int targetResolution) { throw No(); }
        public override Bitmap ConvertToImage(Size targetSize) { throw No(); }
        public override Bitmap ConvertToImageFitWidth(int width) { throw No(); }
        public override Bitmap ConvertToImageFitHeight(int height) { throw No(); }
        public override Bitmap CropImage(Rectangle sourceRegion, Size targetSize) { throw No(); }
        public override void ConvertToImageStream(ImageType targetType, Stream stream) { throw No(); }
        public override void ConvertToImageStream(ImageType targetType, float zoomValue, Stream stream) { throw No(); }
        public override void ConvertToImageStream(ImageType targetType, int resolution, Stream stream) { throw No(); }
        public override byte[] ConvertToImageBytes(ImageType targetType) { throw No(); }
        public override byte[] ConvertToImageBytes(ImageType targetType, float zoomValue) { throw No(); }
        public override byte[] ConvertToImageBytes(ImageType targetType, int targetResolution) { throw No(); }
        public override void ConvertToImage(ImageType targetType, string filePath) { throw No(); }
        public override void ConvertToImage(ImageType targetType, float zoomValue, string filePath) { throw No(); }
        public override void ConvertToImage(ImageType targetType, int resolution, string filePath) { throw No(); }
        public override void ConvertToVectorImage(ContextType targetType, string directory, string fileName, RelativeType type) { throw No(); }
        public override void AddImage(BaseImage image, PointF point) { throw No(); }
        public override void AddImage(BaseImage image, PointF point, float scale, float left, float top, float right, float bottom) { throw No(); }
        public override void AddImage(BaseImage image, Rectangle targetRect, ImageCompress compress, TransformType type) { throw No(); }
        public override void AddAnnotation(AnnotationHandler annoHandler) { throw No(); }
        public override void Draw(Graphics g, PointF location, Rectangle sourceRectangle, Size targetSize) { throw No(); }
        public override void Draw(Graphics g, PointF location) { throw No(); }
        public override void Draw(Graphics g, PointF location, Size targetSize) { throw No(); }
        public override void Draw(Graphics g, PointF location, int resolution) { throw No(); }
        public override Bitmap GetBitmap() { throw No(); }
        public override Bitmap GetBitmap(int resolution) { throw No(); }
        public override Bitmap GetBitmap(float zoomValue) { throw No(); }
        public override Bitmap GetBitmap(Rectangle sourceRectangle, Size targetSize) { throw No(); }
    }

    /// <summary>
    /// A document of text pages, as a library caller would hand one in.
    /// </summary>
    internal class TextDocument : BaseDocument
    {
        private readonly string[] pages;

        /// <summary>
        /// With params, TextDocument("WWW") makes a one-page document; the array is kept as it is
        /// passed.
        /// </summary>
        internal TextDocument(params string[] pages) { this.pages = pages; }

        public override int GetPageCount() { return pages.Length; }
        /// <summary>
        /// Each call builds a new TextPage from the string at that index; an index outside the
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public override BasePage GetPage(int pageIdx) { return new TextPage(pages[pageIdx]); }

        private static Exception No() { return new NotSupportedException(); }
        public override DocumentType GetDocumentType() { throw No(); }
        public override bool IsPageExist(int pageIdx) { throw No(); }
        public override bool IsPageLoaded(int pageIdx) { throw No(); }
        public override void Save(string filePath) { throw No(); }
        public override void SaveToStream(Stream stream) { throw No(); }
        public override byte[] SaveToBytes() { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, Stream stream) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, string filePath) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, ImageCompress compression, string filePath) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, ImageCompress compression, Stream desStream) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, float zoomValue, string filePath) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, float zoomValue, Stream desStream) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, int resolution, string filePath) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, int resolution, Stream desStream) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, Stream desStream, ImageOutputOption options) { throw No(); }
        public override void ConvertToDocument(DocumentType targetType, string filePath, ImageOutputOption options) { throw No(); }
        public override void ConvertToImages(ImageType targetType, Stream[] streams) { throw No(); }
        public override void ConvertToImages(ImageType targetType, float zoomValue, Stream[] streams) { throw No(); }
        public override void ConvertToImages(ImageType targetType, int resolution, Stream[] streams) { throw No(); }
        public override void ConvertToImages(ImageType targetType, string directory, string fileName) { throw No(); }
        public override void ConvertToImages(ImageType targetType, float zoomValue, string directory, string fileName) { throw No(); }
        public override void ConvertToImages(ImageType targetType, int resolution, string directory, string fileName) { throw No(); }
        public override void ConvertToVectorImages(ContextType targetType, string directory, string fileName, RelativeType type) { throw No(); }
        public override int UpdatePage(BasePage newPage, int pageIdx) { throw No(); }
        public override BasePage DuplicatePage(int pageIdx) { throw No(); }
        public override int AppendDocument(BaseDocument appendDoc) { throw No(); }
        public override BasePage GetNewPage() { throw No(); }
        public override void AddPage(BasePage newPage) { throw No(); }
        public override void AddPages(BasePage[] pages) { throw No(); }
        public override void InsertPage(BasePage page, int pageOffset) { throw No(); }
        public override void InsertPages(BasePage[] pages, int pageOffset) { throw No(); }
        public override void DeletePage(int pageOffset) { throw No(); }
        public override void DeletePages(int pageOffset, int pageCount) { throw No(); }
        public override void SortPage(int[] pageOrders) { throw No(); }
        public override void SwapTwoPages(int pageIndex1, int pageIndex2) { throw No(); }
        public override void ExtractPages(int[] extractIds, string filePath) { throw No(); }
        public override void ExtractPages(int[] extractIds, Stream stream) { throw No(); }
        public override REOutline GetOutline() { throw No(); }
        public override void BurnAnnotation() { throw No(); }
        public override void Dispose() { throw No(); }
        public override BaseDocument Clone() { throw No(); }
        public override SelectCharsInfo GetCharsRectangle(int pageIndex) { throw No(); }
        public override List<HyperlinkEntry> GetHyperlink() { throw No(); }
        public override Dictionary<int, float> GetFontGlyphWidths(string FontFileName) { throw No(); }
    }
}
