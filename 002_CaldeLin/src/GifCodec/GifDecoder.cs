/*
 * Decodes the first image of a GIF stream into a PixelImage. ReadImage walks the header, color
 * tables, extensions and image descriptor in file order, builds a 16- or 256-entry palette, then
 * calls DecodeImageData. DecodeImageData rebuilds LZW strings from codes that ReadCode pulls out
 * of the data sub-blocks; ReadCode keeps its bit position and refill state in a BitBuffer and
 * reuses one byte buffer across calls. Pixels gather in a line buffer and are written one row at a
 * time, packed to 4 bits by PackPixels when needed and placed in interlaced order when the
 * descriptor asks for it.
 */
namespace GifCodec
{
	using System;
	using CaldeLin.Imaging.Basic.Codec.Inner.Core;
	using CaldeLin.Imaging.Basic.Codec.Inner.Spec.gif;
	using CaldeLin.Imaging.Basic.IO;
	using CaldeLin.Imaging.Raster.Core;

	/// <summary> GIF file decoder
	/// 
	/// </summary>
	internal class GifDecoder
	{
		private const byte ImageSeparator = (byte) 44;
		
		
		private const byte ExtensionIntroducer = (byte) 33;
		
		
		private const byte Trailer = (byte) 59;
		
		
		
		internal static ImageModel.PixelImage ReadImage(FileIOMgr file)
		{
			file.SeekBegin(0L);
			
			GifHeader header = new GifHeader();
			header.Signature = new byte[6];
			file.ReadBytes(header.Signature, 0, 6);
			header.Width = file.ReadInt16(false);
			header.Height = file.ReadInt16(false);
			header.PackedFields = file.ReadByte();
			header.BackgroundIndex = file.ReadByte();
			header.PixelAspectRatio = file.ReadByte();
			
			//default grayscale
			byte[] colorTable = new byte[3 * 256];
			// Entry k starts as the gray (k, k, k) until a color table overwrites it.
			byte b = (byte) 0;
			int i = 0;
			for (; i < 3*256; )
			{
				colorTable[i] = b;
				colorTable[i + 1] = b;
				colorTable[i + 2] = b;
				i = i + 3;
                b = (byte)(b + 1);
			}
			
			if (header.HasColorTable())
			{
				// The table is read from index 0 over the grays, 2^((bits & 7) + 1) entries; e.g.
				// bits 5 give 64 entries, 192 bytes.
				ReadColorTable(header.PackedFields & 7, colorTable, file);
			}
			
			byte b1 = file.ReadByte();
			
			GraphicControlBlock control = new GraphicControlBlock();
			control.PackedFlags = 0;
			control.TransparentIndex = 0;
			
			// Byte 33 opens a run of extensions; any other byte except 44 starts a scan for the
			// next 44.
			if (b1 == 33)
			{
				for (; b1 == 33; b1 = file.ReadByte())
				{
					b1 = file.ReadByte();
					
					if (b1 == 249)
					{
						control.BlockSize = file.ReadByte();
						control.PackedFlags = file.ReadByte();
						control.DelayTime = file.ReadInt16();
						control.TransparentIndex = file.ReadByte();
					}
					
					// Reads a sub-block length and seeks past that many bytes until a zero length
					// ends the extension. For the usual 4-byte graphic control block, the fields
					// read above leave only its zero terminator here. The for-loop update then
					// reads the byte that follows.
					do 
					{
						b1 = file.ReadByte();
						file.SeekCurrent(b1 & 0xFF);
						if (file.ResultState < 0)
							return null;
					}
					while (b1 != 0);
				}
			}
			else if (b1 != 44)
			{
				for (; b1 != 44; b1 = file.ReadByte())
				{
					if (file.ResultState < 0 || file.Offset >= file.Length)
						return null;
				}
			}
			
			ImageDescriptor descriptor = new ImageDescriptor();
			descriptor.Left = file.ReadInt16(false);
			descriptor.Top = file.ReadInt16(false);
			descriptor.ImageWidth = file.ReadInt16(false);
			descriptor.ImageHeight = file.ReadInt16(false);
			descriptor.PackedFlags = (short) (file.ReadByte() & 0xFF);
			if (file.ResultState < 0)
				return null;
			
			ImageModel.PixelImage image = new ImageModel.PixelImage();
			
			if ((descriptor.PackedFlags & 0x80) != 0)
			{
				ReadColorTable(descriptor.PackedFlags & 7, colorTable, file);
			}
			
			b1 = file.ReadByte();
			
			// The LZW minimum code size byte goes into the high byte; e.g. size 8 with packed 0x07
			// gives 0x0807.
			descriptor.PackedFlags |= (short) ((b1 & 0xFF) << 8);
			
			SetupImage(descriptor, image);
			
			// The palette takes 16 or 256 entries, the first 48 or 768 table bytes.
			int num = 1 << (int) image.PixelStyle.BitsPerPixel;
			image.Palette = ImageModel.ImageFactory.CreatePalette(ImageMode.Color256, num);
			
			i = 0;
			int j;
			for (j = 0; j != num; j++)
			{
				image.Palette.SetComponent(j, 0, colorTable[i++]);
				image.Palette.SetComponent(j, 1, colorTable[i++]);
				image.Palette.SetComponent(j, 2, colorTable[i++]);
			}
			
			image.AllocateData();
			byte[] codeBuffer = new byte[30300];
			int result = DecodeImageData(file, codeBuffer, (int) descriptor.PackedFlags, image);
			if (result < 0)
				return null;
			return image;
		}
		
		
		
