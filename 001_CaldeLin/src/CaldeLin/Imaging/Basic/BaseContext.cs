using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Basic.Core;
using App.Build;
using System.Drawing.Imaging;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The BaseContext class is provide a basic interface for the raster transform framework,
    /// it's mainly provided the drawing functionality, which is mainly used to draw the vector
    /// based document to the rasterize context, like the Image. However, it's also provided 
    /// the functionality to grab text and the text location from the Context that has the text
    /// informaion.
    /// </summary>
    public abstract class BaseContext
    {
        /// <summary>
        /// The SetResolution method is used to set the resolution for the context
        /// </summary>
        /// <param name="resolutionX">The horizontal resolution</param>
        /// <param name="resolutionY">The vertical resolution</param>
        public void SetResolution(int resolutionX, int resolutionY)
        {
            // The horizontal value is set before the vertical one; overrides that derive one axis
            // from the other, such as for TIFF pages, see the new X first.
            SetHorizontalResolution(resolutionX);
            SetVerticalReoslution(resolutionY);
        }

        /// <summary>
        /// The SetResolution method is used to set the resolution for the context
        /// </summary>
        /// <param name="resolutionX">The horizontal resolution</param>
        /// <param name="resolutionY">The vertical resolution</param>
        public void SetResolution(float resolutionX, float resolutionY)
        {
            // Same order as the integer overload, so float and int callers reach the context in
            // the same state.
            SetHorizontalResolution(resolutionX);
            SetVerticalReoslution(resolutionY);
        }

        /// <summary>
        /// For Image, this method is allowing to define the Compress mode. Because the Image can be 
        /// saved to multiple file format, like TIFF, JPG, PNG, BMP. However, each form support different
        /// compression mode, for example PNG only support Flate mode, TIFF support most CCITT mode,
        /// JPG only support JPEG mode
        /// </summary>
        public virtual void SetCompression(ImageCompress compression)
        {
        }

        /// <summary>
        /// Draw a ellpise on the context with a new matrix
        /// </summary>
        public void DrawEllipse(REPen pen, float x, float y, float width, float height)
        {
            // Each convenience overload passes a fresh identity REMatrix, so no transform from an
            // earlier call carries over into this drawing.
            DrawEllipse(pen, new REMatrix(), x, y, width, height);
        }

        /// <summary>
        /// Fill a ellpise on the context with a new matrix
        /// </summary>
        public void FillEllipse(BaseBrush brush, float x, float y, float width, float height)
        {
            FillEllipse(brush, new REMatrix(), x, y, width, height);
        }

        /// <summary>
        /// Draw a rectangle on the context with a new matrix
        /// </summary>
        public void DrawRectangle(REPen pen, float x, float y, float width, float height)
        {
            DrawRectangle(pen, new REMatrix(), x, y, width, height);
        }

        /// <summary>
        /// Fill a rectangle on the context with a new matrix
        /// </summary>
        public void FillRectangle(BaseBrush brush, float x, float y, float width, float height)
        {
            FillRectangle(brush, new REMatrix(), x, y, width, height);
        }

        /// <summary>
        /// Draw a line on the context with a new matrix
        /// </summary>
        public void DrawLine(REPen pen, float x1, float y1, float x2, float y2)
        {
            DrawLine(pen, new REMatrix(), x1, y1, x2, y2);
        }

        /// <summary>
        /// Draw a Path on the context with a new matrix
        /// </summary>
        public void DrawPath(REPen pen, REPath path)
        {
            DrawPath(pen, new REMatrix(), path);
        }

        /// <summary>
        /// Fill a Path on the context with a new matrix
        /// </summary>
        public void FillPath(BaseBrush brush, REPath path)
        {
            FillPath(brush, new REMatrix(), path);
        }

        /// <summary>
        /// Draw a character on the context with a new matrix, as the start of a text
        /// </summary>
        public void DrawChar(BaseBrush brush, float x, float y, BaseChar baseChar)
        {
            // A single character drawn through this overload is always treated as the start of a
            // text run.
            DrawChar(brush, new REMatrix(), x, y, baseChar, true);
        }

        /// <summary>
        /// Draw a BaseImage instance on the context with a new matrix
        /// </summary>
        public void DrawImage(float x, float y, BaseImage img)
        {
            DrawImage(new REMatrix(), x, y, img);
        }

        /// <summary>
        /// Draw a BaseImage instance on the context with the height and width and a new matrix
        /// </summary>
        public void DrawImageInRectangle(float x, float y, float width, float height, BaseImage img)
        {
            DrawImageInRectangle(new REMatrix(), x, y, width, height, img);
        }

        /// <summary>
        /// Draw a Bitmap instance on the context with a new matrix
        /// </summary>
        public void DrawImage(float x, float y, Bitmap img)
        {
            DrawImage(new REMatrix(), x, y, img);
        }

        /// <summary>
        /// Draw a REItem instance on the context with a new matrix
        /// </summary>
        public void DrawItem(float x, float y, REItem item)
        {
            DrawItem(new REMatrix(), x, y, item);
        }

        /// <summary>
        /// Draw a REString instance on the context with a new matrix
        /// </summary>
        public void DrawString(BaseBrush brush, float x, float y, REString reString)
        {
            // Strings drawn without an explicit unit are always measured in pixels.
            DrawString(brush, new REMatrix(), Units.PIXEL, x, y, reString);
        }

        /// <summary>
        /// Draw a REString instance in a rectangle on the context with a new matrix
        /// </summary>
        public void DrawStringInRectangle(BaseBrush brush, float x, float y, float width, float height, REString reString)
        {
            DrawStringInRectangle(brush, new REMatrix(), Units.PIXEL, x, y, width, height, reString);
        }

        /// <summary>
        /// Set a clipping path on the context with a new matrix
        /// </summary>
        public void SetClip(REPath path)
        {
            // The clip path is applied with a fresh matrix, so its coordinates are taken as given
            // in page space.
            SetClip(path, new REMatrix());
        }

        /// <summary>
        /// Set a clipping path list on the context with a new matrix
        /// </summary>
        public void SetClip(List<REPath> listPath)
        {
            SetClip(listPath, new REMatrix());
        }

        /// <summary>
        /// Draw a ellpise on the context in the default unit
        /// </summary>
        public void DrawEllipse(REPen pen, REMatrix matrix, float x, float y, float width, float height)
        {
            // Overloads without a unit default to Units.PIXEL; callers working in other units must
            // use the abstract overload that takes a unit.
            DrawEllipse(pen, matrix, Units.PIXEL, x, y, width, height);
        }

        /// <summary>
        /// Fill a ellpise on the context in the default unit
        /// </summary>
        public void FillEllipse(BaseBrush brush, REMatrix matrix, float x, float y, float width, float height)
        {
            FillEllipse(brush, matrix, Units.PIXEL, x, y, width, height);
        }

        /// <summary>
        /// Draw a rectangle on the context in the default unit
        /// </summary>
        public void DrawRectangle(REPen REPen, REMatrix matrix, float x, float y, float width, float height)
        {
            DrawRectangle(REPen, matrix, Units.PIXEL, x, y, width, height);
        }

        /// <summary>
        /// Fill a rectangle on the context in the default unit
        /// </summary>
        public void FillRectangle(BaseBrush brush, REMatrix matrix, float x, float y, float width, float height)
        {
            FillRectangle(brush, matrix, Units.PIXEL, x, y, width, height);
        }

        /// <summary>
        /// Draw a line on the context in the default unit
        /// </summary>
        public void DrawLine(REPen pen, REMatrix matrix, float x1, float y1, float x2, float y2)
        {
            DrawLine(pen, matrix, Units.PIXEL, x1, y1, x2, y2);
        }

        /// <summary>
        /// Draw a character on the context in the default unit
        /// </summary>
        public void DrawChar(BaseBrush brush, REMatrix matrix, float x, float y, BaseChar baseChar, bool startString)
        {
            DrawChar(brush, matrix, Units.PIXEL, x, y, baseChar, startString);
        }

        /// <summary>
        /// Draw a BaseImage instance on the context in the default unit
        /// </summary>
        public void DrawImage(REMatrix matrix, float x, float y, BaseImage img)
        {
            DrawImage(matrix, Units.PIXEL, x, y, img);
        }

        /// <summary>
        /// Draw a BaseImage instance on the context with the height and width in the default unit
        /// </summary>
        public void DrawImageInRectangle(REMatrix matrix, float x, float y, float width, float height, BaseImage img)
        {
            DrawImageInRectangle(matrix, Units.PIXEL, x, y, width, height, img);
        }

        /// <summary>
        /// Draw a Bitmap instance on the context in the default unit
        /// </summary>
        public void DrawImage(REMatrix matrix, float x, float y, Bitmap img)
        {
            DrawImage(matrix, Units.PIXEL, x, y, img);
        }

        /// <summary>
        /// Draw a REItem instance on the context in the default unit
        /// </summary>
        public void DrawItem(REMatrix matrix, float x, float y, REItem item)
        {
            DrawItem(matrix, Units.PIXEL, x, y, item);
        }

        /// <summary>
        /// Draw a REString instance on the context in the default unit
        /// </summary>
        public void DrawString(BaseBrush brush, REMatrix matrix, float x, float y, REString reString)
        {
            DrawString(brush, matrix, Units.PIXEL, x, y, reString);
        }

        /// <summary>
        /// Draw a REString instance in a rectangle on the context in the default unit
        /// </summary>
        public void DrawStringInRectangle(BaseBrush brush, REMatrix matrix, float x, float y, float width, float height, REString reString)
        {
            DrawStringInRectangle(brush, matrix, Units.PIXEL, x, y, width, height, reString);
        }

        #region === All Methods ==================================

        /// <summary>
        /// Get the width of the context page
        /// </summary>
        /// <returns>the width of the context page</returns>
        public abstract RELength GetWidth();

        /// <summary>
        /// Set the width of context page
        /// </summary>
        /// <param name="width">The width object</param>
        public abstract void SetWidth(RELength width);

        /// <summary>
        /// Get the height of the context page
        /// </summary>
        /// <returns>the height of the context page</returns>
        public abstract RELength GetHeight();

        /// <summary>
        /// Set the width of context page
        /// </summary>
        /// <param name="height">The heigth object</param>
        public abstract void SetHeight(RELength height);

        /// <summary>
        /// Get the unit for the context size
        /// </summary>
        /// <returns>the unit</returns>
        public abstract Units GetUnits();

        /// <summary>
        /// Set the resoluiton of context page in horizontal direction
        /// </summary>
        /// <returns>the resolution</returns>
        public abstract float GetHorizontalResolution();

        /// <summary>
        /// Set the resoluiton of context page in horizontal direction
        /// </summary>
        /// <param name="resolutionX">The horizontal resolution</param>
        public abstract void SetHorizontalResolution(int resolutionX);

        /// <summary>
        /// Set the resoluiton of context page in horizontal direction
        /// </summary>
        /// <param name="resolutionX">The horizontal resolution</param>
        public abstract void SetHorizontalResolution(float resolutionX);

        /// <summary>
        /// Set the resoluiton of context page in vertical direction
        /// </summary>
        /// <returns>the resolution</returns>
        public abstract float GetVerticalResolution();

        /// <summary>
        /// Set the resoluiton of context page in vertical direction
        /// </summary>
        /// <param name="resolutionY">The vertical resolution</param>
        public abstract void SetVerticalReoslution(float resolutionY);

        /// <summary>
        /// Set the resoluiton of context page in vertical direction
        /// </summary>
        /// <param name="resolutionY">The vertical resolution</param>
        public abstract void SetVerticalReoslution(int resolutionY);

        /// <summary>
        /// Set the background color for the context
        /// </summary>
        /// <param name="color">the color of background color</param>
        public abstract void SetBackGroundColor(Color color);

        /// <summary>
        /// Draw a Path on the context
        /// </summary>
        /// <param name="pen">The pen instance which define the drawing line</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="path">The REPath instance to be drawn on the context page</param>
        public abstract void DrawPath(REPen pen, REMatrix matrix, REPath path);

        /// <summary>
        /// Fill a Path on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="path">The REPath instance to be drawn on the context page</param>
        public abstract void FillPath(BaseBrush brush, REMatrix matrix, REPath path);

        /// <summary>
        /// Draw a ellpise on the context
        /// </summary>
        /// <param name="pen">The pen instance which define the drawing line</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the center of the ellipse</param>
        /// <param name="y">The y coordinate of the center of the ellipse</param>
        /// <param name="width">The width  of the ellipse</param>
        /// <param name="height">The height of the ellipse</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        public abstract void DrawEllipse(REPen pen, REMatrix matrix, Units unit, float x, float y, float width, float height);

        /// <summary>
        /// Fill a ellpise on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the center of the ellipse</param>
        /// <param name="y">The y coordinate of the center of the ellipse</param>
        /// <param name="width">The width  of the ellipse</param>
        /// <param name="height">The height of the ellipse</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        public abstract void FillEllipse(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height);

        /// <summary>
        /// Draw a rectangle on the context
        /// </summary>
        /// <param name="pen">The pen instance which define the drawing line</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the rectangle</param>
        /// <param name="y">The y coordinate of the rectangle</param>
        /// <param name="width">The width  of the rectangle</param>
        /// <param name="height">The height of the rectangle</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        public abstract void DrawRectangle(REPen pen, REMatrix matrix, Units unit, float x, float y, float width, float height);

        /// <summary>
        /// Fill a rectangle on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the rectangle</param>
        /// <param name="y">The y coordinate of the rectangle</param>
        /// <param name="width">The width  of the rectangle</param>
        /// <param name="height">The height of the rectangle</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        public abstract void FillRectangle(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height);

        /// <summary>
        /// Draw a line on the context
        /// </summary>
        /// <param name="pen">The pen instance which define the drawing line</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x1">The x1 coordinate of the line</param>
        /// <param name="y1">The y1 coordinate of the line</param>
        /// <param name="x2">The x2 coordinate of the line</param>
        /// <param name="y2">The y2 coordinate of the line</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        public abstract void DrawLine(REPen pen, REMatrix matrix, Units unit, float x1, float y1, float x2, float y2);

        /// <summary>
        /// Draw a character on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the character</param>
        /// <param name="y">The y coordinate of the character</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="baseChar">The character instance, which waill be drawn on the context</param>
        /// <param name="startString">If the drawing character is the start of a text</param>
        public abstract void DrawChar(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, BaseChar baseChar, bool startString);

        /// <summary>
        /// Draw a BaseImage instance on the context
        /// </summary>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="img">The image to be drawn on the context</param>
        public abstract void DrawImage(REMatrix matrix, Units unit, float x, float y, BaseImage img);

        /// <summary>
        /// Draw a BaseImage instance on the context with the height and width
        /// </summary>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="img">The image to be drawn on the context</param>
        public abstract void DrawImageInRectangle(REMatrix matrix, Units unit, float x, float y, float width, float height, BaseImage img);

        /// <summary>
        /// Draw a Bitmap instance on the context
        /// </summary>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="img">The image to be drawn on the context</param>
        /// <remarks>Please using another "DrawImage(REMatrix,Units,Single,Single,BaseImage)" method instead!</remarks>
        public abstract void DrawImage(REMatrix matrix, Units unit, float x, float y, Bitmap img);

        /// <summary>
        /// Draw a REItem instance on the context
        /// </summary>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="item">The instance to be drawn on the context</param>
        public abstract void DrawItem(REMatrix matrix, Units unit, float x, float y, REItem item);

        /// <summary>
        /// Draw a REString instance on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="reString">The instance to be drawn on the context</param>
        public abstract void DrawString(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, REString reString);

        /// <summary>
        /// Draw a REString instance on the context with the text string
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="width">The image width</param>
        /// <param name="height">The image height</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="reString">The instance to be drawn on the context</param>
        public abstract void DrawStringInRectangle(BaseBrush brush, REMatrix matrix, Units unit, float x, float y, float width, float height, REString reString);

        /// <summary>
        /// Draw a Bitmap instance on the context
        /// </summary>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        /// <param name="x">The x coordinate of the image</param>
        /// <param name="y">The y coordinate of the image</param>
        /// <param name="unit">The unit of the x,y,width,height</param>
        /// <param name="bmp">The image to be drawn on the context</param>
        public abstract void DrawImageInRectangle(REMatrix matrix, Units unit, float x, float y, float width, float height, Bitmap bmp);

        /// <summary>
        /// Set a clipping path on the context
        /// </summary>
        /// <param name="path">The path defined the clipping in the REPath format</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        public abstract void SetClip(REPath path, REMatrix matrix);

        /// <summary>
        /// Set a clipping path on the context
        /// </summary>
        /// <param name="listPath">The path defined the clipping in the List REPath format</param>
        /// <param name="matrix">The coordinate tranformation matrix definition.</param>
        public abstract void SetClip(List<REPath> listPath, REMatrix matrix);

        /// <summary>
        /// Set a clipping path on the context
        /// </summary>
        /// <param name="brush">The brush instance which define the drawing color</param>
        public abstract void FillClip(BaseBrush brush);

        /// <summary>
        /// Reset the clippint path on the context
        /// </summary>
        public abstract void ResetClip();

        /// <summary>
        /// Set a source folder path for the context while draw the image page. Since the WPF limitation
        /// we can't load the BitmapSource while it's a file path, or an EMBED source, so for a file
        /// based image, we need to create temp file to set the build a valid BitmapSource instance
        /// </summary>
        /// <param name="path">The path setting</param>
        /// <returns>return 0 if sucess, else fail</returns>
        public abstract int SetResourcePath(string path);

        /// <summary>
        /// Get the context text in a raw code format, which is the original code from the
        /// origianl file
        /// </summary>
        /// <returns>return the text string if success, null if fail</returns>
        public abstract string GetContextText();

        /// <summary>
        /// Get the text string from the context
        /// </summary>
        /// <returns>the string instance if succeed, else null</returns>
        public abstract List<BaseOperator> GetTextOperators();

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="des">The des stream. If it's null, do nothing</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int RenderToStream(Stream des);

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="srcDoc">The source document. If it's null, do nothing</param>
        /// <param name="des">The des stream. If it's null, do nothing</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int RenderToStream(BaseDocument srcDoc, Stream des);

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="srcDoc">The source document. If it's null, do nothing</param>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <param name="des">The des stream. If it's null, do nothing</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int RenderToStream(BaseDocument srcDoc, float zoomValue, Stream des);

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="filePath">the file path, if it's null, nothing will be happen</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int SaveToFile(string filePath);

        /// <summary>
        /// Get the Bitmap instance from the context
        /// </summary>
        /// <returns>the Bitmap instance if succeed, else null</returns>
        public abstract Bitmap GetBitmap();

        /// <summary>
        /// Save the vector image to html file, this function will save a link to the image that 
        /// embedded in the function
        /// </summary>
        /// <param name="page">the page instance to be saved</param>
        /// <param name="directory">the directory for svg file</param>
        /// <param name="fileName">the file name for svg file</param>
        /// <param name="type">Relative type to the directory</param>
        /// <param name="pageIndex">the page index, start from 0</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int SaveVectorImage(BasePage page, string directory, string fileName, RelativeType type, int pageIndex);

        /// <summary>
        /// Save the vector image to html file, this function will save a link to the image that 
        /// embedded in the function
        /// </summary>
        /// <param name="page">the page instance to be saved</param>
        /// <param name="directory">the directory for svg file</param>
        /// <param name="fileName">the file name for svg file</param>
        /// <param name="type">Relative type to the directory</param>
        /// <returns>return 0 if success, null if fail</returns>
        public virtual int SaveVectorImage(BasePage page, string directory, string fileName, RelativeType type)
        {
            // The base class returns 1, the failure code, so contexts that do not override this
            // report that nothing was saved.
            return 1;
        }

        /// <summary>
        /// Save the html string to html file
        /// </summary>
        /// <param name="doc">the document instance to be saved</param>
        /// <param name="directory">the directory for svg file</param>
        /// <param name="fileName">the file name for svg file</param>
        /// <param name="type">Relative type to the directory</param>
        /// <returns>return 0 if success, null if fail</returns>
        public virtual int SaveHtml(BaseDocument doc, string directory, string fileName, RelativeType type)
        {
            // Returns 1, the failure code, unless a derived context writes the HTML.
            return 1;
        }

        /// <summary>
        /// Save the context of the page to the stream with the output option
        /// </summary>
        /// <param name="srcDoc">The source document</param>
        /// <param name="des">The des stream</param>
        /// <param name="option">The output option</param>
        /// <returns>return 0</returns>
        public virtual int RenderToStream(BaseDocument srcDoc, Stream des, ImageOutputOption option)
        {
            // The base version returns 0, the success code, without writing anything to the
            // stream, so callers cannot tell from the result that no output was produced.
            return 0;
        }

        /// <summary>
        /// Define whether a json file is saved for the context
        /// </summary>
        /// <param name="isSave">whether to save</param>
        /// <param name="SaveObject">the object to be saved</param>
        public virtual void IsSaveJsonFile(bool isSave, object SaveObject)
        {
        }

        /// <summary>
        /// Get the clip path for the context. usually, the clipping path only set once for
        /// a single page, and can't change. it's the region of the page's area to be displayed
        /// </summary>
        /// <returns>return the path instance if success, else null</returns>
        public abstract REOperator GetClip();

        /// <summary>
        /// Set the font path, where the context embedded fonts to be saved
        /// </summary>
        /// <param name="fontPath">the font path</param>
        /// <returns>return 0 if success, return 1 if fail</returns>
        public abstract int SetFontUrlPath(string fontPath);

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="x">the x coordinate of the rectangle </param>
        /// <param name="y">the y coordinate of the rectangle </param>
        /// <param name="width">the width coordinate of the rectangle </param>
        /// <param name="height">the height coordinate of the rectangle </param>
        /// <param name="unit">the unit </param>
        public abstract void SetValidRegion(float x, float y, float width, float height, Units unit);

        /// <summary>
        /// Set the document type, for the different document, we may apply specific
        /// algorithm, for example, for TIFF file, when we set the page width and height
        /// we also need to set the X and Y resolution based on current width and height
        /// </summary>
        /// <param name="type">the doucment type</param>
        public abstract void SetDocumentType(DocumentType type);

        /// <summary>
        /// Set the rotate angle for the context in 4 direction，0/-90/90/180, it will rotate
        /// the whole image
        /// </summary>
        /// <param name="angle">the angle</param>
        public abstract void SetContextRotate(float angle);

        /// <summary>
        /// Save the context of the page to the specific file path
        /// </summary>
        /// <param name="srcDoc">The source document. If it's null, do nothing</param>
        /// <param name="resolution">The resolution of the page that to be output</param>
        /// <param name="des">The des stream. If it's null, do nothing</param>
        /// <returns>return 0 if success, null if fail</returns>
        public abstract int RenderToStream(BaseDocument srcDoc, int resolution, Stream des);

        /// <summary>
        /// Create the Context with the specific type, like normal createPage method
        /// </summary>
        /// <returns>the instance if success, null if fail</returns>
        public abstract BaseContext CreateContext();

        /// <summary>
        /// Define the use of hyperlink table for the context
        /// </summary>
        /// <param name="hyperlink">the hyperlink</param>
        public abstract void SetHyperlink(List<HyperlinkEntry> hyperlink);

        #endregion ========================================================
    }
}
