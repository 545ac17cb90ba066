using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The BaseImage class is provide a basic bitmap data structure for the raster transform framework,
    /// </summary>
    public abstract class BaseImage
    {
        #region === All Methods ==================================

        /// <summary>
        /// Gets the width in pixels of this instance.
        /// </summary>
        /// <returns>The width in pixels of this Image.</returns>
        public abstract int GetWidth();

        /// <summary>
        /// Gets the height in pixels of this instance.
        /// </summary>
        /// <returns>The height in pixels of this Image.</returns>
        public abstract int GetHeight();

        /// <summary>
        /// Gets the horizontal resolution, in dots per inch, of this instance.
        /// </summary>
        /// <returns>The horizontal resolution, in dots per inch, of this instance.</returns>
        public abstract float GetHorizontalResolution();

        /// <summary>
        /// Gets the vertical resolution, in dots per inch, of this instance.
        /// </summary>
        /// <returns>The vertical resolution, in dots per inch, of this instance.</returns>
        public abstract float GetVerticalResolution();

        /// <summary>
        /// Gets the Bitmap instance.
        /// </summary>
        /// <returns>The Bitmap instance if succeed, else null;</returns>
        /// <remarks>remark,sometime it gets a Null object, maybe you can use another method instead!</remarks>
        public abstract Bitmap ToBitmap();

        /// <summary>
        /// Gets the Bitmap instance with a new size.
        /// </summary>
        /// <returns>The Bitmap instance if succeed, else null;</returns>
        /// <remarks>remark,sometime it gets a Null object, maybe you can use another method instead!</remarks>
        public abstract Bitmap ToBitmap(float width, float height);

        /// <summary>
        /// set the Bitmap instance.
        /// </summary>
        /// <param name="img">BaseImage instance if succeed, else null;</param>
        public abstract void SetBitmap(Bitmap img);

        /// <summary>
        /// Copy the BaseImage instance.
        /// </summary>
        /// <returns>The BaseImage cloned instance if succeed, else null;</returns>
        public abstract BaseImage Clone();

        /// <summary>
        /// Gets the image Bytes from the BaseImage instance .
        /// </summary>
        /// <returns>The bytes of the image if succeed, else null.</returns>
        public abstract byte[] Save(ImageType targetType);

        /// <summary>
        /// Save the BaseImage instance to the stream.
        /// </summary>
        public abstract void Save(ImageType targetType, Stream stream);

        /// <summary>
        /// Save the BaseImage instance to the file.
        /// </summary>
        public abstract void Save(ImageType targetType, string filePath);

        /// <summary>
        /// update resolution for Image. 
        /// </summary>
        /// <remarks>remark,please don't use this function.it just for inner</remarks>
        public abstract void UpdateResolution(float hori, float vert);
        #endregion ========================================================
    }
}
