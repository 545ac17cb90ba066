/*
 * Performs variable-width LZW compression and decompression with 9- to 12-bit codes packed most
 * significant bit first. Code 256 clears the table, 257 ends the stream and new strings start at
 * 258. DecodeLzw rebuilds strings from a prefix table of LzwEntry records and reads codes through
 * ReadCode. EncodeCore finds strings in a trie of TrieNode records through FindChild and AddEntry,
 * then packs codes with WriteCode into a strip buffer that is flushed into a byte list.
 */
namespace Lzw
{
	using System;
	using System.Collections.Generic;

	internal class LzwCodec
	{
		// 解压后的数组
		internal static byte[] DecodeLzw(byte[] data, int[] arrlen)
		{
			byte lastByte = 0;
			int outputLength = 0;
			BitState state = new BitState();
			state.BytePosition = 0;
			// The buffer starts at four times the input length, with a minimum of 4000 bytes.
			int capacity = arrlen[0] * 4;
			if (capacity < 4000)
			{
				capacity = 4000;
			}
			LzwEntry[] entries = new LzwEntry[4096];
			int index;
			for (index = 0; index < 4096; index++)
			{
				entries[index] = new LzwEntry();
			}
			byte[] buffer = new byte[capacity];
			state.BitPosition = 0;
			state.CodeSize = 9;
			state.BitsRemaining = arrlen[0] * 8;
			state.CodeMask = (1 << state.CodeSize) - 1;
			int nextCode = 258;
			int codeLimit = 1 << state.CodeSize;
			int previousCode = 0;
			// Codes 0-255 are one-byte strings with no prefix, and every clear code restores them.
			for (int i = 0; i < 256; i++)
			{
				entries[i].Character = (byte) i;
				entries[i].Length = 1;
				entries[i].PrefixCode = -1;
			}
			while (true)
			{
				int code;
				if (state.BytePosition >= data.Length)
				{
					break;
				}
				if ((code = ReadCode(data, state)) == 257)
				{
					break;
				}
				if (code == 256)
				{
					for (int j = 0; j < 256; j++)
					{
						entries[j].Character = (byte) j;
						entries[j].Length = 1;
						entries[j].PrefixCode = -1;
					}
					state.CodeSize = 9;
					state.CodeMask = (1 << state.CodeSize) - 1;
					nextCode = 258;
					codeLimit = 1 << state.CodeSize;
					if (state.BytePosition >= data.Length)
					{
						break;
					}
					code = ReadCode(data, state);
					if (code == 257)
					{
						break;
					}
					// The first code after a clear must be a literal byte, since no table entries
					// exist yet.
					if (code > 255)
					{
						return null;
					}
					buffer[outputLength++] = (byte) code;
					previousCode = code;
				}
				else
				{
					if (nextCode >= entries.Length || code > nextCode)
					{
						return null;
					}
					// The new entry is one byte longer than the previous string. Its length is set
					// first so the code == nextCode case can size its output from it.
					entries[nextCode].Length = entries[previousCode].Length + 1;
					int entryLength = code < nextCode ? entries[code].Length : entries[nextCode].Length;
					if (outputLength + entryLength > buffer.Length)
					{
						int grownLength = outputLength + entryLength + (capacity / 4) + 0x3e8;
						byte[] enlarged = new byte[grownLength];
						Array.Copy(buffer, 0, enlarged, 0, outputLength);
						buffer = enlarged;
						capacity = grownLength;
					}
					// For a known code, the string is written backwards from its end by following
					// PrefixCode links. lastByte therefore ends as the string's first byte, which
					// completes the new entry as previous string + that byte.
					if (code < nextCode)
					{
						int current = code;
						outputLength += entries[code].Length;
						int position = outputLength - 1;
						while (current >= 0)
						{
							buffer[position] = entries[current].Character;
							lastByte = buffer[position];
							position--;
							current = entries[current].PrefixCode;
						}
						entries[nextCode].Character = lastByte;
						entries[nextCode].PrefixCode = previousCode;
						previousCode = code;
						nextCode++;
					}
					else if (code == nextCode)
					{
						int current = previousCode;
						outputLength += entries[nextCode].Length;
						int position = outputLength - 2;
						while (current >= 0)
						{
							buffer[position] = entries[current].Character;
							lastByte = buffer[position];
							position--;
							current = entries[current].PrefixCode;
						}
						entries[nextCode].Character = lastByte;
						entries[nextCode].PrefixCode = previousCode;
						buffer[outputLength - 1] = lastByte;
						previousCode = nextCode;
						nextCode++;
					}
					else
					{
						return null;
					}
					// The code width grows one code early: at 9 bits it switches to 10 when
					// nextCode reaches 511. It stays at maxCodeSize once 12 is reached.
					if (nextCode == (codeLimit - 1))
					{
						if (state.CodeSize != maxCodeSize)
						{
							state.CodeSize++;
						}
						state.CodeMask = (1 << state.CodeSize) - 1;
						codeLimit = 1 << state.CodeSize;
					}
				}
				// Keeps at least 2500 free bytes by growing the buffer by a quarter plus 1000.
				if (outputLength > (capacity - 0x9c4))
				{
					byte[] grown = new byte[(capacity + (capacity / 4)) + 0x3e8];
					Array.Copy(buffer, 0, grown, 0, capacity);
					capacity += capacity / 4;
					buffer = grown;
				}
			}
			arrlen[0] = outputLength;
			return buffer;
		}

