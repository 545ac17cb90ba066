/*
 * Writes an image of at most 8 bits per pixel as a single-frame GIF. WriteImage emits the header,
 * a global color table, an optional graphic control block for transparency and the image
 * descriptor. EncodeImageData then compresses the rows with LZW and closes the stream with the
 * trailer. The LZW dictionary is a trie of child and sibling links, searched by FindTableEntry and
 * extended by AddTableEntry. WriteCode stores each bit-reversed code MSB-first in a 300-byte
 * staging buffer, and every flushed byte is reversed again, giving the LSB-first order GIF uses.
 */
namespace GifCodec
{
	using System;
	using CaldeLin.Imaging.Basic.Codec.Inner.Spec.gif;
	using CaldeLin.Imaging.Basic.IO;
	using CaldeLin.Imaging.Raster.Core;

	/// <summary> GIF file encoder
	/// 
	/// </summary>
	internal class GifEncoder
	{
		internal static int WriteImage(ImageModel.PixelImage image, FileIOMgr file)
		{
			if (image.PixelStyle.BitsPerPixel > 8)
			{
				throw new Exception("Bits per Pixel Out of Range for GIF file: " + image.PixelStyle.BitsPerPixel);
			}
			
			GifHeader header = new GifHeader();
			header.Signature = new byte[8];
			// The six signature bytes spell GIF87a, or GIF89a when bit 4096 of the palette's
			// NumberOfColors asks for the transparency block below.
			header.Signature[0] = (byte) 71;
			header.Signature[1] = (byte) 73;
			header.Signature[2] = (byte) 70;
			header.Signature[3] = (byte) 56;
			header.Signature[4] = (image.Palette.NumberOfColors & 4096) != 0 ? (byte) 57: (byte) 55;
			header.Signature[5] = (byte) 97;
			
			header.Width = (short) image.Width;
			header.Height = (short) image.Height;
			
			// Bit 0x80 announces a global table, and the low bits n give 2^(n+1) entries. 1-bit
			// images get 7, a 256-entry table; others get bpp-1, e.g. 4 bits gives 0x83 and 16
			// entries.
			if (image.PixelStyle.BitsPerPixel == 1)
			{
				header.PackedFields = (byte)135;
			}
			else
			{
				header.PackedFields = (byte) (128 | image.PixelStyle.BitsPerPixel - 1);
			}

			header.BackgroundIndex = 0;
			header.PixelAspectRatio = 0;
			
			file.WriteBytes(header.Signature, 0, 6);
			file.WriteInt16(header.Width, false);
			file.WriteInt16(header.Height, false);
			file.WriteByte(header.PackedFields);
			file.WriteByte(header.BackgroundIndex);
			file.WriteByte(header.PixelAspectRatio);
			
			byte[] palette = new byte[768];
			int colorCount;
			// A 1-bit image writes black and white as entries 0 and 1 and zeros for the other 254,
			// matching the 256 entries declared above.
			if (image.PixelStyle.BitsPerPixel == 1)
			{
				colorCount = 256;
				palette[0] = (byte) 0;
				palette[1] = (byte) 0;
				palette[2] = (byte) 0;
				palette[3] = (byte) 255;
				palette[4] = (byte) 255;
				palette[5] = (byte) 255;
			}
			else
			{
				colorCount = 1 << (int) image.PixelStyle.BitsPerPixel;
				int i = 0;
				for (int j = 0; j != colorCount; j++)
				{
					palette[i++] = image.Palette.GetComponent(j, 0);
					palette[i++] = image.Palette.GetComponent(j, 1);
					palette[i++] = image.Palette.GetComponent(j, 2);
				}
			}
			
			file.WriteBytes(palette, 0, colorCount * 3);
			
			// A graphic control extension with the transparent flag set; the index is
			// NumberOfColors' low byte, e.g. 4101 (4096 + 5) makes entry 5 transparent. It
			// precedes the image separator so it applies to this image.
			if ((image.Palette.NumberOfColors & 4096) != 0)
			{
				file.WriteByte(33);
				file.WriteByte(249);
				
				GraphicControlBlock control = new GraphicControlBlock();
				
				control.BlockSize = 4;

				control.PackedFlags = 1;

				control.DelayTime = 0;
				control.TransparentIndex = (byte) (image.Palette.NumberOfColors & 255);
				
				file.WriteByte(control.BlockSize);
				file.WriteByte(control.PackedFlags);
				file.WriteInt16(control.DelayTime);
				file.WriteByte(control.TransparentIndex);
				file.WriteByte(0);
			}
			
			file.WriteByte(44);
			
			ImageDescriptor descriptor = new ImageDescriptor();
			descriptor.Left = 0;
			descriptor.Top = 0;
			descriptor.ImageWidth = (short) image.Width;
			descriptor.ImageHeight = (short) image.Height;
			
			// The low byte is the descriptor's packed byte: no local table and not interlaced,
			// with size bits equal to the global ones, which ReadImage's SetupImage uses to pick
			// the pixel format. The high byte is the LZW minimum code size: bpp, or 8 for 1-bit
			// images (2055 is 0x0807).
			if (image.PixelStyle.BitsPerPixel == 1)
			{
				descriptor.PackedFlags = 2055;
			}
			else
			{
				descriptor.PackedFlags = (short) ((image.PixelStyle.BitsPerPixel - 1 | image.PixelStyle.BitsPerPixel << 8));
			}
			
			short flags = descriptor.PackedFlags;
			
			file.WriteInt16(descriptor.Left, false);
			file.WriteInt16(descriptor.Top, false);
			file.WriteInt16(descriptor.ImageWidth, false);
			file.WriteInt16(descriptor.ImageHeight, false);
			file.WriteInt16(descriptor.PackedFlags, false);

			int result = EncodeImageData(image, file, (int) image.Width, (int) image.Height, (int) flags);
			if (result < 0)
			{
				return -9;
			}

			return 0;
		}

