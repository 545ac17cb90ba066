using System;
using CaldeLin.Imaging.Basic.IO;
namespace Compression
{
	/// <summary>
	/// All members are static; apart from SavedPosition and TableSource, per-image state travels in
	/// the Decoder argument, which each decode routine changes in place (plane buffers, bit-reader
	/// position, FrameInfo objects).
	/// </summary>
	internal class JpegDecoder2
	{
		/// <summary>
		/// Returns null when ReadHeaders reports a negative status, when the component count is not
		/// 1, 3 or 4, or when CreateImage rejects the geometry, and throws when no start marker is
		/// found. The returned Data holds Reader.Width rows of Reader.Height pixels, each pixel
		/// Model.Precision bytes.
		/// </summary>
		internal static Chunk DecodeImage(FileIOMgr input)
		{
			int position = JpegDecoder2.FindStartOfImage(input, 0);
			if (position == -1)
			{
				throw new Exception("Marker SOI does not exist");
			}
			// FindStartOfImage returns the offset of the marker itself; adding 2 steps past its
			// two bytes so the header walk begins at the first segment.
			position += 2;
			JfifHeader jfif = new JfifHeader();
			AdobeSegment adobe = new AdobeSegment();
			Decoder decoder = new Decoder();
			ValuePair frame = new ValuePair();
			// frame doubles as a pair of outputs: ReadHeaders leaves the last frame marker in
			// Unsigned and the length field of the last segment read, the scan header's, in
			// Signed, which becomes the length argument of the decode routine.
			int status = JpegDecoder2.ReadHeaders(input, decoder, frame, jfif, adobe, position);
			if (status < 0)
			{
				return null;
			}
			// When MainTable and LengthTable are both still null after the header walk and the
			// frame is not arithmetic coded, the Huffman and quantization tables are read from
			// TableSource instead, starting at SavedPosition.
			if (decoder.MainTable == null && decoder.LengthTable == null && decoder.BitOffset == 0)
			{
				// Bit 28 of SavedPosition is a flag carried in the position: it is cleared before
				// the position is used and sets RemainingCount to 1. For example 0x10000400
				// becomes position 0x400 with RemainingCount 1.
				if ((JpegDecoder2.SavedPosition & 268435456) != 0)
				{
					JpegDecoder2.SavedPosition &= 268435455;
					decoder.RemainingCount = 1;
				}
				JpegDecoder2.LoadDefaultTables(JpegDecoder2.TableSource, JpegDecoder2.SavedPosition, decoder, adobe);
			}
			// CreateImage runs after the fallback tables are loaded, because LoadDefaultTables
			// sets adobe.Transform to 5, which CreateImage reads when the Adobe segment is valid.
			Chunk image = JpegDecoder2.CreateImage(decoder, jfif, adobe);
			if (image == null)
			{
				return null;
			}
			// Model.Precision is used throughout as the number of components; it fixes bytes per
			// pixel and how many planes are decoded.
			int components = decoder.Model.Precision;
			if (components != 4 && components != 3 && components != 1)
			{
				return null;
			}
			// 65474 (0xFFC2) and 65482 (0xFFCA) are the frame markers routed to the multi-scan
			// decoder; every other frame marker takes the single-pass route. Reader.Height is
			// passed as the row width in pixels, as everywhere in this class.
			if (frame.Unsigned == 65474 || frame.Unsigned == 65482)
			{
				status = JpegDecoder2.DecodeProgressive(input, decoder.Reader.Height, (int)frame.Signed, components, image.Data, decoder);
			}
			else
			{
				status = JpegDecoder2.DecodeBaseline(input, decoder.Reader.Height, (int)frame.Signed, image.Data, decoder);
			}
			// Release runs after either decode path; the pixel buffer belongs to the returned
			// Chunk.
			decoder.Release();
			return image;
		}

		/// <summary>
		/// Maps decoded geometry onto a Chunk: Offset takes Reader.Height (pixels per row), Length
		/// takes Reader.Width (row count), Index the bytes per pixel, and Data one byte per sample.
		/// Reader.Height 640, Reader.Width 480 and three components give 640 * 480 * 3 = 921600
		/// bytes. Any component count other than 1, 3 or 4 yields null.
		/// </summary>
		private static Chunk CreateImage(Decoder decoder, JfifHeader jfif, AdobeSegment adobe)
		{
			Chunk image = new Chunk();
			image.Offset = decoder.Reader.Height;
			image.Length = decoder.Reader.Width;
			// -1 marks the absence of a valid Adobe segment for whoever reads Transform.
			image.Transform = adobe.IsValid ? adobe.Transform : -1;
			if (decoder.Model.Precision == 3)
			{
				image.Index = 3;
				image.Data = new byte[image.Offset * image.Length * 3];
			}
			else if (decoder.Model.Precision == 4)
			{
				// RemainingCount starts at 2 for four components and is replaced only for a valid
				// Adobe segment: transform 0 gives 0, 1 or 6 gives 1, 4 gives 4, 5 gives 5, and 2
				// or any other value keeps 2.
				decoder.RemainingCount = 2;
				if (adobe.IsValid)
				{
					if (adobe.Transform == 0)
					{
						decoder.RemainingCount = 0;
					}
					else if (adobe.Transform == 1 || adobe.Transform == 6)
					{
						decoder.RemainingCount = 1;
					}
					else if (adobe.Transform == 4)
					{
						decoder.RemainingCount = 4;
					}
					else if (adobe.Transform == 5)
					{
						decoder.RemainingCount = 5;
					}
					else if (adobe.Transform == 2)
					{
						decoder.RemainingCount = 2;
					}
				}
				image.Index = 4;
				image.Data = new byte[image.Offset * image.Length * 4];
			}
			else if (decoder.Model.Precision == 1)
			{
				image.Index = 1;
				image.Data = new byte[image.Offset * image.Length];
			}
			else
			{
				image = null;
			}
			return image;
		}

