/*
 * Static image effects for System.Drawing bitmaps: alpha changes, cropping, resizing, brightness,
 * contrast, grey, duotone, black-and-white, HSL scaling, colour remapping and near-white keying,
 * plus an RGB holder used by the HSL-to-RGB helper. Most effects first pass the bitmap through
 * CheckBmp, which redraws any format other than 32bpp ARGB or 24bpp RGB into a new copy. Methods
 * taking the bitmap by ref point the caller's reference at the checked copy or at a newly drawn
 * bitmap. The non-ref methods edit the checked bitmap and then call DrawBack so the result lands
 * in the caller's own object. Errors inside the effects are caught and sent to
 * Support.ErrorReporter; only ImageResize and the two BaseImage wrappers have no try block of
 * their own.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.Linq;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Raster.Core;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Holds no instance or static state, so calls can be made in any order and each one works only
    /// on the image passed in.
    /// </summary>
    public class ImageViewEffectProcessing
    {
        /// <summary>
        /// Round-trips through a Bitmap: ToBitmap, then the Bitmap overload stretches it to size,
        /// then a new REImage replaces the caller's reference. Errors from ToBitmap or the resize
        /// are not caught here.
        /// </summary>
        public static void ImageResize(ref BaseImage image, Size size)
        {
            Bitmap bmp = image.ToBitmap() ;
            ImageResize(ref bmp, size);
            image = new REImage(bmp);
        }
        /// <summary>
        /// A failed crop is reported inside the Bitmap overload, and whatever bitmap it left is
        /// still wrapped into a new REImage that replaces the caller's image.
        /// </summary>
        public static void PictureTailor(ref BaseImage image, Rectangle rect)
        {
            Bitmap bmp = image.ToBitmap();
            PictureTailor(ref bmp, rect);
            image = new REImage(bmp);
        }
        #region Draw Functions

        /// <summary>
        /// Scales every pixel's alpha by alphTo/255 through a colour matrix and replaces bm with a
        /// freshly drawn bitmap, leaving colour channels as they are. For example, 128 gives a
        /// factor of about 0.502, so an opaque pixel ends at alpha 128, while 300 is clamped to 255
        /// and keeps alpha unchanged.
        /// </summary>
        public static void AlphToValue(ref Bitmap bm, float alphTo)
        {
            if (bm == null)
                return;
            try
            {
                bm = CheckBmp(bm);
                // CheckColorValue returns an int, so fractions are dropped before the division:
                // 127.9 acts as 127.
                alphTo = CheckColorValue(alphTo);
                //以新数组设置位图各像素的ARGB值
                float[][] matrixItems ={
                                         new float[] {1, 0, 0, 0, 0},
                                         new float[] {0, 1, 0, 0, 0},
                                         new float[] {0, 0, 1, 0, 0},
                                         new float[] {0, 0, 0, alphTo/255, 0},
                                         new float[] {0, 0, 0, 0, 1}
                                        };
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                ImageAttributes att = new ImageAttributes();
                att.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap); //图片调色板的矩阵值
                Bitmap bitmap = new Bitmap(bm.Width, bm.Height);
                Graphics g = Graphics.FromImage(bitmap);
                // Source and destination rectangles match, so the draw only applies the matrix and
                // does no scaling.
                g.DrawImage(bm,
                            //用规定的大小绘制图像
                            new Rectangle(0, 0, bm.Width, bm.Height),
                            0, 0, bm.Width, bm.Height,
                            GraphicsUnit.Pixel, att);
                bm=bitmap;
            }
            catch (Exception ex)
            {
                // On failure bm keeps whatever reference it held when the exception was thrown,
                // which may already be the CheckBmp copy.
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphToValue() :" + ex.Message);
            }
        }
        /// <summary>
        /// 检查颜色值
        /// </summary>
        private static int CheckColorValue(float alpha)
        {
            // Clamps to 0..255 and then truncates toward zero, so -3 gives 0, 300 gives 255 and
            // 99.9 gives 99.
            if (alpha < 0)
            {
                alpha = 0;
            }
            if (alpha > 255)
            {
                alpha = 255;
            }
            return (int)alpha;
        }
        /// <summary>
        /// Change Alph by scale factor : 
        /// </summary>
        public static void AlphMultiValue(ref Bitmap bm, float alphAdjust)
        {
            if (bm == null)
                return;
            try
            {
                // Works in place on the checked bitmap, which is the caller's own object for 32bpp
                // ARGB or 24bpp RGB input and a new copy otherwise; in both cases bm ends up
                // pointing at the edited bitmap.
                bm = CheckBmp(bm);
                Color color;
                int judgedAlpha;
                // One GetPixel/SetPixel pair per pixel, column by column, so the cost grows with
                // width times height.
                for (int i = 0; i < bm.Width; i++)
                {
                    for (int j = 0; j < bm.Height; j++)
                    {
                        color = bm.GetPixel(i, j);
                        // Multiplies then clamps: alpha 200 with 0.5 gives 100, with 1.5 gives 300
                        // clamped to 255, and any negative factor gives 0.
                        judgedAlpha = CheckColorValue(color.A * alphAdjust);
                        bm.SetPixel(i, j, Color.FromArgb(judgedAlpha, color.R, color.G, color.B));
                    }
                }
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphMultiValue() :" + ex.Message);
            }
        }
        /// <summary>
        /// Add a value to the alph of every pixel : in [-255 , 255]
        /// </summary>
        public static void AlphAddValue(ref Bitmap bm, int alphAdjust)
        {
            if (bm == null)
                return;
            try
            {
                bm = CheckBmp(bm);
                // Results go into a new bitmap, so the checked source is only read; bm is switched
                // to the new one only after every pixel is written.
                Bitmap bitmap = new Bitmap(bm.Width, bm.Height);
                Color color;
                for (int i = 0; i < bm.Width; i++)
                {
                    for (int j = 0; j < bm.Height; j++)
                    {
                        color = bm.GetPixel(i, j);
                        // Each alpha is added to and then clamped. For example, 255 + 100 gives 255
                        // and 30 - 55 gives 0.
                        bitmap.SetPixel(i, j, Color.FromArgb(CheckColorValue(color.A + alphAdjust), color.R, color.G, color.B));
                    }
                }
                bm=bitmap;
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphAddValue() :" + ex.Message);
            }
        }
        /// <summary>
        /// Check the bmp format ,argb is necessary
        /// </summary>
        private static Bitmap CheckBmp(Bitmap orgBmp)
        {
            // Only the two formats the effects handle directly pass through; anything else, such
            // as indexed images, is redrawn at the same size into a new Bitmap of the default
            // 32bpp ARGB format. The returned reference differs from the argument exactly when a
            // copy was made, which DrawBack relies on.
            if (orgBmp.PixelFormat != PixelFormat.Format32bppArgb && orgBmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                Bitmap bmp = new Bitmap(orgBmp.Width, orgBmp.Height);
                Graphics g = Graphics.FromImage(bmp);
                g.DrawImage(orgBmp, new Rectangle(0, 0, orgBmp.Width, orgBmp.Height));
                g.Dispose();
                orgBmp = bmp;
            }
            return orgBmp;
        }
        /// <summary>
        /// Draw the result back into the caller's bitmap when CheckBmp made a copy of it
        /// </summary>
        private static void DrawBack(Bitmap orgBmp, Bitmap bmp)
        {
            // Reference comparison: when CheckBmp returned the caller's object, the edits are
            // already in it and nothing is drawn.
            if (bmp != orgBmp)
            {
                Graphics g = Graphics.FromImage(orgBmp);
                // SourceCopy writes the copy's pixels, alpha included, over the original instead
                // of blending them, so transparent pixels do not let the old contents show
                // through.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.DrawImage(bmp, new Rectangle(0, 0, orgBmp.Width, orgBmp.Height));
                g.Dispose();
            }
        }

        /// <summary>
        /// Change not transparent value : alph>0 ->alph =255
        /// </summary>
        public static void AlphCelling(ref Bitmap bm)
        {
            if (bm == null)
                return;
            try
            {
                bm = CheckBmp(bm);
                Color color ;
                for (int i = 0; i < bm.Width; i++)
                {
                    for (int j = 0; j < bm.Height; j++)
                    {
                        color = bm.GetPixel(i, j);
                        // Only fully transparent pixels stay as they are; alpha 1 becomes 255 just
                        // as 254 does, and RGB values are kept.
                        if (color.A > 0)
                        {
                            bm.SetPixel(i, j, Color.FromArgb(255, color.R, color.G, color.B));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphCelling() :" + ex.Message);
            }
        }
        /// <summary>
        /// Change to transparent value : alph<255 -> alph = 0
        /// </summary>
        public static void AlphFloor(ref Bitmap bm)
        {
            if (bm == null)
                return;
            try
            {
                bm = CheckBmp(bm);
                Color color;
                for (int i = 0; i < bm.Width; i++)
                {
                    for (int j = 0; j < bm.Height; j++)
                    {
                        color = bm.GetPixel(i, j);
                        // Only fully opaque pixels survive; 254 becomes 0. The RGB values are kept
                        // under the zero alpha.
                        if (color.A < 255)
                        {
                            bm.SetPixel(i, j, Color.FromArgb(0, color.R, color.G, color.B));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphFloor() :" + ex.Message);
            }
        
        }
        /// <summary>
        /// 透明度进行反转
        /// </summary>
        public static void AlphInvert(ref Bitmap bm)
        {
            if (bm == null)
                return;
            try
            {
                bm = CheckBmp(bm);
                Bitmap bmp = new Bitmap(bm.Width, bm.Height);
                ImageAttributes imageAttributes = new ImageAttributes();
                // GDI+ multiplies the row vector (r, g, b, a, 1) by this matrix with channels
                // scaled to 0..1, so the -1 and the 1 in the last row give a' = 1 - a: alpha 255
                // becomes 0, 0 becomes 255 and 64 becomes 191. Colour channels are untouched.
                float[][] matrixItems ={
                                         new float[] {1, 0, 0, 0, 0},
                                         new float[] {0, 1, 0, 0, 0},
                                         new float[] {0, 0, 1, 0, 0},
                                         new float[] {0, 0, 0, -1, 0},
                                         new float[] {0, 0, 0, 1, 1}
                                        };
                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                imageAttributes.SetColorMatrix(colorMatrix);//图片调色板的矩阵值
                Graphics g = Graphics.FromImage(bmp);
                g.DrawImage(bm,
                    //用规定的大小绘制图像
                            new Rectangle(0, 0, bm.Width, bm.Height),
                            0, 0, bm.Width, bm.Height,
                            GraphicsUnit.Pixel, imageAttributes);
                // bm is replaced with the new bitmap; the checked source is left as it was.
                bm = bmp;
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing AlphInvert() :" + ex.Message);
            }
        }
        /// <summary>
        /// Cut the picture by percentage of width and height 
        /// </summary>
        public static void PictureTailor(ref Bitmap bm,float left, float top,float right, float bottom)
        {
            if (bm == null)
                return;
            try
            {
                // Only the lower bounds of left and top and the upper bounds of right and bottom
                // are clamped; right and bottom are margins measured from the right and bottom
                // edges, not coordinates.
                if (left < 0) left = 0;
                if (top < 0) top= 0;
                if (right > 1) right = 1;
                if (bottom > 1) bottom = 1;
                // Example: a 200x100 bitmap with left 0.25, top 0, right 0.25, bottom 0.5 gives x
                // 50, y 0, width 200 * 0.5 = 100 and height 100 * 0.5 = 50. Margins adding up to 1
                // or more give a zero or negative size, the Bitmap constructor throws, and the
                // catch below reports it with bm unchanged.
                Rectangle rect = new Rectangle((int)(bm.Width * left), (int)(bm.Height * top), (int)(bm.Width * (1 - right - left)), (int)(bm.Height * (1 - bottom - top)));
                Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
                // Indexed 8bpp sources take a detour through REImage and its ToBitmap before the
                // same translated draw.
                if(bm.PixelFormat!=PixelFormat.Format8bppIndexed)
                {
                    Graphics g = Graphics.FromImage(bitmap);

                    // The translation moves source point (rect.X, rect.Y) to the new bitmap's
                    // origin, so everything outside the rect falls off its edges.
                    g.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -rect.X, -rect.Y);
                    g.DrawImage(bm, new Rectangle(0, 0, bm.Width, bm.Height));
                    g.Dispose();
                }
                else
                {
                    REImage reImage = new REImage(bm);
                    bm = reImage.ToBitmap();
                    Graphics g = Graphics.FromImage(bitmap);
                    g.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -rect.X, -rect.Y);
                    g.DrawImage(bm, new Rectangle(0, 0, bm.Width, bm.Height));
                    g.Dispose();
                }
               
                // bm now points to the cropped bitmap; in the indexed branch the converted
                // intermediate is dropped.
                bm = bitmap;
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing PictureTailor() :" + ex.Message);
            }
        }
        /// <summary>
        /// Cut picture
        /// </summary>
        public static void PictureTailor(ref Bitmap bm, Rectangle rect)
        {
            if (bm == null)
                return;
            try
            {
                // Only the origin is clamped at zero and the size at the full image size; a rect
                // reaching past the right or bottom edge is kept. For example, on a 100x100 image,
                // (80, 0, 50, 50) still makes a 50x50 target although the source has only 20
                // columns right of x 80.
                if (rect.X < 0) rect.X = 0;
                if (rect.Y < 0) rect.Y = 0;
                if (rect.Width > bm.Width) rect.Width = bm.Width;
                if (rect.Height > bm.Height) rect.Height = bm.Height;
                bm = CheckBmp(bm);
                Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
                Graphics g = Graphics.FromImage(bitmap);
                g.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -rect.X, -rect.Y);
                g.DrawImage(bm, new Point(0, 0));
                g.Dispose();
                bm = bitmap;
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing PictureTailor() :" + ex.Message);
            }

        }
        /// <summary>
        /// Resize image : 图片大小调整
        /// </summary>
        public static void ImageResize(ref Bitmap bm, Size size)
        {
            // No null check and no try block: a null bm or a zero or negative size throws out of
            // this method to the caller.
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            //Set size of the image
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // The whole source is stretched into the target rectangle, so the aspect ratio
                // follows size, not the source.
                g.DrawImage(bm, new Rectangle(0, 0, size.Width, size.Height));
            }
            bm = bitmap;
        }
        /// <summary>
        /// Change the brightness : [0,1]
        /// </summary>
        public static void LumBrightness(Bitmap bm, float percentage)
        {
            if (bm == null)
                return;
            try
            {
                // bm is not passed by ref, so the caller's reference is kept here and DrawBack at
                // the end copies the result into it when CheckBmp made a copy.
                Bitmap orgBmp = bm;
                 bm = CheckBmp(bm);
                percentage = CheckLumValue(percentage);

                Color color;
                // The percentage is clamped to 0..1, so the offset added to each channel is
                // 0..255: 0.2 gives 51, turning a red of 100 into 151 and a red of 220 into 271,
                // clamped to 255. Alpha is kept.
                int changeBrightValue = (int)(255 * percentage);
                for (int x = 0; x < bm.Width; x++)
                {
                    for (int y = 0; y < bm.Height; y++)
                    {
                        color = bm.GetPixel(x, y);
                        int redValue = color.R + changeBrightValue;
                        if (changeBrightValue < 0)
                            redValue = (byte)Math.Max(0, redValue);
                        if (changeBrightValue > 0)
                            redValue = (byte)Math.Min(255, redValue);
                        int greenValue = color.G + changeBrightValue;
                        if (changeBrightValue < 0)
                            greenValue = (byte)Math.Max(0, greenValue);
                        if (changeBrightValue > 0)
                            greenValue = (byte)Math.Min(255, greenValue);
                        int blueValue = color.B + changeBrightValue;
                        if (changeBrightValue < 0)
                            blueValue = (byte)Math.Max(0, blueValue);
                        if (changeBrightValue > 0)
                            blueValue = (byte)Math.Min(255, blueValue);

                        bm.SetPixel(x, y, Color.FromArgb(color.A, redValue, greenValue, blueValue));
                    }
                }
                DrawBack(orgBmp, bm);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing LumBrightness() :" + ex.Message);
            }
         
        }
        /// <summary>
        /// 检查值范围
        /// </summary>
        private static float CheckLumValue(float value)
        {
            // Clamps to the closed range 0..1; 1.5 gives 1 and -0.2 gives 0.
            if (value > 1) value = 1;
            if (value < 0) value = 0;
            return value;
        }
        /// <summary>
        /// Change the contrast : [0,1]
        /// </summary>
        public static void LumContrast(Bitmap bm, float percentage)
        {
            if (bm == null)
                return;
            try
            {
                Bitmap orgBmp = bm;
                 bm = CheckBmp(bm);
                percentage = CheckLumValue(percentage);
                Color color;
                // Each channel v becomes v + (v - 127.5) * percentage, clamped to 0..255 and
                // truncated, so values move away from the midpoint: with 0.5, 200 gives 236.25 and
                // so 236, 50 gives 11.25 and so 11; with 0 the image is unchanged. Alpha is kept.
                double pixel = percentage;
                for (int x = 0; x < bm.Width; x++)
                {
                    for (int y = 0; y < bm.Height; y++)
                    {
                        color = bm.GetPixel(x, y);
                        // The nested conditionals clamp the expression to 255 from above and then
                        // to 0 from below before the int cast.
                        int redValue = (int)(((color.R - 127.5) * pixel + color.R > 255.0 ? 255.0 : (color.R - 127.5) * pixel + color.R) < 0.0 ? 0.0 : ((color.R - 127.5) * pixel + color.R > 255.0 ? 255.0 : (color.R - 127.5) * pixel + color.R));
                        int greenValue = (int)(((color.G - 127.5) * pixel + color.G > 255.0 ? 255.0 : (color.G - 127.5) * pixel + color.G) < 0.0 ? 0.0 : ((color.G - 127.5) * pixel + color.G > 255.0 ? 255.0 : (color.G - 127.5) * pixel + color.G));
                        int blueValue = (int)(((color.B - 127.5) * pixel + color.B > 255.0 ? 255.0 : (color.B - 127.5) * pixel + color.B) < 0.0 ? 0.0 : ((color.B - 127.5) * pixel + color.B > 255.0 ? 255.0 : (color.B - 127.5) * pixel + color.B));
                        if (redValue > 255) redValue = 255;
                        if (redValue < 0) redValue = 0;
                        if (greenValue > 255) greenValue = 255;
                        if (greenValue < 0) greenValue = 0;
                        if (blueValue > 255) blueValue = 255;
                        if (blueValue < 0) blueValue = 0;
                        bm.SetPixel(x, y, Color.FromArgb(color.A, redValue, greenValue, blueValue));
                    }
                }
                DrawBack(orgBmp, bm);

            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing LumContrast() :" + ex.Message);
            }

        }
        /// <summary>
        /// Change bitmap style by two colors
        /// </summary>
        public static void DuoTone(Bitmap bm,REColor color1, REColor color2)
        {
            if (bm == null)
                return;
            try
            {
                Bitmap orgBmp = bm;
                 bm = CheckBmp(bm);
                // GreyEffect gets the already checked bitmap, which its own CheckBmp call returns
                // unchanged, so the grey values are written straight into it and R, G and B become
                // equal before the tone mapping.
                GreyEffect(bm);

                Color color;
                for (int x = 0; x < bm.Width; x++)
                {
                    for (int y = 0; y < bm.Height; y++)
                    {
                        color = bm.GetPixel(x, y);
                        // Each channel blends from color1 at black to color2 at white: v' = (255 -
                        // v) * c1 / 255 + v * c2 / 255. v 0 gives c1.R, v 255 gives c2.R, and with
                        // c1.R 0 and c2.R 255 a v of 128 gives 128.
                        int re = (((255 - color.R) * color1.R / 255) + (color.R * color2.R / 255));
                        if (re > 255)
                            re = 255;
                        if (re < 0)
                            re = 255 + re;
                        int gee = (((255 - color.G) * color1.G / 255) + (color.G * color2.G / 255));
                        if (gee > 255)
                            gee = 255;
                        if (gee < 0)
                            gee = 255 + gee;
                        int blue = (((255 - color.B) * color1.B / 255) + (color.B * color2.B / 255));
                        if (blue > 255)
                            blue = 255;
                        if (blue < 0)
                            blue = 255 + blue;
                        bm.SetPixel(x, y, Color.FromArgb(color.A, re, gee, blue));
                    }
                }
                DrawBack(orgBmp, bm);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing DuoTone() :" + ex.Message);
            }
           
        }
        /// <summary>
        /// 计算亮度
        /// </summary>
        private static int CountRGBL(REColor value)
        {
            // Linearises each channel with a 2.2 power, weights them with the Rec. 709 luminance
            // coefficients, and raises the sum back with 1/2.2. The weights add up to 1, so a grey
            // (100, 100, 100) gives about 100 before the truncating cast.
            double redValue = Math.Pow(
                Math.Pow((double)value.R, 2.2) * 0.2126 +
                Math.Pow((double)value.G, 2.2) * 0.7152 +
                Math.Pow((double)value.B, 2.2) * 0.0722
               , 0.45454545454545453);

            return (int)(redValue);
        }
        /// <summary>
        /// 黑白效果
        /// </summary>
        public static void BlackWhiteEffect(Bitmap bm, float threthold)
        {
            if (bm == null)
                return;
            try
            {
                Bitmap orgBmp = bm;
                bm = CheckBmp(bm);
                // The threshold is clamped to 0..1 and compared with CountHSL's lightness, the
                // plain mean of R, G and B divided by 255. With 0.5, (100, 150, 200) has mean 150,
                // about 0.588, and turns white, while (60, 90, 120) gives about 0.353 and turns
                // black; a threshold of 0 makes every pixel white.
                threthold = CheckLumValue(threthold);
                Color color;
                for (int x = 0; x < bm.Width; x++)
                {
                    for (int y = 0; y < bm.Height; y++)
                    {
                        color = bm.GetPixel(x, y);

                        int red, green, blue;
                        HSL orgHSL = CountHSL(color);
                        if (orgHSL.Lightness < threthold)
                        {
                            red = green = blue = 0;
                        }
                        else
                        {
                            red = green = blue = 255;
                        }
                        // The three-argument FromArgb makes every output pixel fully opaque, so
                        // the source alpha is dropped here, unlike in the other effects.
                        bm.SetPixel(x, y, Color.FromArgb(red, green, blue));
                    }
                }
                DrawBack(orgBmp, bm);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing BlackWhiteEffect() :" + ex.Message);
            }


        }

        /// <summary>
        /// 设置图片色调（尚未实现，仅记录错误信息）
        /// </summary>
        public static void Tint(Bitmap bm, float amt, float hue)
        {
            // Null input returns before the report, so only a non-null bitmap produces the
            // message; the image is not touched either way.
            if (bm == null)
                return;
            Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing Tint() have not implemented");
        }

        /// <summary>
        /// 图像的亮度(luminance)，饱和度(saturation)，色调(hue)设置
        /// </summary>
        public static void HSL(Bitmap bm, float h, float s, float l)
        {
            if (bm == null)
                return;
            try
            {
                Bitmap orgBmp = bm;
                bm = CheckBmp(bm);
                // All three factors are clamped to 0..1 and multiply the pixel's own hue,
                // saturation and lightness, so each factor can only keep or reduce its component.
                h = CheckLumValue(h);
                s = CheckLumValue(s);
                l = CheckLumValue(l);
                Color color;
                HSL orgColor;
                for (int x = 0; x < bm.Width; x++)
                {
                    for (int y = 0; y < bm.Height; y++)
                    {
                        color = bm.GetPixel(x, y);
                        orgColor = new HSL(color);
                        orgColor.Hue *= h;
                        orgColor.Saturation *= s;
                        orgColor.Lightness *= l;
                        Color rgb = orgColor.ToRGB();
                        // The converted colour supplies R, G and B only; the source alpha is kept.
                        bm.SetPixel(x, y, Color.FromArgb(color.A, rgb.R, rgb.G, rgb.B));
                    }
                }
                DrawBack(orgBmp, bm);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("ImageViewEffectProcessing HSL()" + ex.Message);
            }


        }
        /// <summary>
        /// colorFrom to colorTo
        /// </summary>
        public static void ColorChange(ref Bitmap bm, REColor colorFrom, REColor colorTo)
        {
            if (bm == null)
                return;
            try
            {
                 bm = CheckBmp(bm);
                Image orgbmp = bm;
                ImageAttributes imageAttributes = new ImageAttributes();
                int width = orgbmp.Width;
                int height = orgbmp.Height;
                ColorMap clrMap = new ColorMap();
                clrMap.OldColor = colorFrom.ToNetColor();
                clrMap.NewColor = colorTo.ToNetColor();
                ColorMap[] clrMapArr = new ColorMap[] { clrMap };
                // The remap table holds one entry, so only pixels whose colour equals colorFrom
                // exactly are replaced by colorTo; all others are copied unchanged into the new
                // bitmap that then replaces bm.
                imageAttributes.SetRemapTable(clrMapArr, ColorAdjustType.Bitmap);
                Bitmap bitmap = new Bitmap(width, height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    //Set size of the image
                    graphics.DrawImage(orgbmp,
                                new Rectangle(0, 0, width, height),
                                0, 0, width, height,
                                GraphicsUnit.Pixel, imageAttributes);
                }
                bm= bitmap;
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing ColorChange() :" + ex.Message);
            }

        }

        /// <summary>
        /// 抠图(convert the pixel out of range to transparent"0,0,0,0%")
        /// </summary>
        public unsafe static void ToTransparent(ref Bitmap bm, float value)
        {
            // The threshold is clamped to 0..255 and truncated before the byte cast, so 300 gives
            // 255, which no channel can exceed, and only the final white keying then has an
            // effect.
            byte num = ( byte)CheckColorValue(value);
            try
            {
                // There is no null check of its own: a null bm throws inside CheckBmp, the
                // exception is reported below and bm stays null.
                bm = CheckBmp(bm);
                Bitmap bitmap =bm;
                int width = bitmap.Width;
                int height = bitmap.Height;
                BitmapData bitmapdata;
                if (bm.PixelFormat == PixelFormat.Format24bppRgb || bm.PixelFormat ==PixelFormat.Format32bppArgb)
                {
                    bitmapdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bm.PixelFormat);
                }
                else
                {
                    bitmapdata = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                }

                byte* ptr = (byte*)(void*)bitmapdata.Scan0;
                // Pixels take 4 bytes in 32bpp ARGB and 3 in 24bpp RGB, stored blue, green, red
                // (then alpha) in memory; j is the padding at the end of each stride-aligned row,
                // skipped after each row.
                int pixelSize = bitmapdata.PixelFormat == PixelFormat.Format32bppArgb ? 4 : 3;
                int j = bitmapdata.Stride - width * pixelSize;
                for (int i = 0; i < height; i++)
                {
                    for (int cnt = 0; cnt < width; cnt++)
                    {
                        // A pixel whose three colour bytes all exceed the threshold becomes pure
                        // white; alpha is not touched. With 200, (210, 220, 230) becomes white
                        // while (210, 190, 230) stays.
                        if ((ptr[0] > num) && (ptr[1] > num) && (ptr[2] > num))
                        {
                            ptr[0] = 255;
                            ptr[1] = 255;
                            ptr[2] = 255;
                        }
                        ptr += pixelSize;
                    }
                    ptr += j;
                }
                bitmap.UnlockBits(bitmapdata);
                bm = bitmap;
                // MakeTransparent then turns every pure white pixel transparent, both those just
                // whitened and any that were white already.
                bm.MakeTransparent(Color.White);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("ImageViewEffectProcessing ChangeValueToTranspanrent(): " + ex.Message);
            }
        }
        /// <summary>
        /// 黑白过滤效果
        /// </summary>
        public static void GreyEffect(Bitmap bm)
        {
            if (bm == null)
                return;
            try
            {
                // Not passed by ref; DrawBack copies the result into the caller's bitmap when
                // CheckBmp had to make a copy.
                Bitmap orgBmp = bm;
                bm = CheckBmp(bm);
                using (Graphics gp = Graphics.FromImage(bm))
                {
                    ImageAttributes imageAttributes = new ImageAttributes();
                    // Every output channel gets 0.299 R + 0.587 G + 0.114 B, the Rec. 601 luma
                    // weights, while alpha passes through: pure red (255, 0, 0) becomes about (76,
                    // 76, 76).
                    float[][] matrixItems ={
                                         new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                                         new float[] {0.587f, 0.587f, 0.587f, 0, 0},
                                         new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                                         new float[] {     0, 0, 0, 1, 0},
                                         new float[] {     0, 0, 0, 0, 1}
                                        };
                    ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
                    imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap); //图片调色板的矩阵值
                    // The bitmap is drawn onto itself through the grey matrix with SourceCopy, so
                    // the pixels are replaced in place, not blended over the old colours.
                    gp.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    gp.DrawImage(bm,
                                //用规定的大小绘制图像
                                new Rectangle(0, 0, bm.Width, bm.Height),
                                0, 0, bm.Width, bm.Height,
                                GraphicsUnit.Pixel, imageAttributes);
                }
                DrawBack(orgBmp, bm);
            }
            catch (Exception ex)
            {
                Support.ErrorReporter.Error("Drawing ImageViewEffectProcessing GreyEffect() :" + ex.Message);
            }

        }
        /// <summary>
        /// 计算RGB
        /// </summary>
        private static RGB CountRGB(HSL orgColor)
        {
            RGB rgb;
            // Chroma c = (1 - |2L - 1|) * S; Hue is taken in radians and turned into a 60-degree
            // sector index h, and x is the middle component within that sector.
            float c = (float)((1 - Math.Abs(2 * orgColor.Lightness - 1)) * orgColor.Saturation);
            float h = (float)((orgColor.Hue * 180 / (float)Math.PI) / 60d);
            float x = c * (1 - Math.Abs(h % 2 - 1));
            // A hue of exactly 0 adds no chroma, so the result is the grey (m, m, m); an h of 5 or
            // more falls to the last branch.
            if (orgColor.Hue == 0)
            {
                rgb = new RGB(0, 0, 0);
            }
            else if (h > 0 && h < 1)
            {
                rgb = new RGB(c, x, 0);
            }
            else if (h >= 1 && h < 2)
            {
                rgb = new RGB(x, c, 0);
            }
            else if (h >= 2 && h < 3)
            {
                rgb = new RGB(0, c, x);
            }
            else if (h >= 3 && h < 4)
            {
                rgb = new RGB(0, x, c);
            }
            else if (h >= 4 && h < 5)
            {
                rgb = new RGB(x, 0, c);
            }
            else
            {
                rgb = new RGB(c, 0, x);
            }
            // m = L - c/2 is added to each component; components stay on a 0..1 scale, not 0..255.
            // Example: L 0.5, S 1 and a hue of 60 degrees give c 1, h and x about 1 and m 0, so
            // about (1, 1, 0).
            float m = (float)(orgColor.Lightness - 0.5f * c);
            rgb = new RGB(rgb.R + m, rgb.G + m, rgb.B + m);
            return rgb;
        }
        /// <summary>
        /// 计算HSL
        /// </summary>
        private static HSL CountHSL(Color orgColor)
        {
            HSL hsl = new HSL();
            // Uses the HSI-style formulas: lightness is the plain mean of R, G and B, saturation
            // is 1 - 3 * min / (R + G + B), and hue is an arccosine in radians, mirrored to 2*pi -
            // hue when blue exceeds green.
            float lightness = (orgColor.R + orgColor.G + orgColor.B) / 3f;
            float minRGB = CountMin(new float[] { (float)(orgColor.R), (float)(orgColor.G), (float)(orgColor.B) });
            // For black the sum is 0, so 3 / 0 is infinity and its product with min 0 is NaN; NaN
            // is not equal to 0, so the arccosine branch runs. Lightness, the only part
            // BlackWhiteEffect reads, still comes out as 0.
            hsl.Saturation = 1 - 3 / (float)(orgColor.R + orgColor.G + orgColor.B) * minRGB;
            if (hsl.Saturation == 0)
            {
                hsl.Hue = 0;
            }
            else
            {
                hsl.Hue = (float)Math.Acos((0.5 * ((orgColor.R - orgColor.G) + (orgColor.R - orgColor.B)) / Math.Pow((Math.Pow((orgColor.R - orgColor.G), 2) + (orgColor.R - orgColor.B) * (orgColor.G - orgColor.B)), 0.5)));
            }
            // Both sides are divided by the same lightness, so for a non-black pixel this is
            // simply B > G; for black both sides are NaN and the test is false.
            if (orgColor.B / lightness > orgColor.G / lightness)
            {
                hsl.Hue = 2 * (float)Math.PI - hsl.Hue;
            }
            // Example: pure red (255, 0, 0) has mean 85 and min 0, so saturation 1, hue acos(255 /
            // 255) = 0 and lightness 85 / 255, about 0.333.
            hsl.Lightness = (lightness / 255);
            return hsl;
        }
        /// <summary>
        /// 数组最小值
        /// </summary>
        private static float CountMin(float[] values)
        {
            if (values == null)
            {
                throw new Exception("Parameter not valid : cannot be null");
            }
            // Starts from the first element, so after the null check an empty array throws
            // IndexOutOfRangeException here; on ties the earlier value is kept, which gives the
            // same result.
            float minimum = values[0];
            for (int i = 1; i < values.Length; ++i)
            {
                if (values[i] < minimum)
                {
                    minimum = (float)values[i];
                }
            }
            return minimum;
        }
        #endregion
    }
}

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Plain mutable holder of three float components with no clamping; CountRGB fills it with
    /// values on a 0..1 scale rather than 0..255.
    /// </summary>
    public class RGB
{
private float redColor;

private float greenColor;

private float blueColor;

public float R
{
get
{
return redColor;
}
set
{
redColor = value;
}
}

public float G
{
get
{
return greenColor;
}
set
{
greenColor = value;
}
}

public float B
{
get
{
return blueColor;
}
set
{
blueColor = value;
}
}

/// <summary>
/// Assigns through the properties, which store the values as given.
/// </summary>
public RGB(float r, float g, float b)
{
R = r;
G = g;
B = b;
}
}
}