        /// <summary>
        /// Reads one row at a time, unpacks it to one byte per pixel, and runs greedy LZW, with
        /// prefix holding the code of the longest string matched so far. When prefix plus the next
        /// pixel is not in the trie, prefix is written, the new string takes nextCode, and matching
        /// restarts from that pixel. Strings run across row ends, since index resets only when a
        /// new row is loaded.
        /// </summary>
        private static int EncodeImageData(ImageModel.PixelImage image, FileIOMgr file, int width, int height, int flags)
        {
            short found = 0;
            // Node n stands for code n; codes below clearCode are single-pixel roots, and -1 marks
            // no child or sibling.
            LzwTrieNode[] nodes = new LzwTrieNode[4096];

            int n;
            for (n = 0; n < 4096; n++)
            {
                nodes[n] = new LzwTrieNode();
                nodes[n].Child = -1;
                nodes[n].Sibling = -1;
                nodes[n].Character = 255;
            }

            // reversed[v] is v with its 8 bits mirrored; it serves 8-bit codes and every flushed
            // byte.
            byte[] reversed = new byte[256];
            for (n = 0; n != 256; n++)
            {
                reversed[n] = ReverseByte(n);
            }

            // Same precedence as in the decoder: 1 << ((flags & 7) + 1). For 8-bit and 1-bit
            // images flags & 7 is 7, so the minimum size is 8, clear is 256 and end is 257; 4-bit
            // images get 4, 16 and 17.
            int clearCode = 1 << (flags & 7) + 1;
            int endCode = clearCode + 1;
            int minCodeSize = (flags & 7) + 1;
            int x = width;
            int stride = (int)image.GetStride();
            int lineWidth = (int)image.Width;
            int rows = (int)height;
            int nextCode = clearCode + 2;
            BitBuffer bits = new BitBuffer();
            bits.BitPosition = 0;
            bits.CodeSize = (short)(minCodeSize + 1);
            int limit = 1 << (int)bits.CodeSize;
            byte[] pixels = new byte[stride * 4 + image.Width];
            byte[] raw = new byte[stride * 4 + 0];
            byte[] output = new byte[300];
            int k;
            for (k = 0; k < 300; k++)
            {
                output[k] = 0;
            }
            int row = 0;
            int index = 0;
            int result = image.ReadRawData(raw, row, stride);
            if (result < 0)
            {
                return result;
            }
            // 4-bit rows put the even pixel in the high nibble, 1-bit rows are read MSB first, and
            // any other depth is copied one byte per pixel.
            if (image.PixelStyle.BitsPerPixel == 4)
            {
                int offset = 0;
                x = 0;
                while (x != lineWidth)
                {
                    if ((x & 1) != 0)
                    {
                        pixels[x] = (byte)(raw[x + offset >> 1] & 15);
                    }
                    else
                    {
                        pixels[x] = (byte)(raw[x + offset >> 1] >> 4);
                    }
                    x++;
                }
            }
            else if (image.PixelStyle.BitsPerPixel == 1)
            {
                int mask = 128;
                int byteIndex = 0;
                x = 0;
                while (x != lineWidth)
                {
                    if ((raw[byteIndex] & mask) != 0)
                    {
                        pixels[x] = 1;
                    }
                    else
                    {
                        pixels[x] = 0;
                    }
                    mask >>= 1;
                    if (mask == 0)
                    {
                        mask = 128;
                        byteIndex++;
                    }
                    x++;
                }
            }
            else
            {
                System.Array.Copy(raw, 0, pixels, 0, lineWidth);
            }
            result = WriteCode(output, clearCode, bits, file, reversed);
            if (result < 0)
            {
                return -9;
            }
            short prefix = (short)(pixels[index++] & 255);
            while (row < rows)
            {
                // At a row end the next row is loaded and unpacked; after the last row the loop
                // ends with prefix still unwritten.
                if (index == lineWidth)
                {
                    if (++row < rows)
                    {
                        result = image.ReadRawData(raw, row, stride);
                        if (result < 0)
                        {
                            return result;
                        }
                    }
                    else
                    {
                        break;
                    }
                    if (image.PixelStyle.BitsPerPixel == 4)
                    {
                        int offset = 0;
                        x = 0;
                        while (x != lineWidth)
                        {
                            if ((x & 1) != 0)
                            {
                                pixels[x] = (byte)(raw[x + offset >> 1] & 15);
                            }
                            else
                            {
                                pixels[x] = (byte)(raw[x + offset >> 1] >> 4);
                            }
                            x++;
                        }
                    }
                    else if (image.PixelStyle.BitsPerPixel == 1)
                    {
                        int mask = 128;
                        int byteIndex = 0;
                        x = 0;
                        while (x != lineWidth)
                        {
                            if ((raw[byteIndex] & mask) != 0)
                            {
                                pixels[x] = 1;
                            }
                            else
                            {
                                pixels[x] = 0;
                            }
                            mask >>= 1;
                            if (mask == 0)
                            {
                                mask = 128;
                                byteIndex++;
                            }
                            x++;
                        }
                    }
                    else
                    {
                        System.Array.Copy(raw, 0, pixels, 0, lineWidth);
                    }
                    index = 0;
                }
                short current = (short)(pixels[index++] & 255);
                // found >= 0 is the code for prefix plus current; a negative value means no match
                // and tells AddTableEntry where to link.
                found = FindTableEntry(prefix, current, nodes);
                if (found >= 0)
                {
                    prefix = found;
                }
                else
                {
                    result = WriteCode(output, prefix, bits, file, reversed);
                    if (result < 0)
                    {
                        return -9;
                    }
                    nextCode = AddTableEntry(found, prefix, current, (short)nextCode, nodes);
                    // At each code read, the encoder has assigned one more entry than the decoder.
                    // Widening once nextCode passes limit by one, e.g. after entry 512 at 9 bits,
                    // makes both sides switch at the same code.
                    if (nextCode == limit + 1)
                    {
                        if (bits.CodeSize != 12)
                        {
                            bits.CodeSize += 1;
                        }
                        else
                        {
                            // At 12 bits a clear code goes out at full width. Then the width,
                            // nextCode and the whole trie reset, so matching starts over from
                            // current.
                            result = WriteCode(output, clearCode, bits, file, reversed);
                            if (result < 0)
                            {
                                return -9;
                            }
                            bits.CodeSize = (short)(minCodeSize + 1);
                            nextCode = (clearCode + 2);
                            x = 0;
                            while (x < 4096)
                            {
                                nodes[x].Child = -1;
                                nodes[x].Sibling = -1;
                                nodes[x].Character = 255;
                                x++;
                            }
                        }
                        limit = 1 << (int)bits.CodeSize;
                        // Capping at 4080 sends the clear once entry 4080 is assigned, so node
                        // indexes stay below 4096.
                        if (limit == 4096)
                        {
                            limit = 4080;
                        }
                    }
                    prefix = current;
                }
            }
            result = WriteCode(output, prefix, bits, file, reversed);
            if (result < 0)
            {
                return -9;
            }
            result = WriteCode(output, endCode, bits, file, reversed);
            if (result < 0)
            {
                return -9;
            }
            // The bytes touched so far, rounded up, are reversed and written as the last
            // sub-block, followed by the zero terminator and trailer byte 59. Because WriteCode
            // flushes at byte 253, this block holds at most 255 bytes.
            x = bits.BitPosition >> 3;
            if ((bits.BitPosition & 7) != 0)
            {
                x++;
            }
            int m;
            for (m = 0; m != x; m++)
            {
                output[m] = reversed[output[m] & 255];
            }
            byte blockSize = (byte)x;
            file.WriteByte(blockSize);
            file.WriteBytes(output, 0, x);
            file.WriteByte(0);
            file.WriteByte(59);
            return 0;
        }

