/*
 * Maps a JPEG file's header segments into a JPGSegmentMgr, recording where SOI, the frame header,
 * quantization and Huffman tables and EOI sit. TryParse wraps Parse and turns any exception into
 * null. Parse copies the whole file into the manager and searches forward for SOI. ReadSegments
 * then walks marker by marker up to SOS, hands table segments to ReadQuantizationTables and
 * ReadHuffmanTables and sets fields on a local Decoder, and FindEoiOffset finally searches back
 * from the end. All methods share the file position, and each seeks before it reads.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;
using CaldeLin.Imaging.Basic.IO;

namespace Compression {
	internal class JpegParser
	{
		internal static JPGSegmentMgr TryParse(FileIOMgr file)
		{
			try
			{
				return JpegParser.Parse(file);
			}
			catch (Exception)
			{
			}
			return null;
		}

		private static JPGSegmentMgr Parse(FileIOMgr file)
		{
			byte[] data = new byte[file.Length];
			file.SeekBegin(0L);
			file.ReadBytes(data, 0, data.Length);
			file.SeekBegin(0L);
			JPGSegmentMgr segmentMgr = new JPGSegmentMgr();
			segmentMgr.SetSegmentData(data);
			int offset = JpegParser.FindSoiOffset(file, 0);
			if (offset == -1)
			{
				throw new Exception("Marker SOI does not exist");
			}
			segmentMgr.OffsetSOI = offset;
			// Skips the two SOI bytes so the walk starts at the next marker.
			offset += 2;
			JfifHeader appData = new JfifHeader();
			AdobeSegment scanInfo = new AdobeSegment();
			Decoder decoder = new Decoder();
			ValuePair header = new ValuePair();
			int result = JpegParser.ReadSegments(file, decoder, header, appData, scanInfo, offset, segmentMgr);
			// Only a negative result, given when the walk hits the end of the file before SOS,
			// yields null; a 0 from a table reader does not.
			if (result < 0)
			{
				return null;
			}
			offset = JpegParser.FindEoiOffset(file);
			if (offset == -1)
			{
				throw new Exception("Marker EOI does not exist");
			}
			segmentMgr.OffsetEOI = offset;
			return segmentMgr;
		}

		private static int FindSoiOffset(FileIOMgr file, int start)
		{
			try
			{
				file.SeekBegin((long)start);
				ushort marker = file.ReadUInt16();
				// Positions 0 through 1000 are checked before giving up; a read exception also
				// gives -1.
				int attempts = 0;
				int position = 0;
				while (marker != MarkerCodes.SOI)
				{
					position++;
					file.SeekBegin((long)position);
					marker = file.ReadUInt16();
					if (attempts++ >= 1000)
					{
						return -1;
					}
				}
				return position;
			}
			catch (Exception)
			{
			}
			return -1;
		}

		private static int FindEoiOffset(FileIOMgr file)
		{
			try
			{
				file.SeekBegin(file.Length - 2L);
				ushort marker = file.ReadUInt16();
				int attempts = 0;
				// Walks backward from the last two bytes, so trailing bytes after EOI are
				// tolerated within the same thousand-step limit.
				int position = (int)(file.Length - 2L);
				while (marker != MarkerCodes.EOI)
				{
					position--;
					file.SeekBegin((long)position);
					marker = file.ReadUInt16();
					if (attempts++ >= 1000)
					{
						return -1;
					}
				}
				return position;
			}
			catch (Exception)
			{
			}
			return -1;
		}

		/// <summary>
		/// If the bytes at position are not a marker (high byte 0xFF), backs up by the previous
		/// segment length and scans forward to the next SOF0/1/2, DQT, DHT, DRI or SOS marker,
		/// stopping when the file reports a read failure or at the end of the data.
		/// </summary>
		private static int FindNextMarker(FileIOMgr file, int position, short segmentLength, out ushort marker)
		{
			int state = 1;
			int offset = position;
			file.SeekBegin((long)offset);
			marker = file.ReadUInt16();
			// 65280 is 0xFF00; a marker's high byte must be 0xFF.
			if ((marker & 65280) != 65280)
			{
				// Backing up by the previous length and incrementing before each read starts the
				// scan at position - length + 1, e.g. position 100, length 20 first reads at 81.
				offset -= (int)segmentLength;
				state = 1;
				while (state >= 0 && offset < file.Length)
				{
					offset++;
					file.SeekBegin((long)offset);
					marker = file.ReadUInt16();
					state = file.ResultState;
					if (marker == 65472 || marker == 65473 || marker == 65474 || marker == 65499 || marker == 65476 || marker == 65501 || marker == 65498)
					{
						break;
					}
				}
			}
			// On both paths the stream sits just after the two marker bytes, which ReadSegments
			// relies on to read the length next.
			return offset;
		}

		private static int ReadSegments(FileIOMgr file, Decoder decoder, ValuePair header, JfifHeader appData, AdobeSegment scanInfo, int offset, JPGSegmentMgr segmentMgr)
		{
			header.Unsigned = 0;
			int result = 1;
			header.Signed = 0;
			ushort marker = 0;
			// header.Signed carries each segment's length into the next FindNextMarker call for
			// resynchronising.
			while (marker != ScanHeader2.SosMarker)
			{
				offset = JpegParser.FindNextMarker(file, offset, header.Signed, out marker);
				if (offset >= file.Length)
				{
					return -1;
				}
				// 65535 (0xFFFF) has no length field and is stepped over one byte at a time
				// further down.
				if (marker != 65535)
				{
					header.Signed = file.ReadInt16();
					offset += 2;
					// The length counts its own two bytes but not the marker: a marker at 20 with
					// length 17 gives 20 + 2 + 17 = 39. Because offset is set here, handlers below
					// need not consume their whole segment.
					offset += (int)(header.Signed & ushort.MaxValue);
				}
				if (marker == 65472 || marker == 65473 || marker == 65481)
				{
					// file.Offset - 4 is the marker's start, as marker and length have just been
					// read; ReadByte then skips one byte.
					segmentMgr.OffsetFrameHdr = (int)(file.Offset - 4L);
					header.Unsigned = marker;
					file.ReadByte();
					FrameHeader2.ReadFrameHeader(file, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					// Assigned after LoadFrom, so these take precedence over what it set.
					if (decoder.Model.Precision == 1)
					{
						decoder.Reader.ComponentOneHorizontal = 1;
						decoder.Reader.ComponentOneVertical = 1;
					}
					// Within each frame-marker group, only the second marker sets BitOffset to 1.
					if (marker == 65481)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65474 || marker == 65482)
				{
					segmentMgr.OffsetFrameHdr = (int)(file.Offset - 4L);
					header.Unsigned = marker;
					file.ReadByte();
					FrameHeader2.ReadFrameHeader(file, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					if (marker == 65482)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65475 || marker == 65483)
				{
					segmentMgr.OffsetFrameHdr = (int)(file.Offset - 4L);
					header.Unsigned = marker;
					file.ReadByte();
					FrameHeader2.ReadFrameHeader(file, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					if (marker == 65483)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65484)
				{
					// Two-byte entries: table bytes 16 and up go to TempBuffer slot tableId - 16,
					// others split into nibbles; tableId 3, value 0x52 stores 2 in ReadBuffer[3]
					// and 5 in WriteBuffer[3].
					int remaining = (int)(header.Signed - 2);
					decoder.TempBuffer = new byte[16];
					decoder.ReadBuffer = new byte[16];
					decoder.WriteBuffer = new byte[16];
					while (remaining > 0)
					{
						byte tableId = file.ReadByte();
						byte value = file.ReadByte();
						remaining -= 2;
						if (tableId >= 16)
						{
							decoder.TempBuffer[(int)(tableId - 16)] = value;
						}
						else
						{
							decoder.ReadBuffer[(int)tableId] = (byte)(value & 15);
							decoder.WriteBuffer[(int)tableId] = (byte)((value & 240) >> 4);
						}
					}
				}
				else if (marker == 65499)
				{
					// Only the latest DQT or DHT result survives in result.
					result = JpegParser.ReadQuantizationTables(file, (int)header.Signed, segmentMgr);
				}
				else if (marker == 65476)
				{
					result = JpegParser.ReadHuffmanTables(file, (int)header.Signed, decoder, segmentMgr);
				}
				else if (marker == 65501)
				{
					// The mask keeps the 16-bit value unsigned, 0 to 65535.
					decoder.BlockCount = (int)(file.ReadInt16() & ushort.MaxValue);
				}
				else if (marker == 65504)
				{
					appData = HeaderReader.ReadJfif(file);
				}
				else if (marker != 65505 && marker != 65506 && marker != 65507 && marker != 65508 && marker != 65509 && marker != 65510 && marker != 65511 && marker != 65512 && marker != 65513 && marker != 65514 && marker != 65515 && marker != 65516 && marker != 65517)
				{
					if (marker == 65518)
					{
						scanInfo = HeaderReader.ReadAdobe(file);
						decoder.RemainingCount = 0;
						// RemainingCount ends as 1 only when the first two signature bytes are 65
						// and 100 and Transform is 0; that signature match also sets
						// CurrentOffset.
						if (scanInfo.Signature[0] == 65 && scanInfo.Signature[1] == 100)
						{
							if (scanInfo.Transform == 1)
							{
								decoder.RemainingCount = 0;
							}
							else if (scanInfo.Transform == 0)
							{
								decoder.RemainingCount = 1;
							}
							decoder.CurrentOffset = 1;
						}
					}
					else if (marker != 65519 && marker == 65535)
					{
						offset++;
					}
				}
			}
			// Holds the offset just past the SOS header; Parse replaces it with FindEoiOffset's
			// result.
			segmentMgr.OffsetEOI = offset;
			return result;
		}

		private static int ReadQuantizationTables(FileIOMgr file, int length, JPGSegmentMgr segmentMgr)
		{
			// Records the marker and length as four bytes before the tables.
			segmentMgr.AddTableSegment((int)(file.Offset - 4L), 4);
			length -= 2;
			byte[] table = new byte[128];
			while (length > 0)
			{
				long offset = file.Offset;
				byte info = file.ReadByte();
				// Info 0x01 gives precision 0, id 1, a 64-byte table; 0x10 gives precision 1, id
				// 0, 128 bytes.
				short precision = (short)(info >> 4 & 15);
				short tableId = (short)(info & 15);
				if (precision == 1)
				{
					file.ReadBytes(table, 0, 128);
					// The table entry starts after the info byte while the segment entry includes
					// it, hence 128 versus 129.
					segmentMgr.AddQTable((int)tableId, (int)offset + 1, 128);
					segmentMgr.AddTableSegment((int)offset, 129);
				}
				else
				{
					if (precision != 0)
					{
						// Stops with the rest of the segment unread; ReadSegments still moves on
						// by the segment length.
						return 0;
					}
					file.ReadBytes(table, 0, 64);
					segmentMgr.AddQTable((int)tableId, (int)offset + 1, 64);
					segmentMgr.AddTableSegment((int)offset, 65);
				}
				// Example: length 67 leaves 65 after the length bytes, exactly one 64-byte table.
				if (precision == 1)
				{
					length -= 129;
				}
				else
				{
					length -= 65;
				}
			}
			return 1;
		}

		private static int ReadHuffmanTables(FileIOMgr file, int length, Decoder decoder, JPGSegmentMgr segmentMgr)
		{
			segmentMgr.AddTableSegment((int)(file.Offset - 4L), 4);
			length -= 2;
			while (length > 0)
			{
				byte tableInfo = file.ReadByte();
				int symbolCount;
				// Bytes 0 to 2 are DC ids 0 to 2 and 16 to 19 are AC ids 0 to 3; anything else is
				// still read and recorded as DC id -1.
				if (tableInfo == 0)
				{
					decoder.MainTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 0, true, segmentMgr);
				}
				else if (tableInfo == 1)
				{
					decoder.DistanceTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 1, true, segmentMgr);
				}
				else if (tableInfo == 2)
				{
					decoder.LowDistanceTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 2, true, segmentMgr);
				}
				else if (tableInfo == 16)
				{
					decoder.LengthTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 0, false, segmentMgr);
				}
				else if (tableInfo == 17)
				{
					decoder.RepeatTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 1, false, segmentMgr);
				}
				else if (tableInfo == 18)
				{
					decoder.AlignTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 2, false, segmentMgr);
				}
				else if (tableInfo == 19)
				{
					decoder.TempTable = new HuffmanCodeTable();
					symbolCount = JpegParser.ReadHuffmanTable(file, 3, false, segmentMgr);
				}
				else
				{
					symbolCount = JpegParser.ReadHuffmanTable(file, -1, true, segmentMgr);
				}
				// Each table spans the class byte, 16 counts and its symbols, so 12 symbols
				// consume 29 bytes.
				length -= symbolCount + 17;
			}
			return 1;
		}

		private static int ReadHuffmanTable(FileIOMgr file, int tableId, bool isDc, JPGSegmentMgr segmentMgr)
		{
			// Records the class/Id byte before the counts; ReadHuffmanTables has recorded the
			// segment's marker and length.
			segmentMgr.AddTableSegment((int)(file.Offset - 1L), 1);
			long offset = file.Offset;
			// Counts fill slots 1 to 16 of the buffer, and the copy below takes exactly those
			// slots.
			byte[] counts = new byte[18];
			file.ReadBytes(counts, 1, 16);
			int symbolCount = 0;
			for (int i = 1; i <= 16; i++)
			{
				symbolCount += (int)counts[i] & 255;
			}
			// More than 256 symbols returns 0 without reading them.
			if (symbolCount > 256)
			{
				return 0;
			}
			byte[] symbols = new byte[256];
			file.ReadBytes(symbols, 0, symbolCount);
			// Stored as the 16 counts then the symbols, e.g. 16 + 12 = 28 bytes from the first
			// count byte.
			byte[] table = new byte[16 + symbolCount];
			Array.Copy(counts, 1, table, 0, 16);
			Array.Copy(symbols, 0, table, 16, symbolCount);
			if (isDc)
			{
				segmentMgr.AddDCTable(tableId, (int)offset, table.Length);
			}
			else
			{
				segmentMgr.AddACTable(tableId, (int)offset, table.Length);
			}
			segmentMgr.AddTableSegment((int)offset, table.Length);
			return symbolCount;
		}
	}
}
