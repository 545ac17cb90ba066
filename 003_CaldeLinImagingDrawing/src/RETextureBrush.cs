using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using Support;
namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Texture brush defines a brush that filled with graphics image. You can paint it with use-defined graphics image. The original class in .net is not
    /// have an empty constructor,REUI need an empty constructor when using reflection . So we create this class
    /// </summary>
    public class RETextureBrush : BaseBrush
    {
        /// <summary>
        /// image used for make brush
        /// </summary>
        private BaseImage BrushImage;

        /// <summary>
        /// wrap mode of this brush
        /// </summary>
        private WrapMode WarpMode;

        /// <summary>
        /// matrix used to transform this brush
        /// </summary>
        private REMatrix m_matrix;

        /// <summary>
        /// rectangle for display brush
        /// </summary>
        private RectangleF Rect;

        /// <summary>
        /// bitmap for make brush
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// define a constructor
        /// </summary>
        public RETextureBrush()
        {

        }

        /// <summary>
        /// define a constructor for brush
        /// </summary>
        /// <param name="image">image for making brush</param>
        /// <param name="warpMode">wrap mode for brush</param>
        public RETextureBrush(BaseImage image, System.Drawing.Drawing2D.WrapMode warpMode)
        {
            this.BrushImage = image;
            this.WarpMode = warpMode;
        }

        /// <summary>
        /// define a constructor
        /// </summary>
        /// <param name="image">image for making brush</param>
        /// <param name="rect">rectangle for display brush</param>
        public RETextureBrush(BaseImage image, RectangleF rect)
        {
            this.BrushImage = image;
            this.Rect = rect;
            // This only warns; the rectangle is still stored and used as given.
            if (rect.Width >= image.GetWidth() || rect.Height >= image.GetHeight())
            {
                ErrorReporter.Warn("RETextureBrush Rectangle must be less than image's width /Height");
            }
        }

        /// <summary>
        /// define a constructor for brush
        /// </summary>
        /// <param name="image">image for making brush</param>
        public RETextureBrush(System.Drawing.Image image)
        {
            // Images that are not bitmaps are ignored, leaving the brush without an image.
            if (image is Bitmap)
            {
                bitmap = (Bitmap)image;
            }
        }

        /// <summary>
        /// define a constructor for brush
        /// </summary>
        /// <param name="image">image for making brush</param>
        /// <param name="warpMode">wrap mode for brush</param>
        public RETextureBrush(System.Drawing.Image image, System.Drawing.Drawing2D.WrapMode warpMode)
        {
            if (image is Bitmap)
            {
                bitmap = (Bitmap)image;
            }
            this.WarpMode = warpMode;
        }

        /// <summary>
        /// define a constructor for brush
        /// </summary>
        /// <param name="image">image for making brush</param>
        /// <param name="rect">rectangle for displaying brush</param>
        public RETextureBrush(System.Drawing.Image image, RectangleF rect)
        {
            if (image is Bitmap)
            {
                bitmap = (Bitmap)image;
            }
            this.Rect = rect;
            if (rect.Width >= image.Width || rect.Height >= image.Height)
            {
                ErrorReporter.Warn("RETextureBrush Rectangle must be less than image's width /Height");
            }
        }



        /// <summary>
        /// convert the brush to GDI+ brush
        /// </summary>
        /// <returns>brush</returns>
        public override System.Drawing.Brush ToNetBrush()
        {
            System.Drawing.TextureBrush TempBrush = null;
            try
            {
                Bitmap TempImage;
                // A bitmap given directly takes priority over BrushImage; without either, ToBitmap
                // is called on a null field and the outer catch returns null.
                if (bitmap != null)
                {
                    TempImage = bitmap;
                }
                else
                {
                    TempImage = BrushImage.ToBitmap();
                }
                // A zero width or height means no sub-area was set, so the whole image is used as
                // the texture.
                if (Rect.Width != 0 && Rect.Height != 0)
                {
                    try
                    {
                        TempBrush = new System.Drawing.TextureBrush(TempImage, Rect);
                    }
                    catch (Exception)
                    {
                        // If the rectangle is rejected, the brush falls back to the whole image
                        // rather than failing, and only a warning is reported.
                        TempBrush = new System.Drawing.TextureBrush(TempImage);
                        ErrorReporter.Warn("RETextureBrush ToNetBrush() have problem: Fail to use rectangle to create TextureBrush");
                    }

                }
                else
                {
                    TempBrush = new System.Drawing.TextureBrush(TempImage);
                }
                // This line runs outside the inner try, so if both brush constructions fail,
                // TempBrush is null here and the outer catch reports the error and returns null.
                TempBrush.WrapMode = WarpMode;
                try
                {
                    // A transform that GDI+ rejects is only reported; the brush is still returned
                    // without it.
                    if (m_matrix != null && TempBrush != null)
                    {
                        TempBrush.Transform = m_matrix.ToNetMatrix();
                    }
                }
                catch (Exception)
                {
                    ErrorReporter.Warn("RETexureBrush transform parameter is not right");
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.Warn(ex.Message);
            }
            // Callers must be prepared for null, since every failure path ends here with TempBrush
            // unset.
            return TempBrush;
        }

        /// <summary>
        /// creates a deep copy of this object
        /// </summary>
        /// <returns>BaseBrush</returns>
        public override BaseBrush Clone()
        {
            try
            {
                RETextureBrush TempBrush = new RETextureBrush();
                if (bitmap != null)
                {
                    // The bitmap is cloned, so the copy and the original do not share the same
                    // pixel data.
                    TempBrush.bitmap = (Bitmap)bitmap.Clone();
                }
                if (BrushImage != null)
                {
                    TempBrush.BrushImage = BrushImage.Clone();
                }
                // RectangleF is a value type, so this copy is independent of the original.
                TempBrush.Rect = new RectangleF(Rect.X, Rect.Y, Rect.Width, Rect.Height);
                if (m_matrix != null)
                {
                    TempBrush.Transform = m_matrix.Clone();
                }
                TempBrush.WrapMode = WarpMode;
                return TempBrush;
            }
            catch (Exception ex)
            {
                ErrorReporter.Warn("RETextureBrush Clone() :" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// compare this brush to another brush
        /// </summary>
        /// <param name="obj">another brush</param>
        /// <returns>true if equal, false if unequal</returns>
        public override bool Equals(object obj)
        {
            if (obj is RETextureBrush)
            {
                //根據圖像的寬度和高度判斷他們是否一致
                RETextureBrush Brush = (RETextureBrush)obj;
                // Images are compared only by width and height, not pixel content. Each
                // GetBrushImage call builds or clones a bitmap; two brushes without an image match.
                Bitmap image = this.GetBrushImage(), otherImage = Brush.GetBrushImage();
                if ((image == null || otherImage == null ? image == otherImage : otherImage.Width == image.Width && otherImage.Height == image.Height)
                    && Brush.Rect.Equals(this.Rect) && object.Equals(Brush.m_matrix, this.m_matrix) && Brush.WarpMode == this.WarpMode)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// get image for making brush
        /// </summary>
        /// <returns> Bitmap</returns>
        public Bitmap GetBrushImage()
        {
            // BrushImage is checked before the bitmap, the reverse of the order in ToNetBrush, so
            // a brush holding both reports a different image here than it paints with.
            if (BrushImage != null)
            {
                return BrushImage.ToBitmap();
            }
            else
            {
                if (bitmap != null)
                {
                    // A clone is returned, so the caller can dispose it without affecting this
                    // brush.
                    return (Bitmap)(bitmap.Clone());
                }
            }
            return null;
        }

        /// <summary>
        /// memeber refer to matrix that use for making brush
        /// </summary>
        public REMatrix Transform
        {
            get { return m_matrix; }
            set
            {
                m_matrix = value;
            }
        }

        /// <summary>
        /// member refer to wrap mode for making brush
        /// </summary>
        public WrapMode WrapMode
        {
            get { return WarpMode; }
            set { WarpMode = value; }
        }

        /// <summary>
        /// member refer to image for making brush
        /// </summary>
        public BaseImage Image
        {
            get
            {
                return BrushImage;
            }
            set
            {
                BrushImage = value;
            }
        }

        /// <summary>
        /// member refer to Bitmap for making brush
        /// </summary>
        public Bitmap Bitmap
        {
            get { return bitmap; }
            set { bitmap = value; }
        }

        /// <summary>
        /// /// member refer to rectangle for displaying brush
        /// </summary>
        public RectangleF Rectangle
        {
            get { return Rect; }
            set { Rect = value; }
        }
    }
}