		/// <summary>
		/// Reads four bytes big-endian, treating bytes past the end as zero. It then shifts so the
		/// CodeSize bits that start BitPosition bits into the current byte land at the bottom. With
		/// CodeSize 9 and BitPosition 0 the shift is 23, and the cursor then moves to bit 1 of the
		/// next byte.
		/// </summary>
		private static int ReadCode(byte[] data, BitState state)
		{
			int bits = data[state.BytePosition] & 0xff;
			bits = bits << 8;
			if ((state.BytePosition + 1) < data.Length)
			{
				bits |= data[state.BytePosition + 1] & 0xff;
			}
			bits = bits << 8;
			if ((state.BytePosition + 2) < data.Length)
			{
				bits |= data[state.BytePosition + 2] & 0xff;
			}
			bits = bits << 8;
			if ((state.BytePosition + 3) < data.Length)
			{
				bits |= data[state.BytePosition + 3] & 0xff;
			}
			int shift = 0x20 - state.CodeSize - state.BitPosition;
			bits = bits >> shift;
			int code = bits & state.CodeMask;
			state.BitPosition = (short) (state.BitPosition + (state.CodeSize - 8));
			state.BytePosition++;
			while (state.BitPosition > 7)
			{
				state.BitPosition = (short) (state.BitPosition - 8);
				state.BytePosition++;
			}
			state.BitsRemaining -= state.CodeSize;
			return code;
		}

		internal static byte[] Encode(byte[] data)
		{
			int[] arrlen = new int[1];
			byte[] encoded = EncodeCore(data, arrlen);
			if (arrlen[0] < encoded.Length)
			{
				byte[] buffer = new byte[arrlen[0]];
				Array.Copy(encoded, 0, buffer, 0, arrlen[0]);
				return buffer;
			}
			return encoded;
		}

		private static int maxCodeSize = 12;

		/// <summary>
		/// Null data throws, and empty data throws IndexOutOfRangeException at data[0]. Each input
		/// byte either extends the current prefix along a trie child, or causes the prefix code to
		/// be emitted and prefix + byte to be added as a new entry.
		/// </summary>
		internal static byte[] EncodeCore(byte[] data, int[] arrlen)
		{
			List<byte> list = new List<byte>();
			TrieNode[] table = new TrieNode[4197];
			int num;
			for (num = 0; num < 0x1001; num++)
			{
				table[num] = new TrieNode();
			}
			ResetTable(table);
			BitState state = new BitState();
			int nextCode = 0x102;
			state.BitPosition = 0;
			state.CodeSize = 9;
			int codeLimit = 1 << state.CodeSize;
			byte[] buffer = new byte[0x834];
			for (int i = 0; i < buffer.Length; i++)
			{
				buffer[i] = 0;
			}
			WriteCode(buffer, 0x100, state, list);
			int index = 0;
			short prefix = data[index++];
			while (index < data.Length)
			{
				short child;
				short follower = data[index++];
				if ((child = FindChild(prefix, follower, table)) < 0)
				{
					WriteCode(buffer, prefix, state, list);
					nextCode = AddEntry(child, prefix, follower, (short) nextCode, table);
					// When the next code no longer fits, the width grows; at 12 bits, a clear code
					// is written instead and the table is reset. Capping the 12-bit limit at 0xff0
					// makes that reset happen before the table reaches 4096 entries.
					if (nextCode >= codeLimit)
					{
						if (state.CodeSize != 12)
						{
							state.CodeSize++;
						}
						else
						{
							WriteCode(buffer, 0x100, state, list);
							state.CodeSize = 9;
							nextCode = 0x102;
							ResetTable(table);
						}
						codeLimit = 1 << state.CodeSize;
						if (codeLimit == 0x1000)
						{
							codeLimit = 0xff0;
						}
					}
					prefix = follower;
				}
				else
				{
					prefix = child;
				}
			}
			// The code count advances once more after the last prefix, so the end code is written
			// at the width that follows that final entry.
			WriteCode(buffer, prefix, state, list);
			if ((++nextCode) == codeLimit)
			{
				if (state.CodeSize != 12)
				{
					state.CodeSize++;
				}
			}
			WriteCode(buffer, 0x101, state, list);
			// Flushes the whole bytes plus any partly filled byte left in the strip buffer.
			int byteCount = state.BitPosition >> 3;
			if ((state.BitPosition & 7) != 0)
			{
				byteCount++;
			}
			for (int j = 0; j < byteCount; j++)
			{
				list.Add(buffer[j]);
			}
			byte[] array = list.ToArray();
			arrlen[0] = array.Length;
			return array;
		}