		private static int ReadColorTable(int packedSize, byte[] table, FileIOMgr file)
		{
			// Addition binds tighter than shift, so this is 1 << ((packedSize & 7) + 1): 0 gives 2
			// entries and 7 gives 256.
			int n = 1 << (packedSize & 7) + 1;
			file.ReadBytes(table, 0, n * 3);
			return 0;
		}
		
		private static void SetupImage(ImageDescriptor descriptor, ImageModel.PixelImage image)
		{
			// Uses the descriptor's table-size bits even without a local table. 2 entries, or 32
			// to 256, give 8 bits per pixel, and 4, 8 or 16 give 4 bits; e.g. low bits 3 give 16
			// entries and 4 bits.
			int num = 1 << (descriptor.PackedFlags & 7) + 1;
			byte b;
			if (num <= 256 && num > 16)
			{
				b = (byte) 8;
			}
			else if (num == 2)
			{
				b = (byte) 8;
			}
			else
			{
				b = (byte) 4;
			}
			
			image.GetStride();
			
			image.Width = (uint) descriptor.ImageWidth;
			image.Height = (uint) descriptor.ImageHeight;
			
			switch (b)
			{
				
				case 1:  image.PixelStyle = ImageModel.ImageFactory.CreatePixelFormat(ImageMode.BlackAndWhite, ByteOrder.LittleEndian); break;
				
				case 4:  image.PixelStyle = ImageModel.ImageFactory.CreatePixelFormat(ImageMode.Gray16, ByteOrder.LittleEndian); break;
				
				case 8:  image.PixelStyle = ImageModel.ImageFactory.CreatePixelFormat(ImageMode.Gray256, ByteOrder.LittleEndian); break;
				
				default: throw new Exception("Bits per Pixel Unsupported: " + b);
				}
		}
		