        /// <summary>
        /// Appends one code of CodeSize bits, bit-reversed and stored MSB-first from BitPosition
        /// across two or three bytes. E.g. clear 256 at 9 bits and position 0 reverses to 1,
        /// leaving output[1] = 0x80, which flushes as 0x01, bit 8 of the code.
        /// </summary>
        private static int WriteCode(byte[] output, int code, BitBuffer bits, FileIOMgr file, byte[] reversed)
        {
            // Once 253 whole bytes are staged they go out as one sub-block; a code written from
            // byte 252 or below reaches at most byte 254. The partly filled byte keeps its top
            // BitPosition & 7 bits and moves to output[0].
            if (bits.BitPosition >> 3 >= 253)
            {
                int num = bits.BitPosition >> 3;
                int k;
                for (k = 0; k != num; k++)
                {
                    output[k] = reversed[output[k] & 255];
                }
                byte b = (byte)num;
                file.WriteByte(b);
                file.WriteBytes(output, 0, num);
                for (k = 0; k < num; k++)
                {
                    output[k] = 0;
                }
                output[0] = (byte)(output[num] & 65280 >> (bits.BitPosition & 7));
                bits.BitPosition = (int)(bits.BitPosition & 7);
            }
            int pos = bits.BitPosition >> 3;
            code = ReverseCodeBits((short)code, (int)bits.CodeSize, reversed);
            int shift = bits.BitPosition & 7;
            // This parses as (code << (16 - CodeSize)) >> (shift + 8): the code is left-aligned in
            // 16 bits, then moved past the bits already used in this byte.
            output[pos] |= (byte)(code << 16 - bits.CodeSize >> shift + 8);
            pos++;
            shift = 8 - (bits.BitPosition & 7);
            output[pos] = (byte)(code << 16 - bits.CodeSize + shift >> 8);
            // A third byte is needed only when the used bits plus the code width exceed 16, e.g.
            // 12 bits at offset 7.
            if ((shift = shift + 8) < bits.CodeSize)
            {
                pos++;
                output[pos] = (byte)(code << 16 - bits.CodeSize + shift >> 8);
            }
            bits.BitPosition = (int)(bits.BitPosition + bits.CodeSize);
            return 0;
        }
		
