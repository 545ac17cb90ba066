/*
 * Converts between REImage and several raster file formats: binary PBM, PGM and PPM, WBMP, and the
 * C-source text formats XBM and XPM. Each format has a static reader that returns an REImage and a
 * static writer that takes a BaseImage, which must be an REImage. Pixel buffers hold rows padded
 * to a multiple of four bytes. Readers copy file rows into that layout and, except for WBMP,
 * reverse the row order; writers flip the rows back and strip the padding. The PGM and PPM readers
 * reuse PbmBitReader.ReadHeaderNumber for their header fields, and the XBM writer reuses
 * PbmBitWriter.ZeroIsDarker to decide whether bits are inverted. Negative sizes, or sizes larger
 * than the available data, raise exceptions before the pixel buffer is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;

namespace Codecs
{
    // PBM
    internal class PbmBitReader
    {
        internal PbmBitReader()
        {
        }

        /// <summary>
        /// Validates the magic, skips at most one comment line and reads width and height. The
        /// packed rows are then copied into a 4-byte-aligned buffer, which is flipped vertically
        /// and bit-inverted before it becomes an Indexed1bpp REImage.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            int width = 0;
            int height = 0;
            ioMgr.SeekBegin(0);
            byte b = ioMgr.ReadByte(); //"P4"
            // Both magic bytes are read before either is tested; the first must be 'P' and the
            // second '4', or an exception is thrown.
            if (ioMgr.ReadByte() != 0x34 || b != 0x50)
            {
                throw new Exception("error stream . Please check it and try again");
            }
            // Skips the single byte after the magic without checking it, so only one separator
            // byte is allowed there.
            ioMgr.SeekCurrent(1);
            b = ioMgr.ReadByte();
            // Only a comment that starts right after that separator is skipped, and only up to its
            // first newline.
            if (b == 0x23)//#
            {
                do
                {
                    b = ioMgr.ReadByte();
                }
                while (b != 0x0A);
            }
            else
            {
                // Steps back so that the byte just peeked is the first byte ReadHeaderNumber sees.
                ioMgr.SeekCurrent(-1); //I don't judge the correct.
            }
            width = PbmBitReader.ReadHeaderNumber(ioMgr);
            height = PbmBitReader.ReadHeaderNumber(ioMgr);
            // The packed raster must fit inside the whole file length, and the long cast keeps the
            // product from overflowing. Example: width 10 and height 3 need 2 * 3 = 6 bytes.
            if (width < 0 || height < 0 || ((long)width + 7) / 8 * height > ioMgr.GetFileLength())
            {
                throw new Exception("error stream . Please check it and try again");
            }
            //change the format
            int b1 = (width + 7) / 8;//byte length of one row.
            // Rounds the packed row length up to a multiple of four. Example: width 10 gives b1 =
            // 2 and b2 = 4; width 40 gives b1 = 5 and b2 = 8.
            int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

            // Only the first b1 bytes of each b2-byte row are filled, so the padding stays zero
            // until the inversion below.
            byte[] imageBuffer = new byte[height * b2];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < b1; j++)
                {
                    imageBuffer[i * b2 + j] = ioMgr.ReadByte();
                }
            }
            byte[] tmpBuffer = new byte[imageBuffer.Length];
            // File row i, counted from the top, lands in buffer row height - i - 1, so the buffer
            // holds the bottom row first.
            for (int i = 0; i < height; i++)//up-down mirror
            {
                for (int j = 0; j < b2; j++)
                {
                    tmpBuffer[(height - i - 1) * b2 + j] = imageBuffer[i * b2 + j];
                }
            }
            for (int i = 0; i < tmpBuffer.Length; i++)
            {
                // Inverts every byte, padding included, so set bits in the file become 0 and the
                // padding becomes 0xFF.
                tmpBuffer[i] = (byte)~tmpBuffer[i];
            }
            REImage output = new REImage(width, height, ImageMode.Indexed1bpp, tmpBuffer);
            return output;
        }

        // A header field: whitespace before it is skipped and any whitespace ends it; the end of the data (0) cuts the header
        internal static int ReadHeaderNumber(FileIOMgr ioMgr)
        {
            byte b;
            StringBuilder StrBuilder = new StringBuilder();
            // Keeps appending while the byte is above 0x20, or while it is non-zero and the
            // collected text is still blank after trimming. Leading whitespace is therefore
            // absorbed, and the first whitespace byte after a digit ends the loop and is consumed.
            // For the last header field, that consumed byte is the single separator before the
            // raster.
            while ((b = ioMgr.ReadByte()) > 0x20 || (b != 0 && StrBuilder.ToString().Trim().Length == 0))
            {
                StrBuilder.Append((char)b);
            }
            if (b == 0)
            {
                throw new Exception("error stream . Please check it and try again");
            }
            // Convert.ToInt32 tolerates the leading whitespace collected above; an empty or
            // non-numeric field throws FormatException.
            return Convert.ToInt32(StrBuilder.ToString());
        }
    }

    // PBM
    internal class PbmBitWriter
    {
        internal PbmBitWriter()
        {
        }

        /// <summary>
        /// Writes "P4", the fixed comment bytes and the size line. The 1bpp pixels follow as packed
        /// top-down rows with no padding, inverted first when palette entry 0 is the darker colour.
        /// </summary>
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            byte[] comment = new byte[] { 35, 83, 97, 109, 112, 108, 101, 32, 67, 114, 101, 97, 116, 101, 0x0A };
            fileIoMgr.SeekBegin(0);
            fileIoMgr.WriteByte(0x50);
            fileIoMgr.WriteByte(0x34);
            // The magic is followed by exactly one newline, the one separator byte that
            // PbmBitReader.Read skips.
            fileIoMgr.WriteByte(0x0A);
            fileIoMgr.WriteBytes(comment, 0, comment.Length);
            int width = image.GetWidth();
            int height = image.GetHeight();
            int b1 = (width + 7) / 8;
            // Uses the same rounding as the reader: b1 packed bytes per row, and b2 that length
            // rounded up to four, which is used as the buffer's row stride.
            int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

            string str = width.ToString() + " " + height.ToString() + "\n";
            byte[] b1Buffer = Encoding.Default.GetBytes(str);
            fileIoMgr.WriteBytes(b1Buffer, 0, b1Buffer.Length);

            // The image must be an REImage; its buffer is read as height rows of b2 bytes, bottom
            // row first, and the XOR below writes into this returned array.
            byte[] imgBuffer = (image as REImage).GetBottomUpPaddedBytes();
            // When palette entry 0 is darker, every byte is XORed with 0xFF so dark pixels become
            // set bits; otherwise XOR with 0 leaves the bytes unchanged.
            int mask = ZeroIsDarker(image) ? 0xFF : 0x00;
            for (int i = 0; i < imgBuffer.Length; i++)
            {
                imgBuffer[i] = (byte)(imgBuffer[i] ^ mask);
            }
            byte[] tempBuffer = new byte[imgBuffer.Length];
            // Reverses the row order so the first output row is the top of the image.
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b2; iCol++)
                {
                    tempBuffer[(height - iRow - 1) * b2 + iCol] = imgBuffer[iRow * b2 + iCol];
                }
            }
            // Copies only the first b1 bytes of each row, dropping the stride padding; width 10
            // and height 3 write 6 bytes.
            byte[] b2Buffer = new byte[height * b1];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b1; iCol++)
                {
                    b2Buffer[iRow * b1 + iCol] = tempBuffer[iRow * b2 + iCol];
                }
            }
            fileIoMgr.WriteBytes(b2Buffer, 0, b2Buffer.Length);
        }

        // A file's 1 is black, so the index bits are inverted where palette entry 0 is the darker colour.
        internal static bool ZeroIsDarker(BaseImage image)
        {
            // Needs a palette with at least two entries.
            RColor[] palette = (image as REImage).GetColorPalette();
            // Compares R+G+B sums. Example: entry 0 black (0) against entry 1 white (765) gives
            // true; equal sums give false, so nothing is inverted.
            return palette[0].R + palette[0].G + palette[0].B < palette[1].R + palette[1].G + palette[1].B;
        }
    }

    // PGM
    internal class PgmReader
    {
        internal PgmReader()
        {
        }

        /// <summary>
        /// Accepts "P5" with the same single-comment header handling as the PBM reader, then reads
        /// width, height and the maximum grey value. A maximum up to 255 gives one byte per sample
        /// and an Indexed8bpp image; above 255 gives two bytes per sample and a GrayScale16bpp
        /// image.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            int width = 0;
            int height = 0;
            int maxGrayValue = 0;
            ioMgr.SeekBegin(0);
            byte b = ioMgr.ReadByte(); //"P5"
            if (ioMgr.ReadByte() != 0x35 || b != 0x50)
            {
                throw new Exception("error stream . Please check it and try again");
            }
            ioMgr.SeekCurrent(1);
            b = ioMgr.ReadByte();
            if (b == 0x23)//#
            {
                do
                {
                    b = ioMgr.ReadByte();
                }
                while (b != 0x0A);
            }
            else
            {
                ioMgr.SeekCurrent(-1); //I don't judge the correct.
            }
            width = PbmBitReader.ReadHeaderNumber(ioMgr);
            height = PbmBitReader.ReadHeaderNumber(ioMgr);
            maxGrayValue = PbmBitReader.ReadHeaderNumber(ioMgr);
            // The maximum value only selects the sample width; samples are stored as read and are
            // not rescaled to it.
            int bytesPerSample = maxGrayValue <= 255 ? 1 : 2;
            long fileLength = ioMgr.GetFileLength();
            // One row and the whole raster must each fit in the file length, computed in long
            // arithmetic. Example: width 3 and height 2 at 16 bits need 6 bytes per row and 12 in
            // all.
            if (width < 0 || height < 0 || (long)width * bytesPerSample > fileLength || (long)width * bytesPerSample * height > fileLength)
            {
                throw new Exception("error stream . Please check it and try again");
            }
            if (maxGrayValue <= 255)
            {
                int b1 = width;
                // Example: width 3 gives a 3-byte row padded to a stride of 4.
                int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

                byte[] imageBuffer = new byte[height * b2];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b1; j++)
                    {
                        imageBuffer[i * b2 + j] = ioMgr.ReadByte();
                    }
                }
                byte[] tmpBuffer = new byte[imageBuffer.Length];
                // Uses the same vertical flip as the PBM reader, so the top file row becomes the
                // last buffer row.
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b2; j++)
                    {
                        tmpBuffer[(height - i - 1) * b2 + j] = imageBuffer[i * b2 + j];
                    }
                }
                REImage output = new REImage(width, height, ImageMode.Indexed8bpp, tmpBuffer);
                return output;
            }
            else
            {
                // Two bytes per sample are copied in file order with no swapping; width 3 gives 6
                // bytes, padded to 8.
                int b1 = width * 2;
                int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

                byte[] imageBuffer = new byte[height * b2];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b1; j++)
                    {
                        imageBuffer[i * b2 + j] = ioMgr.ReadByte();
                    }
                }
                byte[] tmpBuffer = new byte[imageBuffer.Length];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b2; j++)
                    {
                        tmpBuffer[(height - i - 1) * b2 + j] = imageBuffer[i * b2 + j];
                    }
                }
                REImage output = new REImage(width, height, ImageMode.GrayScale16bpp, tmpBuffer);
                return output;
            }
        }
    }

    // PGM
    internal class PgmWriter
    {
        internal PgmWriter()
        {
        }

        /// <summary>
        /// Writes "P5", the fixed comment bytes and a header whose maximum is 65535 for
        /// GrayScale16bpp images and 255 otherwise. The samples follow top-down with the stride
        /// padding removed.
        /// </summary>
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            byte[] comment = new byte[] { 35, 83, 97, 109, 112, 108, 101, 32, 67, 114, 101, 97, 116, 101, 0x0A };
            fileIoMgr.SeekBegin(0);
            fileIoMgr.WriteByte(0x50);
            fileIoMgr.WriteByte(0x35);
            fileIoMgr.WriteByte(0x0A);
            fileIoMgr.WriteBytes(comment, 0, comment.Length);
            int width = image.GetWidth();
            int height = image.GetHeight();
            // a 16-bit image keeps its two bytes a sample
            bool deep = (image as REImage).GetImageMode() == ImageMode.GrayScale16bpp;
            // Any mode other than GrayScale16bpp is written as one byte per pixel, so the stride
            // is taken to be width rounded up to four.
            int b1 = deep ? width * 2 : width;
            int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

            string str = width.ToString() + " " + height.ToString() + "\n" + (deep ? 65535 : 255).ToString() + "\n";
            byte[] headerBuffer = Encoding.Default.GetBytes(str);
            fileIoMgr.WriteBytes(headerBuffer, 0, headerBuffer.Length);

            // The row flip and padding strip follow the same steps as PbmBitWriter.Write, without
            // any inversion.
            byte[] imgBuffer = (image as REImage).GetBottomUpPaddedBytes();
            byte[] tempBuffer = new byte[imgBuffer.Length];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b2; iCol++)
                {
                    tempBuffer[(height - iRow - 1) * b2 + iCol] = imgBuffer[iRow * b2 + iCol];
                }
            }
            // Holds exactly height * b1 bytes; 16-bit samples keep the byte order they have in the
            // buffer.
            byte[] b1Buffer = new byte[height * b1];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b1; iCol++)
                {
                    b1Buffer[iRow * b1 + iCol] = tempBuffer[iRow * b2 + iCol];
                }
            }
            fileIoMgr.WriteBytes(b1Buffer, 0, b1Buffer.Length);
        }
    }

    // PPM
    internal class PpmReader
    {
        internal PpmReader()
        {
        }

        /// <summary>
        /// Accepts "P6" with the shared header handling, then reads width, height and the maximum
        /// value. Only maximum values up to 255 are decoded, into a BGR888 REImage.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            int width = 0;
            int height = 0;
            int maxPixVal = 0;
            ioMgr.SeekBegin(0);
            byte b = ioMgr.ReadByte(); //"P6"
            if (ioMgr.ReadByte() != 0x36 || b != 0x50)
            {
                throw new Exception("error stream . Please check it and try again");
            }
            ioMgr.SeekCurrent(1);
            b = ioMgr.ReadByte();
            if (b == 0x23)//#
            {
                do
                {
                    b = ioMgr.ReadByte();
                }
                while (b != 0x0A);
            }
            else
            {
                ioMgr.SeekCurrent(-1); //I don't judge the correct.
            }
            width = PbmBitReader.ReadHeaderNumber(ioMgr);
            height = PbmBitReader.ReadHeaderNumber(ioMgr);
            maxPixVal = PbmBitReader.ReadHeaderNumber(ioMgr);
            if (maxPixVal <= 255)
            {
                long fileLength = ioMgr.GetFileLength();
                // Applies the same row and total size checks as the PGM reader, at three bytes per
                // pixel; they run only in the 8-bit branch.
                if (width < 0 || height < 0 || (long)width * 3 > fileLength || (long)width * 3 * height > fileLength)
                {
                    throw new Exception("error stream . Please check it and try again");
                }
                int b1 = width * 3;
                // Example: width 5 gives 15 bytes per row and a stride of 16.
                int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;
                byte[] topDownBuffer = new byte[height * b2];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b1; j = j + 3)
                    {
                        // File samples arrive as R, G, B and are stored reversed. File bytes 10,
                        // 20, 30 end up at j + 0 = 30, j + 1 = 20 and j + 2 = 10.
                        topDownBuffer[i * b2 + j + 2] = ioMgr.ReadByte();
                        topDownBuffer[i * b2 + j + 1] = ioMgr.ReadByte();
                        topDownBuffer[i * b2 + j + 0] = ioMgr.ReadByte();
                    }
                }
                // Flips the rows as the other readers do.
                byte[] tmpBuffer = new byte[topDownBuffer.Length];
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < b2; j++)
                    {
                        tmpBuffer[(height - i - 1) * b2 + j] = topDownBuffer[i * b2 + j];
                    }
                }
                REImage RGBBMP = new REImage(width, height, ImageMode.BGR888, tmpBuffer);
                return RGBBMP;
            }
            else
            {
                // A maximum above 255 returns null instead of throwing, so callers must handle a
                // null image.
                return null;
            }
        }
    }

    // PPM
    internal class PpmWriter
    {
        internal PpmWriter()
        {
        }

        /// <summary>
        /// Writes "P6", the fixed comment bytes and a header with maximum 255. Three bytes per
        /// pixel follow, with rows flipped to top-down and padding removed.
        /// </summary>
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            byte[] comment = new byte[] { 35, 83, 97, 109, 112, 108, 101, 32, 67, 114, 101, 97, 116, 101, 0x0A };
            fileIoMgr.SeekBegin(0);
            fileIoMgr.WriteByte(0x50);
            fileIoMgr.WriteByte(0x36);
            fileIoMgr.WriteByte(0x0A);
            fileIoMgr.WriteBytes(comment, 0, comment.Length);
            int width = image.GetWidth();
            int height = image.GetHeight();
            int b1 = width * 3;
            int b2 = (b1 % 4) == 0 ? b1 : (b1 / 4) * 4 + 4;

            // The declared maximum is 255 whatever the image mode; the buffer is always read as
            // three bytes per pixel.
            string str = width.ToString() + " " + height.ToString() + "\n" + 255.ToString() + "\n";
            byte[] b1Buffer = Encoding.Default.GetBytes(str);
            fileIoMgr.WriteBytes(b1Buffer, 0, b1Buffer.Length);

            byte[] imgBuffer = (image as REImage).GetBottomUpPaddedBytes();
            byte[] tempBuffer = new byte[imgBuffer.Length];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b2; iCol++)
                {
                    tempBuffer[(height - iRow - 1) * b2 + iCol] = imgBuffer[iRow * b2 + iCol];
                }
            }
            // Sized height * width * 3, which equals height * b1, so no padding reaches the file.
            byte[] b2Buffer = new byte[height * width * 3];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < b1; iCol = iCol + 3)
                {
                    // Swaps the first and third byte of each pixel, turning the buffer's B, G, R
                    // back into the file's R, G, B; the middle byte stays in place.
                    b2Buffer[iRow * b1 + iCol + 2] = tempBuffer[iRow * b2 + iCol];
                    b2Buffer[iRow * b1 + iCol + 1] = tempBuffer[iRow * b2 + iCol + 1];
                    b2Buffer[iRow * b1 + iCol] = tempBuffer[iRow * b2 + iCol + 2];
                }
            }
            fileIoMgr.WriteBytes(b2Buffer, 0, b2Buffer.Length);
        }
    }

    // WBMP
    internal class WbmpReader
    {
        internal WbmpReader()
        {
        }

        /// <summary>
        /// Loads the whole file and rewinds the stream. The bytes are split into the type field,
        /// the fixed header byte, width and height, and everything after them is kept as ImageData.
        /// </summary>
        private static int ReadHeader(FileIOMgr ioMgr, ImageBuffers.BufferSet header)
        {
            int fileLength = ioMgr.GetFileLength();
            byte[] fileBuffer = new byte[fileLength];
            ioMgr.ReadBytes(fileBuffer, 0, fileLength);
            ioMgr.SeekBegin(0);

            List<byte> field = new List<byte>();
            int pos = 0;
            // A field continues while bit 7 is set; the first byte with bit 7 clear ends it, and
            // pos ends just past it. Example: 0x81 0x00 is one two-byte field.
            do
            {
                field.Add(fileBuffer[pos]);
            }
            while ((fileBuffer[pos++] & 0x80) != 0);
            MultiBytesTypeData typeField = new MultiBytesTypeData(field);
            // The type value is stored but not compared against anything here.
            header.TypeField = typeField;
            field.Clear();

            // The fixed header is a single byte; if its bit 7 is set, extension headers follow,
            // and those are rejected.
            field.Add(fileBuffer[pos++]);
            MultiBytesTypeData fixHeaderField = new MultiBytesTypeData(field);
            if ((fixHeaderField.Value[0] & 0x80) != 0)
            {
                throw new Exception("has ExtHeaderField,this type is not supported");
            }
            header.FixHeaderField = fixHeaderField;
            field.Clear();

            do
            {
                field.Add(fileBuffer[pos]);
            }
            while ((fileBuffer[pos++] & 0x80) != 0);
            MultiBytesTypeData widthField = new MultiBytesTypeData(field);
            header.Width = widthField;
            field.Clear();

            do
            {
                field.Add(fileBuffer[pos]);
            }
            while ((fileBuffer[pos++] & 0x80) != 0);
            MultiBytesTypeData heightField = new MultiBytesTypeData(field);
            header.Height = heightField;
            field.Clear();

            // Everything after the height field is kept as raster data, including any trailing
            // bytes beyond what width and height need.
            header.ImageData = new byte[fileBuffer.Length - pos];
            Array.Copy(fileBuffer, pos, header.ImageData, 0, fileBuffer.Length - pos);
            return 0;
        }

        /// <summary>
        /// Builds an Indexed1bpp REImage from the WBMP data. Rows are copied top-down as they are,
        /// each padded with zero bytes to a multiple of four, and UpsideDown is set to false
        /// instead of the rows being reversed.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            int iRow, iCol;
            int tmp;
            ImageBuffers.BufferSet header = new ImageBuffers.BufferSet();
            if (ReadHeader(ioMgr, header) != 0)
            {
                return null;
            }
            int width = header.Width.ToInt32();
            // Bytes per row, rounded up: width 12 gives 2.
            int widthBytes = (width % 8) == 0 ? width / 8 : width / 8 + 1;
            int height = header.Height.ToInt32();
            // Every row must be present in ImageData; the long product avoids overflow.
            if (width < 0 || height < 0 || (long)widthBytes * height > header.ImageData.Length)
            {
                throw new REException(REException.UnvalidateData);
            }
            // Rounds up to a multiple of four: 2 becomes 4, 5 becomes 8, and 4 stays 4.
            int widthPad = (widthBytes % 4) == 0 ? widthBytes : widthBytes + 4 - (widthBytes % 4);

            byte[] imageBuffer = new byte[widthPad * height];
            int srcIndex = 0;
            int dstIndex = 0;
            for (iRow = 0; iRow < height; iRow++)
            {
                for (iCol = 0; iCol < widthBytes; iCol++)
                {
                    imageBuffer[dstIndex++] = header.ImageData[srcIndex++];
                }
                // After each copied row, the padding is written explicitly as 0x00 bytes.
                if (widthPad - widthBytes != 0)
                {
                    for (tmp = 0; tmp < widthPad - widthBytes; tmp++)
                    {
                        imageBuffer[dstIndex++] = 0x00;
                    }
                }
            }
            REImage output = new REImage(header.Width.ToInt32(), header.Height.ToInt32(), ImageMode.Indexed1bpp, imageBuffer);
            output.UpsideDown = false;
            return output;
        }
    }

    // WBMP
    internal class WbmpWriter
    {
        internal WbmpWriter()
        {
        }

        /// <summary>
        /// Writes only Indexed1bpp images: type byte 0, fixed header byte 0, width and height as
        /// multi-byte values, then each row's packed bytes without padding.
        /// </summary>
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            // Any other mode throws before anything is written.
            if ((image as REImage).GetImageMode() != ImageMode.Indexed1bpp)
            {
                throw new Exception("BWMP Format just support 1bpp image ");
            }

            (image as REImage).UpsideDown = false;
            // The assignment above sets UpsideDown on the caller's own image object, before its
            // data bytes are fetched.
            fileIoMgr.SeekBegin(0);

            byte[] imageData = (image as REImage).GetImageDataBytes();

            byte x1 = 0x00;
            fileIoMgr.WriteByte(x1);
            byte x2 = 0x00;
            fileIoMgr.WriteByte(x2);

            int width = image.GetWidth();
            int stride = (width % 8) == 0 ? (width / 8) : (width / 8 + 1);
            MultiBytesTypeData xWidth = new MultiBytesTypeData(width);

            // Copies the encoded width bytes out of the list into an array for WriteBytes.
            byte[] temData = new byte[xWidth.Value.Count];
            for (int i = 0; i < xWidth.Value.Count; i++)
            {
                temData[i] = xWidth.Value[i];
            }
            fileIoMgr.WriteBytes(temData, 0, temData.Length);

            int height = image.GetHeight();
            MultiBytesTypeData xHeight = new MultiBytesTypeData(height);

            temData = new byte[xHeight.Value.Count];
            for (int i = 0; i < xHeight.Value.Count; i++)
            {
                temData[i] = xHeight.Value[i];
            }
            fileIoMgr.WriteBytes(temData, 0, temData.Length);
            // The buffer's row stride is stride rounded up to four. Example: width 20 gives stride
            // 3 and strideFix 4, so row r starts at 4 * r and only its first 3 bytes are written.
            int strideFix = (stride) % 4 == 0 ? stride : stride + 4 - (stride) % 4;
            int rowOffset = 0;
            for (int row = 0; row < height; row++)
            {
                byte[] oneRowBuffer = new byte[stride];
                Array.Copy(imageData, rowOffset, oneRowBuffer, 0, oneRowBuffer.Length);
                fileIoMgr.WriteBytes(oneRowBuffer, 0, oneRowBuffer.Length);
                rowOffset = (row + 1) * strideFix;
            }
        }
    }

    // XBM
    internal class XbmReader
    {
        internal XbmReader()
        {
        }

        /// <summary>
        /// Parses XBM text. Width and height come from the first "_width" and "_height" numbers,
        /// and pixel bytes come from the hex literals in order. Each byte is inverted and
        /// bit-reversed, and the rows are padded to four bytes and flipped to give an Indexed1bpp
        /// image.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            byte[] buffer = new byte[ioMgr.Length];
            ioMgr.ReadBytes(buffer, 0, buffer.Length);
            // ASCIIEncoding turns any byte above 0x7F into '?', which none of the patterns below
            // match.
            string data = new string(new ASCIIEncoding().GetChars(buffer));
            // The text must start with '#'; an empty file fails here with an index exception
            // rather than REException.
            if (data[0] != '#')
            {
                throw new REException(REException.UnvalidateData);
            }
            int width = 0, height = 0;
            Match widthMatch = Regex.Match(data, "_width\\s+([0-9]+)");
            // TryParse leaves 0 when there is no match, so a missing define yields a zero size
            // rather than an exception.
            int.TryParse(widthMatch.Groups[1].Value, out width);
            Match heightMatch = Regex.Match(data, "_height\\s+([0-9]+)");
            int.TryParse(heightMatch.Groups[1].Value, out height);
            // Each match is "0x" followed by exactly two characters; any longer literal
            // contributes only its first two digits.
            Regex reg = new Regex("0x[0-9|A-F|a-f][0-9|A-F|a-f]");
            MatchCollection mat = reg.Matches(data);
            // Needs at least (width + 7) / 8 * height literals; width 10 and height 3 require 6.
            if (width < 0 || height < 0 || ((long)width + 7) / 8 * height > mat.Count)
            {
                throw new REException(REException.UnvalidateData);
            }

            int wid = (width + 7) / 8;
            int widPad = ((wid % 4) == 0) ? wid : (wid / 4) * 4 + 4;
            byte[] imgBuffer = new byte[widPad * height];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < wid; iCol++)
                {
                    // bitnot
                    int n = ~byte.Parse(mat[iRow * wid + iCol].Value.Substring(2), System.Globalization.NumberStyles.HexNumber) & 0xFF;
                    // Inverts and then reverses the bit order, since XBM keeps the leftmost pixel
                    // in the lowest bit. Example: 0x01 is inverted to 0xFE and reversed to 0x7F.
                    int sum = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        sum += (n % 2) << (7 - i);
                        n /= 2;
                    }
                    imgBuffer[iRow * widPad + iCol] = (byte)sum;
                }
            }
            // Reverses the row order like the PBM reader, so the top text row becomes the last
            // buffer row.
            byte[] buf = new byte[widPad * height];//up-down mirror
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < widPad; j++)
                {
                    buf[(height - i - 1) * widPad + j] = imgBuffer[i * widPad + j];
                }
            }
            REImage output = new REImage(width, height, ImageMode.Indexed1bpp, buf);
            return output;
        }
    }

    // XBM
    internal class XbmWriter
    {
        /// <summary>
        /// The define lines use a fixed name prefix, and the hotspot is always written as 0, 0.
        /// </summary>
        internal const string XbmWidthPrefix = "#define CaldeLin_xbm_width ";
        internal const string XbmHeightPrefix = "#define CaldeLin_xbm_height ";
        internal const string XbmXHotLine = "#define CaldeLin_xbm_x_hot " + "0";
        internal const string XbmYHotLine = "#define CaldeLin_xbm_y_hot " + "0";
        internal const string XbmArrayHeader = "static unsigned char gs_t_bm_bits[] = {";
        internal const string XbmArrayFooter = " };";

        internal XbmWriter()
        {
        }

        // the function is used to save 1bpp image as XBM
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            // Writes the width and height defines, the zero hotspot defines and the array header,
            // then every pixel byte as a two-digit lowercase hex literal.
            int width = image.GetWidth(), height = image.GetHeight();
            byte[] temp = Encoding.Default.GetBytes(XbmWidthPrefix);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            temp = Encoding.Default.GetBytes(image.GetWidth().ToString() + "\n");
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            temp = Encoding.Default.GetBytes(XbmHeightPrefix);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            temp = Encoding.Default.GetBytes(image.GetHeight().ToString() + "\n");
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            temp = Encoding.Default.GetBytes(XbmXHotLine + "\n" + XbmYHotLine + "\n");
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            temp = Encoding.Default.GetBytes(XbmArrayHeader + "\n");
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
            // Uses the same padded stride as the reader: width 10 gives wid 2 and widPad 4.
            int wid = (width + 7) / 8;
            int widPad = (wid % 4) == 0 ? wid : (wid / 4) * 4 + 4;

            byte[] imageBuffer = (image as REImage).GetBottomUpPaddedBytes();
            // Inverts only when palette entry 0 is darker, as PbmBitWriter does, so dark pixels
            // become set bits.
            int mask = PbmBitWriter.ZeroIsDarker(image) ? 0xFF : 0x00;
            byte[] buf = new byte[imageBuffer.Length];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < widPad; iCol++)
                {
                    // Flips the rows to top-down and applies the mask in the same pass.
                    buf[(height - iRow - 1) * widPad + iCol] = (byte)(imageBuffer[iRow * widPad + iCol] ^ mask);
                }
            }
            byte[] bufferXBM = new byte[height * wid];
            int n, sum;
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < wid; iCol++)
                {
                    n = buf[iRow * widPad + iCol];
                    sum = 0;
                    // Reverses the bit order into XBM's layout, with the leftmost pixel in the
                    // lowest bit; 0x80 becomes 0x01.
                    for (int i = 0; i < 8; i++)
                    {
                        sum += (n % 2) << (7 - i);
                        n /= 2;
                    }
                    bufferXBM[iRow * wid + iCol] = (byte)sum;
                }
            }
            for (int i = 0; i < bufferXBM.Length; i++)
            {
                // ToString("x") gives lowercase hex padded to two digits, so 10 is written as
                // "0x0a, ".
                temp = Encoding.Default.GetBytes("0x" + bufferXBM[i].ToString("x").PadLeft(2, '0') + ", ");
                fileIoMgr.WriteBytes(temp, 0, temp.Length);
                // A newline follows every eighth literal.
                if (((i + 1) % 8) == 0) fileIoMgr.WriteByte(0x0A);
            }
            // Steps back one byte so the footer overwrites the last byte written: either the space
            // after the final comma or the newline ending a full line. The final comma stays, so
            // three bytes end as "0x.., 0x.., 0x..,\n };".
            fileIoMgr.SeekCurrent(-1);
            temp = Encoding.Default.GetBytes("\n" + XbmArrayFooter);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
        }
    }

    // XPM
    internal class XpmReader
    {
        internal XpmReader()
        {
        }

        /// <summary>
        /// Parses XPM text. The first quoted string gives width, height, colour count and
        /// characters per pixel, and the next colorNum strings give the palette and codes. The
        /// following height strings are pixel rows, which become palette indices in an Indexed8bpp
        /// image.
        /// </summary>
        internal static REImage Read(FileIOMgr ioMgr)
        {
            byte[] buffer = new byte[ioMgr.Length];
            ioMgr.ReadBytes(buffer, 0, buffer.Length);
            string data = new string(new ASCIIEncoding().GetChars(buffer));
            // The greedy pattern cannot cross a newline, so each match runs from the first to the
            // last quote on one line.
            Regex reg = new Regex("\".*\"");
            MatchCollection mat = reg.Matches(data);
            string temStr = mat[0].Value.Replace("\"", "");
            // The fields are split on single spaces, so doubled spaces produce empty fields that
            // fail to convert; Convert.ToInt16 also rejects values above 32767.
            string[] str = temStr.Split(' ');
            int width = Convert.ToInt16(str[0]),
                height = Convert.ToInt16(str[1]),
                colorNum = Convert.ToInt16(str[2]),
                charsPerPixel = Convert.ToInt16(str[3]);
            // Needs the values line, one line per colour and one per row: 2 colours and 16 rows
            // need at least 19 quoted strings.
            if (width < 0 || height < 0 || colorNum < 0 || (long)mat.Count < 1L + colorNum + height)
            {
                throw new REException(REException.UnvalidateData);
            }
            // Colours written with '#' are parsed directly. Otherwise the line is lowercased, and
            // black, white, blue, red, green and none are replaced by 12-digit hex, with none
            // mapped to black.
            RColor[] palette = new RColor[colorNum];
            List<string> cArray = new List<string>();
            for (int i = 0; i < colorNum; i++)
            {
                //convert color from XPM to 1bpp,24bpp
                if (mat[i + 1].Value.Contains("#"))
                    palette[i] = GetRColor(mat[i + 1].Value.Replace("\"", ""));
                else
                    palette[i] = GetRColor(mat[i + 1].Value.Replace("\"", "").ToLowerInvariant().Replace("c black", "#000000000000").Replace("c white", "#FFFFFFFFFFFF").Replace("none", "#000000000000").Replace("c blue", "#00000000FFFF").Replace("c red", "#FFFF00000000").Replace("c green", "#0000FFFF0000"));
                // The code is the charsPerPixel characters after the opening quote; its position
                // in cArray equals its palette index.
                cArray.Add(mat[i + 1].Value.Substring(1, charsPerPixel));
            }
            string[] pixArray = new string[height];
            for (int i = 0; i < height; i++)
            {
                // Quotes and commas are removed before codes are cut out, and each row must hold
                // at least width * charsPerPixel characters.
                pixArray[i] = mat[i + 1 + colorNum].Value.Replace("\"", "").Replace(",", "");
                if (pixArray[i].Length < width * charsPerPixel)
                {
                    throw new REException(REException.UnvalidateData);
                }
            }
            int wi = width;
            int widPad = (wi % 4) == 0 ? wi : (wi / 4) * 4 + 4;

            byte[] imageBuffer = new byte[height * widPad];
            for (int iRow = 0; iRow < height; iRow++)
            {
                for (int iCol = 0; iCol < wi; iCol++)
                {
                    // IndexOf gives each code's palette index; a code missing from the palette
                    // gives -1, which is stored as 255. Rows are written in reverse order.
                    imageBuffer[(height - iRow - 1) * widPad + iCol] = (byte)cArray.IndexOf(pixArray[iRow].Substring(iCol * charsPerPixel, charsPerPixel));
                }
            }
            // The padding bytes of each row stay zero.
            REImage output = new REImage(width, height, ImageMode.Indexed8bpp, imageBuffer, palette);
            return output;
        }

        private static RColor GetRColor(string str)
        {
            // #RGB, #RRGGBB or #RRRRGGGGBBBB: each channel has a third of the digits
            string RGB = str.Substring(str.LastIndexOf('#') + 1).Trim();
            // Each channel takes a third of the digits. "#FFFF00000000" gives digits = 4 and max =
            // 65535; "#F00" gives digits = 1 and max = 15.
            int digits = RGB.Length / 3, max = (1 << (4 * digits)) - 1;
            // Scales each channel to 0-255 with integer division: 0xFFFF * 255 / 65535 = 255, and
            // 0x80 with two digits gives 128 * 255 / 255 = 128.
            byte B = (byte)(int.Parse(RGB.Substring(2 * digits, digits), System.Globalization.NumberStyles.HexNumber) * 255 / max);
            byte G = (byte)(int.Parse(RGB.Substring(digits, digits), System.Globalization.NumberStyles.HexNumber) * 255 / max);
            byte R = (byte)(int.Parse(RGB.Substring(0, digits), System.Globalization.NumberStyles.HexNumber) * 255 / max);
            RColor color = new RColor(R, G, B);
            return color;
        }
    }

    // XPM
    internal class XpmWriter
    {
        /// <summary>
        /// The array name written in the header is fixed.
        /// </summary>
        internal const string XpmArrayHeader = "/* XPM */\nstatic char* CaldeLin[] = {\n";
        internal const string XpmArrayFooter = "};";
        /// <summary>
        /// These are the 62 characters used to build pixel codes.
        /// </summary>
        internal const string XpmCodes = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        internal XpmWriter()
        {
        }

        // the function is used to save image as XPM
        internal static void Write(BaseImage image, FileIOMgr fileIoMgr)
        {
            // Writes the header and numbers the palette entries that occur. It then writes the
            // values line and one colour line per used entry, then the rows top-down, each as a
            // quoted string of codes.
            byte[] temp;
            temp = Encoding.Default.GetBytes(XpmArrayHeader);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);

            // got the width,height
            int width = image.GetWidth(), height = image.GetHeight();
            RColor[] pColors = (image as REImage).GetColorPalette();
            // The buffer is read as one byte per pixel, with rows padded to four: width 6 gives
            // widPad 8.
            int widPad = (width % 4) == 0 ? width : (width / 4) * 4 + 4;
            byte[] imgBuffer = (image as REImage).GetBottomUpPaddedBytes();
            // each palette colour that a pixel uses gets the next number, which names its code
            int a = 0;
            int[] ch = new int[pColors.Length];
            // Visits every pixel row by row in buffer order, skipping the padding: i / width is
            // the row and i % width the column. Each palette index must be below the palette
            // length, because it indexes ch.
            for (int i = 0; i < height * width; i++)
            {
                int index = imgBuffer[(i / width) * widPad + i % width];
                // 0 in ch marks an unused entry, so numbering starts at 1. Example: indices 3, 0,
                // 3 give ch[3] = 1 and ch[0] = 2.
                if (ch[index] == 0)
                {
                    ch[index] = ++a;
                }
            }

            // write the color palette; a code is one letter or digit, or two when one is not enough
            int charsPerPixel = a > XpmCodes.Length ? 2 : 1;

            // The values line gives width, height, the number of colours actually used and the
            // code length, followed by two zeros.
            temp = Encoding.Default.GetBytes("\"" + width.ToString() + " " + height.ToString() + " " + a.ToString() + " " + charsPerPixel.ToString() + " 0 0\",\n");
            fileIoMgr.WriteBytes(temp, 0, temp.Length);

            string srinf = "";
            // Colour lines follow palette order rather than numbering order, but each line pairs
            // an entry's own code with its colour, so the mapping still holds.
            for (int i = 0; i < ch.Length; i++)
            {
                if (ch[i] != 0)
                    srinf += "\"" + GetCode(ch[i], charsPerPixel) + " c #" + ConvertRColor2String(pColors[i]) + "\",\n";
            }
            temp = Encoding.Default.GetBytes(srinf);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);

            for (int i = 0; i < height; i++)
            {
                fileIoMgr.WriteByte(0x22);          // \"
                for (int j = 0; j < width; j++)
                {
                    // Output row i reads buffer row height - i - 1, which undoes the bottom-up
                    // order.
                    temp = Encoding.Default.GetBytes(GetCode(ch[imgBuffer[(height - i - 1) * widPad + j]], charsPerPixel));
                    fileIoMgr.WriteBytes(temp, 0, temp.Length);
                }
                fileIoMgr.WriteByte(0x22);          // \"
                fileIoMgr.WriteByte(0x2c);          // ,
                fileIoMgr.WriteByte((byte)0x0A);
            }
            // Backs over the comma and newline after the last row, so the footer directly follows
            // that row's closing quote.
            fileIoMgr.SeekCurrent(-2);
            temp = Encoding.Default.GetBytes(XpmArrayFooter);
            fileIoMgr.WriteBytes(temp, 0, temp.Length);
        }

        // the code of the colour numbered n from 1; of two characters, the first counts the rounds of the codes
        private static string GetCode(int n, int charsPerPixel)
        {
            // Example: with one character, n = 1 gives "a". With two characters, n = 1 gives "aa",
            // n = 62 gives "a9" and n = 63 gives "ba".
            string code = XpmCodes[(n - 1) % XpmCodes.Length].ToString();
            return charsPerPixel == 1 ? code : XpmCodes[(n - 1) / XpmCodes.Length] + code;
        }

        private static string ConvertRColor2String(RColor o)
        {
            // Multiplying by 257 maps 0-255 onto 0-65535, so 255 becomes "ffff" and 128 becomes
            // "8080"; the reader's 4-digit scaling turns these back into the same byte.
            return Convert.ToString((o.R * 257), 16).PadLeft(4, '0')
                + Convert.ToString(o.G * 257, 16).PadLeft(4, '0')
                + Convert.ToString(o.B * 257, 16).PadLeft(4, '0');
        }
    }
}