		/// <summary>
		/// Returns -3 when the first code is not a literal pixel and WriteRawData's negative result
		/// if a row fails. Otherwise it returns 0, including after the end code, on a short read,
		/// or on a code that fits no case.
		/// </summary>
		private static int DecodeImageData(FileIOMgr file, byte[] buffer, int flags, ImageModel.PixelImage image)
		{
			byte[] line = null;
			// Once nextCode reaches 4096 it stops advancing and slot 4096 is rewritten for each
			// new string, so 4097 slots keep every index in range.
			LzwEntry[] table = new LzwEntry[4097];
			int nextCode;
			for (nextCode = 0; nextCode < 4097; nextCode++)
			{
				table[nextCode] = new LzwEntry();
			}
			
			if (flags >> 8 == 0)
			{
				flags = (short) ((flags & 7) + 1 << 8);
			}
			
			int codeSize = flags >> 8;
			// For size 8: clear is 256, end is 257, the first new string is 258, and codes begin 9
			// bits wide.
			int clearCode = 1 << (flags >> 8);
			int endCode = clearCode + 1;
			if (codeSize > 8)
			{
				flags = (flags & 7) + 1 << 8;
				codeSize = flags >> 8;
				clearCode = 1 << (flags >> 8);
				endCode = clearCode + 1;
			}
			
			bool interlaced;
			if ((flags & 64) != 0)
			{
				interlaced = true;
			}
			else
			{
				interlaced = false;
			}
			// Fewer than Width bytes stay pending after each row pass, and one code adds one table
			// string, so this length covers the worst case.
			line = new byte[image.Width * 10u + 500u + (uint)table.Length];
			
			int stride = (int) image.GetStride();
			int row = 0;
			int pass = 0;
			long rowsDone = 0L;
			long count = 0L;
			BitBuffer bits = new BitBuffer();
			bits.BitPosition = 0;
			bits.PendingBits = 0;
			bits.CodeSize = (short) (codeSize + 1);
			bits.CodeMask = (1 << bits.CodeSize) - 1;
			nextCode = clearCode + 2;
			int firstCode = ReadCode(file, bits, buffer);
			short limit;
			short previous;
			// A stream may leave out the leading clear code; its first code is then the first
			// pixel.
			if (firstCode <= clearCode)
			{
				// Codes 0 to 255 become one-byte strings with no prefix; slots from clearCode up
				// are reassigned as nextCode advances.
				nextCode = 0;
				while (nextCode < 256)
				{
					table[nextCode].Suffix = (byte)nextCode;
					table[nextCode].Length = 1;
					table[nextCode].Prefix = -1;
					nextCode++;
				}
				nextCode = clearCode + 2;
				limit = (short) (1 << bits.CodeSize);
				int startCode = firstCode == clearCode ? ReadCode(file, bits, buffer) : firstCode;
				if (startCode >= clearCode)
				{
					return -3;
				}
				line[count++] = (byte)startCode;
				previous = (short)startCode;
			}
			else
			{
				return -3;
			}
			
			while (true)
			{
				int code = ReadCode(file, bits, buffer);
				
				if (rowsDone < image.Height)
				{
					if (code == clearCode)
					{
						// Resets the table and width as at the start; a following code that is not
						// a literal pixel ends decoding with 0.
						nextCode = 0;
						while (nextCode < 256)
						{
							table[nextCode].Suffix = (byte)nextCode;
							table[nextCode].Length = 1;
							table[nextCode].Prefix = -1;
							nextCode++;
						}
						
						bits.CodeSize = (short) (codeSize + 1);
						bits.CodeMask = (1 << bits.CodeSize) - 1;
						nextCode = clearCode + 2;
						limit = (short) (1 << bits.CodeSize);
						code = ReadCode(file, bits, buffer);
						if (code >= clearCode)
						{
							return 0;
						}
						line[count++] = (byte)code;
						previous = (short)code;
					}
					else if (code != endCode)
					{
						// Known code: its string is rebuilt backwards along Prefix links into
						// line, from count-1 down, so pos ends on its first byte. The new entry is
						// the previous string plus that byte; e.g. previous 'ab' and a code for
						// 'cd' add 'abc'.
						if (code < nextCode)
						{
							table[nextCode].Length = table[(int)previous].Length + 1;
							short entry = (short)code;
							count += (long)table[code].Length;
							int pos = (int) (count - 1L);
							while (entry >= 0)
							{
								line[pos--] = table[(int)entry].Suffix;
								entry = (short)table[(int)entry].Prefix;
							}
							pos++;
							table[nextCode].Suffix = line[pos];
							table[nextCode].Prefix = previous;
							previous = (short)code;
							// Width grows when nextCode reaches limit, e.g. from 9 to 10 bits
							// after entry 511. At 12 bits limit becomes 8192 and nextCode stops at
							// 4096.
							if (nextCode < table.Length - 1 && (nextCode += 1) == (int) limit)
							{
								if (bits.CodeSize != 12)
								{
									bits.CodeSize += 1;
								}
								bits.CodeMask = (1 << bits.CodeSize) - 1;
								limit <<= 1;
							}
						}
						else
						{
							// A code equal to nextCode names the string being defined: previous
							// plus its own first byte, which is copied to count-1. E.g. previous
							// 'ab' gives 'aba'.
							if (code == nextCode && nextCode < table.Length - 1)
							{
								table[nextCode].Length = table[(int)previous].Length + 1;
								short entry = (short)previous;
								count += (long)table[nextCode].Length;
								int pos = (int) (count - 2L);
								while (entry >= 0)
								{
									line[pos--] = table[(int)entry].Suffix;
									entry = (short)table[(int)entry].Prefix;
								}
								pos++;
								table[nextCode].Suffix = line[pos];
								table[nextCode].Prefix = previous;
								line[count - 1L] = line[pos];
								previous = (short)code;
								if (nextCode < table.Length - 1 && (nextCode += 1) == (int) limit)
								{
									if (bits.CodeSize != 12)
									{
										bits.CodeSize += 1;
									}
									bits.CodeMask = (1 << bits.CodeSize) - 1;
									limit <<= 1;
								}
							}
							else
							{
								return 0;
							}
						}
					}
					while (count >= image.Width)
					{
						if (image.PixelStyle.BitsPerPixel <= 4)
						{
                            // SetupImage picks 4 or 8 bits, so this packs 4-bit rows, two pixels a
                            // byte, in place before the write.
                            PackPixels(line, (int)image.Width, (int)image.PixelStyle.BitsPerPixel);
						}
						
						if (!interlaced)
						{
							row = (int) rowsDone;
						}
						int result = image.WriteRawData(line, row, stride);
						if (result < 0)
						{
							return result;
						}
						if (count > image.Width)
						{
                            System.Array.Copy(line, (int)image.Width, line, 0, (int)(count - image.Width));
						}

                        count -= image.Width;
						rowsDone += 1L;
						
						// Rows run 0, 8, 16... then 4, 12... then 2, 6... then 1, 3...; a height
						// of 3 gives 0, 2, 1.
						if (interlaced)
						{
							if (pass == 0)
							{
								row += 8;
								if (row >= image.Height)
								{
									row = 4;
									pass++;
								}
							}
							else if (pass == 1)
							{
								row += 8;
								if (row >= image.Height)
								{
									row = 2;
									pass++;
								}
							}
							else if (pass == 2)
							{
								row += 4;
								if (row >= image.Height)
								{
									row = 1;
									pass++;
								}
							}
							else if (pass == 3)
							{
								row += 2;
							}
							// A pass that starts past the last row holds no rows.
							if (pass == 1 && row >= image.Height)
							{
								row = 2;
								pass++;
							}
							if (pass == 2 && row >= image.Height)
							{
								row = 1;
								pass++;
							}
						}
					}
					// The end code stops the loop once the row the codes before it filled is written.
					if (code == endCode)
					{
						break;
					}
				}
				else
				{
					return 0;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Returns the next code LSB-first, as GIF packs it. When fewer bits are pending than the
		/// width, it moves the bytes still holding pending bits to the front of buffer and keeps
		/// the bit offset in the first byte. It then appends sub-blocks until a zero length or 30
		/// blocks. A short read returns 32767, above any 12-bit code, so DecodeImageData stops on
		/// it.
		/// </summary>
		private static int ReadCode(FileIOMgr file, BitBuffer bits, byte[] buffer)
		{
			if (bits.PendingBits < bits.CodeSize)
			{
				int filled = 0;
				if (bits.PendingBits != 0)
				{
					int num = bits.BitPosition >> 3;
					filled = bits.PendingBits / 8;
					if (bits.PendingBits % 8 != 0)
					{
						filled++;
					}
					
					int num3 = 0;
					while (num3 != filled)
					{
						buffer[num3] = buffer[num++];
						num3++;
					}
					
					bits.BitPosition &= 7;
				}
				else
				{
					bits.BitPosition = 0;
				}
				
				int blocks = 0;
				int size = 1;
				
				int maxBlocks = 30;
				
				while (size != 0 && maxBlocks != blocks)
				{
					byte b = file.ReadByte();
					size = b & 0xff;
					if (size != 0)
					{
						int read = file.ReadBytes(buffer, filled, size);
						if (read != size)
						{
							return 32767;
						}
                        filled += size;
                        bits.PendingBits += size * 8;
                        blocks++;
					}
				}
			}
			
			// Three bytes give 24 bits, enough for 12 bits at offset 7; e.g. BitPosition 10 and
			// width 9 use bytes 1 to 3, shifted right 2.
			int num7 = bits.BitPosition >> 3;
			int num8 = (int) (buffer[num7 + 2] & 0xFF);
			num8 <<= 8;
			num8 |= (int) (buffer[num7 + 1] & 0xFF);
			num8 <<= 8;
			num8 |= (int) (buffer[num7] & 0xFF);
			int code = num8 >> (bits.BitPosition & 7) & bits.CodeMask;
			bits.BitPosition += bits.CodeSize;
			bits.PendingBits -= bits.CodeSize;
			return code;
		}
		
		/// <summary>
		/// Packs one-byte pixels in place: 1 bit each, MSB first, or 4 bits each with the first
		/// pixel in the high nibble; e.g. pixels 3 and 10 give 0x3A.
		/// </summary>
		private static void PackPixels(byte[] data, int width, int bitsPerPixel)
		{
			if (bitsPerPixel == 1)
			{
				int num = 0;
				int num2 = 0;
				int num3 = 128;
				for (int i = 0; i < width; i++)
				{
					if ((data[i] & 1) != 0)
					{
						num |= num3;
					}
					num3 >>= 1;
					if (num3 == 0)
					{
						num3 = 128;
						data[num2] = (byte) num;
						num = 0;
						num2++;
					}
				}
				data[num2] = (byte) num;
			}
			else if (bitsPerPixel == 4)
			{
				int k = 0;
				int num2 = 0;
				while (num2 < width)
				{
					data[k] = (byte) (data[num2] << 4);
					data[k] |= (byte) (data[num2 + 1] & 15);
					num2 += 2;
					k++;
				}
			}
		}
	}
}