		private static void ResetTable(TrieNode[] stringTable)
		{
			for (int i = 0; i < 0x1001; i++)
			{
				stringTable[i].FirstChild = -1;
				stringTable[i].NextSibling = -1;
				stringTable[i].Suffix = -1;
			}
		}

		/// <summary>
		/// Links the new code either as the root's first child (when pred is -1) or after the
		/// sibling whose negated index FindChild returned. It records the code's byte and returns
		/// the next free code.
		/// </summary>
		private static short AddEntry(short pred, short root, short follow, short nextFree, TrieNode[] stringTable)
		{
			if (pred == -1)
			{
				stringTable[root].FirstChild = nextFree;
			}
			else
			{
				stringTable[-pred].NextSibling = nextFree;
			}
			if (nextFree < 0x1000)
			{
				stringTable[nextFree].Suffix = (sbyte) follow;
			}
			return (short) ++nextFree;
		}

		/// <summary>
		/// Walks parent's child list and returns the matching child. It returns -1 if parent has no
		/// children, or the negated last sibling so AddEntry can append after it. Child codes are
		/// at least 258, so a negated sibling is always below -1.
		/// </summary>
		private static short FindChild(short parent, short follower, TrieNode[] stringTable)
		{
			short current = stringTable[parent].FirstChild;
			if (current < 0)
			{
				return -1;
			}
			short last;
			do
			{
				// Suffix is stored as sbyte, so it is cast back to byte before being compared with
				// the 0-255 follower.
				if ((byte)stringTable[current].Suffix == follower)
				{
					return current;
				}
				last = current;
			}
			while ((current = stringTable[current].NextSibling) >= 0);
			return (short) -last;
		}

		/// <summary>
		/// Here BitPosition counts bits from the start of the strip buffer. Once 1000 whole bytes
		/// are filled, they are moved to output, the partial byte is carried to index 0 and the
		/// rest is cleared.
		/// </summary>
		private static int WriteCode(byte[] stripBuffer, short code, BitState state, List<byte> output)
		{
			int byteCount;
			int i;
			if ((state.BitPosition >> 3) >= 0x3e8)
			{
				byteCount = state.BitPosition >> 3;
				for (i = 0; i < byteCount; i++)
				{
					output.Add(stripBuffer[i]);
				}
				state.BitPosition = (short) (state.BitPosition & 7);
				if (state.BitPosition != 0)
				{
					stripBuffer[0] = stripBuffer[byteCount];
					stripBuffer[0] = (byte) (stripBuffer[0] & (0xff00 >> state.BitPosition));
				}
				else
				{
					stripBuffer[0] = 0;
				}
				for (int j = 1; j < 0x3e9; j++)
				{
					stripBuffer[j] = 0;
				}
			}
			int byteIndex = state.BitPosition >> 3;
			int bitShift = state.BitPosition & 7;
			// A code is split MSB-first over up to three bytes; the first is ORed into the partly
			// filled byte and the later ones are assigned. For code 256 at 9 bits starting at bit
			// 0, the first byte gets 0x80 and the second 0x00.
			stripBuffer[byteIndex] = (byte) (stripBuffer[byteIndex] | ((byte) (code << (0x10 - state.CodeSize) >> (bitShift + 8))));
			byteIndex++;
			bitShift = 8 - (state.BitPosition & 7);
			stripBuffer[byteIndex] = (byte) (code << (0x10 - state.CodeSize + bitShift) >> 8);
			if ((bitShift += 8) < state.CodeSize)
			{
				byteIndex++;
				stripBuffer[byteIndex] = (byte) (code << (0x10 - state.CodeSize + bitShift) >> 8);
			}
			state.BitPosition = (short) (state.BitPosition + state.CodeSize);
			return 0;
		}
	}

	/// <summary>
	/// Decoder table entry: the last byte of the string, the code of the string without that byte
	/// (-1 for single bytes), and the string length.
	/// </summary>
	internal class LzwEntry
	{
		internal byte Character;
		internal int PrefixCode;
		internal int Length;
	}

	/// <summary>
	/// Bit cursor shared with the callers. The decoder uses BytePosition plus a BitPosition of 0-7,
	/// while the encoder uses BitPosition alone as a bit count into its strip buffer.
	/// </summary>
	internal class BitState
	{
		internal int BitsRemaining;
		internal int CodeMask;
		internal short CodeSize;
		internal int BitPosition;
		internal int Padding;
		internal int BytePosition;
	}

	/// <summary>
	/// Encoder trie node: the first child code, the next sibling code (-1 for none) and the byte
	/// that extends the parent string.
	/// </summary>
	internal class TrieNode
	{
		internal short FirstChild;
		internal short NextSibling;
		internal sbyte Suffix;
	}
}
