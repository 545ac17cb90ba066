using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Imaging.Resampling
{
    using CaldeLin.Imaging.Basic.Core;
    using CaldeLin.Imaging.Raster.Core;
    ///<summary>
    /// ImageResampler is used to organize the data of normal imageMode data after do transform the traffic image,
    /// get the final target data from ImageResampler 
    /// </summary>
    internal class ImageResampler
    {
        #region Resize REImage with special width,height,and its mode is one of "Indexed8bpp|Indexed1bpp|Indexed4bpp|RGB888|BGR888|BGRA8888|BGRA8888|ARGB8888|ABGR8888"
        /// <summary>
        /// resize image
        /// </summary>
        /// <param name="size">the target size</param>
        /// <returns>target REImage object</returns>
        internal static REImage Resample(REImage cropImage,Size size)
        {
            // Only these eight modes pass the check below. Any other mode throws before any buffer
            // is allocated.
            ImageMode mode = cropImage.GetImageMode();
            if (mode!= ImageMode.ABGR8888
                &&mode!= ImageMode.ARGB8888
                &&mode!= ImageMode.BGR888
                &&mode!= ImageMode.BGRA8888
                &&mode!= ImageMode.Indexed1bpp
                &&mode!= ImageMode.Indexed4bpp
                &&mode!= ImageMode.Indexed8bpp
                &&mode!= ImageMode.RGB888)
            {
                throw new Exception("Resize Not support the color space: " + mode.ToString());
            }
            // Whole bytes per pixel. The indexed branch below replaces both row sizes, so this
            // value only matters for the byte-per-channel modes.
            int bytePerRow = cropImage.GetBitsPerPixel()/8;
            //the target image
            ImageRegion img2 = new ImageRegion();
            img2.imageWidth = size.Width;
            img2.imagHeight = size.Height;
            int bytesPerRow = img2.imageWidth * bytePerRow;//bytes for one row ,it value must be 4 bytes align
            // Rounds the target row up to a multiple of four bytes. For example, width 5 at 3
            // bytes per pixel gives 15 bytes, padded to 16.
            img2.bytesPerRow = ((bytesPerRow & 0x3) == 0) ? bytesPerRow : bytesPerRow + (4 - (bytesPerRow & 0x3));//align to four bytes
            img2.dataPerRow = new byte[img2.bytesPerRow];
            //the win image
            ImageRegion img1 = new ImageRegion();
            img1.pixelFormat= cropImage.GetImageMode();
            img1.imageWidth = cropImage.GetWidth();
            img1.imagHeight = cropImage.GetHeight();
            // The source stride is left unpadded. It must equal the row length that
            // ConvertWinImage2ByteArray packs, or every row after the first is read from the wrong
            // offset.
            img1.bytesPerRow = cropImage.GetWidth() * bytePerRow;
            img1.iamgeData = ConvertWinImage2ByteArray(cropImage);
            
            if(img1.pixelFormat==ImageMode.Indexed8bpp
                ||img1.pixelFormat==ImageMode.Indexed1bpp
                ||img1.pixelFormat==ImageMode.Indexed4bpp)
            {
                // The table maps a palette entry's red value to its index. The interpolated red
                // values are turned back into indices through it.
                img1.colorPallete = cropImage.GetColorPalette();
                img1.palleteTable = new Dictionary<int, int>();
                for (int i = 0; i < img1.colorPallete.Length; i++)
                {
                    // When several entries share a red value, only the first index is kept.
                    if (!img1.palleteTable.ContainsKey(img1.colorPallete[i].R))
                    {
                        img1.palleteTable.Add(img1.colorPallete[i].R, i);
                    }
                }
                int bytesPerRowDestination=0;
                if (img1.pixelFormat == ImageMode.Indexed1bpp)
                {
                    //one bit per pixel,eight pixel per byte
                    bytesPerRowDestination =((img2.imageWidth & 0x07) == 0) ? img2.imageWidth / 8 : (img2.imageWidth / 8 + 1);
                    img2.bytesPerRow = ((bytesPerRowDestination & 0x3) == 0) ? bytesPerRowDestination : bytesPerRowDestination + (4 - (bytesPerRowDestination & 0x3));
                    img2.dataPerRow = new byte[img2.bytesPerRow];
                    // The source row is recomputed unpadded, using the same formula as
                    // ConvertWinImage2ByteArray.
                    img1.bytesPerRow = ((img1.imageWidth & 0x07) == 0) ? img1.imageWidth / 8 : (img1.imageWidth / 8 + 1);
                }
                else if(img1.pixelFormat == ImageMode.Indexed4bpp)
                {
                    //four bits per pixel,two pixel per byte
                    bytesPerRowDestination = ((img2.imageWidth * 4) % 8 == 0) ? (img2.imageWidth *4) / 8 : (img2.imageWidth * 4) / 8 + 1;
                    img2.bytesPerRow = ((bytesPerRowDestination & 0x3) == 0) ? bytesPerRowDestination : bytesPerRowDestination + (4 - (bytesPerRowDestination & 0x3));
                    img2.dataPerRow = new byte[img2.bytesPerRow];
                    // Must stay equal to the 4bpp row length packed by ConvertWinImage2ByteArray.
                    img1.bytesPerRow = (((img1.imageWidth * 4) % 8) == 0) ? (img1.imageWidth * 4) / 8 : (img1.imageWidth * 4) / 8 + 1;
                }
                else if (img1.pixelFormat == ImageMode.Indexed8bpp)
                {
                    //8 bit mapping equel to 1 byte per pixel,it value must be 4 align
                    bytesPerRowDestination = img2.imageWidth;
                    img2.bytesPerRow = ((bytesPerRowDestination & 0x3) == 0) ? bytesPerRowDestination : bytesPerRowDestination + (4 - (bytesPerRowDestination & 0x3));
                }
                // Allocated after all branches so Indexed8bpp, which allocates nothing in its
                // branch, also gets a buffer of the padded size.
                img2.dataPerRow = new byte[img2.bytesPerRow];
            }
            // The target keeps the source mode and palette, so the palette indices written below
            // stay valid.
            REImage destination = new REImage(img2.imageWidth, img2.imagHeight, cropImage.GetImageMode(),null,cropImage.GetColorPalette());
            List<byte[]> destByteList= ImageBilinearInterpolation(img1,img2);
            for (int i = 0; i < destination.Height; i++)
            {
                // Each row buffer has the padded stride length, including its zero fill bytes.
                destination.SetImageData(destByteList[i], i, destByteList[i].Length);
            }
            return destination;
        }
        ///<summary>
        ///convert the REimage to Byte array,for store the target data
        /// </summary>   
        private static byte[] ConvertWinImage2ByteArray(REImage bitmap)
        {
            // Packs the pixel rows into one array with no padding between rows. The readers below
            // rely on this stride.
            int width = bitmap.GetWidth();
            int height = bitmap.GetHeight();
            int oneRowbyte = 0;
            if (bitmap.GetImageMode() == ImageMode.Indexed1bpp)
            {
                // For example, width 10 at 1bpp gives 2 bytes per row.
                oneRowbyte = ((width & 0x07) == 0) ? width / 8 : (width / 8 + 1);
            }
            else if (bitmap.GetImageMode() == ImageMode.Indexed4bpp)
            {
                oneRowbyte = ((width * 4) % 8 == 0) ? (width * 4) / 8 : (width * 4 / 8 + 1);
            }
            else
            {
                oneRowbyte = bitmap.GetWidth() * bitmap.GetBitsPerPixel() / 8;
            }
            // For example, height 3 with 2-byte rows gives 6 bytes, and row i starts at i * 2.
            byte[] result = new byte[height * oneRowbyte];
            int index = 0;
            for (int i = 0; i < height; i++)
            {
                byte[] temp = new byte[oneRowbyte];
                bitmap.GetImageData(temp, i, temp.Length);
                Array.Copy(temp, 0, result, index, temp.Length);
                index += temp.Length;
            }
            return result;
        }
        #endregion
        #region ImageBilinearInterpolation getDestinationImgBaseWinImg the parameter will be applied to the target-set
        /// <summary>
        /// The match operation between target-set and win-traffic-area,the Font-end process of the final target-set storeage.
        /// </summary>
        /// <param name="winImage"></param>
        /// <param name="destinationImgInfo"></param>
        /// <returns></returns>
        private static List<byte[]> ImageBilinearInterpolation(ImageRegion winImage, ImageRegion destinationImgInfo)
        {
            // Returns null when either image has a zero side. This also keeps the divisions below
            // from dividing by zero.
            if(winImage.imagHeight == 0 || winImage.imageWidth == 0 || destinationImgInfo.imageWidth == 0 || destinationImgInfo.imagHeight == 0)
            {
                return null ;
            }
            int destinationByteIndex = 0;
            int pixelInByte = 0;
            int pixelOneRow = 0;
            List<byte[]> destinationBytePerRow = new List<byte[]>();
            //获取目标图像每一行，
            for (int destinationY = 0; destinationY < destinationImgInfo.imagHeight; destinationY++)
            {
                // This is computed in integer arithmetic before the float conversion. For example,
                // with 100 source rows and 40 target rows, target row 3 maps to 300 / 40 = 7.
                float winY = winImage.imagHeight * destinationY / destinationImgInfo.imagHeight;
                // Pending pixels waiting to be packed into a byte. It is new for every row, so a
                // half-filled byte never carries into the next row.
                int[] destPixeData = new int[8];
                //获取目标图像单行中每一个像素
                for (int destinationX = 0; destinationX < destinationImgInfo.imageWidth; destinationX++)
                {
                    // Same integer mapping as winY. For example, with 10 source columns and 4
                    // target columns, target column 3 maps to 30 / 4 = 7.
                    float winX = winImage.imageWidth * destinationX / destinationImgInfo.imageWidth;
                    #region Indexed 32
                    // Bytes are written Blue, Green, Red, Alpha, the same offsets
                    // ImageBilinearInterpolationGetPixelARGB reads. The byte order of the source
                    // is therefore kept whatever the mode.
                    if (winImage.pixelFormat == ImageMode.BGRA8888
                       || winImage.pixelFormat == ImageMode.RGBA8888
                       || winImage.pixelFormat == ImageMode.ABGR8888
                       || winImage.pixelFormat == ImageMode.ARGB8888
                       || winImage.pixelFormat == ImageMode.RGB0888)
                    {
                        ARGB32 rgba = ImageBilinearInterpolationGetPixel32(winImage, winX, winY);
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgba.Blue;
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgba.Green;
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgba.Red;
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgba.Alpha;
                    }
                     #endregion
                    #region Indexed 24
                    else if (winImage.pixelFormat == ImageMode.BGR888 || winImage.pixelFormat == ImageMode.RGB888)
                    {
                        // Written in the same byte order ImageBilinearInterpolationGetPixelRGB24
                        // reads.
                        RGB24 rgb = ImageBilinearInterpolationGetPixel24(winImage, winX, winY);
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgb.Blue;
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgb.Green;
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)rgb.Red;
                    }
                    #endregion
                    #region Indexed 8
                    else if (winImage.pixelFormat == ImageMode.Indexed8bpp)
                    {
                        int ix3 = ImageBilinearInterpolationGetPixelIndex8(winImage, winX, winY);
                        // Maps the interpolated red value back to a palette index. A value that no
                        // palette entry has as its red throws KeyNotFoundException.
                        destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)winImage.palleteTable[ix3];
                    }
                    #endregion
                    #region Indexed 4
                    else if (winImage.pixelFormat == ImageMode.Indexed4bpp)
                    {
                        int ix3 = ImageBilinearInterpolationGetPixelIndex4(winImage, winX, winY);
                        // An even pixel is held in the high nibble. An odd pixel fills the low
                        // nibble and emits the byte. For example, indices 3 then 5 give 0x35.
                        if (pixelOneRow % 2 == 0)
                        {
                            destPixeData[0] = winImage.palleteTable[ix3] << 4;
                        }
                        else
                        {
                            destPixeData[1] = winImage.palleteTable[ix3] & 0x0f;
                            destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)(destPixeData[0] | destPixeData[1]);
                        }
                        pixelOneRow++;
                    }
                    #endregion
                    #region Indexed 1
                    else if (winImage.pixelFormat == ImageMode.Indexed1bpp)
                    {
                        int ix3 = ImageBilinearInterpolationGetPixelIndex1(winImage, winX, winY);//get target pixel
                        // The counter runs within the current byte and is reset each time eight
                        // pixels are collected.
                        destPixeData[pixelOneRow++] = winImage.palleteTable[ix3];//set the every pixel in target byte
                        if ((pixelOneRow & 0x7) == 0)//if collect eight pixel,store it
                        {
                            pixelOneRow = 0;
                            // The first pixel ends up in the most significant bit, matching the
                            // bit order read through bitMap. For example, 1,0,0,0,0,0,0,1 gives
                            // 0x81.
                            for (int i = 0; i < 8; i++)
                            {
                                pixelInByte |= destPixeData[i];
                                if (i < 7)
                                {
                                    pixelInByte <<=1;
                                }
                            }
                            destinationImgInfo.dataPerRow[destinationByteIndex++] = (byte)pixelInByte;
                            pixelInByte = 0;
                            destPixeData = new int[8];
                        }
                    }
                    #endregion
                }
                #region Indexed eight pixel in one byte,but this line left some pixel at the end
                // Flushes a partial last byte, left-aligned like full bytes. For example, 3
                // leftover pixels 1,0,1 give 0b101 shifted left by 5, which is 0xA0.
                if (winImage.pixelFormat == ImageMode.Indexed1bpp && pixelOneRow != 0)
                {
                    pixelInByte = 0;
                    for (int i = 0; i < pixelOneRow; i++)
                    {
                        pixelInByte |= destPixeData[i];
                        if (i < pixelOneRow - 1)
                        {
                            pixelInByte <<= 1;
                        }
                    }
                    //fill the empty bit left
                    destinationImgInfo.dataPerRow[destinationByteIndex] = (byte)(pixelInByte << (8 - pixelOneRow));
                    // The counter counts pixels within a row, so it must be reset before the next
                    // row.
                    pixelOneRow = 0;
                }
                #endregion
                // With an odd width the last high nibble is still pending. It is written with a
                // zero low nibble. For example, width 5 leaves the fifth pixel in byte 2.
                if (winImage.pixelFormat == ImageMode.Indexed4bpp)
                {
                    if (pixelOneRow % 2 != 0)
                    {
                        destinationImgInfo.dataPerRow[destinationByteIndex] = (byte)destPixeData[0];
                    }
                    pixelOneRow = 0;
                }
                // The next row is written from byte 0 again.
                destinationByteIndex = 0;
                // The list keeps this array, and a new one is made for the next row. Reusing one
                // buffer would make every entry hold the last row.
                destinationBytePerRow.Add(destinationImgInfo.dataPerRow);
                //renew the dynamic data,do not recursive output
                destinationImgInfo.dataPerRow = new byte[destinationImgInfo.bytesPerRow];
            }
            return destinationBytePerRow;
        }
        /// <summary>
        /// bilinear intepolation get the mapping value of the target point in win image 
        /// </summary>
        /// <param name="winImage"></param>
        /// <param name="iX1"></param>
        /// <param name="iY1"></param>
        /// <returns></returns>
        private static int ImageBilinearInterpolationGetPixelIndex1(ImageRegion winImage, float iX1, float iY1)//获取最靠近(iX1 iY1)的像素点
        {
            int iX2 = (int)iX1;
            int iY2 = (int)iY1;
            float u = iX1 - iX2;
            float v = iY1 - iY2;
            // The four weights always sum to 1. For example, u = 0.25 and v = 0.5 give p1 = 0.125,
            // p2 = 0.125, p3 = 0.375 and p4 = 0.375.
            float p1 = u * v;
            float p2 = u * (1 - v);
            float p3 = v * (1 - u);
            float p4 = (1 - u) * (1 - v);
            // The right and lower neighbours can fall outside the image at the last column or row.
            // The Safe readers clamp the read and return 0 for such a neighbour.
            int ix1 = ImageBilinearInterpolationGetPixelIndex1Safe(winImage, iX2, iY2);
            int ix2 = ImageBilinearInterpolationGetPixelIndex1Safe(winImage, iX2 + 1, iY2);
            int ix3 = ImageBilinearInterpolationGetPixelIndex1Safe(winImage, iX2, iY2 + 1);
            int ix4 = ImageBilinearInterpolationGetPixelIndex1Safe(winImage, iX2 + 1, iY2 + 1);
            // The cast truncates toward zero, so a weighted value of 127.9 gives 127.
            int val = (int)(p4 * ix1 + p3 * ix2 + p2 * ix3 + p1 * ix4);
            return val;
        }
        private static int ImageBilinearInterpolationGetPixelIndex8(ImageRegion winImage, float x, float y)//使用双线性插值计算出某点的真彩色
        {
            int x1 = (int)x;
            int y1 = (int)y;
            float u = x - x1;
            float v = y - y1;
            float p1 = u * v;
            float p2 = u * (1 - v);
            float p3 = v * (1 - u);
            float p4 = (1 - u) * (1 - v);
            int ix1 = ImageBilinearInterpolationGetPixelIndex8Safe(winImage, x1, y1);
            int ix2 = ImageBilinearInterpolationGetPixelIndex8Safe(winImage, x1 + 1, y1);
            int ix3 = ImageBilinearInterpolationGetPixelIndex8Safe(winImage, x1, y1 + 1);
            int ix4 = ImageBilinearInterpolationGetPixelIndex8Safe(winImage, x1 + 1, y1 + 1);
            int val = (int)(p4 * ix1 + p3 * ix2 + p2 * ix3 + p1 * ix4);
            return val;
        }
        private static int ImageBilinearInterpolationGetPixelIndex1(ImageRegion winImage, int iX1, int iY1)//获取最靠近(iX1 iY1)的像素点
        {
            byte[] bitMap = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };
            byte[] data = winImage.iamgeData;
            int eachRowByte = winImage.bytesPerRow;
            // Byte y * stride + x / 8, with the bit counted from the MSB. For example, x = 10
            // gives byte 1 and mask 0x20.
            int index = iY1 * eachRowByte + iX1 / 8;
            byte dta = data[index];
            int bitIndex = iX1 & 0x7;
            if ((dta & bitMap[bitIndex]) == 0)
            {
                // Returns the palette entry's red value, not its index. The caller maps it back
                // through palleteTable.
                return winImage.colorPallete[0].R;
            }
            else
            {
                return winImage.colorPallete[1].R;
            }
        }
        private static int ImageBilinearInterpolationGetPixelIndex1Safe(ImageRegion winImage, int iX1, int iY1)
        {
            bool safeFlag = true;
            if (iX1 < 0)
            {
                iX1 = 0;
                safeFlag = false;
            }
            else if (iX1 >= winImage.imageWidth)
            {
                iX1 = winImage.imageWidth - 1;
                safeFlag = false;
            }
            if (iY1 < 0)
            {
                iY1 = 0;
                safeFlag = false;
            }
            else if (iY1 >= winImage.imagHeight)
            {
                iY1 = winImage.imagHeight - 1;
                safeFlag = false;
            }
            // Clamping happens before the read so the lookup stays inside the buffer, even though
            // the result is then replaced by 0.
            int pixelIndex = ImageBilinearInterpolationGetPixelIndex1(winImage, iX1, iY1);
            if (!safeFlag)
            {
                pixelIndex = 0;
            }
            return pixelIndex;
        }
        private static int ImageBilinearInterpolationGetPixelIndex4(ImageRegion winImage, int iX1, int iY1)
        {
            byte[] data = winImage.iamgeData;
            int bytedPerRow = winImage.bytesPerRow;
            // Two pixels per byte, with the even pixel in the high nibble. For example, x = 5
            // gives byte 2, low nibble.
            int index = iY1 * bytedPerRow + iX1 / 2;//locate to the byte
            byte dta = data[index];
            int indexPixel = (iX1 % 2 == 0) ? ((dta & 0xF0) >> 4) : (dta & 0x0F);
            return winImage.colorPallete[indexPixel].R;
        }
        private static int ImageBilinearInterpolationGetPixelIndex4Safe(ImageRegion winImage, int iX1, int iY1)
        {
            bool safeFlag = true;
            if (iX1 < 0)
            {
                iX1 = 0;
                safeFlag = false;
            }
            else if (iX1 >= winImage.imageWidth)
            {
                iX1 = winImage.imageWidth - 1;
                safeFlag = false;
            }
            if (iY1 < 0)
            {
                iY1 = 0;
                safeFlag = false;
            }
            else if (iY1 >= winImage.imagHeight)
            {
                iY1 = winImage.imagHeight - 1;
                safeFlag = false;
            }
            int pixelIndex = ImageBilinearInterpolationGetPixelIndex4(winImage, iX1, iY1);
            if (!safeFlag)
            {
                pixelIndex = 0;
            }
            return pixelIndex;
        }
        private static int ImageBilinearInterpolationGetPixelIndex4(ImageRegion winImage, float iX1, float iY1)//使用双线性插值计算出某点的真彩色
        {
            int x1 = (int)iX1;
            int y1 = (int)iY1;
            float u = iX1 - x1;
            float v = iY1 - y1;
            float p1 = u * v;
            float p2 = u * (1 - v);
            float p3 = v * (1 - u);
            float p4 = (1 - u) * (1 - v);
            int ix1 = ImageBilinearInterpolationGetPixelIndex4Safe(winImage, x1, y1);
            int ix2 = ImageBilinearInterpolationGetPixelIndex4Safe(winImage, x1 + 1, y1);
            int ix3 = ImageBilinearInterpolationGetPixelIndex4Safe(winImage, x1, y1 + 1);
            int ix4 = ImageBilinearInterpolationGetPixelIndex4Safe(winImage, x1 + 1, y1 + 1);
            int val = (int)(p4 * ix1 + p3 * ix2 + p2 * ix3 + p1 * ix4);
            return val;
        }
        private static int ImageBilinearInterpolationGetPixelIndex8(ImageRegion winImage, int x1, int y1)
        {
            // One byte per pixel, holding a palette index.
            int index = winImage.iamgeData[y1 * winImage.bytesPerRow + x1];
            return winImage.colorPallete[index].R;
        }
        private static int ImageBilinearInterpolationGetPixelIndex8Safe(ImageRegion winImage, int iX1, int iY1)
        {
            bool safeFlag = true;
            if (iX1 < 0)
            {
                iX1 = 0;
                safeFlag = false;
            }
            else if (iX1 >= winImage.imageWidth)
            {
                iX1 = winImage.imageWidth - 1;
                safeFlag = false;
            }
            if (iY1 < 0)
            {
                iY1 = 0;
                safeFlag = false;
            }
            else if (iY1 >= winImage.imagHeight)
            {
                iY1 = winImage.imagHeight - 1;
                safeFlag = false;
            }
            int pixelIndex = ImageBilinearInterpolationGetPixelIndex8(winImage, iX1, iY1);
            if (!safeFlag)
            {
                pixelIndex = 0;
            }
            return pixelIndex;
        }
        /// <summary>
        /// get special pixel in the RGB24 mode
        /// </summary>
        /// <param name="winImage"></param>
        /// <param name="iX1"></param>
        /// <param name="iY1"></param>
        /// <returns></returns>
        private static RGB24 ImageBilinearInterpolationGetPixelRGB24(ImageRegion winImage, int iX1, int iY1)
        {
            RGB24 rgb24 = new RGB24();
            // Three bytes per pixel, with Blue at offset 0, Green at 1 and Red at 2.
            rgb24.Blue = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 3];
            rgb24.Green = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 3 + 1];
            rgb24.Red = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 3 + 2];
            return rgb24;
        }
        private static RGB24 ImageBilinearInterpolationGetPixelRGB24Safe(ImageRegion winImage, int iX1, int iY1)
        {
            bool safeFlag = true;
            if (iX1 < 0)
            {
                iX1 = 0;
                safeFlag = false;
            }
            else if (iX1 >= winImage.imageWidth)
            {
                iX1 = winImage.imageWidth - 1;
                safeFlag = false;
            }
            if (iY1 < 0)
            {
                iY1 = 0;
                safeFlag = false;
            }
            else if (iY1 >= winImage.imagHeight)
            {
                iY1 = winImage.imagHeight - 1;
                safeFlag = false;
            }
            RGB24 rgb24 = ImageBilinearInterpolationGetPixelRGB24(winImage, iX1, iY1);
            if (!safeFlag)
            {
                // An out-of-range neighbour counts as black in the weighted sum.
                rgb24.Red = 0;
                rgb24.Green = 0;
                rgb24.Blue = 0;
            }
            return rgb24;
        }
        private static RGB24 ImageBilinearInterpolationGetPixel24(ImageRegion winImage, float iX1, float iY1)//使用双线性插值计算出某点的真彩色
        {
            RGB24 rgb24 = new RGB24();
            int x1 = (int)iX1;
            int y1 = (int)iY1;
            float u = iX1 - x1;
            float v = iY1 - y1;
            float p1 = u * v;
            float p2 = u * (1 - v);
            float p3 = v * (1 - u);
            float p4 = (1 - u) * (1 - v);
            RGB24 Pixel1 = ImageBilinearInterpolationGetPixelRGB24Safe(winImage, x1, y1);
            RGB24 Pixel2 = ImageBilinearInterpolationGetPixelRGB24Safe(winImage, x1 + 1, y1);
            RGB24 Pixel3 = ImageBilinearInterpolationGetPixelRGB24Safe(winImage, x1, y1 + 1);
            RGB24 Pixel4 = ImageBilinearInterpolationGetPixelRGB24Safe(winImage, x1 + 1, y1 + 1);
            rgb24.Red = (int)(p4 * Pixel1.Red + p3 * Pixel2.Red + p2 * Pixel3.Red + p1 * Pixel4.Red);
            rgb24.Green = (int)(p4 * Pixel1.Green + p3 * Pixel2.Green + p2 * Pixel3.Green + p1 * Pixel4.Green);
            rgb24.Blue = (int)(p4 * Pixel1.Blue + p3 * Pixel2.Blue + p2 * Pixel3.Blue + p1 * Pixel4.Blue);
            return rgb24;
        }
        /// <summary>
        /// get special pixel in the ARGB32 mode
        /// </summary>
        /// <param name="winImage"></param>
        /// <param name="iX1"></param>
        /// <param name="iY1"></param>
        /// <returns></returns>
        private static ARGB32 ImageBilinearInterpolationGetPixelARGB(ImageRegion winImage, int iX1, int iY1)
        {
            ARGB32 argb32 = new ARGB32();
            // Four bytes per pixel, with Blue at offset 0 and Alpha at offset 3.
            argb32.Blue = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 4];
            argb32.Green = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 4 + 1];
            argb32.Red = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 4 + 2];
            argb32.Alpha = winImage.iamgeData[iY1 * winImage.bytesPerRow + iX1 * 4 + 3];
            return argb32;
        }
        private static ARGB32 ImageBilinearInterpolationGetPixelARGBSafe(ImageRegion winImage, int iX1, int iY1)
        {
            bool safeFlag = true;
            if (iX1 < 0)
            {
                iX1 = 0;
                safeFlag = false;
            }
            else if (iX1 >= winImage.imageWidth)
            {
                iX1 = winImage.imageWidth - 1;
                safeFlag = false;
            }
            if (iY1 < 0)
            {
                iY1 = 0;
                safeFlag = false;
            }
            else if (iY1 >= winImage.imagHeight)
            {
                iY1 = winImage.imagHeight - 1;
                safeFlag = false;
            }
            ARGB32 argb = ImageBilinearInterpolationGetPixelARGB(winImage, iX1, iY1);
            if (!safeFlag)
            {
                // Only alpha is zeroed. The colour channels keep the clamped edge pixel's values.
                argb.Alpha = 0;
            }
            return argb;
        }
        private static ARGB32 ImageBilinearInterpolationGetPixel32(ImageRegion winImage, float iX1, float iY1)//使用双线性插值计算出某点的真彩色
        {
            ARGB32 argb = new ARGB32();
            int x1 = (int)iX1;
            int y1 = (int)iY1;
            float u = iX1 - x1;
            float v = iY1 - y1;
            float p1 = u * v;
            float p2 = u * (1 - v);
            float p3 = v * (1 - u);
            float p4 = (1 - u) * (1 - v);
            ARGB32 Pixel1 = ImageBilinearInterpolationGetPixelARGBSafe(winImage, x1, y1);
            ARGB32 Pixel2 = ImageBilinearInterpolationGetPixelARGBSafe(winImage, x1 + 1, y1);
            ARGB32 Pixel3 = ImageBilinearInterpolationGetPixelARGBSafe(winImage, x1, y1 + 1);
            ARGB32 Pixel4 = ImageBilinearInterpolationGetPixelARGBSafe(winImage, x1 + 1, y1 + 1);
            argb.Alpha = (int)(p4 * Pixel1.Alpha + p3 * Pixel2.Alpha + p2 * Pixel3.Alpha + p1 * Pixel4.Alpha);
            argb.Red = (int)(p4 * Pixel1.Red + p3 * Pixel2.Red + p2 * Pixel3.Red + p1 * Pixel4.Red);
            argb.Green = (int)(p4 * Pixel1.Green + p3 * Pixel2.Green + p2 * Pixel3.Green + p1 * Pixel4.Green);
            argb.Blue = (int)(p4 * Pixel1.Blue + p3 * Pixel2.Blue + p2 * Pixel3.Blue + p1 * Pixel4.Blue);
            return argb;
        }
        #endregion

        /// <summary>
        /// The ARGB32 structure stores the value of specific four pixel info
        /// </summary>
        struct ARGB32
        {
            internal int Blue;
            internal int Green;
            internal int Red;
            internal int Alpha;
        }

        /// <summary>
        /// the wrap class for the win-traffic-region,separate the data from the REImage,set it to be a structure easy to compute and store
        /// </summary>
        struct ImageRegion
        {
            internal byte[] iamgeData;
            internal int bytesPerRow;
            internal int imageWidth;
            internal int imagHeight;
            internal ImageMode pixelFormat;
            internal RColor[] colorPallete;
            internal byte[] dataPerRow;
            internal Dictionary<int, int> palleteTable;
        }
        /// <summary>
        /// the structure for our every pixel compute
        /// </summary>
        struct RGB24
        {
            internal int Red;
            internal int Green;
            internal int Blue;
        }
    }
}