		/// <summary>
		/// Scans for MarkerCodes.SOI one byte at a time and returns the offset where it sits, or
		/// -1. The first read is at start; later probes use offsets 1, 2, 3 and so on, so the
		/// result is an absolute offset when start is 0, as DecodeImage passes. Any exception from
		/// seeking or reading, such as running off a short stream, turns into -1.
		/// </summary>
		private static int FindStartOfImage(FileIOMgr input, int start)
		{
			int result;
			try
			{
				input.SeekBegin((long)start);
				ushort marker = input.ReadUInt16();
				int attempts = 0;
				int offset = 0;
				while (marker != MarkerCodes.SOI)
				{
					offset++;
					input.SeekBegin((long)offset);
					marker = input.ReadUInt16();
					// The check follows each probe's read, so a marker is found only at offsets 0
					// through 1000; after the 1001st probe the search gives up with -1.
					if (attempts++ >= 1000)
					{
						return -1;
					}
				}
				result = offset;
			}
			catch (Exception)
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Returns the offset of the next segment marker and its code in marker. When the two bytes
		/// at position already begin with 0xFF they are taken as they are. Otherwise the search
		/// restarts lastLength bytes back and moves forward a byte at a time until it reads one of
		/// seven codes (0xFFC0, 0xFFC1, 0xFFC2, 0xFFDB, 0xFFC4, 0xFFDD, 0xFFDA), reaches the end of
		/// the stream, or input.ResultState turns negative; on a failed search marker holds the
		/// last value read, and ReadHeaders treats an offset at or past the end as failure.
		/// </summary>
		private static int FindNextMarker(FileIOMgr input, int position, short lastLength, out ushort marker)
		{
			int state = 1;
			int offset = position;
			input.SeekBegin((long)offset);
			marker = input.ReadUInt16();
			if ((marker & 65280) != 65280)
			{
				// The first probe lands one byte after the backed-up point: position 500 with
				// lastLength 67 probes 434 first.
				offset -= (int)lastLength;
				for (;;)
				{
					// state starts at 1 so the first probe always runs; ResultState is sampled
					// after each read, so a negative state stops the search on the following pass.
					if (state < 0 || offset >= input.Length)
					{
						break;
					}
					offset++;
					input.SeekBegin((long)offset);
					marker = input.ReadUInt16();
					state = input.ResultState;
					if (marker == 65472 || marker == 65473 || marker == 65474 || marker == 65499 || marker == 65476 || marker == 65501 || marker == 65498)
					{
						break;
					}
				}
			}
			return offset;
		}

		/// <summary>
		/// Walks marker segments from position until ScanHeader2.SosMarker, reading each handled
		/// segment body straight from the stream after its length field. position always moves to
		/// the next marker, marker offset + 2 + length, so a marker at 20 with length 67 leads to
		/// 89, and bodies left unread cost nothing because FindNextMarker seeks to position.
		/// Returns -1 when the walk reaches the end of the stream; otherwise the status of the last
		/// table segment read, or 1 if there was none.
		/// </summary>
		private static int ReadHeaders(FileIOMgr input, Decoder decoder, ValuePair frame, JfifHeader jfif, AdobeSegment adobe, int position)
		{
			frame.Unsigned = 0;
			int result = 1;
			frame.Signed = 0;
			ushort marker = 0;
			// On exit the stream sits right after the scan marker's length field, which
			// DecodeBaseline reads from directly and DecodeProgressive steps back over.
			while (marker != ScanHeader2.SosMarker)
			{
				position = JpegDecoder2.FindNextMarker(input, position, frame.Signed, out marker);
				if (position >= input.Length)
				{
					return -1;
				}
				// 0xFFFF carries no length field; it is handled further down by moving position a
				// single byte.
				if (marker != ushort.MaxValue)
				{
					frame.Signed = input.ReadInt16();
					position += 2;
					// The length field counts its own two bytes, so after the +2 for the marker
					// the sum lands on the next marker; the 16-bit mask keeps lengths above 32767
					// positive.
					position += (int)(frame.Signed & ushort.MaxValue);
				}
				// 0xFFC0, 0xFFC1 and 0xFFC9 frames: one byte is consumed and discarded before
				// FrameHeader2 fills decoder.Model, and Reader copies the geometry. A
				// one-component frame has its sampling forced to 1x1 so each MCU is a single 8x8
				// block. 0xFFC9 sets BitOffset, which the decode routines test to choose
				// arithmetic over Huffman decoding.
				if (marker == 65472 || marker == 65473 || marker == 65481)
				{
					frame.Unsigned = marker;
					input.ReadByte();
					FrameHeader2.ReadFrameHeader(input, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					if (decoder.Model.Precision == 1)
					{
						decoder.Reader.ComponentOneHorizontal = 1;
						decoder.Reader.ComponentOneVertical = 1;
					}
					if (marker == 65481)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65474 || marker == 65482)
				{
					frame.Unsigned = marker;
					input.ReadByte();
					FrameHeader2.ReadFrameHeader(input, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					if (marker == 65482)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65475 || marker == 65483)
				{
					frame.Unsigned = marker;
					input.ReadByte();
					FrameHeader2.ReadFrameHeader(input, decoder.Model, marker);
					decoder.Reader.LoadFrom(decoder.Model);
					if (marker == 65483)
					{
						decoder.BitOffset = 1;
					}
				}
				else if (marker == 65484)
				{
					int remaining = frame.Signed - 2;
					decoder.TempBuffer = new byte[16];
					decoder.ReadBuffer = new byte[16];
					decoder.WriteBuffer = new byte[16];
					while (remaining > 0)
					{
						byte table = input.ReadByte();
						byte value = input.ReadByte();
						remaining -= 2;
						if (table >= 16)
						{
							if (table - 16 < decoder.TempBuffer.Length)
							{
								decoder.TempBuffer[(int)(table - 16)] = value;
							}
						}
						else
						{
							decoder.ReadBuffer[(int)table] = (byte)(value & 15);
							decoder.WriteBuffer[(int)table] = (byte)(value >> 4);
						}
					}
				}
				else if (marker == 65499)
				{
					// result keeps only the latest table segment's status; DecodeImage stops only
					// on a negative result, so a 0 from an unsupported precision does not end
					// decoding.
					result = JpegDecoder2.ReadQuantizationTables(input, (int)frame.Signed, decoder);
				}
				else if (marker == 65476)
				{
					result = JpegDecoder2.ReadHuffmanTables(input, (int)frame.Signed, decoder);
				}
				else if (marker == 65501)
				{
					// BlockCount is the number of MCUs after which the decode loops look for a
					// 0xFFD0–0xFFD7 marker; 0 leaves that resync step off.
					decoder.BlockCount = (int)(input.ReadInt16() & ushort.MaxValue);
				}
				else if (marker == 65504)
				{
					jfif = HeaderReader.ReadJfif(input);
				}
				else if (marker != 65505 && marker != 65506 && marker != 65507 && marker != 65508 && marker != 65509 && marker != 65510 && marker != 65511 && marker != 65512 && marker != 65513 && marker != 65514 && marker != 65515 && marker != 65516 && marker != 65517)
				{
					if (marker == 65518)
					{
						// Adobe segment: RemainingCount is reset to 0, then, when the first two
						// signature bytes are 65 and 100, transform 0 maps to 1 and transform 1
						// stays 0, and CurrentOffset becomes 1. CreateImage sets RemainingCount
						// again for four-component images.
						adobe.CopyFrom(HeaderReader.ReadAdobe(input));
						decoder.RemainingCount = 0;
						if (adobe.Signature[0] == 65 && adobe.Signature[1] == 100)
						{
							if (adobe.Transform == 1)
							{
								decoder.RemainingCount = 0;
							}
							else if (adobe.Transform == 0)
							{
								decoder.RemainingCount = 1;
							}
							decoder.CurrentOffset = 1;
						}
					}
					else if (marker == 65535)
					{
						// A 0xFFFF pair is fill: the next search starts one byte further on, where
						// the second 0xFF may begin the real marker.
						position++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads quantization segments: each table starts with a byte whose high nibble is the
		/// precision (0 for 64 bytes, 1 for 64 16-bit values) and low nibble the destination (0-3
		/// map to SymbolCounts, SymbolOffsets, SymbolCodes, SymbolLimits; higher destinations are
		/// read and dropped). Values stay in stream order, indexed later with the same k used for
		/// ZigZagOrder. Length 132, for example, leaves 130 after its own two bytes: two 8-bit
		/// tables of 65 bytes each. An unknown precision returns 0 mid-segment; both callers reseek
		/// by offset afterwards.
		/// </summary>
		private static int ReadQuantizationTables(FileIOMgr input, int length, Decoder decoder)
		{
			length -= 2;
			byte[] bytes = new byte[64];
			short[] values = new short[64];
			while (length > 0)
			{
				byte header = input.ReadByte();
				short precision = (short)(header >> 4 & 15);
				short table = (short)(header & 15);
				if (precision == 1)
				{
					for (int i = 0; i < 64; i++)
					{
						values[i] = input.ReadInt16();
					}
				}
				else if (precision == 0)
				{
					input.ReadBytes(bytes, 0, 64);
					for (int i = 0; i < 64; i++)
					{
						values[i] = (short)((int)bytes[i] & 255);
					}
				}
				else
				{
					return 0;
				}
				if (table == 0)
				{
					for (int i = 0; i < 64; i++)
					{
						decoder.SymbolCounts[i] = values[i];
					}
				}
				else if (table == 1)
				{
					for (int i = 0; i < 64; i++)
					{
						decoder.SymbolOffsets[i] = values[i];
					}
				}
				else if (table == 2)
				{
					for (int i = 0; i < 64; i++)
					{
						decoder.SymbolCodes[i] = values[i];
					}
				}
				else if (table == 3)
				{
					for (int i = 0; i < 64; i++)
					{
						decoder.SymbolLimits[i] = values[i];
					}
				}
				// One header byte plus 128 data bytes for 16-bit tables, or one plus 64 for 8-bit
				// tables.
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

		/// <summary>
		/// Reads Huffman segments. Each table's selector byte picks its slot: 0, 1, 2 fill
		/// MainTable, DistanceTable, LowDistanceTable, which SetupComponents binds as DC tables;
		/// 16-19 fill LengthTable, RepeatTable, AlignTable, TempTable, bound as AC tables. Any
		/// other selector is still parsed into a throwaway table so the stream stays in step with
		/// the length count. A table with 12 symbols consumes 1 + 16 + 12 = 29 bytes, which is what
		/// count + 17 subtracts.
		/// </summary>
		private static int ReadHuffmanTables(FileIOMgr input, int length, Decoder decoder)
		{
			length -= 2;
			while (length > 0)
			{
				byte table = input.ReadByte();
				int count;
				if (table == 0)
				{
					decoder.MainTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.MainTable);
				}
				else if (table == 1)
				{
					decoder.DistanceTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.DistanceTable);
				}
				else if (table == 2)
				{
					decoder.LowDistanceTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.LowDistanceTable);
				}
				else if (table == 16)
				{
					decoder.LengthTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.LengthTable);
				}
				else if (table == 17)
				{
					decoder.RepeatTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.RepeatTable);
				}
				else if (table == 18)
				{
					decoder.AlignTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.AlignTable);
				}
				else if (table == 19)
				{
					decoder.TempTable = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, decoder.TempTable);
				}
				else
				{
					HuffmanCodeTable ignored = new HuffmanCodeTable();
					count = JpegDecoder2.ReadHuffmanTable(input, ignored);
				}
				length -= count + 17;
			}
			return 1;
		}

		/// <summary>
		/// Builds a canonical decoding table from 16 code-length counts (Values[1..16]) and the
		/// symbols that follow (Codes). Per length l, MaxCodes[l] is the first code and Offsets[l]
		/// the last code, or -1 when no code has that length; after the final loop Lengths[l] is
		/// the index of the first symbol of that length minus its first code, so a decoder reads
		/// bits until code &lt;= Offsets[length] and takes Codes[code + Lengths[length]]. Returns
		/// the symbol count, or 0 when the counts exceed 256, in which case the symbols are not
		/// read.
		/// </summary>
		private static int ReadHuffmanTable(FileIOMgr input, HuffmanCodeTable table)
		{
			table.Values = new byte[18];
			table.Codes = new int[256];
			table.Lengths = new int[18];
			table.MaxCodes = new int[18];
			table.Offsets = new int[18];
			input.ReadBytes(table.Values, 1, 16);
			int total = 0;
			for (int i = 1; i <= 16; i++)
			{
				total += (int)(table.Values[i] & byte.MaxValue);
			}
			if (total > 256)
			{
				return 0;
			}
			byte[] symbols = new byte[256];
			input.ReadBytes(symbols, 0, total);
			for (int i = 0; i < total; i++)
			{
				table.Codes[i] = (int)(symbols[i] & byte.MaxValue);
			}
			int[] sizes = new int[257];
			int index = 0;
			for (int size = 1; size <= 16; size++)
			{
				for (int k = 1; k <= (int)(table.Values[size] & byte.MaxValue); k++)
				{
					sizes[index] = size;
					index++;
				}
			}
			// The zero after the last size stops the code-assignment loop below; with no symbols
			// at all it never runs.
			sizes[index] = 0;
			int[] codes = new int[257];
			// Counts of 0, 2, 1 for lengths 1-3 with symbols a, b, c give sizes 2, 2, 3 and codes
			// 00, 01, 100: after the two 2-bit codes the running code 2 doubles to 4 for length 3.
			// Then Offsets[2] = 1, Offsets[3] = 4 and Lengths[3] ends as 2 - 4 = -2, so reading
			// 100 gives Codes[4 - 2] = c.
			int code = 0;
			int currentSize = sizes[0];
			index = 0;
			while (sizes[index] != 0)
			{
				while (sizes[index] == currentSize)
				{
					codes[index] = code;
					index++;
					code++;
				}
				// Each pass moves to the next code length; a length with no codes still doubles
				// the running code, which keeps longer codes from colliding with shorter ones.
				code <<= 1;
				currentSize++;
			}
			codes[index] = 65536;
			index = 0;
			for (int l = 1; l <= 16; l++)
			{
				if ((int)(table.Values[l] & byte.MaxValue) != 0)
				{
					table.Lengths[l] = index;
					table.MaxCodes[l] = codes[index];
					index += (int)(table.Values[l] & byte.MaxValue);
					table.Offsets[l] = codes[index - 1];
				}
				else
				{
					table.Offsets[l] = -1;
				}
			}
			// 0xFFFFF exceeds every possible 16-bit code, so a decode loop stops by 17 bits;
			// DecodeDcDifference and DecodeBlock treat a length above 16 as no symbol.
			table.Offsets[17] = 1048575;
			// Folds the first code into Lengths so each lookup needs a single addition; lengths
			// with no codes have both fields 0 and stay 0.
			for (int m = 0; m < 17; m++)
			{
				table.Lengths[m] -= table.MaxCodes[m];
			}
			return total;
		}

		/// <summary>
		/// Reads fallback tables from input, which DecodeImage passes as TableSource: segments are
		/// walked from position + 2, quantization and Huffman segments are parsed, 0xFFE0 and
		/// 0xFFFE segments are passed over, and the first other marker ends the walk. TableSource's
		/// current position is saved first and restored afterwards, SavedPosition is left at 0, and
		/// adobe.Transform becomes 5.
		/// </summary>
		private static int LoadDefaultTables(FileIOMgr input, int position, Decoder decoder, AdobeSegment adobe)
		{
			int offset = position;
			JpegDecoder2.SavedPosition = (int)input.SeekCurrent(0L);
			offset += 2;
			ushort marker;
			do
			{
				input.SeekBegin((long)offset);
				marker = input.ReadUInt16();
				short length = input.ReadInt16();
				// Each step lands on the next marker: a marker at 2 with length 67 moves offset to
				// 71. Every segment is reached by seeking, so a table parser that stops early does
				// not disturb the walk.
				offset += (int)(length & ushort.MaxValue);
				offset += 2;
				if (marker == 65499)
				{
					JpegDecoder2.ReadQuantizationTables(input, (int)length, decoder);
				}
				else if (marker == 65476)
				{
					JpegDecoder2.ReadHuffmanTables(input, (int)length, decoder);
				}
			}
			while (marker == 65499 || marker == 65476 || marker == 65504 || marker == 65534);
			JpegDecoder2.TableSource.SeekBegin((long)JpegDecoder2.SavedPosition);
			JpegDecoder2.SavedPosition = 0;
			adobe.Transform = 5;
			return 0;
		}

		/// <summary>
		/// Decodes a multi-scan image in two phases. First every scan is entropy-decoded into one
		/// short per coefficient for the whole image, with first scans storing values shifted left
		/// by the low nibble of ApproxLow and later scans refining them bit by bit. After the last
		/// scan each block is dequantized, put into row-major order, inverse-transformed into the
		/// component plane buffers one MCU row at a time, and those rows are interleaved into
		/// output. width arrives as Reader.Height, length is overwritten per scan, and
		/// componentCount sets how many planes the final pass transforms.
		/// </summary>
		private static int DecodeProgressive(FileIOMgr input, int width, int length, int componentCount, byte[] output, Decoder decoder)
		{
			int status = 0;
			// The coefficient plane width is the row width rounded up to a multiple of 64, e.g.
			// 100 becomes 128; a band of 8 rows then holds paddedWidth / 8 blocks of 64 shorts
			// side by side.
			int paddedWidth = decoder.Reader.Height;
			while (paddedWidth % 64 != 0)
			{
				paddedWidth++;
			}
			while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
			{
				width++;
			}
			// planeHeight rounds the row count up to whole MCU rows, e.g. 30 rows with V1 = 2
			// become 32; each component plane in coefficients starts paddedWidth * planeHeight
			// shorts after the previous one.
			int planeHeight = decoder.Reader.Width;
			while (planeHeight % (8 * decoder.Reader.ComponentOneVertical) != 0)
			{
				planeHeight++;
			}
			// Each plane buffer holds one MCU row of pixels, width times 8 * V1 lines, plus 200
			// bytes of slack.
			int bufferSize = width * 8 * decoder.Reader.ComponentOneVertical + 200;
			decoder.InputBuffer = new byte[bufferSize];
			decoder.OutputBuffer = new byte[bufferSize];
			decoder.WindowBuffer = new byte[bufferSize];
			decoder.SpareBuffer = new byte[bufferSize];
			int rowBytes = decoder.Reader.Height * decoder.Model.Precision;
			short[] coefficients = new short[paddedWidth * (planeHeight + 7) * decoder.Model.Precision];
			byte[] row = new byte[rowBytes * decoder.Reader.ComponentOneVertical * decoder.Model.Precision + 2000];
			// Scan data is read 10000 bytes at a time into this 10500-byte buffer, leaving room
			// past the data for the lookahead reads at Checksum + 1.
			decoder.ScratchBuffer = new byte[10500];
			int lastCoefficient = 0;
			// ReadHeaders stopped after the scan marker and its length field; stepping back 4
			// bytes lets the scan loop read that marker again like every later one.
			input.SeekCurrent(-4L);
			decoder.BlockStarted = new FrameInfo();
			decoder.BlockEnded = new FrameInfo();
			decoder.ErrorOccurred = new FrameInfo();
			decoder.Completed = new FrameInfo();
			decoder.BlockStarted.Index = 0;
			decoder.BlockEnded.Index = 0;
			decoder.ErrorOccurred.Index = 0;
			decoder.Completed.Index = 0;
			decoder.Context = new ScanHeader2();
			ScanHeader2 finalScan = new ScanHeader2();
			int firstComponent = 0;
			// Arithmetic decoding state: one 64-byte context set per DC table and one 256-byte set
			// per AC table, thresholds defaulting to 0, 1 and 5, and RawData sharing ScratchBuffer
			// so the arithmetic reader and the refill logic see the same bytes. TableCount -16
			// makes the first DecodeArithmeticBit call load two bytes before decoding.
			if (decoder.BitOffset != 0)
			{
				decoder.Header = new HuffmanData();
				decoder.ReadBuffer = new byte[16];
				decoder.WriteBuffer = new byte[16];
				decoder.TempBuffer = new byte[16];
				for (int i = 0; i < 16; i++)
				{
					decoder.ReadBuffer[i] = 0;
					decoder.WriteBuffer[i] = 1;
					decoder.TempBuffer[i] = 5;
				}
				decoder.Header.DcCodes = new byte[16][];
				for (int i = 0; i < 16; i++)
				{
					decoder.Header.DcCodes[i] = new byte[64];
				}
				decoder.Header.AcCodes = new byte[16][];
				for (int i = 0; i < 16; i++)
				{
					decoder.Header.AcCodes[i] = new byte[256];
				}
				decoder.Header.RawData = decoder.ScratchBuffer;
				decoder.Flags = 0;
				decoder.Header.DataSize = 0;
				decoder.Header.SegmentStart = 0;
				decoder.Header.SegmentLength = 0;
				decoder.Header.TableCount = -16;
			}
			// Each pass handles one scan, optionally preceded by a Huffman segment and a 0xFFCC
			// segment. The loop ends when the next marker is not a scan marker, or when a scan's
			// last coefficient index reaches 64.
			while (lastCoefficient < 64)
			{
				short marker = input.ReadInt16();
				// ReadInt16 returns markers as signed values: -60 is 0xFFC4, -52 is 0xFFCC and -38
				// is 0xFFDA, the only marker that starts a scan here.
				if (marker == -60)
				{
					short tableLength = input.ReadInt16();
					JpegDecoder2.ReadHuffmanTables(input, (int)tableLength & 65535, decoder);
					marker = input.ReadInt16();
				}
				if (marker == -52)
				{
					short conditioningLength = input.ReadInt16();
					conditioningLength -= 2;
					while (conditioningLength > 0)
					{
						byte table = input.ReadByte();
						byte value = input.ReadByte();
						conditioningLength -= 2;
						if (table >= 16)
						{
							if (table - 16 < decoder.TempBuffer.Length)
							{
								decoder.TempBuffer[(int)(table - 16)] = value;
							}
						}
						else
						{
							decoder.ReadBuffer[(int)table] = (byte)(value & 15);
							decoder.WriteBuffer[(int)table] = (byte)(value >> 4);
						}
					}
					marker = input.ReadInt16();
				}
				if (marker != -38)
				{
					break;
				}
				// The scan header length covers its own two bytes, the component count and the
				// first id/table pair, hence the 5; each further pair costs 2. A fourth pair is
				// kept in SpectralStart and SpectralEnd, and SetupComponents reads SpectralEnd as
				// the fourth component's table byte.
				marker = input.ReadInt16();
				length = (int)(marker & ushort.MaxValue);
				decoder.Context.ScanComponentCount = input.ReadByte();
				decoder.Context.ComponentOneId = input.ReadByte();
				decoder.Context.ComponentOneTables = input.ReadByte();
				length -= 5;
				if (decoder.Context.ScanComponentCount > 1)
				{
					decoder.Context.ComponentTwoId = input.ReadByte();
					decoder.Context.ComponentTwoTables = input.ReadByte();
					if (decoder.Context.ScanComponentCount > 2)
					{
						decoder.Context.ComponentThreeId = input.ReadByte();
						decoder.Context.ComponentThreeTables = input.ReadByte();
						length -= 4;
					}
					else
					{
						length -= 2;
					}
					firstComponent = 0;
					if (decoder.Context.ScanComponentCount > 3)
					{
						decoder.Context.SpectralStart = input.ReadByte();
						decoder.Context.SpectralEnd = input.ReadByte();
						length -= 2;
					}
				}
				// The first id decides which plane the scan starts at; its table byte is copied
				// into that component's slot because SetupComponents reads each component's tables
				// from its own slot. For a scan of the second component alone, firstComponent is 1
				// and BlockEnded receives the scan's tables.
				if (decoder.Context.ComponentOneId == decoder.Model.ComponentOneId)
				{
					firstComponent = 0;
				}
				else if (decoder.Context.ComponentOneId == decoder.Model.ComponentTwoId)
				{
					firstComponent = 1;
					decoder.Context.ComponentTwoTables = decoder.Context.ComponentOneTables;
					if (decoder.Context.ScanComponentCount == 2)
					{
						decoder.Context.ComponentThreeTables = decoder.Context.ComponentTwoTables;
					}
				}
				else if (decoder.Context.ComponentOneId == decoder.Model.ComponentThreeId)
				{
					firstComponent = 2;
					decoder.Context.ComponentThreeTables = decoder.Context.ComponentOneTables;
				}
				else if (decoder.Context.ComponentOneId == decoder.Model.ComponentFourId)
				{
					firstComponent = 3;
					decoder.Context.SpectralEnd = decoder.Context.ComponentOneTables;
				}
				// componentEnd is exclusive: a scan of the third component alone runs component 2
				// only.
				int componentEnd = firstComponent + decoder.Context.ScanComponentCount;
				// The three bytes are read as first coefficient, last coefficient (inclusive,
				// hence the + 1 in every loop below) and ApproxLow, whose high nibble marks a
				// refinement scan and whose low nibble is the bit shift.
				decoder.Context.SuccessiveApproxBits = input.ReadByte();
				decoder.Context.ApproxHigh = input.ReadByte();
				decoder.Context.ApproxLow = input.ReadByte();
				int firstCoefficient = (int)(decoder.Context.SuccessiveApproxBits & byte.MaxValue);
				lastCoefficient = (int)(decoder.Context.ApproxHigh & byte.MaxValue);
				length -= 3;
				// Bytes left in the header are read into ScratchBuffer only to step past them; the
				// next read overwrites them.
				if (length > 0)
				{
					decoder.Checksum = 0;
					input.ReadBytes(decoder.ScratchBuffer, 0, length);
				}
				// An empty read means the stream ended before this scan's data, and -12 is
				// returned before any of it is decoded.
				int bytesRead = input.ReadBytes(decoder.ScratchBuffer, 0, 10000);
				if (bytesRead == 0)
				{
					return -12;
				}
				// The bit reader restarts at the top bit of byte 0 for each scan.
				decoder.Position = 128;
				decoder.Checksum = 0;
				width = decoder.Reader.Height;
				while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
				{
					width++;
				}
				int paddedHeight = decoder.Reader.Width;
				while (paddedHeight % 8 != 0)
				{
					paddedHeight++;
				}
				// MCU size for this scan: multi-component scans step by component one's sampling;
				// a scan of component one alone uses 8x8 steps over a width padded only to 8; a
				// scan of another component alone steps by the full MCU, so its blocks sit on the
				// MCU grid the final pass walks. With H1 = V1 = 2 a chroma-only scan advances 16
				// pixels per MCU.
				int horizontalSampling;
				int verticalSampling;
				if (decoder.Context.ScanComponentCount > 1)
				{
					horizontalSampling = decoder.Reader.ComponentOneHorizontal;
					verticalSampling = decoder.Reader.ComponentOneVertical;
				}
				else if (firstComponent == 0)
				{
					horizontalSampling = 1;
					verticalSampling = 1;
					width = decoder.Reader.Height;
					while (width % 8 != 0)
					{
						width++;
					}
					paddedHeight = decoder.Reader.Width;
					while (paddedHeight % 8 != 0)
					{
						paddedHeight++;
					}
				}
				else
				{
					horizontalSampling = decoder.Reader.ComponentOneHorizontal;
					verticalSampling = decoder.Reader.ComponentOneVertical;
				}
				// Table bindings can change per scan, so the FrameInfo objects are rebound from
				// the new scan header; this also zeroes the DC predictors and band-skip counters.
				JpegDecoder2.SetupComponents(decoder.Context, decoder.BlockStarted, decoder.BlockEnded, decoder.ErrorOccurred, decoder.Completed, decoder);
				int mcuCount = 0;
				// Arithmetic state restarts per scan: byte index, marker flag, code register and
				// interval are cleared, the bit counter returns to -16, and every context is
				// zeroed.
				if (decoder.BitOffset != 0)
				{
					decoder.Header.DataSize = 0;
					decoder.Flags = 0;
					decoder.Header.SegmentStart = 0;
					decoder.Header.SegmentLength = 0;
					decoder.Header.TableCount = -16;
					for (int i = 0; i < 16; i++)
					{
						for (int k = 0; k < 64; k++)
						{
							decoder.Header.DcCodes[i][k] = 0;
						}
						for (int k = 0; k < 256; k++)
						{
							decoder.Header.AcCodes[i][k] = 0;
						}
					}
				}
				decoder.BlockStarted.Width = 0;
				decoder.BlockEnded.Width = decoder.Reader.ComponentOneVertical * 8 * decoder.Reader.ComponentOneHorizontal * 8;
				decoder.ErrorOccurred.Width = decoder.BlockEnded.Width + 64;
				decoder.Completed.Width = decoder.ErrorOccurred.Width + 64;
				int rowStart = 0;
				while (rowStart < paddedHeight)
				{
					int columnStart = 0;
					while (columnStart < width)
					{
						// The component index picks its FrameInfo: 0 BlockStarted, 1 BlockEnded, 2
						// ErrorOccurred, 3 Completed. A scan of component 0 alone forces its
						// sampling to 1x1 so each MCU is one block; the lines after the scan loop
						// restore it.
						for (short component = (short)firstComponent; component < (short)componentEnd; component++)
						{
							FrameInfo info;
							if (component == 0)
							{
								info = decoder.BlockStarted;
								if (decoder.Context.ScanComponentCount == 1)
								{
									info.HorizontalSampling = 1;
									info.VerticalSampling = 1;
								}
							}
							else if (component == 1)
							{
								info = decoder.BlockEnded;
							}
							else if (component == 2)
							{
								info = decoder.ErrorOccurred;
							}
							else if (component == 3)
							{
								info = decoder.Completed;
							}
							else
							{
								info = decoder.BlockStarted;
							}
							for (short blockRow = 0; blockRow < info.VerticalSampling; blockRow++)
							{
								for (short blockColumn = 0; blockColumn < info.HorizontalSampling; blockColumn++)
								{
									int index;
									// Refinement scan: the stored coefficients of the band are
									// copied into LengthCodes, DecodeRefinement adjusts them in
									// place, and they are copied back to the same positions, so
									// both index computations must match. Row 8, column 16,
									// component 1, paddedWidth 128, planeHeight 64 and first
									// coefficient 1 give 8 * 128 + 128 + 8192 + 1 = 9345.
									if ((decoder.Context.ApproxLow & 240) != 0)
									{
										index = (rowStart + (int)blockRow * 8) * paddedWidth + (columnStart * 8 + (int)blockColumn * 64) + (int)component * paddedWidth * planeHeight;
										index += firstCoefficient;
										for (int k = firstCoefficient; k < lastCoefficient + 1; k++)
										{
											decoder.LengthCodes[k] = coefficients[index++];
										}
										status = JpegDecoder2.DecodeRefinement(info, firstCoefficient, lastCoefficient + 1, (int)decoder.Context.ApproxLow, decoder);
										index = (rowStart + (int)blockRow * 8) * paddedWidth + (columnStart * 8 + (int)blockColumn * 64) + (int)component * paddedWidth * planeHeight;
										index += firstCoefficient;
										for (int k = firstCoefficient; k < lastCoefficient + 1; k++)
										{
											coefficients[index++] = decoder.LengthCodes[k];
										}
									}
									else
									{
										// First scan of a band: values are stored shifted left by
										// the low nibble of ApproxLow, so with a shift of 1 a
										// decoded -3 is kept as -6, and later refinement scans add
										// bits below it.
										status = JpegDecoder2.DecodeFirstScan(info, firstCoefficient, lastCoefficient + 1, decoder);
										index = (rowStart + (int)blockRow * 8) * paddedWidth + (columnStart * 8 + (int)blockColumn * 64) + (int)component * paddedWidth * planeHeight;
										index += firstCoefficient;
										for (int k = firstCoefficient; k < lastCoefficient + 1; k++)
										{
											coefficients[index++] = (short)((int)decoder.LengthCodes[k] << (int)(decoder.Context.ApproxLow & 15));
										}
									}
									// The arithmetic reader advances Header.DataSize rather than
									// Checksum; copying it across lets the refill check below
									// measure its progress.
									if (decoder.BitOffset != 0)
									{
										decoder.Checksum = decoder.Header.DataSize;
									}
									// Refill when fewer than 400 bytes remain unread: the unread
									// tail moves to the front and the rest of the buffer is topped
									// up from the stream. With bytesRead 10000 and Checksum 9700,
									// 300 bytes move and up to 9700 are read; if only 5000 arrive,
									// bytesRead drops to 5300, the count of valid bytes.
									if (decoder.Checksum + 400 >= bytesRead)
									{
										short remaining = (short)(bytesRead - decoder.Checksum);
										Array.Copy(decoder.ScratchBuffer, decoder.Checksum, decoder.ScratchBuffer, 0, (int)remaining);
										int refilled = input.ReadBytes(decoder.ScratchBuffer, (int)remaining, bytesRead - (int)remaining);
										decoder.Checksum = 0;
										if (refilled != bytesRead - (int)remaining)
										{
											bytesRead -= bytesRead - (int)remaining - refilled;
										}
										if (decoder.BitOffset != 0)
										{
											decoder.Header.DataSize = 0;
										}
									}
								}
							}
						}
						mcuCount++;
						// After BlockCount MCUs the bit reader resyncs: up to 50 bytes are scanned
						// for 0xFF followed by 0xD0–0xD7, those two bytes are skipped, the bit
						// mask reset and every DC predictor zeroed. Without a match the byte index
						// returns to where the search began and decoding goes on.
						if (decoder.BlockCount != 0 && mcuCount >= decoder.BlockCount)
						{
							int skipped = 0;
							while ((decoder.ScratchBuffer[decoder.Checksum] != 255 || (decoder.ScratchBuffer[decoder.Checksum + 1] & 248) != 208) && skipped < 50)
							{
								decoder.Checksum++;
								skipped++;
							}
							if (skipped < 50)
							{
								decoder.Checksum += 2;
								decoder.Position = 128;
								decoder.BlockStarted.SampleCount = 0;
								decoder.BlockEnded.SampleCount = 0;
								decoder.ErrorOccurred.SampleCount = 0;
								decoder.Completed.SampleCount = 0;
							}
							else
							{
								decoder.Checksum -= 50;
							}
							mcuCount = 0;
						}
						columnStart += horizontalSampling * 8;
					}
					rowStart += verticalSampling * 8;
				}
				// After the scan the stream is wound back so the next marker read starts right
				// after the bytes consumed. The arithmetic case winds back to two bytes before
				// Header.DataSize. The Huffman case steps over a stuffed 0xFF 0x00 pair and counts
				// a partly read byte as consumed: with bytesRead 10000, Checksum 9850 and Position
				// 32, the stream moves back 149 bytes.
				if (decoder.BitOffset != 0)
				{
					short back = (short)(bytesRead - decoder.Header.DataSize + 2);
					input.SeekCurrent((long)(-(long)back));
				}
				else
				{
					if (decoder.ScratchBuffer[decoder.Checksum] == 255 && decoder.ScratchBuffer[decoder.Checksum + 1] == 0)
					{
						decoder.Checksum++;
					}
					short back = (short)(bytesRead - decoder.Checksum);
					if (decoder.Position != 128)
					{
						back -= 1;
					}
					input.SeekCurrent((long)(-(long)back));
				}
			}
			width = decoder.Reader.Height;
			while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
			{
				width++;
			}
			// From here the four FrameInfo objects serve the final transform pass: SetupComponents
			// rebinds their plane buffers and quantization tables from decoder.Context and the
			// model, and the first component's sampling, overridden for single-component scans, is
			// set back to H1 by V1.
			JpegDecoder2.SetupComponents(finalScan, decoder.BlockStarted, decoder.BlockEnded, decoder.ErrorOccurred, decoder.Completed, decoder);
			decoder.BlockStarted.HorizontalSampling = (short)decoder.Reader.ComponentOneHorizontal;
			decoder.BlockStarted.VerticalSampling = (short)decoder.Reader.ComponentOneVertical;
			int outputRow = 0;
			// Each pass of this loop builds one MCU row in the plane buffers and then copies up to
			// V1 * 8 output rows; the Width fields act as per-component write columns and restart
			// at 0 for each MCU row.
			while (outputRow < decoder.Reader.Width)
			{
				decoder.BlockStarted.Width = 0;
				decoder.BlockEnded.Width = 0;
				decoder.ErrorOccurred.Width = 0;
				decoder.Completed.Width = 0;
				int columnStart = 0;
				while (columnStart < width)
				{
					for (short component = 0; component < componentCount; component++)
					{
						FrameInfo info;
						if (component == 0)
						{
							info = decoder.BlockStarted;
						}
						else if (component == 1)
						{
							info = decoder.BlockEnded;
						}
						else if (component == 2)
						{
							info = decoder.ErrorOccurred;
						}
						else if (component == 3)
						{
							info = decoder.Completed;
						}
						else
						{
							info = decoder.BlockStarted;
						}
						// For blocks below the first row of an MCU, Width steps back to the MCU's
						// left edge and blockRow * width * 8 moves 8 lines down. With H = 2, V = 2
						// the luma blocks go to columns 0, 8, then 0, 8 one band lower, leaving
						// Width at 16 for the next MCU.
						for (short blockRow = 0; blockRow < info.VerticalSampling; blockRow++)
						{
							if (blockRow != 0)
							{
								info.Width -= info.HorizontalSampling * 8;
							}
							for (short blockColumn = 0; blockColumn < info.HorizontalSampling; blockColumn++)
							{
								short[] quantization = info.Sizes;
								int index = (outputRow + (int)blockRow * 8) * paddedWidth + (columnStart * 8 + (int)blockColumn * 64) + (int)component * paddedWidth * planeHeight;
								for (int k = 0; k < 64; k++)
								{
									// quantization[k] matches the stored coefficient k, and the
									// product goes to its row-major slot ZigZagOrder[k], the order
									// InverseDct expects.
									decoder.LengthCodes[(int)JpegDecoder2.ZigZagOrder[k]] = (short)(coefficients[index++] * quantization[k]);
								}
								// The plane stride is the padded width scaled by the component's
								// horizontal share: width 256 with H1 = 2 gives 256 for luma and
								// 128 for a component with H = 1.
								JpegDecoder2.InverseDct(decoder.LengthCodes, info.Payload, info.Width + (int)blockRow * width * 8, width * (int)info.HorizontalSampling / decoder.Reader.ComponentOneHorizontal, decoder);
								info.Width += 8;
							}
						}
					}
					columnStart += decoder.Reader.ComponentOneHorizontal * 8;
				}
				int lumaOffset = 0;
				int secondOffset = 0;
				int thirdOffset = 0;
				int fourthOffset = 0;
				for (int line = 0; line < decoder.Reader.ComponentOneVertical * 8; line++)
				{
					int target = 0;
					if (decoder.Reader.ComponentOneVertical == 2)
					{
						secondOffset = (line >> 1) * (width / decoder.Reader.ComponentOneHorizontal);
						thirdOffset = (line >> 1) * (width / decoder.Reader.ComponentOneHorizontal);
					}
					else if (decoder.Reader.ComponentOneVertical == 4)
					{
						secondOffset = (line >> 2) * (width / decoder.Reader.ComponentOneHorizontal);
						thirdOffset = (line >> 2) * (width / decoder.Reader.ComponentOneHorizontal);
					}
					if (decoder.Model.Precision == 3)
					{
						// In the arithmetic branch the two chroma buffers go in the other order,
						// so each pixel's second and third bytes come from the third and second
						// components rather than the second and third.
						if (decoder.BitOffset != 0)
						{
							if (decoder.Reader.ComponentOneHorizontal == 1)
							{
								JpegDecoder2.InterleaveRow(decoder.InputBuffer, decoder.OutputBuffer, decoder.WindowBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
							}
							else if (decoder.Reader.ComponentOneHorizontal == 2)
							{
								JpegDecoder2.InterleaveRowDouble(decoder.InputBuffer, decoder.OutputBuffer, decoder.WindowBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
							}
							else if (decoder.Reader.ComponentOneHorizontal == 4)
							{
								JpegDecoder2.InterleaveRowQuad(decoder.InputBuffer, decoder.OutputBuffer, decoder.WindowBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
							}
						}
						else if (decoder.Reader.ComponentOneHorizontal == 1)
						{
							JpegDecoder2.InterleaveRow(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						else if (decoder.Reader.ComponentOneHorizontal == 2)
						{
							JpegDecoder2.InterleaveRowDouble(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						else if (decoder.Reader.ComponentOneHorizontal == 4)
						{
							JpegDecoder2.InterleaveRowQuad(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						lumaOffset += width;
						thirdOffset += width / decoder.Reader.ComponentOneHorizontal;
						secondOffset += width / decoder.Reader.ComponentOneHorizontal;
						// Lines past the last image row, from MCU padding, are produced but not
						// copied, and each copy takes only rowBytes, so padded columns are dropped
						// as well.
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								return -1;
							}
						}
					}
					else if (decoder.Model.Precision == 4)
					{
						// Four components: each luma and fourth-plane sample is paired with one
						// second- and third-plane sample per H1 pixels, and every byte is written
						// inverted (x ^ 255).
						int pixel = 0;
						while (pixel < width)
						{
							byte third = decoder.WindowBuffer[thirdOffset];
							byte second = decoder.OutputBuffer[secondOffset];
							thirdOffset++;
							secondOffset++;
							for (int sample = 0; sample < decoder.Reader.ComponentOneHorizontal; sample++)
							{
								byte luma = decoder.InputBuffer[lumaOffset++];
								byte black = decoder.SpareBuffer[fourthOffset++];
								row[target++] = (byte)(luma ^ byte.MaxValue);
								row[target++] = (byte)(second ^ byte.MaxValue);
								row[target++] = (byte)(third ^ byte.MaxValue);
								row[target++] = (byte)(black ^ byte.MaxValue);
								pixel++;
							}
						}
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								status = -1;
							}
						}
						if (status < 0)
						{
							return status;
						}
					}
					else
					{
						// Grayscale lines start at line * width in the plane; each signed sample
						// is mapped through decoder.LengthPattern at index sample + 384, so a byte
						// 0xFF (-1) reads entry 383.
						lumaOffset = line * width;
						for (int k = 0; k < rowBytes; k++)
						{
							row[target++] = decoder.LengthPattern[(sbyte)decoder.InputBuffer[lumaOffset++] + 384];
						}
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								return -1;
							}
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Single-pass decode for one-scan images: after the scan header, entropy data is read into
		/// a 300000-byte window and each MCU row is decoded and inverse-transformed straight into
		/// the plane buffers, then interleaved into output before the next MCU row. A one-component
		/// scan in a frame of three or more components goes to DecodeNonInterleaved, which reads
		/// one scan per component. Returns -12 when no scan data can be read, -1 when copying a row
		/// fails, otherwise 0.
		/// </summary>
		private static int DecodeBaseline(FileIOMgr input, int width, int length, byte[] output, Decoder decoder)
		{
			int status = 0;
			while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
			{
				width++;
			}
			int bufferSize = width * 8 * decoder.Reader.ComponentOneVertical + 200;
			decoder.InputBuffer = new byte[bufferSize];
			decoder.OutputBuffer = new byte[bufferSize];
			decoder.WindowBuffer = new byte[bufferSize];
			decoder.SpareBuffer = new byte[bufferSize];
			int rowBytes = decoder.Reader.Height * decoder.Model.Precision;
			byte[] row = new byte[rowBytes * decoder.Reader.ComponentOneVertical * decoder.Model.Precision + 200];
			decoder.Context = new ScanHeader2();
			// The stream sits just after the scan's length field, so the header is read in place;
			// length counts down the bytes consumed from it.
			decoder.Context.ScanComponentCount = input.ReadByte();
			decoder.Context.ComponentOneId = input.ReadByte();
			decoder.Context.ComponentOneTables = input.ReadByte();
			length -= 5;
			if (decoder.Context.ScanComponentCount > 1)
			{
				decoder.Context.ComponentTwoId = input.ReadByte();
				decoder.Context.ComponentTwoTables = input.ReadByte();
				decoder.Context.ComponentThreeId = input.ReadByte();
				decoder.Context.ComponentThreeTables = input.ReadByte();
				length -= 4;
				if (decoder.Context.ScanComponentCount > 3)
				{
					decoder.Context.SpectralStart = input.ReadByte();
					decoder.Context.SpectralEnd = input.ReadByte();
					length -= 2;
				}
			}
			decoder.Context.SuccessiveApproxBits = input.ReadByte();
			decoder.Context.ApproxHigh = input.ReadByte();
			decoder.Context.ApproxLow = input.ReadByte();
			length -= 3;
			// Winding back length + 6 bytes undoes the six header bytes read and any unread tail;
			// DecodeNonInterleaved then steps back 4 more. For a header length of 8, length is 0
			// here, the stream moves back 6, and the four-byte step lands on the scan marker.
			if (decoder.Context.ScanComponentCount == 1 && decoder.Model.Precision >= 3)
			{
				input.SeekCurrent((long)(-(long)(length + 6)));
				return JpegDecoder2.DecodeNonInterleaved(input, decoder.Reader.Height, decoder.Reader.Width, length, (int)decoder.Model.Precision, output, decoder);
			}
			// Unread header bytes are kept in Context.ScanData so the next read starts at the
			// entropy data.
			if (length > 0)
			{
				decoder.Context.ScanData = new byte[length];
				input.ReadBytes(decoder.Context.ScanData, 0, length);
			}
			// 300000 bytes are read into a 300300-byte buffer, leaving 300 bytes past the data for
			// lookahead reads.
			decoder.ScratchBuffer = new byte[300300];
			int bytesRead = input.ReadBytes(decoder.ScratchBuffer, 0, 300000);
			if (bytesRead == 0)
			{
				return -12;
			}
			// Arithmetic state is built once here, with defaults of 0, 1 and 5 for every
			// conditioning table, zeroed contexts and RawData sharing ScratchBuffer; Huffman
			// decoding instead starts at the top bit of byte 0.
			if (decoder.BitOffset != 0)
			{
				decoder.Header = new HuffmanData();
				decoder.Header.RawData = decoder.ScratchBuffer;
				decoder.ReadBuffer = new byte[16];
				decoder.WriteBuffer = new byte[16];
				decoder.TempBuffer = new byte[16];
				for (int i = 0; i < 16; i++)
				{
					decoder.ReadBuffer[i] = 0;
					decoder.WriteBuffer[i] = 1;
					decoder.TempBuffer[i] = 5;
				}
				decoder.Header.DcCodes = new byte[16][];
				for (int i = 0; i < 16; i++)
				{
					decoder.Header.DcCodes[i] = new byte[64];
				}
				decoder.Header.AcCodes = new byte[16][];
				for (int i = 0; i < 16; i++)
				{
					decoder.Header.AcCodes[i] = new byte[256];
				}
				decoder.Flags = 0;
				decoder.Header.DataSize = 0;
				decoder.Header.SegmentStart = 0;
				decoder.Header.SegmentLength = 0;
				decoder.Header.TableCount = -16;
			}
			else
			{
				decoder.Position = 128;
				decoder.Checksum = 0;
			}
			decoder.BlockStarted = new FrameInfo();
			decoder.BlockEnded = new FrameInfo();
			decoder.ErrorOccurred = new FrameInfo();
			decoder.Completed = new FrameInfo();
			// SetupComponents must follow the plane-buffer allocation above, since it binds each
			// FrameInfo's Payload to one of those buffers.
			JpegDecoder2.SetupComponents(decoder.Context, decoder.BlockStarted, decoder.BlockEnded, decoder.ErrorOccurred, decoder.Completed, decoder);
			int mcuCount = 0;
			short outputRow = 0;
			// outputRow counts image lines written; each pass decodes one MCU row across the
			// padded width, then emits its V1 * 8 lines, stopping at Reader.Width.
			while (outputRow < decoder.Reader.Width)
			{
				decoder.BlockStarted.Width = 0;
				decoder.BlockEnded.Width = 0;
				decoder.ErrorOccurred.Width = 0;
				decoder.Completed.Width = 0;
				short columnStart = 0;
				while (columnStart < (short)width)
				{
					// Components are decoded in scan order into their own FrameInfo;
					// DecodeComponentBlocks also refills the data window.
					for (short component = 0; component < decoder.Context.ScanComponentCount; component++)
					{
						if (component == 0)
						{
							JpegDecoder2.DecodeComponentBlocks(decoder.BlockStarted, width, input, decoder);
						}
						else if (component == 1)
						{
							JpegDecoder2.DecodeComponentBlocks(decoder.BlockEnded, width, input, decoder);
						}
						else if (component == 2)
						{
							JpegDecoder2.DecodeComponentBlocks(decoder.ErrorOccurred, width, input, decoder);
						}
						else if (component == 3)
						{
							JpegDecoder2.DecodeComponentBlocks(decoder.Completed, width, input, decoder);
						}
						else
						{
							JpegDecoder2.DecodeComponentBlocks(decoder.BlockStarted, width, input, decoder);
						}
					}
					mcuCount++;
					// Same resync as the multi-scan path, with a 75-byte search window.
					if (decoder.BlockCount != 0 && mcuCount >= decoder.BlockCount)
					{
						short skipped = 0;
						while ((decoder.ScratchBuffer[decoder.Checksum] != 255 || (decoder.ScratchBuffer[decoder.Checksum + 1] & 248) != 208) && skipped < 75)
						{
							decoder.Checksum++;
							skipped++;
						}
						if (skipped < 75)
						{
							decoder.Checksum += 2;
							decoder.Position = 128;
							decoder.BlockStarted.SampleCount = 0;
							decoder.BlockEnded.SampleCount = 0;
							decoder.ErrorOccurred.SampleCount = 0;
							decoder.Completed.SampleCount = 0;
						}
						else
						{
							decoder.Checksum -= 75;
						}
						mcuCount = 0;
					}
					columnStart += (short)(decoder.Reader.ComponentOneHorizontal * 8);
				}
				int lumaOffset = 0;
				int secondOffset = 0;
				int thirdOffset = 0;
				int fourthOffset = 0;
				// Line assembly matches DecodeProgressive, except that three-component rows always
				// take the chroma buffers in one order.
				for (short line = 0; line < decoder.Reader.ComponentOneVertical * 8; line++)
				{
					int target = 0;
					if (decoder.Reader.ComponentOneVertical == 2)
					{
						secondOffset = (line >> 1) * (width / decoder.Reader.ComponentOneHorizontal);
						thirdOffset = (line >> 1) * (width / decoder.Reader.ComponentOneHorizontal);
					}
					else if (decoder.Reader.ComponentOneVertical == 4)
					{
						secondOffset = (line >> 2) * (width / decoder.Reader.ComponentOneHorizontal);
						thirdOffset = (line >> 2) * (width / decoder.Reader.ComponentOneHorizontal);
					}
					if (decoder.Model.Precision == 3)
					{
						if (decoder.Reader.ComponentOneHorizontal == 1)
						{
							JpegDecoder2.InterleaveRow(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						else if (decoder.Reader.ComponentOneHorizontal == 2)
						{
							JpegDecoder2.InterleaveRowDouble(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						else if (decoder.Reader.ComponentOneHorizontal == 4)
						{
							JpegDecoder2.InterleaveRowQuad(decoder.InputBuffer, decoder.WindowBuffer, decoder.OutputBuffer, row, width, thirdOffset, secondOffset, lumaOffset, target, decoder);
						}
						lumaOffset += width;
						thirdOffset += width / decoder.Reader.ComponentOneHorizontal;
						secondOffset += width / decoder.Reader.ComponentOneHorizontal;
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								return -1;
							}
						}
					}
					else if (decoder.Model.Precision == 4)
					{
						int pixel = 0;
						while (pixel < width)
						{
							byte third = decoder.WindowBuffer[thirdOffset];
							byte second = decoder.OutputBuffer[secondOffset];
							thirdOffset++;
							secondOffset++;
							for (short sample = 0; sample < decoder.Reader.ComponentOneHorizontal; sample++)
							{
								byte luma = decoder.InputBuffer[lumaOffset++];
								byte black = decoder.SpareBuffer[fourthOffset++];
								row[target++] = (byte)(luma ^ byte.MaxValue);
								row[target++] = (byte)(second ^ byte.MaxValue);
								row[target++] = (byte)(third ^ byte.MaxValue);
								row[target++] = (byte)(black ^ byte.MaxValue);
								pixel++;
							}
						}
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								status = -1;
							}
						}
						if (status < 0)
						{
							return status;
						}
					}
					else
					{
						// Grayscale: each signed sample from the inverse transform is moved up by
						// 128 into the 0-255 range. Stored 0-127 become 128-255, stored 129-255
						// (negatives) become 1-127, and 128 becomes 127; a sample of 5 gives 133
						// and a sample of -1, stored as 255, gives 127.
						lumaOffset = line * width;
						for (short k = 0; k < rowBytes; k++)
						{
							byte value = decoder.InputBuffer[lumaOffset++];
							if (value == 128)
							{
								row[target++] = (byte)(value ^ byte.MaxValue);
							}
							else if (value > 128)
							{
								row[target++] = (byte)(value - 128);
							}
							else
							{
								row[target++] = (byte)(128 ^ value);
							}
						}
						if (outputRow < decoder.Reader.Width)
						{
							try
							{
								Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
								outputRow++;
							}
							catch (Exception)
							{
								return -1;
							}
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Binds the four FrameInfo objects for the current scan, taking table bytes from
		/// decoder.Context and quantization selectors and sampling from the model and reader. Each
		/// gets its plane buffer (InputBuffer, OutputBuffer, WindowBuffer, SpareBuffer in component
		/// order), a zeroed DC predictor SampleCount and band-skip Index, and tables by selector:
		/// DC 0, 1, other to MainTable, DistanceTable, LowDistanceTable; AC 0, 1, 2, other to
		/// LengthTable, RepeatTable, AlignTable, TempTable; quantization 0-3 to SymbolCounts,
		/// SymbolOffsets, SymbolCodes, SymbolLimits. A table byte 0x11 selects DistanceTable and
		/// RepeatTable.
		/// </summary>
		private static int SetupComponents(ScanHeader2 scan, FrameInfo first, FrameInfo second, FrameInfo third, FrameInfo fourth, Decoder decoder)
		{
			first.SampleCount = 0;
			first.Index = 0;
			// Stride and Height keep the DC and AC selector nibbles; DecodeArithmeticBlock uses
			// them to pick context sets.
			first.Stride = decoder.Context.ComponentOneTables >> 4 & 15;
			first.Height = decoder.Context.ComponentOneTables & 15;
			first.Payload = decoder.InputBuffer;
			if (decoder.Model.ComponentOneQuantTable == 0)
			{
				first.Sizes = decoder.SymbolCounts;
			}
			else
			{
				first.Sizes = decoder.Model.ComponentOneQuantTable == 1 ? decoder.SymbolOffsets : decoder.Model.ComponentOneQuantTable == 2 ? decoder.SymbolCodes : decoder.SymbolLimits;
			}
			first.HorizontalSampling = (short)decoder.Reader.ComponentOneHorizontal;
			first.VerticalSampling = (short)decoder.Reader.ComponentOneVertical;
			if ((decoder.Context.ComponentOneTables >> 4 & 15) == 0)
			{
				first.DcTable = decoder.MainTable;
			}
			else if ((decoder.Context.ComponentOneTables >> 4 & 15) == 1)
			{
				first.DcTable = decoder.DistanceTable;
			}
			else
			{
				first.DcTable = decoder.LowDistanceTable;
			}
			if ((decoder.Context.ComponentOneTables & 15) == 0)
			{
				first.AcTable = decoder.LengthTable;
			}
			else if ((decoder.Context.ComponentOneTables & 15) == 1)
			{
				first.AcTable = decoder.RepeatTable;
			}
			else if ((decoder.Context.ComponentOneTables & 15) == 2)
			{
				first.AcTable = decoder.AlignTable;
			}
			else
			{
				first.AcTable = decoder.TempTable;
			}
			second.SampleCount = 0;
			second.Index = 0;
			second.Stride = decoder.Context.ComponentTwoTables >> 4 & 15;
			second.Height = decoder.Context.ComponentTwoTables & 15;
			second.Payload = decoder.OutputBuffer;
			if (decoder.Model.ComponentTwoQuantTable == 0)
			{
				second.Sizes = decoder.SymbolCounts;
			}
			else
			{
				second.Sizes = decoder.Model.ComponentTwoQuantTable == 1 ? decoder.SymbolOffsets : decoder.Model.ComponentTwoQuantTable == 2 ? decoder.SymbolCodes : decoder.SymbolLimits;
			}
			second.HorizontalSampling = (short)decoder.Reader.ComponentTwoHorizontal;
			second.VerticalSampling = (short)decoder.Reader.ComponentTwoVertical;
			if ((decoder.Context.ComponentTwoTables >> 4 & 15) == 0)
			{
				second.DcTable = decoder.MainTable;
			}
			else if ((decoder.Context.ComponentTwoTables >> 4 & 15) == 1)
			{
				second.DcTable = decoder.DistanceTable;
			}
			else
			{
				second.DcTable = decoder.LowDistanceTable;
			}
			if ((decoder.Context.ComponentTwoTables & 15) == 0)
			{
				second.AcTable = decoder.LengthTable;
			}
			else if ((decoder.Context.ComponentTwoTables & 15) == 1)
			{
				second.AcTable = decoder.RepeatTable;
			}
			else if ((decoder.Context.ComponentTwoTables & 15) == 2)
			{
				second.AcTable = decoder.AlignTable;
			}
			else
			{
				second.AcTable = decoder.TempTable;
			}
			third.SampleCount = 0;
			third.Index = 0;
			third.Stride = decoder.Context.ComponentThreeTables >> 4 & 15;
			third.Height = decoder.Context.ComponentThreeTables & 15;
			third.Payload = decoder.WindowBuffer;
			if (decoder.Model.ComponentThreeQuantTable == 0)
			{
				third.Sizes = decoder.SymbolCounts;
			}
			else
			{
				third.Sizes = decoder.Model.ComponentThreeQuantTable == 1 ? decoder.SymbolOffsets : decoder.Model.ComponentThreeQuantTable == 2 ? decoder.SymbolCodes : decoder.SymbolLimits;
			}
			third.HorizontalSampling = (short)decoder.Reader.ComponentThreeHorizontal;
			third.VerticalSampling = (short)decoder.Reader.ComponentThreeVertical;
			if ((decoder.Context.ComponentThreeTables >> 4 & 15) == 0)
			{
				third.DcTable = decoder.MainTable;
			}
			else if ((decoder.Context.ComponentThreeTables >> 4 & 15) == 1)
			{
				third.DcTable = decoder.DistanceTable;
			}
			else
			{
				third.DcTable = decoder.LowDistanceTable;
			}
			if ((decoder.Context.ComponentThreeTables & 15) == 0)
			{
				third.AcTable = decoder.LengthTable;
			}
			else if ((decoder.Context.ComponentThreeTables & 15) == 1)
			{
				third.AcTable = decoder.RepeatTable;
			}
			else if ((decoder.Context.ComponentThreeTables & 15) == 2)
			{
				third.AcTable = decoder.AlignTable;
			}
			else
			{
				third.AcTable = decoder.TempTable;
			}
			// The fourth component takes its selectors from SpectralEnd; unlike the other three, a
			// selector of 3 or more leaves its previous table in place, and Stride and Height are
			// not set.
			fourth.SampleCount = 0;
			fourth.Index = 0;
			fourth.Payload = decoder.SpareBuffer;
			if (decoder.Model.ComponentFourQuantTable == 0)
			{
				fourth.Sizes = decoder.SymbolCounts;
			}
			else
			{
				fourth.Sizes = decoder.Model.ComponentFourQuantTable == 1 ? decoder.SymbolOffsets : decoder.Model.ComponentFourQuantTable == 2 ? decoder.SymbolCodes : decoder.SymbolLimits;
			}
			fourth.HorizontalSampling = (short)decoder.Reader.ComponentFourHorizontal;
			fourth.VerticalSampling = (short)decoder.Reader.ComponentFourVertical;
			if ((decoder.Context.SpectralEnd >> 4 & 15) == 0)
			{
				fourth.DcTable = decoder.MainTable;
			}
			else if ((decoder.Context.SpectralEnd >> 4 & 15) == 1)
			{
				fourth.DcTable = decoder.DistanceTable;
			}
			else if ((decoder.Context.SpectralEnd >> 4 & 15) == 2)
			{
				fourth.DcTable = decoder.LowDistanceTable;
			}
			if ((decoder.Context.SpectralEnd & 15) == 0)
			{
				fourth.AcTable = decoder.LengthTable;
			}
			else if ((decoder.Context.SpectralEnd & 15) == 1)
			{
				fourth.AcTable = decoder.RepeatTable;
			}
			else if ((decoder.Context.SpectralEnd & 15) == 2)
			{
				fourth.AcTable = decoder.AlignTable;
			}
			return 0;
		}

		/// <summary>
		/// Refines one block of a later scan in place in LengthCodes, using 1 &lt;&lt; (low nibble
		/// of approximation) as the bit being added: with a nibble of 1, new coefficients become +2
		/// or -2, and existing nonzero ones grow by 2 in magnitude when their correction bit is 1
		/// and that bit is still clear. A start of 0 first adds one bit to the DC term. info.Index
		/// counts blocks left in a stretch that needs correction bits only; such blocks skip the
		/// symbol loop. AC codes are read inline with the same bit and stuffing rules as ReadBits,
		/// without the marker check.
		/// </summary>
		private static int DecodeRefinement(FrameInfo info, int start, int end, int approximation, Decoder decoder)
		{
			int positive = 1 << (approximation & 15);
			int negative = -1 << (approximation & 15);
			if (start == 0)
			{
				if (JpegDecoder2.ReadBits(1, decoder) != 0)
				{
					decoder.LengthCodes[0] |= (short)positive;
				}
				start++;
			}
			int k = start;
			if (info.Index == 0)
			{
				for (; k < end; k++)
				{
					int code = 0;
					int length = 0;
					do
					{
						length++;
						if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
						{
							code = (code << 1 | 1);
						}
						else
						{
							code <<= 1;
						}
						decoder.Position >>= 1;
						if (decoder.Position == 0)
						{
							decoder.Position = 128;
							int previous = decoder.Checksum;
							decoder.Checksum = previous + 1;
							if (decoder.ScratchBuffer[previous] == byte.MaxValue && decoder.ScratchBuffer[decoder.Checksum] == 0)
							{
								decoder.Checksum++;
							}
						}
					}
					while (code > info.AcTable.Offsets[length]);
					// The symbol's low nibble is the size and high nibble the run of zero
					// coefficients to pass. Size 0 with run 15 passes 16 zeros; any other size-0
					// symbol starts a correction-only stretch of (1 << run) plus run extra bits
					// blocks, this one included. Run 2 with extra bits 01 makes Index 5: this
					// block finishes with corrections and the next four need no symbols.
					int symbol = info.AcTable.Codes[(code + info.AcTable.Lengths[length]) & 255];
					int run = symbol >> 4 & 15;
					symbol &= 15;
					if (symbol != 0)
					{
						if (JpegDecoder2.ReadBits(1, decoder) != 0)
						{
							symbol = positive;
						}
						else
						{
							symbol = negative;
						}
					}
					else if (run != 15)
					{
						info.Index = 1 << run;
						if (run == 0)
						{
							break;
						}
						run = JpegDecoder2.ReadBits((short)run, decoder);
						info.Index += run;
						break;
					}
					// Walks forward past run zero coefficients, reading one correction bit for
					// each nonzero coefficient on the way; the new coefficient goes into the zero
					// slot where the count runs out.
					do
					{
						short coefficient = decoder.LengthCodes[k];
						if (coefficient != 0)
						{
							if (JpegDecoder2.ReadBits(1, decoder) != 0 && (coefficient & positive) == 0)
							{
								if (coefficient >= 0)
								{
									decoder.LengthCodes[k] += (short)positive;
								}
								else
								{
									decoder.LengthCodes[k] += (short)negative;
								}
							}
						}
						else
						{
							run--;
							if (run < 0)
							{
								break;
							}
						}
						k++;
					}
					while (k < end);
					if (symbol != 0)
					{
						decoder.LengthCodes[k] = (short)symbol;
					}
				}
			}
			// Rest of a correction-only block: only nonzero coefficients consume a bit.
			if (info.Index > 0)
			{
				for (; k < end; k++)
				{
					short coefficient = decoder.LengthCodes[k];
					if (coefficient != 0 && JpegDecoder2.ReadBits(1, decoder) != 0 && (coefficient & positive) == 0)
					{
						if (coefficient >= 0)
						{
							decoder.LengthCodes[k] += (short)positive;
						}
						else
						{
							decoder.LengthCodes[k] += (short)negative;
						}
					}
				}
				info.Index--;
			}
			return 0;
		}

		/// <summary>
		/// Decodes one block of a first scan into LengthCodes in stored order, unscaled; the caller
		/// applies the shift. The DC term adds the decoded difference to the predictor SampleCount.
		/// While info.Index is positive the block lies inside a stretch of empty bands and its AC
		/// part stays zero. Arithmetic frames go to DecodeArithmeticBlock without dequantizing.
		/// </summary>
		private static int DecodeFirstScan(FrameInfo info, int start, int end, Decoder decoder)
		{
			if (decoder.BitOffset != 0)
			{
				return JpegDecoder2.DecodeArithmeticBlock(info, start, end, decoder, 0);
			}
			for (short i = 0; i < 64; i++)
			{
				decoder.LengthCodes[(int)i] = 0;
			}
			if (start == 0)
			{
				info.SampleCount += (int)JpegDecoder2.DecodeDcDifference(info.DcTable, decoder);
				decoder.LengthCodes[0] = (short)info.SampleCount;
				start++;
			}
			if (info.Index > 0)
			{
				info.Index--;
			}
			else
			{
				for (short k = (short)start; k < (short)end; k++)
				{
					int code = 0;
					short length = 0;
					do
					{
						length++;
						if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
						{
							code = (code << 1 | 1);
						}
						else
						{
							code <<= 1;
						}
						decoder.Position >>= 1;
						if (decoder.Position == 0)
						{
							decoder.Position = 128;
							int previous = decoder.Checksum;
							decoder.Checksum = previous + 1;
							if (decoder.ScratchBuffer[previous] == byte.MaxValue && decoder.ScratchBuffer[decoder.Checksum] == 0)
							{
								decoder.Checksum++;
							}
						}
					}
					while (code > info.AcTable.Offsets[(int)length]);
					// Lengths past 16 are clamped so the lookup uses the last table row.
					if (length >= 16)
					{
						length = 16;
					}
					short symbol = (short)info.AcTable.Codes[(short)(code + info.AcTable.Lengths[(int)length]) & 65535];
					short run = (short)(symbol >> 4 & 255);
					symbol &= 15;
					if (symbol != 0)
					{
						// Values whose first bit is 1 are taken as read; otherwise value + 1 with
						// all bits above size set gives the negative value, so size 3 with bits
						// 010 gives -5. Run 15 with size 0 skips 16 positions counting the loop's
						// own step; any other size-0 symbol starts an empty stretch of (1 << run)
						// plus extra bits blocks, this block counted.
						k += run;
						short sign = (short)(decoder.Position & decoder.ScratchBuffer[decoder.Checksum]);
						int value = JpegDecoder2.ReadBits(symbol, decoder) & 65535;
						if (sign != 0)
						{
							decoder.LengthCodes[(int)k] = (short)value;
						}
						else
						{
							decoder.LengthCodes[(int)k] = (short)(value + 1 | 65535 << (int)symbol);
						}
					}
					else if (run == 15)
					{
						k += 15;
					}
					else
					{
						info.Index = 1 << (int)run;
						if (run != 0)
						{
							short extra = JpegDecoder2.ReadBits(run, decoder);
							info.Index += (int)extra & 65535;
						}
						info.Index--;
						break;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Fixed-point 8x8 inverse transform of block, which must be in row-major order. Each
		/// constant is applied as multiply, add 512, shift right 10, rounding to 10 fractional
		/// bits; 724 times 100 gives (72400 + 512) &gt;&gt; 10 = 71. This pass handles each group
		/// of 8 entries and writes its 8 results down a column of decoder.LengthBases, so
		/// InverseDctRows, reading that buffer by rows, covers the other dimension and writes its
		/// results down columns of output, restoring the orientation.
		/// </summary>
		private static void InverseDct(short[] block, byte[] output, int offset, int stride, Decoder decoder)
		{
			int column = 0;
			int i = 0;
			while (i < 64)
			{
				int temp = 724 * block[i] + 512 >> 10;
				int scaled4 = 724 * block[i + 4] + 512 >> 10;
				int sum04 = temp + scaled4;
				int difference04 = temp - scaled4;
				temp = block[i + 2] + block[i + 6];
				int scaled26 = 724 * temp + 512 >> 10;
				temp = block[i + 2] + scaled26;
				int rotated2 = 553 * temp + 512 >> 10;
				int even0 = sum04 + rotated2;
				int even3 = sum04 - rotated2;
				temp = block[i + 2] - scaled26;
				temp = 1338 * temp + 512 >> 10;
				int even1 = difference04 + temp;
				int even2 = difference04 - temp;
				temp = block[i + 3] + block[i + 5];
				temp = 724 * temp + 512 >> 10;
				int oddSum = block[i + 1] + temp;
				int oddDifference = block[i + 1] - temp;
				int sum13 = block[i + 1] + block[i + 3];
				temp = sum13 + block[i + 5] + block[i + 7];
				int scaledAll = 724 * temp + 512 >> 10;
				temp = sum13 + scaledAll;
				int rotated13 = 553 * temp + 512 >> 10;
				temp = oddSum + rotated13;
				int odd0 = 522 * temp + 512 >> 10;
				temp = oddSum - rotated13;
				int odd3 = 2624 * temp + 512 >> 10;
				temp = sum13 - scaledAll;
				int rotated31 = 1338 * temp + 512 >> 10;
				temp = oddDifference + rotated31;
				int odd1 = 616 * temp + 512 >> 10;
				temp = oddDifference - rotated31;
				int odd2 = 922 * temp + 512 >> 10;
				decoder.LengthBases[column] = even0 + odd0;
				decoder.LengthBases[column + 8] = even1 + odd1;
				decoder.LengthBases[column + 16] = even2 + odd2;
				decoder.LengthBases[column + 24] = even3 + odd3;
				decoder.LengthBases[column + 32] = even3 - odd3;
				decoder.LengthBases[column + 40] = even2 - odd2;
				decoder.LengthBases[column + 48] = even1 - odd1;
				decoder.LengthBases[column + 56] = even0 - odd0;
				i += 8;
				column++;
			}
			JpegDecoder2.InverseDctRows(decoder.LengthBases, output, offset, stride);
		}

		/// <summary>
		/// Writes count pixels as luma, chromaB, chromaA byte triples, one chroma pair per pixel.
		/// All indexes are passed by value, so callers advance their own offsets after each line.
		/// </summary>
		private static void InterleaveRow(byte[] luma, byte[] chromaA, byte[] chromaB, byte[] target, int count, int chromaAIndex, int chromaBIndex, int lumaIndex, int targetIndex, Decoder decoder)
		{
			for (int i = 0; i < count; i++)
			{
				byte a = chromaA[chromaAIndex];
				byte b = chromaB[chromaBIndex];
				byte y = luma[lumaIndex];
				target[targetIndex + 0] = y;
				target[targetIndex + 1] = b;
				target[targetIndex + 2] = a;
				targetIndex += 3;
				chromaAIndex++;
				chromaBIndex++;
				lumaIndex++;
			}
		}

		/// <summary>
		/// Two pixels share each chroma pair: count 16 runs 8 times and writes 48 bytes.
		/// </summary>
		private static void InterleaveRowDouble(byte[] luma, byte[] chromaA, byte[] chromaB, byte[] target, int count, int chromaAIndex, int chromaBIndex, int lumaIndex, int targetIndex, Decoder decoder)
		{
			for (int i = 0; i < count >> 1; i++)
			{
				byte a = chromaA[chromaAIndex];
				byte b = chromaB[chromaBIndex];
				byte y = luma[lumaIndex];
				target[targetIndex + 0] = y;
				target[targetIndex + 1] = b;
				target[targetIndex + 2] = a;
				lumaIndex++;
				y = luma[lumaIndex];
				target[targetIndex + 3] = y;
				target[targetIndex + 4] = b;
				target[targetIndex + 5] = a;
				targetIndex += 6;
				chromaAIndex++;
				chromaBIndex++;
				lumaIndex++;
			}
		}

		/// <summary>
		/// Four pixels share each chroma pair; count &gt;&gt; 2 rounds down, so count 16 runs 4
		/// times and writes 48 bytes, and a count of 18 would write 16 pixels.
		/// </summary>
		private static void InterleaveRowQuad(byte[] luma, byte[] chromaA, byte[] chromaB, byte[] target, int count, int chromaAIndex, int chromaBIndex, int lumaIndex, int targetIndex, Decoder decoder)
		{
			for (int i = 0; i < count >> 2; i++)
			{
				byte a = chromaA[chromaAIndex];
				byte b = chromaB[chromaBIndex];
				byte y = luma[lumaIndex];
				target[targetIndex + 0] = y;
				target[targetIndex + 1] = b;
				target[targetIndex + 2] = a;
				lumaIndex++;
				y = luma[lumaIndex];
				target[targetIndex + 3] = y;
				target[targetIndex + 4] = b;
				target[targetIndex + 5] = a;
				lumaIndex++;
				y = luma[lumaIndex];
				target[targetIndex + 6] = y;
				target[targetIndex + 7] = b;
				target[targetIndex + 8] = a;
				lumaIndex++;
				y = luma[lumaIndex];
				target[targetIndex + 9] = y;
				target[targetIndex + 10] = b;
				target[targetIndex + 11] = a;
				targetIndex += 12;
				chromaAIndex++;
				chromaBIndex++;
				lumaIndex++;
			}
		}

		/// <summary>
		/// Decodes scanCount scans in turn, each holding one component or an interleaved group, and
		/// merges them into output. A scan of component 0 writes luma into byte 0 of every pixel
		/// and copies whole rows out; a later single-component scan reloads each output row,
		/// overwrites its own channel byte with that component's samples, each repeated across H1
		/// pixels, and writes the row back. Four-component output is inverted at the end. Returns
		/// -12 when a scan has no data and -1 when a row copy fails.
		/// </summary>
		private static int DecodeNonInterleaved(FileIOMgr input, int width, int height, int length, int scanCount, byte[] output, Decoder decoder)
		{
			while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
			{
				width++;
			}
			int bufferSize = width * 8 * decoder.Reader.ComponentOneVertical + 200;
			decoder.InputBuffer = new byte[bufferSize];
			decoder.OutputBuffer = new byte[bufferSize];
			decoder.WindowBuffer = new byte[bufferSize];
			decoder.SpareBuffer = new byte[bufferSize];
			int rowBytes = decoder.Reader.Height * decoder.Model.Precision;
			byte[] row = new byte[rowBytes * decoder.Reader.ComponentOneVertical * decoder.Model.Precision + 2000];
			decoder.ScratchBuffer = new byte[10500];
			// Steps back over the scan marker and length so the loop reads them again;
			// DecodeBaseline has already wound back the rest of the header.
			input.SeekCurrent(-4L);
			decoder.BlockStarted = new FrameInfo();
			decoder.BlockEnded = new FrameInfo();
			decoder.ErrorOccurred = new FrameInfo();
			decoder.Completed = new FrameInfo();
			decoder.BlockStarted.Index = 0;
			decoder.BlockEnded.Index = 0;
			decoder.ErrorOccurred.Index = 0;
			decoder.Completed.Index = 0;
			decoder.Context = new ScanHeader2();
			byte firstComponent = 0;
			for (; scanCount > 0; scanCount--)
			{
				short marker = input.ReadInt16();
				// Any number of Huffman segments (-60 is 0xFFC4) may precede each scan; anything
				// other than a scan marker (-38 is 0xFFDA) ends decoding.
				while (marker == -60)
				{
					short tableLength = input.ReadInt16();
					JpegDecoder2.ReadHuffmanTables(input, (int)tableLength & 65535, decoder);
					marker = input.ReadInt16();
				}
				if (marker != -38)
				{
					break;
				}
				marker = input.ReadInt16();
				length = (int)(marker & ushort.MaxValue);
				decoder.Context.ScanComponentCount = input.ReadByte();
				decoder.Context.ComponentOneId = input.ReadByte();
				decoder.Context.ComponentOneTables = input.ReadByte();
				length -= 5;
				int componentEnd;
				if (decoder.Context.ScanComponentCount > 1)
				{
					decoder.Context.ComponentTwoId = input.ReadByte();
					decoder.Context.ComponentTwoTables = input.ReadByte();
					decoder.Context.ComponentThreeId = input.ReadByte();
					decoder.Context.ComponentThreeTables = input.ReadByte();
					length -= 4;
					firstComponent = 0;
					componentEnd = 3;
					if (decoder.Context.ScanComponentCount > 3)
					{
						decoder.Context.SpectralStart = input.ReadByte();
						decoder.Context.SpectralEnd = input.ReadByte();
						length -= 2;
						componentEnd = 4;
					}
				}
				else
				{
					// The id picks the channel this scan fills; its table byte is copied into that
					// channel's slot for SetupComponents.
					if (decoder.Context.ComponentOneId == decoder.Model.ComponentOneId)
					{
						firstComponent = 0;
					}
					else if (decoder.Context.ComponentOneId == decoder.Model.ComponentTwoId)
					{
						firstComponent = 1;
						decoder.Context.ComponentTwoTables = decoder.Context.ComponentOneTables;
					}
					else if (decoder.Context.ComponentOneId == decoder.Model.ComponentThreeId)
					{
						firstComponent = 2;
						decoder.Context.ComponentThreeTables = decoder.Context.ComponentOneTables;
					}
					else if (decoder.Context.ComponentOneId == decoder.Model.ComponentFourId)
					{
						firstComponent = 3;
						decoder.Context.SpectralEnd = decoder.Context.ComponentOneTables;
					}
					componentEnd = (int)(firstComponent + 1);
				}
				decoder.Context.SuccessiveApproxBits = input.ReadByte();
				decoder.Context.ApproxHigh = input.ReadByte();
				decoder.Context.ApproxLow = input.ReadByte();
				length -= 3;
				if (length > 0)
				{
					decoder.Checksum = 0;
					input.ReadBytes(decoder.ScratchBuffer, 0, length);
				}
				int bytesRead = input.ReadBytes(decoder.ScratchBuffer, 0, 10000);
				if (bytesRead == 0)
				{
					return -12;
				}
				decoder.Position = 128;
				decoder.Checksum = 0;
				width = decoder.Reader.Height;
				while (width % (8 * decoder.Reader.ComponentOneHorizontal) != 0)
				{
					width++;
				}
				// Luma-only scans use 8x8 MCUs over a width padded to 8; other single-component
				// scans step by the full MCU so their samples line up with luma pixels.
				int horizontalSampling;
				int verticalSampling;
				if (decoder.Context.ScanComponentCount > 1)
				{
					horizontalSampling = decoder.Reader.ComponentOneHorizontal;
					verticalSampling = decoder.Reader.ComponentOneVertical;
				}
				else if (firstComponent == 0)
				{
					horizontalSampling = 1;
					verticalSampling = 1;
					width = decoder.Reader.Height;
					while (width % 8 != 0)
					{
						width++;
					}
				}
				else
				{
					horizontalSampling = decoder.Reader.ComponentOneHorizontal;
					verticalSampling = decoder.Reader.ComponentOneVertical;
				}
				JpegDecoder2.SetupComponents(decoder.Context, decoder.BlockStarted, decoder.BlockEnded, decoder.ErrorOccurred, decoder.Completed, decoder);
				int mcuCount = 0;
				// info keeps its value past the component loop, so the merge step below reads the
				// plane of the last component decoded, which in a single-component scan is its
				// only one.
				FrameInfo info = decoder.BlockStarted;
				int outputRow = 0;
				while (outputRow < decoder.Reader.Width)
				{
					decoder.BlockStarted.Width = 0;
					decoder.BlockEnded.Width = 0;
					decoder.ErrorOccurred.Width = 0;
					decoder.Completed.Width = 0;
					int columnStart = 0;
					while (columnStart < width)
					{
						for (short component = firstComponent; component < (short)componentEnd; component++)
						{
							if (component == 0)
							{
								info = decoder.BlockStarted;
								if (decoder.Context.ScanComponentCount == 1)
								{
									info.HorizontalSampling = 1;
									info.VerticalSampling = 1;
								}
							}
							else if (component == 1)
							{
								info = decoder.BlockEnded;
							}
							else if (component == 2)
							{
								info = decoder.ErrorOccurred;
							}
							else if (component == 3)
							{
								info = decoder.Completed;
							}
							else
							{
								info = decoder.BlockStarted;
							}
							for (short blockRow = 0; blockRow < info.VerticalSampling; blockRow++)
							{
								if (blockRow != 0)
								{
									info.Width -= info.HorizontalSampling * 8;
								}
								for (short blockColumn = 0; blockColumn < info.HorizontalSampling; blockColumn++)
								{
									JpegDecoder2.DecodeBlock(info, decoder);
									JpegDecoder2.InverseDct(decoder.LengthCodes, info.Payload, info.Width + (int)blockRow * width * 8, width * (int)info.HorizontalSampling / horizontalSampling, decoder);
									info.Width += 8;
								}
								// Refill check after each block row, with the same 400-byte margin
								// and shrink rule as DecodeProgressive.
								if (decoder.Checksum + 400 >= bytesRead)
								{
									short remaining = (short)(bytesRead - decoder.Checksum);
									Array.Copy(decoder.ScratchBuffer, decoder.Checksum, decoder.ScratchBuffer, 0, (int)remaining);
									int refilled = input.ReadBytes(decoder.ScratchBuffer, (int)remaining, bytesRead - (int)remaining);
									decoder.Checksum = 0;
									if (refilled != bytesRead - (int)remaining)
									{
										bytesRead -= bytesRead - (int)remaining - refilled;
									}
								}
							}
						}
						mcuCount++;
						if (decoder.BlockCount != 0 && mcuCount >= decoder.BlockCount)
						{
							int skipped = 0;
							while ((decoder.ScratchBuffer[decoder.Checksum] != 255 || (decoder.ScratchBuffer[decoder.Checksum + 1] & 248) != 208) && skipped < 50)
							{
								decoder.Checksum++;
								skipped++;
							}
							if (skipped < 50)
							{
								decoder.Checksum += 2;
								decoder.Position = 128;
								decoder.BlockStarted.SampleCount = 0;
								decoder.BlockEnded.SampleCount = 0;
								decoder.ErrorOccurred.SampleCount = 0;
								decoder.Completed.SampleCount = 0;
							}
							else
							{
								decoder.Checksum -= 50;
							}
							mcuCount = 0;
						}
						columnStart += horizontalSampling * 8;
					}
					int lumaOffset = 0;
					int chromaOffset = 0;
					// Each MCU row yields verticalSampling * 8 lines; for subsampled chroma,
					// chromaOffset picks the plane line shared by 2 or 4 output lines.
					for (int line = 0; line < verticalSampling * 8; line++)
					{
						if (verticalSampling == 2)
						{
							chromaOffset = (line >> 1) * (width / horizontalSampling);
						}
						else if (verticalSampling == 4)
						{
							chromaOffset = (line >> 2) * (width / horizontalSampling);
						}
						if (decoder.Model.Precision >= 3)
						{
							if (firstComponent == 0)
							{
								// Luma goes to byte 0 of every pixel, stepping by the component
								// count; the other bytes keep what row held from earlier lines.
								int target = 0;
								for (int x = 0; x < width; x++)
								{
									row[target] = decoder.InputBuffer[lumaOffset + x];
									target += decoder.Model.Precision;
								}
							}
							else
							{
								if (width != decoder.Reader.Height)
								{
									// The padded columns past the image width are not copied back, so the
									// row is loaded as it stands.
									int step = 1 << 16;
									// height is Reader.Width here, so sourceRow works out to
									// outputRow. The step is 1 in 16.16 fixed point, so pixel n is
									// copied from bytes 3n to 3n + 2.
									int sourceRow = height * outputRow / decoder.Reader.Width;
									if (outputRow < decoder.Reader.Width)
										Array.Copy(output, sourceRow * rowBytes, decoder.InputBuffer, 0, rowBytes);
									int position = 0;
									int target = 0;
									while (target < rowBytes)
									{
										int source = (position >> 16) * 3;
										row[target++] = decoder.InputBuffer[source];
										row[target++] = decoder.InputBuffer[source + 1];
										row[target++] = decoder.InputBuffer[source + 2];
										position += step;
									}
								}
								else
								{
									if (outputRow < decoder.Reader.Width)
										Array.Copy(output, outputRow * rowBytes, row, 0, rowBytes);
								}
								// channel starts at this component's byte within a pixel, and each
								// chroma sample fills horizontalSampling consecutive pixels: with
								// H1 = 2 and width 256, 128 samples cover 256 pixels.
								int channel = firstComponent;
								for (int x = 0; x < width / horizontalSampling; x++)
								{
									row[channel] = info.Payload[chromaOffset + x];
									channel += decoder.Model.Precision;
									if (horizontalSampling == 2)
									{
										row[channel] = info.Payload[chromaOffset + x];
										channel += decoder.Model.Precision;
									}
									else if (horizontalSampling == 4)
									{
										row[channel] = info.Payload[chromaOffset + x];
										channel += decoder.Model.Precision;
										row[channel] = info.Payload[chromaOffset + x];
										channel += decoder.Model.Precision;
										row[channel] = info.Payload[chromaOffset + x];
										channel += decoder.Model.Precision;
									}
								}
							}
							lumaOffset += width;
							chromaOffset += width / horizontalSampling;
							if (outputRow < decoder.Reader.Width)
							{
								try
								{
									Array.Copy(row, 0, output, outputRow * rowBytes, rowBytes);
									outputRow++;
								}
								catch (Exception)
								{
									return -1;
								}
							}
						}
					}
				}
				// Same end-of-scan wind-back as DecodeProgressive's Huffman case, so the next
				// scan's marker is read from the right place.
				if (decoder.ScratchBuffer[decoder.Checksum] == 255 && decoder.ScratchBuffer[decoder.Checksum + 1] == 0)
				{
					decoder.Checksum++;
				}
				short back = (short)(bytesRead - decoder.Checksum);
				if (decoder.Position != 128)
				{
					back -= 1;
				}
				input.SeekCurrent((long)(-(long)back));
			}
			if (decoder.Model.Precision == 4)
			{
				// Four components are handed on inverted, as the interleaved decode gives them.
				for (int i = 0; i < output.Length; i++)
				{
					output[i] ^= byte.MaxValue;
				}
			}
			return 0;
		}

		/// <summary>
		/// Reads count bits most significant first from ScratchBuffer, advancing Position (bit
		/// mask) and Checksum (byte index). After a 0xFF byte a following 0x00 is skipped as
		/// stuffing; a following 0xD0–0xD7 byte makes it step back onto the 0xFF and return 0,
		/// leaving the marker for the resync search. Three bits from byte 0xA0 starting at mask 128
		/// read 1, 0, 1 and return 5 with the mask at 16.
		/// </summary>
		private static short ReadBits(short count, Decoder decoder)
		{
			short value = 0;
			for (short i = 0; i < count; i++)
			{
				if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
				{
					value = (short)(value << 1 | 1);
				}
				else
				{
					value = (short)(value << 1);
				}
				decoder.Position >>= 1;
				if (decoder.Position == 0)
				{
					decoder.Position = 128;
					int previous = decoder.Checksum;
					decoder.Checksum = previous + 1;
					if (decoder.ScratchBuffer[previous] == byte.MaxValue)
					{
						if (decoder.ScratchBuffer[decoder.Checksum] == 0)
						{
							decoder.Checksum++;
						}
						else if ((decoder.ScratchBuffer[decoder.Checksum] & 248) == 208)
						{
							decoder.Checksum--;
							return 0;
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Decodes and inverse-transforms the blocks one component adds to an MCU, writing each
		/// into info.Payload at column info.Width and moving that column on by 8. Returns -13 when
		/// DecodeBlock reports a run past the block end. When fewer than 200 bytes of the
		/// 300000-byte window remain, the tail moves to the front and the rest is refilled:
		/// Checksum 299850 moves 150 bytes and reads up to 299850 more at offset 150.
		/// </summary>
		private static int DecodeComponentBlocks(FrameInfo info, int width, FileIOMgr input, Decoder decoder)
		{
			for (int blockRow = 0; blockRow < (int)info.VerticalSampling; blockRow++)
			{
				if (blockRow != 0)
				{
					info.Width -= (int)(info.HorizontalSampling * 8);
				}
				for (int blockColumn = 0; blockColumn < (int)info.HorizontalSampling; blockColumn++)
				{
					if (JpegDecoder2.DecodeBlock(info, decoder) < 0)
					{
						return -13;
					}
					JpegDecoder2.InverseDct(decoder.LengthCodes, info.Payload, info.Width + blockRow * width * 8, width * (int)info.HorizontalSampling / decoder.Reader.ComponentOneHorizontal, decoder);
					info.Width += 8;
					if (decoder.BitOffset != 0)
					{
						decoder.Checksum = decoder.Header.DataSize;
					}
					if (decoder.Checksum + 200 >= 300000)
					{
						int remaining = 300000 - decoder.Checksum;
						Array.Copy(decoder.ScratchBuffer, decoder.Checksum, decoder.ScratchBuffer, 0, remaining);
						input.ReadBytes(decoder.ScratchBuffer, remaining, 300000 - remaining);
						decoder.Checksum = 0;
						if (decoder.BitOffset != 0)
						{
							decoder.Header.DataSize = 0;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Decodes one block with the binary arithmetic decoder, bit by bit from adaptive contexts.
		/// The DC difference is added to info.Size, not SampleCount; info.Offset carries the DC
		/// context chosen from the previous magnitude. AC positions use three contexts each in the
		/// set chosen by info.Height. dequantize 1 multiplies by the quantization table and places
		/// values at their row-major slot; 0 stores raw values in stored order for the multi-scan
		/// path. Returns 1 and sets TableCount to -1 when a magnitude or run goes out of range.
		/// </summary>
		private static int DecodeArithmeticBlock(FrameInfo info, int start, int end, Decoder decoder, int dequantize)
		{
			HuffmanData state = decoder.Header;
			for (int i = start; i < end; i++)
			{
				decoder.LengthCodes[i] = 0;
			}
			if (start == 0)
			{
				int tableIndex = info.Stride;
				byte[] contexts = state.DcCodes[tableIndex];
				int index = info.Offset;
				// DC order: zero flag, sign, then a first magnitude bit; a 1 there leads to unary
				// doubling from context 20, then one bit per lower magnitude bit from contexts 14
				// further on; the result plus 1, negated for sign, is the difference. Magnitude 4
				// with lower bits 1, 0 gives 6 + 1 = 7.
				if (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) == 0)
				{
					info.Offset = 0;
				}
				else
				{
					int sign = JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index + 1);
					index += 2 + sign;
					int magnitude = JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index);
					if (magnitude != 0)
					{
						contexts = state.DcCodes[tableIndex];
						index = 20;
						while (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
						{
							magnitude <<= 1;
							if (magnitude == 32768)
							{
								state.TableCount = -1;
								return 1;
							}
							index++;
						}
					}
					// The next DC context compares this magnitude with the table's two thresholds:
					// with defaults 0 and 1, magnitudes 0 and 1 (differences of 1 and 2) give
					// context 4 if positive or 8 if negative, larger ones 12 or 16.
					if (magnitude < 1 << (int)decoder.ReadBuffer[tableIndex] >> 1)
					{
						info.Offset = 0;
					}
					else if (magnitude > 1 << (int)decoder.WriteBuffer[tableIndex] >> 1)
					{
						info.Offset = 12 + sign * 4;
					}
					else
					{
						info.Offset = 4 + sign * 4;
					}
					int value = magnitude;
					index += 14;
					while ((magnitude >>= 1) != 0)
					{
						if (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
						{
							value |= magnitude;
						}
					}
					value++;
					if (sign != 0)
					{
						value = -value;
					}
					info.Size += value;
				}
				decoder.LengthCodes[0] = (short)info.Size;
				if (dequantize == 1)
				{
					decoder.LengthCodes[0] *= info.Sizes[0];
				}
				start++;
			}
			// AC loop: a 1 at context 3(k - 1) ends the block, and each 0 at the next context
			// means a zero coefficient and advances k. Sign uses context 245, zeroed before each
			// use. Unary magnitude contexts begin at 189 for k up to TempBuffer[table] and at 217
			// beyond, so with the default 5, positions 1-5 use 189.
			int acTable = info.Height;
			for (int k = start; k < end; k++)
			{
				byte[] contexts = state.AcCodes[acTable];
				int index = 3 * (k - 1);
				if (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
				{
					break;
				}
				while (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index + 1) == 0)
				{
					index += 3;
					k++;
					if (k > end)
					{
						state.TableCount = -1;
						return 1;
					}
				}
				state.AcCodes[acTable][245] = 0;
				int sign = JpegDecoder2.DecodeArithmeticBit(state, decoder, state.AcCodes[acTable], 245);
				index += 2;
				int magnitude = JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index);
				if (magnitude != 0 && JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
				{
					magnitude <<= 1;
					contexts = state.AcCodes[acTable];
					if (k > (int)decoder.TempBuffer[acTable])
					{
						index = 217;
					}
					else
					{
						index = 189;
					}
					while (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
					{
						magnitude <<= 1;
						if (magnitude == 32768)
						{
							state.TableCount = -1;
							return 1;
						}
						index++;
					}
				}
				int value = magnitude;
				index += 14;
				while ((magnitude >>= 1) != 0)
				{
					if (JpegDecoder2.DecodeArithmeticBit(state, decoder, contexts, index) != 0)
					{
						value |= magnitude;
					}
				}
				value++;
				if (sign != 0)
				{
					value = -value;
				}
				if (dequantize == 0)
				{
					decoder.LengthCodes[k] = (short)value;
				}
				else
				{
					decoder.LengthCodes[(int)JpegDecoder2.ZigZagOrder[k]] = (short)(value * (int)info.Sizes[k]);
				}
			}
			return 0;
		}

		/// <summary>
		/// Decodes a DC difference: reads one Huffman code, takes the low nibble of its symbol as a
		/// bit count, reads that many bits, and sign-extends when the first is 0. Size 4 with bits
		/// 0101 gives 5 + 1 with all bits above 4 set, that is -10. Returns 0 for size 0, for a
		/// code longer than 16 bits, or when a 0xD0–0xD7 marker interrupts the read.
		/// </summary>
		private static short DecodeDcDifference(HuffmanCodeTable table, Decoder decoder)
		{
			int code = 0;
			int length = 0;
			do
			{
				length++;
				if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
				{
					code = (code << 1 | 1);
				}
				else
				{
					code <<= 1;
				}
				decoder.Position >>= 1;
				if (decoder.Position == 0)
				{
					decoder.Position = 128;
					int previous = decoder.Checksum;
					decoder.Checksum = previous + 1;
					if (decoder.ScratchBuffer[previous] == byte.MaxValue)
					{
						if (decoder.ScratchBuffer[decoder.Checksum] == 0)
						{
							decoder.Checksum++;
						}
						else if ((decoder.ScratchBuffer[decoder.Checksum] & 248) == 208)
						{
							decoder.Checksum--;
							return 0;
						}
					}
				}
			}
			while (code > table.Offsets[length]);
			short size;
			if (length <= 16)
			{
				size = (short)table.Codes[(int)((short)((short)code + table.Lengths[length]))];
			}
			else
			{
				size = 0;
			}
			size &= 15;
			if (size == 0)
			{
				return 0;
			}
			short value = JpegDecoder2.ReadBits(size, decoder);
			if ((value >> (int)(size - 1) & 65535) == 0)
			{
				value = (short)(value + 1 | (short)(65535 << (int)size));
			}
			return value;
		}

		/// <summary>
		/// Second pass of InverseDct: each group of 8 entries yields 8 samples written down one
		/// column of output, starting at offset + row and separated by stride. Results are divided
		/// by 4 with rounding, clamped to -127..127 and stored as two's-complement bytes, with no
		/// offset added: a sum of 30 gives 8, and a sum of -30 gives -7, stored as 249.
		/// </summary>
		private static void InverseDctRows(int[] workspace, byte[] output, int offset, int stride)
		{
			int row = 0;
			int i = 0;
			while (i < 64)
			{
				int position = offset + row;
				int temp = 724 * workspace[i] + 512 >> 10;
				int scaled4 = 724 * workspace[i + 4] + 512 >> 10;
				int sum04 = temp + scaled4;
				int difference04 = temp - scaled4;
				temp = workspace[i + 2] + workspace[i + 6];
				int scaled26 = 724 * temp + 512 >> 10;
				temp = workspace[i + 2] + scaled26;
				int rotated2 = 553 * temp + 512 >> 10;
				int even0 = sum04 + rotated2;
				int even3 = sum04 - rotated2;
				temp = workspace[i + 2] - scaled26;
				temp = 1338 * temp + 512 >> 10;
				int even1 = difference04 + temp;
				int even2 = difference04 - temp;
				temp = workspace[i + 3] + workspace[i + 5];
				temp = 724 * temp + 512 >> 10;
				int oddSum = workspace[i + 1] + temp;
				int oddDifference = workspace[i + 1] - temp;
				int sum13 = workspace[i + 1] + workspace[i + 3];
				temp = sum13 + workspace[i + 5] + workspace[i + 7];
				int scaledAll = 724 * temp + 512 >> 10;
				temp = sum13 + scaledAll;
				int rotated13 = 553 * temp + 512 >> 10;
				temp = oddSum + rotated13;
				int odd0 = 522 * temp + 512 >> 10;
				temp = oddSum - rotated13;
				int odd3 = 2624 * temp + 512 >> 10;
				temp = sum13 - scaledAll;
				int rotated31 = 1338 * temp + 512 >> 10;
				temp = oddDifference + rotated31;
				int odd1 = 616 * temp + 512 >> 10;
				temp = oddDifference - rotated31;
				int odd2 = 922 * temp + 512 >> 10;
				int value = even0 + odd0 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even1 + odd1 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even2 + odd2 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even3 + odd3 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even3 - odd3 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even2 - odd2 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even1 - odd1 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				position += stride;
				value = even0 - odd0 + 2 >> 2;
				if (value > 127)
				{
					value = 127;
				}
				else if (value < -127)
				{
					value = -127;
				}
				output[position] = (byte)(value >= 0 ? value : 256 + value);
				i += 8;
				row++;
			}
		}

		/// <summary>
		/// Sequential Huffman decode of one block into LengthCodes, dequantized and in row-major
		/// order ready for InverseDct. The DC difference updates the predictor SampleCount. A zero
		/// symbol ends the block; otherwise the high nibble skips zeros and the low nibble gives
		/// the value's bit count, read inline with the same stuffing and marker rules as ReadBits.
		/// Returns -13 when a run passes position 63, else 0, including early stops at a marker.
		/// Symbol 0x32 at k = 1 moves to k = 4, and bits 11 put 3 * Sizes[4] into slot
		/// ZigZagOrder[4] = 9.
		/// </summary>
		private static int DecodeBlock(FrameInfo info, Decoder decoder)
		{
			if (decoder.BitOffset != 0)
			{
				return JpegDecoder2.DecodeArithmeticBlock(info, 0, 64, decoder, 1);
			}
			for (int i = 0; i < 64; i++)
			{
				decoder.LengthCodes[i] = 0;
			}
			info.SampleCount += (int)JpegDecoder2.DecodeDcDifference(info.DcTable, decoder);
			decoder.LengthCodes[0] = (short)(info.SampleCount * (int)info.Sizes[0]);
			for (int k = 1; k < 64; k++)
			{
				int code = 0;
				int length = 0;
				do
				{
					length++;
					if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
					{
						code = (code << 1 | 1);
					}
					else
					{
						code <<= 1;
					}
					decoder.Position >>= 1;
					if (decoder.Position == 0)
					{
						decoder.Position = 128;
						int previous = decoder.Checksum;
						decoder.Checksum = previous + 1;
						if (decoder.ScratchBuffer[previous] == byte.MaxValue)
						{
							if (decoder.ScratchBuffer[decoder.Checksum] == 0)
							{
								decoder.Checksum++;
							}
							else if ((decoder.ScratchBuffer[decoder.Checksum] & 248) == 208)
							{
								decoder.Checksum--;
								return 0;
							}
						}
					}
				}
				while (code > info.AcTable.Offsets[length]);
				if (length > 16)
				{
					return 0;
				}
				int symbol = info.AcTable.Codes[(int)((short)((short)code + info.AcTable.Lengths[length]))];
				if (symbol == 0)
				{
					break;
				}
				int run = symbol >> 4;
				k += run;
				if (k >= 64)
				{
					return -13;
				}
				symbol &= 15;
				if (symbol != 0)
				{
					code = 0;
					int sign = (short)(decoder.Position & decoder.ScratchBuffer[decoder.Checksum]);
					for (int bit = 0; bit < symbol; bit++)
					{
						if ((decoder.ScratchBuffer[decoder.Checksum] & decoder.Position) != 0)
						{
							code = (code << 1 | 1);
						}
						else
						{
							code <<= 1;
						}
						decoder.Position >>= 1;
						if (decoder.Position == 0)
						{
							decoder.Position = 128;
							int previous = decoder.Checksum;
							decoder.Checksum = previous + 1;
							if (decoder.ScratchBuffer[previous] == byte.MaxValue)
							{
								if (decoder.ScratchBuffer[decoder.Checksum] == 0)
								{
									decoder.Checksum++;
								}
								else if ((decoder.ScratchBuffer[decoder.Checksum] & 248) == 208)
								{
									decoder.Checksum--;
									return 0;
								}
							}
						}
					}
					if (sign != 0)
					{
						decoder.LengthCodes[(int)JpegDecoder2.ZigZagOrder[k]] = (short)(code * (int)info.Sizes[k]);
					}
					else
					{
						decoder.LengthCodes[(int)JpegDecoder2.ZigZagOrder[k]] = (short)((code + 1 | 65535 << symbol) * (int)info.Sizes[k]);
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns one decoded bit for contexts[index] and updates that context. First the interval
		/// in SegmentLength is doubled until it reaches 0x8000, pulling bytes into SegmentStart
		/// whenever the bit counter TableCount runs out; 0xFF 0x00 yields 0xFF, while 0xFF followed
		/// by anything else is kept in decoder.Flags and zeros are fed from then on. The context
		/// byte holds a state index in its low 7 bits and in bit 7 the value returned unless this
		/// decode flips it. From a TableCount of -16 and an interval of 0, the first call loads two
		/// bytes and leaves SegmentLength at 65536.
		/// </summary>
		private static int DecodeArithmeticBit(HuffmanData state, Decoder decoder, byte[] contexts, int index)
		{
			while (state.SegmentLength < 32768)
			{
				state.TableCount--;
				if (state.TableCount < 0)
				{
					int data;
					if (decoder.Flags != 0)
					{
						data = 0;
					}
					else
					{
						data = (int)(state.RawData[state.DataSize++] & byte.MaxValue);
						if (data == 255)
						{
							do
							{
								data = (int)(state.RawData[state.DataSize++] & byte.MaxValue);
							}
							while (data == 255);
							if (data == 0)
							{
								data = 255;
							}
							else
							{
								decoder.Flags = (byte)data;
								data = 0;
							}
						}
					}
					state.SegmentStart = (state.SegmentStart << 8 | data);
					state.TableCount += 8;
					if (state.TableCount < 0)
					{
						state.TableCount++;
						if (state.TableCount == 0)
						{
							state.SegmentLength = 32768;
						}
					}
				}
				state.SegmentLength <<= 1;
			}
			int context = (int)(contexts[index] & byte.MaxValue);
			// Entry fields are unpacked by shifting: bits 0-7 give the next state after a flipped
			// outcome, bits 8-15 the next state after an unflipped one, and the remaining high
			// bits the amount taken off the interval.
			int entry = JpegDecoder2.ProbabilityTable[context & 127];
			int nextLps = entry & 255;
			entry >>= 8;
			int nextMps = entry & 255;
			entry >>= 8;
			int interval = state.SegmentLength - entry;
			state.SegmentLength = interval;
			interval <<= state.TableCount;
			if (state.SegmentStart >= interval)
			{
				state.SegmentStart -= interval;
				if (state.SegmentLength < entry)
				{
					state.SegmentLength = entry;
					contexts[index] = (byte)((context & 128 ^ nextMps) & 255);
				}
				else
				{
					state.SegmentLength = entry;
					contexts[index] = (byte)((context & 128 ^ nextLps) & 255);
					context ^= 128;
				}
			}
			else if (state.SegmentLength < 32768)
			{
				if (state.SegmentLength < entry)
				{
					contexts[index] = (byte)((context & 128 ^ nextLps) & 255);
					context ^= 128;
				}
				else
				{
					contexts[index] = (byte)((context & 128 ^ nextMps) & 255);
				}
			}
			return context >> 7;
		}

		/// <summary>
		/// Maps stored coefficient position k to its row-major index in the 8x8 block, e.g. k = 2
		/// to 8 (row 1, column 0); the decode paths write coefficient k to slot ZigZagOrder[k].
		/// </summary>
		internal static short[] ZigZagOrder = new short[]
		{
			0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5,
			12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
			35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51,
			58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63
		};

		/// <summary>
		/// Indexed by the low 7 bits of a context byte; DecodeArithmeticBit splits each entry into
		/// three fields.
		/// </summary>
		private static int[] ProbabilityTable = new int[]
		{
			1511850369, 629539342, 286524176, 134939666, 64488724, 31065623, 15009561, 7276572,
			3541278, 1706529, 854819, 396297, 199946, 68876, 1518276495, 1059393572,
			754061606, 545002023, 398005032, 293737514, 216995115, 161551917, 120526638, 89921584,
			67508529, 50534963, 37755700, 28384310, 21241144, 16064057, 12001083, 9052220,
			6824254, 5120575, 3875616, 2885921, 1524704677, 1212950080, 973940545, 787556419,
			639576388, 523446853, 430451526, 353905736, 293023049, 242495050, 201011019, 167260237,
			140587342, 117846607, 97334064, 81671218, 68105522, 56833587, 47462196, 39598133,
			33044790, 27540023, 23083832, 19217465, 16137530, 13319739, 11222845, 9379901,
			1527923137, 1292124752, 1093419857, 936920146, 803751251, 691816020, 595150678, 517949527,
			447301975, 391006792, 337922888, 295455818, 258690378, 223432267, 196497229, 171978829,
			1479692752, 1293701720, 1133400921, 1004360794, 888034651, 783177308, 697980765, 622217046,
			1433426392, 1286167135, 1155095392, 1042439265, 941907299, 850681443, 773281373, 1453875423,
			1330012517, 1206215270, 1104110439, 1010656360, 928931171, 1378969193, 1276077930, 1178167403,
			1096704871, 1445423849, 1357343596, 1267033965, 1435987310, 1347382127, 1511026670, 1428319600,
			1508601840
		};

		/// <summary>
		/// Stream offset where fallback tables start, read by DecodeImage when the image supplied
		/// no Huffman tables; bit 28 is a flag stripped before use, and LoadDefaultTables sets it
		/// back to 0.
		/// </summary>
		internal static int SavedPosition = 0;

		/// <summary>
		/// Stream holding fallback tables; LoadDefaultTables reads its segments and restores its
		/// position afterwards.
		/// </summary>
		internal static FileIOMgr TableSource = null;
	}
}
