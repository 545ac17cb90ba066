using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace Imaging.Resampling
{
    using CaldeLin.Imaging.Raster.Core;
    ///<summary>
    ///do the crop job example
    /// </summary>
    internal class ImageCropper
    {
        #region Crop a REImage's region
        /// <summary>
        /// crop the REImage
        /// </summary>
        /// <param name="img"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        internal static REImage CropAndResize(REImage img, Rectangle rect,Size size)
        {
            int offsetY = rect.Y; //Y axis offset
            int offsetX = rect.X;  //X axis offset  
            if (offsetX > img.GetWidth() || offsetY > img.GetHeight())
            {
                throw new Exception("Out of range,parameter not valid");
            }
            int destWidth = (rect.Width + rect.X) > img.GetWidth() ? (img.GetWidth() - rect.X) : rect.Width;
            int destHeight = (rect.Height + rect.Y) > img.GetHeight() ? (img.GetHeight() - rect.Y) : rect.Height;
            REImage imgCrop = new REImage(destWidth, destHeight, img.GetImageMode(), null, img.GetColorPalette());
            int index = 0;
            for (int row = offsetY; row < destHeight + offsetY; row++)//get the data from row by row
            {
                byte[] oneRowData = new byte[img.GetBytesPerRow()];
                img.GetImageData(oneRowData, row, oneRowData.Length);
                byte[] bytesCrop = null;
                if (img.GetImageMode() == ImageMode.Indexed1bpp)
                {
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth - 1);
                }
                else if (img.GetImageMode() == ImageMode.Indexed4bpp)
                {
                    //4 bit per one pixel
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX * 4, (offsetX + destWidth) * 4 - 1);
                }
                else if (img.GetImageMode() == ImageMode.Indexed8bpp
                         || img.GetImageMode() == ImageMode.GrayScale8bpp
                         || img.GetImageMode() == ImageMode.RGB332)
                {
                    //8 bit,one byte per one pixel
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 1);
                }
                else if (img.GetImageMode() == ImageMode.ARGB1555
                    || img.GetImageMode() == ImageMode.ARGB4444
                    || img.GetImageMode() == ImageMode.BGR565
                    || img.GetImageMode() == ImageMode.GrayScale16bpp
                    || img.GetImageMode() == ImageMode.RGB555
                    || img.GetImageMode() == ImageMode.RGB565)
                {
                    //16 bit per one pixel
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 2);
                }
                else if (img.GetImageMode() == ImageMode.RGB888
                    || img.GetImageMode() == ImageMode.BGR888)
                {
                    //24 bit pre one pixel
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 3);
                }
                else if (img.GetImageMode() == ImageMode.ABGR8888//4 bite per pixel 
                    || img.GetImageMode() == ImageMode.ARGB8888
                    || img.GetImageMode() == ImageMode.BGRA8888
                    || img.GetImageMode() == ImageMode.ABGR2101010
                    || img.GetImageMode() == ImageMode.ARGB2101010
                    || img.GetImageMode() == ImageMode.RGB0888
                    || img.GetImageMode() == ImageMode.PARGB8888
                    || img.GetImageMode() == ImageMode.RGBA8888
                    || img.GetImageMode() == ImageMode.XRGB8888
                    || img.GetImageMode() == ImageMode.XBGR8888)
                {
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 4);
                }
                else if (img.GetImageMode() == ImageMode.RGB48bpp)
                {
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 6);
                }
                else if (img.GetImageMode() == ImageMode.ARGB64bpp
                        || img.GetImageMode() == ImageMode.PARGB64bpp)
                {
                    //8 byte per one pixel
                    bytesCrop = GetOrignalImageData(oneRowData, offsetX, offsetX + destWidth, 8);
                }
                if (bytesCrop.Length % 4 != 0)
                {
                    int paddingCount = 4-bytesCrop.Length % 4 ;
                    byte[] paddingBytes = new byte[bytesCrop.Length + paddingCount];
                    paddingBytes = bytesCrop;
                    imgCrop.SetImageData(paddingBytes, index++, paddingBytes.Length);
                    continue;
                }
                imgCrop.SetImageData(bytesCrop, index++, bytesCrop.Length);
            }
            return ImageResampler.Resample(imgCrop, size);
        }
        /// <summary>
        /// get the special bit in byte data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bitPosition"></param>
        /// <returns></returns>
        static private int GetBitValue(byte[] data, int bitPosition)
        {
            byte[] byteMap={0x80,0x40,0x20,0x10,0x8,0x4,0x2,0x1};
            //the position of actual byte
            if (((bitPosition+1) & 0x07) != 0 && (bitPosition + 1) > 8 )
            {
                int byteIndex = (bitPosition + 1) / 8;
                int inByteIndex = bitPosition & 0x7;
                byte rgbByte = data[byteIndex];
                return (byte)(rgbByte & byteMap[inByteIndex]) != 0  ? 1 : 0;
            }
            else if (((bitPosition + 1) & 0x07) == 0 && (bitPosition + 1) > 8)
            {
                int byteIndex = (bitPosition + 1) / 8-1;
                byte rgbByte = data[byteIndex];
                return (byte)(rgbByte & 0x1) != 0 ? 1 : 0;
            }
            else
            {
                byte rgbByte = data[0];
                return (byte)(rgbByte & byteMap[bitPosition]) != 0 ? 1 : 0;
            }
        }
        /// <summary>
        /// get target data with specified width and offset value
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetX"></param>
        /// <param name="destWidth"></param>
        /// <returns></returns>
        static private byte[] GetOrignalImageData(byte[] data, int offsetX, int destWidth)
        {
            List<int> tempData = new List<int>();
            List<byte> result = new List<byte>();
            for (int index = offsetX; index <= destWidth; index++)
            {
                tempData.Add(GetBitValue(data, index));
                if (tempData.Count==8)
                {
                    byte tempResult = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        tempResult <<= 1;
                        tempResult |= (byte)tempData[i];
                    }
                    result.Add(tempResult);
                    tempData.Clear();
                }
            }
            //judge eight bits is enough as one byte or not
            byte leftBitItem = 0;
            for (int i = 0; i < tempData.Count; i++)
            {
                leftBitItem<<=1;
                leftBitItem|= (byte)tempData[i];
            }
            leftBitItem <<= (8 - tempData.Count);//append '0' to the left
           
            if (tempData.Count!=0)
            {
                result.Add(leftBitItem);
            }
            
            byte[] cutResult = new byte[result.Count];
            for (int index = 0; index < result.Count; index++)
            {
                cutResult[index] = result[index];
            }
            return cutResult;
        }
        /// <summary>
        /// get the re-calc value
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetX"></param>
        /// <param name="destWidth"></param>
        /// <param name="pixelByte"></param>
        //for some special case,like the pixel byte is 4/2/8... bytes
        static private byte[] GetOrignalImageData(byte[] data, int offsetX, int destWidth, int pixelByte)
        {
            byte[] pixelData = new byte[(destWidth-offsetX) * pixelByte];
            Array.Copy(data, offsetX * pixelByte, pixelData,0, pixelData.Length);
            return pixelData;
        }
        #endregion
    }
}
