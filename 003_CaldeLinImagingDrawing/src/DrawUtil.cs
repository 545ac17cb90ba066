/*
 * Alpha-composites pixel data onto GDI+ bitmaps and reverses image row order. DrawBlended blends
 * one 32bpp ARGB bitmap onto another and falls back to Graphics.DrawImage for any other format.
 * DrawRasterImage and DrawRasterImageScaled blend an REImage's bytes onto a bitmap after resizing
 * a clone to the bitmap's resolution. The scaled variant also applies extra scale factors and can
 * take a row-reversed copy from FlipRows. ReverseRowOrder flips a bitmap vertically in place. Each
 * blending method keeps the target's bits locked for its whole pixel loop and uses byte 3 of every
 * 4-byte pixel as the weight.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Linq;
using CaldeLin.Imaging.Processing;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Holds only static helpers and no state; each method locks and unlocks the bitmaps it touches
    /// itself.
    /// </summary>
    public class DrawUtil
    {
        /// <summary>
        /// alpha-blend a bitmap onto another bitmap
        /// </summary>
        /// <param name="target">bitmap drawn on</param>
        /// <param name="source">bitmap to draw</param>
        /// <param name="offsetX">horizontal position on the target</param>
        /// <param name="offsetY">vertical position on the target</param>
        internal unsafe static void DrawBlended(System.Drawing.Bitmap target, System.Drawing.Bitmap source, float offsetX, float offsetY)
        {
            Graphics graphics_;
            // The byte loop below assumes 4 bytes per pixel in both bitmaps, so any other format
            // on either side is drawn with GDI+ DrawImage instead.
            if (target.PixelFormat != PixelFormat.Format32bppArgb || source.PixelFormat != PixelFormat.Format32bppArgb)
            {
                graphics_ = Graphics.FromImage(target);
                graphics_.DrawImage(source, offsetX, offsetY);
                graphics_.Dispose();
                return;
            }

            Rectangle rect_ = new Rectangle(0, 0, target.Width, target.Height);
            // The target is locked read-write because blended pixels are written straight into its
            // buffer; both locks stay held until the end of the method.
            BitmapData data_ = target.LockBits(rect_, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            Rectangle sourceRect_ = new Rectangle(0, 0, source.Width, source.Height);
            BitmapData sourceData_ = source.LockBits(sourceRect_, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int height_ = source.Height;
            // Offsets are truncated toward zero, so 2.9 places the source at column 2 and -0.5 at
            // column 0.
            int left_ = (int)offsetX;
            int top_ = (int)offsetY;
            // Columns are clipped to the target: with left_ = -3, a 10-pixel source and an 8-pixel
            // target, source columns 3 to 9 land on target columns 0 to 6; with left_ = 5 only
            // columns 0 to 2 land. If the source lies wholly to the right, endX_ is not above
            // startX_ and no column is drawn.
            int startX_ = Math.Max(0, -left_);
            int endX_ = Math.Min(source.Width, target.Width - left_);

            for (int row_ = 0; row_ < height_; row_++)
            {
                // Out-of-range rows are skipped rather than ending the loop, because a negative
                // top_ makes the first rows the ones that fall outside.
                if (row_ + top_ < 0 || row_ + top_ >= target.Height)
                {
                    continue;
                }
                // Row pointers are rebuilt from Scan0 and Stride each row, so any padding at the
                // end of a row is stepped over.
                byte* targetPtr_ = (byte*)(void*)data_.Scan0;
                byte* sourcePtr_ = (byte*)(void*)sourceData_.Scan0;
                targetPtr_ += data_.Stride * (row_ + top_) + (left_ + startX_) * 4;
                sourcePtr_ += sourceData_.Stride * row_ + startX_ * 4;
                for (int col_ = startX_; col_ < endX_; col_++)
                {
                    // The src*_ bytes come from the target, the layer underneath, and the drc*_
                    // bytes from the source drawn on top.
                    byte srcA_ = *targetPtr_;
                    byte srcG_ = *(targetPtr_ + 1);
                    byte srcB_ = *(targetPtr_ + 2);
                    byte srcR_ = *(targetPtr_ + 3);
                    byte drcA_ = *sourcePtr_;
                    byte drcG_ = *(sourcePtr_ + 1);
                    byte drcB_ = *(sourcePtr_ + 2);
                    byte drcR_ = *(sourcePtr_ + 3);

                    // Over-compositing with byte 3 as alpha: bytes 0 to 2 become top*aTop/255 +
                    // bottom*aBottom*(255-aTop)/65025, and byte 3 becomes aTop +
                    // aBottom*(255-aTop)/255. Example: aTop 128, top 200, bottom 100, aBottom 255
                    // gives 100 + 49 = 149, and byte 3 gives 128 + 127 = 255. An opaque top pixel
                    // replaces the target pixel; aTop 0 leaves each bottom byte scaled by
                    // aBottom/255.
                    int A_ = (drcA_ * drcR_ / 255 + (srcA_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int R_ = (drcG_ * drcR_ / 255 + (srcG_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int G_ = (drcB_ * drcR_ / 255 + (srcB_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int B_ = drcR_ + srcR_ * (255 - drcR_) / 255;

                    *targetPtr_ = A_ > 255 ? (byte)255 : (A_ < 0 ? (byte)0 : (byte)A_);
                    *(targetPtr_ + 1) = R_ > 255 ? (byte)255 : R_ < 0 ? (byte)0 : (byte)R_;
                    *(targetPtr_ + 2) = G_ > 255 ? (byte)255 : G_ < 0 ? (byte)0 : (byte)G_;
                    *(targetPtr_ + 3) = B_ > 255 ? (byte)255 : B_ < 0 ? (byte)0 : (byte)B_;
                    // Both pointers advance one 4-byte pixel in step.
                    targetPtr_ += 4;
                    sourcePtr_ += 4;
                }
            }
            // The target is unlocked first, committing the blended rows, and then the source lock
            // is released.
            target.UnlockBits(data_);
            source.UnlockBits(sourceData_);
        }
        /// <summary>
        /// Returns a new array of the same length whose row i is row height-1-i of data, each row
        /// bytesPerRow bytes long; with height 3, rows 0,1,2 come out as 2,1,0. The input is left
        /// unchanged, width is not read, and any bytes past height*bytesPerRow stay zero.
        /// </summary>
        internal static byte[] FlipRows(byte[] data, int width, int height, int bytesPerRow)
        {
            byte[] res = new byte[data.Length];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < bytesPerRow; j++)
                {
                    res[i * bytesPerRow + j] = data[(height - i - 1) * bytesPerRow + j];
                }
            }
            return res;
        }

        /// <summary>
        /// reverse the row order of the image
        /// </summary>
        /// <param name="bgImg">image to flip in place</param>
        public static unsafe void ReverseRowOrder(Bitmap bgImg)
        {
            Rectangle rect_ = new Rectangle(0, 0, bgImg.Width, bgImg.Height);

            // The bitmap is locked in its own format and whole Stride-length rows are swapped, so
            // every format, 1bpp and 8bpp indexed included, keeps its bytes as they are.
            BitmapData data_1 = bgImg.LockBits(rect_, ImageLockMode.ReadWrite, bgImg.PixelFormat);
            byte[] rowByte = new byte[data_1.Stride];
            byte* byte_src = (byte*)(void*)data_1.Scan0;
            // Only the top half is walked and each row is swapped with its mirror, so with height
            // 5 rows 0 and 4 and rows 1 and 3 trade places while row 2 stays put.
            for (int row = 0; row < bgImg.Height / 2; row++)
            {
                // Addresses are built from Scan0 and whole Strides, so padding bytes travel with
                // their row.
                byte* curPtr = (byte*)((long)byte_src + (row * data_1.Stride));

                for (int i = 0; i < data_1.Stride; i++)
                {
                    // rowByte keeps the top byte while the bottom byte is copied up, and the saved
                    // byte is then written down.
                    rowByte[i] = *(byte*)(curPtr + i);
                    *(byte*)(curPtr + i) = *(byte*)((long)byte_src + (((bgImg.Height - row - 1) * data_1.Stride) + i));
                    *(byte*)((long)byte_src + (((bgImg.Height - row - 1) * data_1.Stride) + i)) = rowByte[i];
                }
            }
            // Unlocking commits the swapped rows to the bitmap.
            bgImg.UnlockBits(data_1);

        }

        /// <summary>
        /// draw REImage on bitmap
        /// </summary>
        /// <param name="target">bitmap drawn on</param>
        /// <param name="image">image to draw</param>
        /// <param name="offsetX">horizontal position on the target</param>
        /// <param name="offsetY">vertical position on the target</param>
        internal unsafe static void DrawRasterImage(System.Drawing.Bitmap target, REImage image, float offsetX, float offsetY)
        {
            // Any mode other than COLOR24 returns without drawing and without error.
            if (image.GetImageMode() != Imaging.Raster.Core.ImageMode.COLOR24)
            {
                return;
            }
            // The resize below works on this clone, so the caller's image keeps its size.
            REImage image_ = (REImage)image.Clone();
            float hResBmp_ = target.HorizontalResolution;
            float vResBmp_ = target.VerticalResolution;
            float hResImg_ = image_.GetResolutionHori();
            float vResImg_ = image_.GetResolutionVert();

            // The factor matches the image to the bitmap's resolution: a 300 dpi image of width
            // 1000 on a 96 dpi bitmap gets 0.32, so it is resized to (int)(320 + 0.5) = 320
            // pixels. Equal resolutions skip the resize.
            float hResScale_ = hResBmp_ / hResImg_;
            float vResScale_ = vResBmp_ / vResImg_;
            if (hResScale_ != 1 || vResScale_ != 1)
            {
                int newWidth_ = (int)(image_.GetWidth() * hResScale_ + 0.5f);
                int newHeight_ = (int)(image_.GetHeight() * vResScale_ + 0.5f);
                CaldeLin.Imaging.Processing.ImageProcessing.ApplyResize(image_, newWidth_, newHeight_);
            }
            Rectangle rect_ = new Rectangle(0, 0, target.Width, target.Height);
            // The target is locked as 32bpp ARGB whatever its own format, so the loop always sees
            // 4 bytes per pixel.
            BitmapData data_ = target.LockBits(rect_, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int width_ = image_.GetWidth();
            int height_ = image_.GetHeight();
            // Image bytes are indexed at 4 bytes per pixel, with rows exactly width_*4 apart.
            byte[] bytes_ = image_.GetImageDataBytes();

            // A negative offset clips the image instead of moving it, and beginY and beginX are
            // the first image row and column to land. Example: offsetY = -3 puts image row 3 on
            // target row 0, and offsetY = 5 puts image row 0 on target row 5.
            int beginY = offsetY > 0 ? 0 : (int)(-offsetY);
            int beginX = offsetX > 0 ? 0 : (int)(-offsetX);

            for (int i = beginY; i < height_; i++)
            {
                byte* byte_ = (byte*)(void*)data_.Scan0;

                int curBmpY = offsetY > 0 ? i + (int)offsetY : i - beginY;
                // Target rows only increase, so the first row past the bottom ends the whole loop.
                if (curBmpY >= target.Height)
                {
                    break;
                }

                int curBmpX = offsetX > 0 ? (int)offsetX : 0;

                byte_ += (data_.Stride * curBmpY) + curBmpX * 4;

                int rowd3 = i * width_ * 4;
                for (int j = beginX; j < width_; j++)
                {
                    // The target column is curBmpX + (j - beginX); once it reaches the right edge
                    // the rest of the row is skipped.
                    if (curBmpX + j - beginX >= target.Width)
                    {
                        break;
                    }

                    byte srcA_ = *byte_;
                    byte srcG_ = *(byte_ + 1);
                    byte srcB_ = *(byte_ + 2);
                    byte srcR_ = *(byte_ + 3);
                    // The image pixel is the top layer and the target pixel the bottom one, with
                    // the same blend as DrawBlended.
                    byte drcA_ = bytes_[rowd3 + j * 4];
                    byte drcG_ = bytes_[rowd3 + j * 4 + 1];
                    byte drcB_ = bytes_[rowd3 + j * 4 + 2];
                    byte drcR_ = bytes_[rowd3 + j * 4 + 3];

                    int A_ = (drcA_ * drcR_ / 255 + (srcA_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int R_ = (drcG_ * drcR_ / 255 + (srcG_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int G_ = (drcB_ * drcR_ / 255 + (srcB_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int B_ = drcR_ + srcR_ * (255 - drcR_) / 255;


                    *byte_ = A_ > 255 ? (byte)255 : (A_ < 0 ? (byte)0 : (byte)A_);
                    *(byte_ + 1) = R_ > 255 ? (byte)255 : R_ < 0 ? (byte)0 : (byte)R_;
                    *(byte_ + 2) = G_ > 255 ? (byte)255 : G_ < 0 ? (byte)0 : (byte)G_;
                    *(byte_ + 3) = B_ > 255 ? (byte)255 : B_ < 0 ? (byte)0 : (byte)B_;
                    byte_ += 4;
                }

            }
            // Unlocking commits the blended pixels to the target.
            target.UnlockBits(data_);
        }
        /// <summary>
        /// draw REImage on bitmap
        /// </summary>
        /// <param name="target">bitmap drawn on</param>
        /// <param name="image">image to draw</param>
        /// <param name="offsetX">horizontal position on the target</param>
        /// <param name="offsetY">vertical position on the target</param>
        /// <param name="scale">horizontal and vertical scale factors</param>
        /// <param name="flipRows">whether the image data rows are flipped first</param>
        internal unsafe static void DrawRasterImageScaled(System.Drawing.Bitmap target, CaldeLin.Imaging.Raster.Core.REImage image, float offsetX, float offsetY, float[] scale, bool flipRows)
        {
            // The COLOR24 guard, clone and resolution match work as in DrawRasterImage; this
            // method adds the scale resize and bottom-up row reading.
            if (image.GetImageMode() != Imaging.Raster.Core.ImageMode.COLOR24)
            {
                return;
            }
            CaldeLin.Imaging.Raster.Core.REImage image_ = (CaldeLin.Imaging.Raster.Core.REImage)image.Clone();
            float hResBmp_ = target.HorizontalResolution;
            float vResBmp_ = target.VerticalResolution;
            float hResImg_ = image_.GetResolutionHori();
            float vResImg_ = image_.GetResolutionVert();

            float hResScale_ = hResBmp_ / hResImg_;
            float vResScale_ = vResBmp_ / vResImg_;
            if (hResScale_ != 1 || vResScale_ != 1)
            {
                int newWidth_ = (int)(image_.GetWidth() * hResScale_ + 0.5f);
                int newHeight_ = (int)(image_.GetHeight() * vResScale_ + 0.5f);
                CaldeLin.Imaging.Processing.ImageProcessing.ApplyResize(image_, newWidth_, newHeight_);
            }

            // scale[0] and scale[1] are applied after the resolution match, with the sign dropped
            // and the size truncated: width 320 with scale -1.5 becomes 480, and 0.999 on width
            // 100 gives 99. The array must hold at least two elements.
            if (scale[0] != 1 || scale[1] != 1)
            {
                int newWidth_ = (int)(image_.GetWidth() * Math.Abs(scale[0]));
                int newHeight_ = (int)(image_.GetHeight() * Math.Abs(scale[1]));
                CaldeLin.Imaging.Processing.ImageProcessing.ApplyResize(image_, newWidth_, newHeight_);
            }

            Rectangle rect_ = new Rectangle(0, 0, target.Width, target.Height);
            BitmapData data_ = target.LockBits(rect_, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int width_ = image_.GetWidth();
            int height_ = image_.GetHeight();
            byte[] bytes_ = null;
            // With flipRows set, bytes_ is a row-reversed copy built by FlipRows from the image's
            // own bytes per row.
            if (flipRows)
                bytes_ = FlipRows(image_.GetImageDataBytes(), image_.GetWidth(), image_.GetHeight(), image_.GetBytesPerRow());
            else
                bytes_ = image_.GetImageDataBytes();


            // Clipping by negative offsets works as in DrawRasterImage, counted on the resized
            // image.
            int beginY = offsetY > 0 ? 0 : (int)(-offsetY);
            int beginX = offsetX > 0 ? 0 : (int)(-offsetX);

            for (int i = beginY; i < height_; i++)
            {
                byte* byte_ = (byte*)(void*)data_.Scan0;

                int curBmpY = offsetY > 0 ? i + (int)offsetY : i - beginY;
                if (curBmpY >= target.Height)
                {
                    break;
                }

                int curBmpX = offsetX > 0 ? (int)offsetX : 0;

                byte_ += (data_.Stride * curBmpY) + curBmpX * 4;

                // Rows are read bottom-up, so output row i takes data row height_-i-1. With
                // flipRows set, this and FlipRows reverse the rows twice, so rows are drawn in
                // stored order; without it the last stored row is drawn first.
                int rowd3 = (height_ - i - 1) * width_ * 4;
                for (int j = beginX; j < width_; j++)
                {
                    if (curBmpX + j - beginX >= target.Width)
                    {
                        break;
                    }

                    byte srcA_ = *byte_;
                    byte srcG_ = *(byte_ + 1);
                    byte srcB_ = *(byte_ + 2);
                    byte srcR_ = *(byte_ + 3);
                    byte drcA_ = bytes_[rowd3 + j * 4];
                    byte drcG_ = bytes_[rowd3 + j * 4 + 1];
                    byte drcB_ = bytes_[rowd3 + j * 4 + 2];
                    byte drcR_ = bytes_[rowd3 + j * 4 + 3];

                    int A_ = (drcA_ * drcR_ / 255 + (srcA_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int R_ = (drcG_ * drcR_ / 255 + (srcG_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int G_ = (drcB_ * drcR_ / 255 + (srcB_ * srcR_ * (255 - drcR_)) / (255 * 255));
                    int B_ = drcR_ + srcR_ * (255 - drcR_) / 255;


                    *byte_ = A_ > 255 ? (byte)255 : (A_ < 0 ? (byte)0 : (byte)A_);
                    *(byte_ + 1) = R_ > 255 ? (byte)255 : R_ < 0 ? (byte)0 : (byte)R_;
                    *(byte_ + 2) = G_ > 255 ? (byte)255 : G_ < 0 ? (byte)0 : (byte)G_;
                    *(byte_ + 3) = B_ > 255 ? (byte)255 : B_ < 0 ? (byte)0 : (byte)B_;
                    byte_ += 4;
                }

            }
            // Unlocking commits the blended pixels to the target.
            target.UnlockBits(data_);
        }
    }
}