		/// <summary>
		/// Mirrors the low size bits for sizes 4 to 12, e.g. size 4 turns 0001 into 1000; size 8
		/// uses the byte table.
		/// </summary>
		private static short ReverseCodeBits(short code, int size, byte[] reversed)
		{
			short num = code;
			if (size == 4)
			{
				num = (short) ((int) num << 3 & 8 | (int) num << 1 & 4 | (int) num >> 3 & 1 | (int) num >> 1 & 2);
			}
			else if (size == 5)
			{
				num = (short) ((int) num << 4 & 16 | (int) num << 2 & 8 | (int) num >> 4 & 1 | (int) num >> 2 & 2 | (int) num & 4);
			}
			else if (size == 6)
			{
				num = (short) ((int) num << 5 & 32 | (int) num << 3 & 16 | (int) num << 1 & 8 | (int) num >> 5 & 1 | (int) num >> 3 & 2 | (int) num >> 1 & 4);
			}
			else if (size == 7)
			{
				num = (short) ((int) num << 6 & 64 | (int) num << 4 & 32 | (int) num << 2 & 16 | (int) num >> 6 & 1 | (int) num >> 4 & 2 | (int) num >> 2 & 4 | (int) num & 8);
			}
			else if (size == 8)
			{
				num = reversed[(int) num & 255];
			}
			else if (size == 9)
			{
				num = (short) ((int) num << 8 & 256 | (int) num << 6 & 128 | (int) num << 4 & 64 | (int) num << 2 & 32 | (int) num >> 8 & 1 | (int) num >> 6 & 2 | (int) num >> 4 & 4 | (int) num >> 2 & 8 | (int) num & 16);
			}
			else if (size == 10)
			{
				num = (short) ((int) num << 9 & 512 | (int) num << 7 & 256 | (int) num << 5 & 128 | (int) num << 3 & 64 | (int) num << 1 & 32 | (int) num >> 9 & 1 | (int) num >> 7 & 2 | (int) num >> 5 & 4 | (int) num >> 3 & 8 | (int) num >> 1 & 16);
			}
			else if (size == 11)
			{
				num = (short) ((int) num << 10 & 1024 | (int) num << 8 & 512 | (int) num << 6 & 256 | (int) num << 4 & 128 | (int) num << 2 & 64 | (int) num >> 10 & 1 | (int) num >> 8 & 2 | (int) num >> 6 & 4 | (int) num >> 4 & 8 | (int) num >> 2 & 16 | (int) num & 32);
			}
			else if (size == 12)
			{
				num = (short) ((int) num << 11 & 2048 | (int) num << 9 & 1024 | (int) num << 7 & 512 | (int) num << 5 & 256 | (int) num << 3 & 128 | (int) num << 1 & 64 | (int) num >> 11 & 1 | (int) num >> 9 & 2 | (int) num >> 7 & 4 | (int) num >> 5 & 8 | (int) num >> 3 & 16 | (int) num >> 1 & 32);
			}
			return num;
		}
		
