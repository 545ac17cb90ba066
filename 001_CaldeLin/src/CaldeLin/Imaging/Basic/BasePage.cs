using System;
using System.IO;
using System.Drawing;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// Gets the basic Page structure, all the document are organized by the page.
    /// </summary>
    public abstract class BasePage
    {
        /// <summary>
        /// Judges if the Y-axis direction is Bottom to Top.
        /// </summary>
        /// <returns>True if Bottom To Top, else False.</returns>
        public abstract bool BottomToTop();

        /// <summary>
        /// Gets the width of the Page.
        /// </summary>
        /// <returns>The width of the page.</returns>
        public abstract float GetWidth();

        /// <summary>
        /// Gets the height of the Page.
        /// </summary>
        /// <returns>The width of the page.</returns>
        public abstract float GetHeight();

        /// <summary>
        /// paint the page to the context. this function is the most important one,
        /// </summary>
        /// <param name="context">the BaseContext instance</param>
        public abstract void RenderToContext(BaseContext context);

        /// <summary>
        /// paint the page to the context with the specific resolution. this function 
        /// is the most important one,
        /// </summary>
        /// <param name="context">the BaseContext instance</param>
        /// <param name="resolution">the specific resolution</param>
        public abstract void RenderToContext(BaseContext context, int resolution);

        /// <summary>
        /// paint the page to the context with the resoultion X and Y. this function 
        /// is the most important one,
        /// </summary>
        /// <param name="context">the BaseContext instance</param>
        /// <param name="resolutionX">the resolution X</param>
        /// <param name="resolutionY">the resolution Y</param>
        public abstract void RenderToContext(BaseContext context, int resolutionX, int resolutionY);

        /// <summary>
        /// Release the resources held by the page.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Draw text on a context.
        /// </summary>
        /// <param name="context">the context where text will be painted on.</param>
        public abstract void DrawTextOnToContext(BaseContext context);

        /// <summary>
        /// Convert the page to a .NET Bitmap instance.
        /// </summary>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        public abstract Bitmap ConvertToImage();

        /// <summary>
        /// Convert the page to the Bitmap instance.
        /// </summary>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        public abstract Bitmap ConvertToImage(float zoomValue);

        /// <summary>
        /// Convert the page to the Bitmap instance.
        /// </summary>
        /// <param name="targetResolution">The resolution you want to convert this page to.</param>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        public abstract Bitmap ConvertToImage(int targetResolution);

        /// <summary>
        /// Convert the page to the Bitmap instance.
        /// </summary>
        /// <param name="targetSize">The size you want to convert this page to.</param>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        /// <remarks>Only recommend using this function when you just want to get a thumbnail!</remarks>
        public abstract Bitmap ConvertToImage(Size targetSize);

        /// <summary>
        /// Convert the page to the Bitmap instance fit the width.
        /// </summary>
        /// <param name="width">The width you want to convert this page to. 
        /// If the ratio of width to height < the page, the final image's width will conform with this width parameter.</param>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        /// <remarks>Only recommend using this function when you only know the width! 
        /// If you convert a page with unknow ratio of width to height to a image with specified width, 
        /// you don't know, known a specified height as much as possible.</remarks>
        public abstract Bitmap ConvertToImageFitWidth(int width);

        /// <summary>
        /// Convert the page to the Bitmap instance fit the height.
        /// </summary>
        /// <param name="height">The height you want to convert this page to. 
        /// If the ratio of width to height > the page, the final image's height will conform with this width parameter.</param>
        /// <returns>The Bitmap instance if converted successfully, else null.</returns>
        /// <remarks>Only recommend using this function when you only know the height! 
        /// If you convert a page with unknow ratio of width to height to a image with specified height, 
        /// you don't know, known a specified width as much as possible.</remarks>
        public abstract Bitmap ConvertToImageFitHeight(int height);

        /// <summary>
        /// Crop Image.   The tailoring size is the same as the target size.
        /// At the same time that the source image is cropped, The Cropped Part would be resized to the target size.
        /// </summary>
        /// <param name="sourceRegion">The region want to be cropped with the original size of source page.</param>
        /// <param name="targetSize">The target size.</param>
        /// <returns>Image instance if succeed, else null.</returns>
        /// <remarks>Notice:This method will not MAINTAIN the specified ratio!</remarks>
        public abstract Bitmap CropImage(Rectangle sourceRegion, Size targetSize);

        /// <summary>
        /// Convert the page to a image stream.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="stream">The stream where the converted image will be restored in</param>
        public abstract void ConvertToImageStream(ImageType targetType, Stream stream);

        /// <summary>
        /// Convert the page to a image stream.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <param name="stream">The stream where the converted image will be restored in</param>
        public abstract void ConvertToImageStream(ImageType targetType, float zoomValue, Stream stream);

        /// <summary>
        /// Convert the page to a image stream.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="resolution">The resolution of the page that to be output</param>
        /// <param name="stream">The stream where the converted image will be restored in</param>
        public abstract void ConvertToImageStream(ImageType targetType, int resolution, Stream stream);

        /// <summary>
        /// Convert the page to a image bytes.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <returns>Image bytes.</returns>
        public abstract byte[] ConvertToImageBytes(ImageType targetType);

        /// <summary>
        /// Convert the page to a image bytes.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <returns>Image bytes.</returns>
        public abstract byte[] ConvertToImageBytes(ImageType targetType, float zoomValue);

        /// <summary>
        /// Convert the page to a image bytes.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="targetResolution">The resolution of the page that to be output</param>
        /// <returns>Image bytes.</returns>
        public abstract byte[] ConvertToImageBytes(ImageType targetType, int targetResolution);

        /// <summary>
        /// Convert the current page to Image file.
        /// </summary>
        /// <param name="targetType">The target format type you want to convert this image to.</param>
        /// <param name="filePath">The path of the image you want to create.</param>
        /// <remarks>Just like "ConvertToImageStream", don't use this method,because of a method signature issuse, we changed 
        /// its name. Use "ConvertToImageFile" instead.
        /// </remarks>
        public abstract void ConvertToImage(ImageType targetType, string filePath);

        /// <summary>
        /// Convert the current page to Image file.
        /// </summary>
        /// <param name="targetType">The target format type you want to convert this image to.</param>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <param name="filePath">The path of the image you want to create.</param>
        /// <remarks>Just like "ConvertToImageStream", don't use this method,because of a method signature issuse, we changed 
        /// its name. Use "ConvertToImageFile" instead.
        /// </remarks>
        public abstract void ConvertToImage(ImageType targetType, float zoomValue, string filePath);

        /// <summary>
        /// Convert the page to a image file.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="resolution">The resolution of the page that to be output</param>
        /// <param name="filePath">The path of the image you want to create.</param>
        /// <remarks>Just like "ConvertToImageStream", don't use this method,because of a method signature issuse, we changed 
        /// its name. Use "ConvertToImageFile" instead.
        /// </remarks>
        public abstract void ConvertToImage(ImageType targetType, int resolution, string filePath);

        /// <summary>
        /// Convert the page to multiple entries .
        /// </summary>
        /// <param name="targetType">The target format type you want to convert this page to.</param>
        /// <param name="directory">The directory of the htmls you want to create</param>
        /// <param name="fileName">The fileName of the htmls you want to create</param>
        /// <param name="type">The htmls reference resource path is relative to application physical path or relative to image output path.You decide.</param>
        public abstract void ConvertToVectorImage(ContextType targetType, string directory, string fileName, RelativeType type);

        /// <summary>
        /// Convert the page to multiple entries .
        /// </summary>
        /// <param name="targetType">The target format type you want to convert this page to.</param>
        /// <param name="directory">The directory of the htmls you want to create</param>
        /// <param name="fileName">The fileName of the htmls you want to create</param>
        /// <param name="type">The htmls reference resource path is relative to application physical path or relative to image output path.You decide.</param>
        /// <param name="width">The weight of html page.</param>
        /// <param name="height">The height of the html page.</param>
        public virtual void ConvertToVectorImage(ContextType targetType, string directory, string fileName, RelativeType type,RELength width,RELength height)
        {
        }

        /// <summary>
        /// Convert the page to a image stream.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <param name="option">The output option</param>
        /// <param name="stream">The stream where the converted image will be restored in</param>
        /// <remarks>This function didn't include the case the page is saved to multiple images!
        /// It just converts the first page!</remarks>
        /// <exception cref="Exception">This method is not implemented.</exception>
        public virtual void ConvertToImageStream(ImageType targetType, ImageOutputOption option, Stream stream)
        {
            // Derived pages that do not override this throw, so callers of the option-based
            // overload must expect an exception.
            throw new Exception("This method is not implemented!!");
        }

        /// <summary>
        /// Convert the current page to Image file.
        /// </summary>
        /// <param name="targetType">The target format type you want to convert this image to.</param>
        /// <param name="option">The output option</param>
        /// <param name="filePath">The path of the image you want to create.</param>
        /// <remarks>Just like "ConvertToImageStream", don't use this method,because of a method signature issuse, we changed 
        /// its name. Use "ConvertToImageFile" instead.
        /// </remarks>
        /// <exception cref="Exception">This method is not implemented.</exception>
        public virtual void ConvertToImage(ImageType targetType, ImageOutputOption option, string filePath)
        {
            // Throws unless a derived page overrides it.
            throw new Exception("This method is not implemented!!");
        }

        /// <summary>
        /// Add an specified image to the Page.
        /// </summary>
        /// <param name="image">The image you want to add to the image.</param>
        /// <param name="point">The coordinates.</param>
        public abstract void AddImage(BaseImage image, PointF point);
        
        /// <summary>
        /// Add an specified image to the Page.
        /// </summary>
        /// <param name="image">The image you want to add to the image.</param>
        /// <param name="point">The coordinates.</param>
        /// <param name="scale">The scale of the thumbnail image.</param>
        /// <param name="left">Left of the mosaic range.</param>
        /// <param name="top">Top of the mosaic range.</param>
        /// <param name="right">Right of the mosaic range.</param>
        /// <param name="bottom">Bottom of the mosaic range.</param>
        public abstract void AddImage(BaseImage image, PointF point, float scale, float left, float top, float right, float bottom);

        /// <summary>
        /// Add an specified image to the Page.
        /// </summary>
        /// <param name="image">The image you want to add to the image.</param>
        /// <param name="targetRect">The target rectangle where the specified image will be added to.</param>
        /// <param name="compress">Compess method.</param>
        /// <param name="type">Transform type,if the image's width is less than the page,you can choose improve the image's size or not.</param>
        /// <remarks>If you just want to insert an image or a picture to an image/PDF, this method is your best choice.</remarks>
        public abstract void AddImage(BaseImage image, Rectangle targetRect, ImageCompress compress, TransformType type);

        /// <summary>
        /// Add an AnnotationHandler instance to the image, the AnnotationHandler
        /// is the base for Annotation, we can add one or more Annotation to one image
        /// but we can't modify the annotation. If you want to modify the annotation, you
        /// must reload the image file.
        /// </summary>
        /// <param name="annoHandler">The annotation which you want to add to page, </param>
        public abstract void AddAnnotation(AnnotationHandler annoHandler);

        /// <summary>
        /// Draws this image to the specified Graphics
        /// at the specified location,
        /// using the specified source rectangle on this image and the specified target size.
        /// </summary>
        /// <param name="g">The Graphics object you want to drow to.</param>
        /// <param name="location">The coordinates.</param>
        /// <param name="sourceRectangle">The rectangle area you want to draw on the Graphics object .(based on the original size of source page.) </param>
        /// <param name="targetSize">The target size.</param>
        public abstract void Draw(Graphics g, PointF location, Rectangle sourceRectangle, Size targetSize);
        
        /// <summary>
        /// Draws this image to the specified Graphics
        /// at the specified location.
        /// </summary>
        /// <param name="g">The Graphics object you want to drow to.</param>
        /// <param name="location">The coordinates.</param>
        public abstract void Draw(Graphics g, PointF location);

        /// <summary>
        /// Draws this image to the specified Graphics
        /// at the specified location,
        /// using the specified target size.
        /// </summary>
        /// <param name="g">The Graphics object you want to drow to.</param>
        /// <param name="location">The coordinates.</param>
        /// <param name="targetSize">The target size.</param>
        public abstract void Draw(Graphics g, PointF location, Size targetSize);

        /// <summary>
        /// Draws this image to the specified Graphics
        /// at the specified location,
        /// using the specified resolution.
        /// </summary>
        /// <param name="g">The Graphics object you want to drow to.</param>
        /// <param name="location">The coordinates.</param>
        /// <param name="resolution">The resolution.</param>
        public abstract void Draw(Graphics g, PointF location, int resolution);

        /// <summary>
        /// Gets the image with the original size.
        /// </summary>
        /// <returns>The image Bitmap instance.</returns>
        public abstract System.Drawing.Bitmap GetBitmap();

        /// <summary>
        /// Gets the image with specified resolution.
        /// </summary>
        /// <param name="resolution">The resolution of the page that to be output</param>
        /// <returns>The image Bitmap instance.</returns>
        public abstract System.Drawing.Bitmap GetBitmap(int resolution);

        /// <summary>
        /// Gets the image with specified size.
        /// </summary>
        /// <param name="zoomValue">The zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size)</param>
        /// <returns>The image Bitmap instance.</returns>
        public abstract System.Drawing.Bitmap GetBitmap(float zoomValue);

        /// <summary>
        /// Gets a part image with specified size.
        /// </summary>
        /// <param name="sourceRectangle">The rectangle region that will be got from the original page.</param>
        /// <param name="targetSize">The target size of the rectangle region you will get.</param>
        /// <returns>The image Bitmap instance.</returns>
        public abstract System.Drawing.Bitmap GetBitmap(Rectangle sourceRectangle, Size targetSize);

        /// <summary>
        /// Gets the rotated angle of the page.
        /// </summary>
        /// <returns>0,90,180,270;If this page's width equals to the height,return zero.</returns>
        public virtual float GetRotation()
        {
            // By default a page reports no rotation.
            return 0;
        }

        /// <summary>
        /// Sets the rotated angle of the page.
        /// </summary>
        public virtual void SetRotation()
        {
        }
    }
}
