/*
 * Converts a 1-bit-per-pixel System.Drawing bitmap into a lossless JBIG2 byte stream holding one
 * generic region. GetBitmapBytes copies the locked pixels into rows padded to four bytes.
 * EncodeBitmap fills in missing resolutions from the image. EncodeBitmapData arithmetic-codes the
 * rows and lays out the segments around the coded bytes: a page information segment and the
 * region, and in sequential mode also a file header before them and end-of-page and end-of-file
 * segments after. GetEncodedLength and CopyEncodedData must agree on the encoder's 0x5000-byte
 * chunk size.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner;

namespace ImageConversion
{
    internal class Jbig2Compressor
    {
        // 3780 pixels per metre = 96 dpi
        internal const uint DefaultXPixelsPerMeter = 3780;
        internal const uint DefaultYPixelsPerMeter = 3780;
        /// <summary>
        /// Returns one row per pixel line, each padded to a multiple of four bytes; any pixel
        /// format other than 1 bpp throws. For a width of 100, (100 + 31) / 32 * 4 gives 16 bytes
        /// per row, so a 100 x 10 image yields 160 bytes.
        /// </summary>
        internal static byte[] GetBitmapBytes(System.Drawing.Bitmap objBmp)
        {
            int intWidth = objBmp.Width;
            int intHeight = objBmp.Height;

            // Bitmaps need to have their lines padded to 32bits
            // Calc the padded width
            int intPaddedWidth = ((intWidth + 31) / 32) * 4;

            // Prepare a padded array to take the bitmap
            byte[] bitmapArray = new byte[intPaddedWidth * intHeight];

            // Al input bitmaps are bitonal
            System.Drawing.Rectangle rect =
                new System.Drawing.Rectangle(0, 0, objBmp.Width, objBmp.Height);

            System.Drawing.Imaging.BitmapData objBmpData =
                objBmp.LockBits(rect,
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                objBmp.PixelFormat);

            // The stride can be negative, so its magnitude gives the bytes per row. The whole
            // locked block is copied out so the pixels can still be read after UnlockBits.
            byte[] tmpArray = new byte[Math.Abs(objBmpData.Stride) * objBmp.Height];

            // Use the Marshal method to copy the bitmap out
            System.Runtime.InteropServices.Marshal.Copy(objBmpData.Scan0, tmpArray,
                0, tmpArray.Length);
            objBmp.UnlockBits(objBmpData);

            // If the pixel format is one-bit per pixel
            int unpadWidth = tmpArray.Length / objBmp.Height;
            if (objBmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
            {
                // Copying only the shorter of the two row widths keeps every row inside both
                // arrays. When the stride is the wider one, its extra trailing bytes are dropped.
                int npad = Math.Min(intPaddedWidth, unpadWidth);
                for (int row = 0; row < objBmp.Height; row++)
                {
                    int tmp_start = row * unpadWidth;
                    int dst_start = row * intPaddedWidth;
                    // Write the pixel array into the out array padding it
                    System.Array.Copy(tmpArray, tmp_start, bitmapArray, dst_start, npad);
                }
            }
            else
            {
                throw new System.Exception("unmatched pixel format: " + objBmp.PixelFormat);
            }

            return bitmapArray;
        }

        /// <summary>
        /// Returns null with outLength 0 for a null image. A zero xres or yres is replaced by the
        /// image's own dots per inch, rounded to nearest, so 299.7 becomes 300.
        /// </summary>
        internal static byte[] EncodeBitmap(System.Drawing.Bitmap image, bool isSequential, int xres, int yres, bool DefPixel, out int outLength)
        {
            if (image == null)
            {
                outLength = 0;
                return null;
            }
            byte[] bitmapArray = Jbig2Compressor.GetBitmapBytes(image);
            uint xResolution = xres != 0 ? (uint)xres : (uint)(image.HorizontalResolution + 0.5f);
            uint yResolution = yres != 0 ? (uint)yres : (uint)(image.VerticalResolution + 0.5f);

            return EncodeBitmapData(bitmapArray, image.Width, image.Height, isSequential, (int)xResolution, (int)yResolution, DefPixel, out outLength);
        }
        /// <summary>
        /// Expects rows laid out as GetBitmapBytes produces them and resolutions in dots per inch;
        /// empty input returns null with outLength 0. Segments are numbered 0 to 3 in write order,
        /// and all belong to page 1 except the end-of-file segment. The output array is sized from
        /// the computed segment lengths before any writing, and a mismatch with the bytes actually
        /// written throws.
        /// </summary>
        internal static byte[] EncodeBitmapData(byte[] bitmapArray, int intWidth, int intHeight, bool isSequential, int xres, int yres, bool DefPixel, out int outLength)
        {
            int segNum = 0;
            if (bitmapArray == null || bitmapArray.Length == 0)
            {
                outLength = 0;
                return null;
            }
            FileHeader fileHeader = new FileHeader();
            if (isSequential)
            {
                fileHeader.PageCount = 1;
                fileHeader.IsSequential = true;
            }
            PageInfoSegment pageInfo = new PageInfoSegment((uint)segNum);
            pageInfo.Header.PageAssociation = 1;
            pageInfo.Width = (uint)intWidth;
            pageInfo.Height = (uint)intHeight;
            // Dots per inch become pixels per metre, rounded: 300 dpi gives 300 * 100 / 2.54 =
            // 11811.02, stored as 11811. Zero falls back to 3780.
            pageInfo.XRes = xres != 0 ? (uint)(xres * 100.0 / 2.54 + 0.5) : Jbig2Compressor.DefaultXPixelsPerMeter;
            pageInfo.YRes = yres != 0 ? (uint)(yres * 100.0 / 2.54 + 0.5) : Jbig2Compressor.DefaultYPixelsPerMeter;
            pageInfo.IsLossLess = true;
            segNum++;
            EncoderState arithCoder = new EncoderState();
            EncoderState.Reset(arithCoder);
            // DefPixel goes both to the encoder and, below, to the region's IsTypicalPredict bit,
            // so the written flag matches the value the data were coded with. The length is read
            // only after Flush has run.
            ArithmeticEncoder.EncodeGeneric(arithCoder, bitmapArray, intWidth, intHeight, DefPixel);
            FlushEncoder(arithCoder);
            int arithCoderLength = GetEncodedLength(arithCoder);

            GenericRegionSegment regionInfomation = new GenericRegionSegment((uint)segNum, JB2SegmentType.RegionImmediateGeneric);
            regionInfomation.Header.PageAssociation = 1;
            regionInfomation.RegionInfo.Width = (uint)intWidth;
            regionInfomation.RegionInfo.Height = (uint)intHeight;
            regionInfomation.IsTypicalPredict = DefPixel;
            // These are four x,y adaptive-template pixel offsets. No template bits are set in the
            // flags, so the region uses template 0, and these are that template's nominal
            // positions.
            regionInfomation.GBATs = new sbyte[8] { 3, -1, -3, -1, 2, -2, -2, -2 };
            regionInfomation.DataBytesCnt = arithCoderLength;
            // DataBytesCnt and GBATs must be set before ComputeDataLength runs: without GBATs it
            // returns 0, and the coded byte count is part of the length. DataLength is everything
            // after the header.
            regionInfomation.Header.DataLength = (uint)(regionInfomation.ComputeDataLength() - regionInfomation.Header.GetSize());
            segNum++;
            EndOfPageSegment endOfPage = new EndOfPageSegment((uint)segNum);
            endOfPage.Header.PageAssociation = 1;
            segNum++;
            EndOfFileSegment endOfFile = new EndOfFileSegment((uint)segNum);
            endOfFile.Header.PageAssociation = 0;
            int outArrayCnt = pageInfo.ComputeDataLength() + regionInfomation.ComputeDataLength();

            if (isSequential)
            {
                outArrayCnt += fileHeader.GetLength() + endOfPage.ComputeDataLength() + endOfFile.ComputeDataLength();
            }
            byte[] outArray = new byte[outArrayCnt];
            int offset = 0;
            if (isSequential)
            {
                offset += fileHeader.WriteHeader(outArray, offset);
            }
            offset += pageInfo.WriteSegmentData(outArray, offset);
            offset += regionInfomation.WriteSegmentData(outArray, offset);


            // The region's WriteSegmentData stops after the template bytes. The coded data are
            // copied straight after them, completing a segment whose length already counted these
            // bytes.
            CopyEncodedData(arithCoder, outArray, offset);
            offset += arithCoderLength;
            if (isSequential)
            {
                offset += endOfPage.WriteSegmentData(outArray, offset);
                offset += endOfFile.WriteSegmentData(outArray, offset);
            }
            if (outArrayCnt != offset)
            {
                throw new Exception("unmatched size");
            }
            arithCoder = null;
            outLength = offset;
            return outArray;
        }
        /// <summary>
        /// Every chunk in chunks is full at 0x5000 (20480) bytes, and currentChunk adds
        /// chunkPosition more. Two full chunks and a position of 100 give 41060 bytes.
        /// </summary>
        private static int GetEncodedLength(EncoderState arithCoder)
        {
            return 0x5000 * arithCoder.chunks.Count + arithCoder.chunkPosition;
        }
        private static void FlushEncoder(EncoderState arithCoder)
        {
            ArithmeticEncoder.Flush(arithCoder);
        }
        /// <summary>
        /// Copies the full chunks in list order, then the used part of currentChunk, the same count
        /// GetEncodedLength returns; outArray needs that much room after offset.
        /// </summary>
        private static void CopyEncodedData(EncoderState arithCoder, byte[] outArray, int offset)
        {
            int tmpIni = 0;
            foreach (var tmp in arithCoder.chunks)
            {
                System.Array.Copy(tmp, 0, outArray, offset + tmpIni, 0x5000);
                tmpIni += 0x5000;
            }
            System.Array.Copy(arithCoder.currentChunk, 0, outArray, offset + tmpIni, arithCoder.chunkPosition);
        }
    }

    internal class UintArrayComparer
    {
        /// <summary>
        /// Returns 0 when count elements from each offset match and -1 at the first difference. An
        /// index outside either array also yields -1 through the catch, and a count of zero or less
        /// gives 0.
        /// </summary>
        internal static int CompareRanges(uint[] data1, int offset1, uint[] data2, int offset2, int count)
        {
            try
            {
                for (int i = 0; i < count; i++)
                {
                    if (data1[offset1 + i] != data2[offset2 + i])
                    {
                        return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                return -1;
            }
            return 0;
        }
    }
}