		/// <summary>
		/// Mirrors the 8 bits of value, e.g. 0x01 becomes 0x80 and 0x0E becomes 0x70.
		/// </summary>
		private static byte ReverseByte(int value)
		{
			value = (value << 7 & 128) | (value << 5 & 64) | (value << 3 & 32) | (value << 1 & 16) | (value >> 7 & 1) | (value >> 5 & 2) | (value >> 3 & 4) | (value >> 1 & 8);
			return (byte) value;
		}
		
		/// <summary>
		/// Links nextCode into the trie as the first child of prefix when FindTableEntry returned
		/// -1. Otherwise it becomes the sibling of the node whose negated code was returned.
		/// Returns nextCode + 1.
		/// </summary>
		private static short AddTableEntry(short found, short prefix, short character, short nextCode, LzwTrieNode[] nodes)
		{
			if (found == -1)
			{
				nodes[(int)prefix].Child = nextCode;
			}
			else
			{
				nodes[-found].Sibling = nextCode;
			}
			
			if (nextCode < 4096)
			{
				nodes[(int)nextCode].Character = (byte)character;
			}
			return (nextCode += 1);
		}
		
		/// <summary>
		/// Walks the children of prefix for one whose Character equals the pixel. Returns its code,
		/// -1 if prefix has no children, or the negated code of the last sibling checked. Child
		/// codes start at clearCode + 2, so a match is positive and a negated code is below -1.
		/// </summary>
		private static short FindTableEntry(short prefix, short character, LzwTrieNode[] nodes)
		{
			short num = nodes[(int)prefix].Child;
			if (num < 0)
			{
				return (short) (-1);
			}
			short num3;
			do
			{
				if (nodes[(int)num].Character == (byte)character)
				{
					return num;
				}
				num3 = num;
				num = nodes[(int)num].Sibling;
			}
			while (num >= 0);
			return (short) (-num3);
		}
	}
}
