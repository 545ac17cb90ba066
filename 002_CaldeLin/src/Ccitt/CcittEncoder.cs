/*
 * Encodes a packed 1-bit-per-pixel bitmap into CCITT fax bit streams, either with every row
 * run-length coded, every row coded against the row above, or a mix of the two. Each Encode method
 * sets up its own EncoderState through InitializeState. It turns every row into a list of
 * colour-change positions with FindChangingElements, then picks codes for runs or row-to-row
 * differences, using GetRunCode for run lengths. WriteBits packs those codes into 16-bit words,
 * and FlushCodes moves finished words into a memory stream whose whole content is returned.
 * CodeLength must be set before each WriteBits call, and a failed write makes the method return
 * null.
 */
using System;
using CaldeLin.Imaging.Basic.IO;
using System.IO;

namespace Ccitt
{
	/// <summary>
	/// Mutable packing state owned by one Encode call and handed to WriteBits, AlignToByte,
	/// FlushCodes and GetRunCode.
	/// </summary>
	internal class EncoderState
	{
		/// <summary>
		/// Byte lookup applied to every output byte in FlushCodes; the encoders fill it so entry i
		/// holds i, which passes bytes through unchanged.
		/// </summary>
		internal int[] ReversedBytes;

		/// <summary>
		/// Free bit positions left in CodeWords[WordIndex]; 16 means the word is empty, and codes
		/// fill each word from its high bit downward.
		/// </summary>
		internal int BitsRemaining;

		/// <summary>
		/// Bit length of the code passed to the next WriteBits call; GetRunCode sets it as a side
		/// effect, and WriteBits overwrites it when a code spans two words, so it is set again
		/// before every write.
		/// </summary>
		internal int CodeLength;

		/// <summary>
		/// WriteBits ORs codes into these words, so any word it touches must already be zero.
		/// </summary>
		internal short[] CodeWords;

		/// <summary>
		/// Staging buffer where FlushCodes lays out words as bytes, high byte first, before writing
		/// them.
		/// </summary>
		internal byte[] OutputBytes;

		/// <summary>
		/// Word currently being filled; all words below it are complete.
		/// </summary>
		internal int WordIndex;

		internal HuffmanTables Tables;
	}

	internal class CcittEncoder
	{
		/// <summary>
		/// Codes each row as alternating white and black runs, always starting with white. Each row
		/// is flushed on its own, so every row's bits end on a byte boundary padded with zero bits.
		/// </summary>
		internal static byte[] Encode1D(byte[] data, BitmapInfo info, bool byteAlign, bool writeEol)
		{
			FileIOMgr output = new FileIOMgr(new MemoryStream());
			EncoderState state = new EncoderState();
			CcittEncoder.InitializeState(state);
			state.ReversedBytes = new int[256];
			for (int i = 0; i < 256; i++)
			{
				state.ReversedBytes[i] = (byte)i;
			}
			for (int i = 0; i < 5000; i++)
			{
				state.CodeWords[i] = 0;
			}
			state.BitsRemaining = 16;
			state.WordIndex = 0;
			// FindChangingElements writes at most Width + 6 entries per row, so this size leaves
			// ample room.
			int[] changes = new int[info.Width * 5 + 400];
			int row = 0;
			while (row < info.Height)
			{
				if (writeEol)
				{
					// The 12-bit code 000000000001 is the end-of-line code written before each
					// row.
					state.CodeLength = 12;
					CcittEncoder.WriteBits(1, state);
				}
				// Passing !BlackIsZero makes the scan treat whichever bit value means black as the
				// run target.
				int result = CcittEncoder.FindChangingElements(changes, data, row * info.BytesPerRow, info.BytesPerRow, info.Width, !info.BlackIsZero);
				if (result < 0)
				{
					return null;
				}
				int position = 0;
				int color = 0;
				// Entry 0 holds the list size, so run ends start at entry 1. A row beginning with
				// black has 0 there, which yields a zero-length white run first.
				int index = 1;
				do
				{
					int run = changes[index++] - position;
					// Clamping keeps position from passing Width even if a change entry lies
					// beyond it.
					if (position + run > info.Width)
					{
						run = info.Width - position;
					}
					position += run;
					// Runs of 64 or more use makeup codes for a multiple of 64, capped at 2560.
					// For example, 3000 emits 2560, then 384, then a terminating code for 56.
					while (run >= 64)
					{
						int makeup = run & 65472;
						if (makeup > 2560)
						{
							makeup = 2560;
						}
						CcittEncoder.WriteBits(CcittEncoder.GetRunCode(state, color, makeup), state);
						run -= makeup;
					}
					// What remains is 0–63 and gets a terminating code, so a run of exactly 64
					// emits a makeup code for 64 and a terminating code for 0.
					run &= 63;
					CcittEncoder.WriteBits(CcittEncoder.GetRunCode(state, color, run), state);
					color ^= 1;
				}
				while (position < info.Width);
				// Mode 3 writes only the bytes that hold bits and then restarts at word 0 with 16
				// free bits. For example, WordIndex 2 with 10 bits free writes 5 bytes.
				result = CcittEncoder.FlushCodes(output, 3, 0, state, 0);
				if (result < 0)
				{
					return null;
				}
				// The flush does not clear words, and WriteBits ORs into them, so the words reused
				// by the next row are zeroed here.
				for (int i = 0; i < 1000; i++)
				{
					state.CodeWords[i] = 0;
				}
				row++;
				if (byteAlign)
				{
					CcittEncoder.AlignToByte(state);
				}
			}
			byte[] bytes = new byte[output.Length];
			output.SeekBegin(0L);
			output.ReadBytes(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Codes each row against the previous row, starting from an all-white reference, with no
		/// per-row mode tag. The stream ends with two end-of-line codes.
		/// </summary>
		internal static byte[] Encode2D(byte[] data, BitmapInfo info, bool byteAlign, bool writeEol)
		{
			FileIOMgr output = new FileIOMgr(new MemoryStream());
			EncoderState state = new EncoderState();
			CcittEncoder.InitializeState(state);
			state.ReversedBytes = new int[256];
			for (int i = 0; i < 256; i++)
			{
				state.ReversedBytes[i] = (byte)i;
			}
			for (int i = 0; i < 5000; i++)
			{
				state.CodeWords[i] = 0;
			}
			state.BitsRemaining = 16;
			state.WordIndex = 0;
			byte[] whiteLine = new byte[info.BytesPerRow + 100];
			int[] referenceChanges = new int[info.Width * 5 + 400];
			int[] currentChanges = new int[info.Width * 5 + 400];
			// Filling with 0xFF when black is 0, or 0 otherwise, makes every pixel white. Its
			// change list then holds only the sentinels, and its size is 24.
			for (int i = 0; i < info.BytesPerRow + 1; i++)
			{
				whiteLine[i] = info.BlackIsZero ? byte.MaxValue : (byte)0;
			}
			int changeBytes = 0;
			int result = CcittEncoder.FindChangingElements(currentChanges, whiteLine, 0, info.BytesPerRow, info.Width, !info.BlackIsZero);
			if (result < 0)
			{
				return null;
			}
			if (result > 0)
			{
				changeBytes = result;
			}
			int refIndex = 1;
			int curIndex = 1;
			int position = 0;
			int color = 0;
			int row = 0;
			int firstBlock = 1;
			while (row < info.Height)
			{
				if (writeEol)
				{
					state.CodeLength = 12;
					CcittEncoder.WriteBits(1, state);
				}
				// changeBytes / 4 is the number of entries used, counting entry 0 and the
				// sentinels, so the last row's list becomes the reference.
				Array.Copy(currentChanges, 0, referenceChanges, 0, changeBytes / 4);
				color = 0;
				result = CcittEncoder.FindChangingElements(currentChanges, data, row * info.BytesPerRow, info.BytesPerRow, info.Width, !info.BlackIsZero);
				if (result > 0)
				{
					changeBytes = result;
				}
				row++;
				refIndex = 1;
				curIndex = 1;
				position = 0;
				while (position < info.Width)
				{
					if (referenceChanges[refIndex] == 0 && referenceChanges[refIndex + 1] == 0)
					{
						refIndex += 2;
					}
					// b1 and b2 are the next two reference changes and a1 is the next change on
					// this row. Stepping refIndex keeps b1 on changes into the colour opposite the
					// current one: odd entries for white, even entries for black.
					int b1 = referenceChanges[refIndex++];
					int b2 = referenceChanges[refIndex];
					int a1 = currentChanges[curIndex];
					// Pass mode (0001) applies when b2 lies left of a1. The colour flip here
					// cancels the one at the loop end, so the colour stays unchanged while a0
					// moves to b2.
					if (b2 < a1 && b2 >= b1)
					{
						refIndex--;
						state.CodeLength = 4;
						CcittEncoder.WriteBits(1, state);
						color ^= 1;
						position = b2;
					}
					else if (b1 == a1)
					{
						// Vertical modes code only the offset when a1 is within three pixels of
						// b1. Equal is coded 1. a1 right by 1–3 is coded 011, 000011 or 0000011,
						// and a1 left by 1–3 is coded 010, 000010 or 0000010.
						state.CodeLength = 1;
						CcittEncoder.WriteBits(1, state);
						position = a1;
						curIndex++;
					}
					else if (b1 == a1 - 1)
					{
						state.CodeLength = 3;
						CcittEncoder.WriteBits(3, state);
						position = a1;
						curIndex++;
					}
					else if (b1 == a1 - 2)
					{
						state.CodeLength = 6;
						CcittEncoder.WriteBits(3, state);
						position = a1;
						curIndex++;
					}
					else if (b1 == a1 - 3)
					{
						state.CodeLength = 7;
						CcittEncoder.WriteBits(3, state);
						position = a1;
						curIndex++;
					}
					else if (b1 == a1 + 1)
					{
						state.CodeLength = 3;
						CcittEncoder.WriteBits(2, state);
						position = a1;
						curIndex++;
					}
					else if (b1 == a1 + 2)
					{
						state.CodeLength = 6;
						CcittEncoder.WriteBits(2, state);
						position = a1;
						// When b1 lies two or three pixels right of a1, the reference change
						// before b1 may still lie right of a1. The index steps back one pair, and
						// the forward scan below then decides. With an offset of one, that change
						// is at most a1 and would be skipped anyway.
						refIndex -= 2;
						curIndex++;
					}
					else if (b1 == a1 + 3)
					{
						state.CodeLength = 7;
						CcittEncoder.WriteBits(2, state);
						position = a1;
						refIndex -= 2;
						curIndex++;
					}
					else
					{
						// Horizontal mode writes 001, then the run from a0 to a1 in the current
						// colour and the run from a1 to a2 in the other colour.
						state.CodeLength = 3;
						CcittEncoder.WriteBits(1, state);
						int code;
						int run = a1 - position;
						if (position + run > info.Width)
						{
							run = info.Width - position;
						}
						position += run;
						while (run >= 64)
						{
							// Clearing the low six bits here matches run & -64 below.
							int makeup = (int)(run & 4294967232u);
							if (makeup > 2560)
							{
								makeup = 2560;
							}
							code = CcittEncoder.GetRunCode(state, color, makeup);
							CcittEncoder.WriteBits(code, state);
							run -= makeup;
						}
						run &= 63;
						code = CcittEncoder.GetRunCode(state, color, run);
						CcittEncoder.WriteBits(code, state);
						// This flip gives the second run the opposite colour, and the flip at the
						// loop end restores a0's colour, since a2 starts a run of the same colour
						// as a0.
						color ^= 1;
						curIndex++;
						run = currentChanges[curIndex++] - position;
						if (position + run > info.Width)
						{
							run = info.Width - position;
						}
						position += run;
						while (run >= 64)
						{
							int makeup = run & -64;
							if (makeup > 2560)
							{
								makeup = 2560;
							}
							code = CcittEncoder.GetRunCode(state, color, makeup);
							CcittEncoder.WriteBits(code, state);
							run -= makeup;
						}
						run &= 63;
						code = CcittEncoder.GetRunCode(state, color, run);
						CcittEncoder.WriteBits(code, state);
						// Undoing the post-increment returns refIndex to b1's parity, matching the
						// unchanged net colour.
						refIndex--;
					}
					// Mode 4 writes the complete words and carries the partly filled word to word
					// 0 with BitsRemaining untouched, so packing continues mid-word.
					if (state.WordIndex >= 1000)
					{
						result = CcittEncoder.FlushCodes(output, 4, 0, state, firstBlock);
						if (result < 0)
						{
							return null;
						}
						firstBlock = 0;
					}
					color ^= 1;
					// The step-backs above can push refIndex below 1; adding 2 keeps its parity.
					while (refIndex < 1)
					{
						refIndex += 2;
					}
					// Skipping pairs finds the first reference change right of a0 with the right
					// parity. The width + 2 sentinels stop the scan because position never exceeds
					// Width.
					while (referenceChanges[refIndex] <= position)
					{
						refIndex += 2;
					}
				}
				if (byteAlign)
				{
					CcittEncoder.AlignToByte(state);
				}
			}
			state.CodeLength = 12;
			CcittEncoder.WriteBits(1, state);
			state.CodeLength = 12;
			CcittEncoder.WriteBits(1, state);
			// includePartial 1 also writes the last, partly filled word, padded with zero bits.
			result = CcittEncoder.FlushCodes(output, 4, 1, state, firstBlock);
			if (result < 0)
			{
				return null;
			}
			byte[] bytes = new byte[output.Length];
			output.SeekBegin(0L);
			output.ReadBytes(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Every period-th row is run-length coded after an end-of-line code and a 1 bit. The rest
		/// are coded against the row above after an end-of-line code and a 0 bit.
		/// </summary>
		internal static byte[] EncodeMixed(byte[] data, BitmapInfo info, int kFactor, bool byteAlign)
		{
			FileIOMgr output = new FileIOMgr(new MemoryStream());
			EncoderState state = new EncoderState();
			CcittEncoder.InitializeState(state);
			state.ReversedBytes = new int[256];
			for (int i = 0; i < 256; i++)
			{
				state.ReversedBytes[i] = (byte)i;
			}
			for (int i = 0; i < 5000; i++)
			{
				state.CodeWords[i] = 0;
			}
			state.BitsRemaining = 16;
			state.WordIndex = 0;
			int[] referenceChanges = new int[info.Width * 5 + 400];
			int[] currentChanges = new int[info.Width * 5 + 400];
			int firstBlock = 1;
			int changeBytes = 0;
			int result = 0;
			int color = 0;
			int row = 0;
			// A kFactor of 1 or less becomes 2. For example, with kFactor 4, rows 0, 4 and 8 are
			// run-length coded and the rows between them are coded against the row above.
			int period = ((kFactor <= 1) ? 2 : kFactor);
			while (row < info.Height)
			{
				if (row % period == 0)
				{
					state.CodeLength = 12;
					CcittEncoder.WriteBits(1, state);
					state.CodeLength = 1;
					CcittEncoder.WriteBits(1, state);
					result = CcittEncoder.FindChangingElements(referenceChanges, data, row * info.BytesPerRow, info.BytesPerRow, info.Width, !info.BlackIsZero);
					if (result < 0)
					{
						return null;
					}
					int position = 0;
					// The same row is scanned twice. referenceChanges drives the runs below, and
					// currentChanges becomes the reference for the next row through the copy in
					// the other branch.
					result = CcittEncoder.FindChangingElements(currentChanges, data, row * info.BytesPerRow, info.BytesPerRow, info.Width, !info.BlackIsZero);
					if (result > 0)
					{
						changeBytes = result;
					}
					color = 0;
					int index = 1;
					do
					{
						int run = referenceChanges[index++] - position;
						if (position + run > info.Width)
						{
							run = info.Width - position;
						}
						position += run;
						while (run >= 64)
						{
							int makeup = run & 65472;
							if (makeup > 2560)
							{
								makeup = 2560;
							}
							CcittEncoder.WriteBits(CcittEncoder.GetRunCode(state, color, makeup), state);
							run -= makeup;
						}
						run &= 63;
						CcittEncoder.WriteBits(CcittEncoder.GetRunCode(state, color, run), state);
						// Unlike Encode1D, this branch shares the word buffer across rows and
						// flushes it only at 1000 words.
						if (state.WordIndex >= 1000)
						{
							result = CcittEncoder.FlushCodes(output, 4, 0, state, firstBlock);
							if (result < 0)
							{
								return null;
							}
							firstBlock = 0;
						}
						color ^= 1;
					}
					while (position < info.Width);
				}
				else
				{
					state.CodeLength = 12;
					CcittEncoder.WriteBits(1, state);
					state.CodeLength = 1;
					CcittEncoder.WriteBits(0, state);
					Array.Copy(currentChanges, 0, referenceChanges, 0, changeBytes / 4);
					color = 0;
					result = CcittEncoder.FindChangingElements(currentChanges, data, row * info.BytesPerRow, info.BytesPerRow, info.Width, !info.BlackIsZero);
					if (result > 0)
					{
						changeBytes = result;
					}
					int refIndex = 1;
					int curIndex = 1;
					int position = 0;
					while (position < info.Width)
					{
						if (referenceChanges[refIndex] == 0 && referenceChanges[refIndex + 1] == 0)
						{
							refIndex += 2;
						}
						int b1 = referenceChanges[refIndex++];
						int b2 = referenceChanges[refIndex];
						int a1 = currentChanges[curIndex];
						if (b2 < a1 && b2 >= b1)
						{
							refIndex--;
							state.CodeLength = 4;
							CcittEncoder.WriteBits(1, state);
							color ^= 1;
							position = b2;
						}
						else if (b1 == a1)
						{
							state.CodeLength = 1;
							CcittEncoder.WriteBits(1, state);
							position = a1;
							curIndex++;
						}
						else if (b1 == a1 - 1)
						{
							state.CodeLength = 3;
							CcittEncoder.WriteBits(3, state);
							position = a1;
							curIndex++;
						}
						else if (b1 == a1 - 2)
						{
							state.CodeLength = 6;
							CcittEncoder.WriteBits(3, state);
							position = a1;
							curIndex++;
						}
						else if (b1 == a1 - 3)
						{
							state.CodeLength = 7;
							CcittEncoder.WriteBits(3, state);
							position = a1;
							curIndex++;
						}
						else if (b1 == a1 + 1)
						{
							state.CodeLength = 3;
							CcittEncoder.WriteBits(2, state);
							position = a1;
							curIndex++;
						}
						else if (b1 == a1 + 2)
						{
							state.CodeLength = 6;
							CcittEncoder.WriteBits(2, state);
							position = a1;
							refIndex -= 2;
							curIndex++;
						}
						else if (b1 == a1 + 3)
						{
							state.CodeLength = 7;
							CcittEncoder.WriteBits(2, state);
							position = a1;
							refIndex -= 2;
							curIndex++;
						}
						else
						{
							state.CodeLength = 3;
							CcittEncoder.WriteBits(1, state);
							int code;
							int run = a1 - position;
							if (position + run > info.Width)
							{
								run = info.Width - position;
							}
							position += run;
							while (run >= 64)
							{
								int makeup = (int)(run & 4294967232u);
								if (makeup > 2560)
								{
									makeup = 2560;
								}
								code = CcittEncoder.GetRunCode(state, color, makeup);
								CcittEncoder.WriteBits(code, state);
								run -= makeup;
							}
							run &= 63;
							code = CcittEncoder.GetRunCode(state, color, run);
							CcittEncoder.WriteBits(code, state);
							color ^= 1;
							curIndex++;
							run = currentChanges[curIndex++] - position;
							if (position + run > info.Width)
							{
								run = info.Width - position;
							}
							position += run;
							while (run >= 64)
							{
								int makeup = run & -64;
								if (makeup > 2560)
								{
									makeup = 2560;
								}
								code = CcittEncoder.GetRunCode(state, color, makeup);
								CcittEncoder.WriteBits(code, state);
								run -= makeup;
							}
							run &= 63;
							code = CcittEncoder.GetRunCode(state, color, run);
							CcittEncoder.WriteBits(code, state);
							refIndex--;
						}
						if (state.WordIndex >= 1000)
						{
							result = CcittEncoder.FlushCodes(output, 4, 0, state, firstBlock);
							if (result < 0)
							{
								return null;
							}
							firstBlock = 0;
						}
						color ^= 1;
						while (refIndex < 1)
						{
							refIndex += 2;
						}
						while (referenceChanges[refIndex] <= position)
						{
							refIndex += 2;
						}
					}
				}
				row++;
				if (byteAlign)
				{
					CcittEncoder.AlignToByte(state);
				}
			}
			// The final flush writes the last partial word. No closing end-of-line pair is added
			// here.
			result = CcittEncoder.FlushCodes(output, 4, 1, state, firstBlock);
			if (result < 0)
			{
				return null;
			}
			byte[] bytes = new byte[output.Length];
			output.SeekBegin(0L);
			output.ReadBytes(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Records every pixel where the row switches between white and black, starting from white,
		/// followed by sentinels. It returns the entry count times four, which is also stored in
		/// entry 0.
		/// </summary>
		private static int FindChangingElements(int[] changes, byte[] data, int offset, int bytesPerRow, int width, bool invert)
		{
			int targetBit = invert ? 1 : 0;
			int count = 1;
			// A row starting with black records a change at 0, so the lists always begin with a
			// white run.
			bool inRun = (data[offset] >> 7 & 1) == targetBit;
			if (inRun)
			{
				changes[count++] = 0;
			}
			for (int byteIndex = 0; byteIndex < bytesPerRow; byteIndex++)
			{
				if (byteIndex * 8 > width)
				{
					break;
				}
				for (int bit = 0; bit < 8; bit++)
				{
					if (byteIndex * 8 + bit >= width)
					{
						break;
					}
					if ((data[offset + byteIndex] >> 7 - bit & 1) == targetBit)
					{
						if (!inRun)
						{
							changes[count++] = byteIndex * 8 + bit;
							inRun = true;
						}
					}
					else if (inRun)
					{
						changes[count++] = byteIndex * 8 + bit;
						inRun = false;
					}
				}
			}
			// These sentinels let b1, b2 and the forward scans read past the last real change
			// without leaving the row. For example, width 8 with pixels 00001111, black being 1,
			// gives 4, 8, 8, 8, 10, 10 and a return of 28.
			changes[count++] = width;
			changes[count++] = width;
			changes[count++] = width;
			changes[count++] = width + 2;
			changes[count++] = width + 2;
			changes[0] = count * 4;
			return changes[0];
		}

		/// <summary>
		/// Packs the low CodeLength bits of code at the high end of the free space. A code that
		/// does not fit splits, with its high bits ending this word and the rest starting the next.
		/// For example, 5 bits free with a 12-bit code puts 5 bits here and 7 bits in the next
		/// word, leaving 9 free.
		/// </summary>
		private static void WriteBits(int code, EncoderState state)
		{
			// An exact fit takes the split path: the next word receives code << 16, which
			// truncates to 0, and BitsRemaining returns to 16.
			if (state.BitsRemaining > state.CodeLength)
			{
				state.CodeWords[state.WordIndex] |= (short)(code << state.BitsRemaining - state.CodeLength);
				state.BitsRemaining -= state.CodeLength;
				return;
			}
			state.CodeWords[state.WordIndex] |= (short)(code >> state.CodeLength - state.BitsRemaining);
			state.CodeLength -= state.BitsRemaining;
			state.BitsRemaining = 16;
			state.CodeWords[state.WordIndex + 1] |= (short)(code << state.BitsRemaining - state.CodeLength);
			state.BitsRemaining -= state.CodeLength;
			state.WordIndex++;
		}

		/// <summary>
		/// 16 or 8 free bits already lie on a byte boundary. Fewer than 8 skip to the next word,
		/// and 9–15 skip to its low byte, so 11 free bits become 8.
		/// </summary>
		private static void AlignToByte(EncoderState state)
		{
			if (state.BitsRemaining == 16 || state.BitsRemaining == 8)
			{
				return;
			}
			if (state.BitsRemaining < 8)
			{
				state.BitsRemaining = 16;
				state.WordIndex++;
				return;
			}
			if (state.BitsRemaining < 16)
			{
				state.BitsRemaining = 8;
			}
		}

		/// <summary>
		/// Converts words to bytes and writes them. Modes 4, 33, 34 and 35 write whole words and
		/// carry the partial word over, while any other mode writes up to the last used byte and
		/// restarts empty. A short write returns -9.
		/// </summary>
		private static int FlushCodes(FileIOMgr output, int mode, int includePartial, EncoderState state, int firstBlock)
		{
			if (mode == 4 || mode == 33)
			{
				int byteIndex = 0;
				int wordIndex = 0;
				while (wordIndex < state.WordIndex + includePartial)
				{
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[(state.CodeWords[wordIndex] & 65280) >> 8 & 255];
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[state.CodeWords[wordIndex] & 255];
					wordIndex++;
				}
				// Mode 33 adds two fixed bytes and a 16-bit length equal to twice the number of
				// converted words.
				if (mode == 33)
				{
					byte marker = 254;
					output.WriteByte(marker);
					marker = 146;
					output.WriteByte(marker);
					short length = (short)(wordIndex << 1);
					output.WriteInt16(length);
				}
				int written = output.WriteBytes(state.OutputBytes, 0, wordIndex - includePartial << 1);
				if (written != wordIndex - includePartial << 1)
				{
					return -9;
				}
				if (includePartial != 0)
				{
					output.WriteBytes(state.OutputBytes, wordIndex - 1 << 1, 2);
				}
				// The partly filled word moves to slot 0, and the words after it are zeroed for
				// further OR packing.
				state.CodeWords[0] = state.CodeWords[state.WordIndex];
				for (int i = 1; i < state.WordIndex + 2; i++)
				{
					state.CodeWords[i] = 0;
				}
				state.WordIndex = 0;
				return 0;
			}
			else if (mode == 34 || mode == 35)
			{
				int byteIndex = 0;
				int wordIndex = 0;
				while (wordIndex < state.WordIndex + includePartial)
				{
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[(state.CodeWords[wordIndex] & 65280) >> 8 & 255];
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[state.CodeWords[wordIndex] & 255];
					wordIndex++;
				}
				int written = output.WriteBytes(state.OutputBytes, 0, wordIndex - includePartial << 1);
				if (written != wordIndex - includePartial << 1)
				{
					return -9;
				}
				if (includePartial != 0)
				{
					output.WriteBytes(state.OutputBytes, wordIndex - 1 << 1, 2);
				}
				state.CodeWords[0] = state.CodeWords[state.WordIndex];
				for (int i = 1; i < state.WordIndex + 2; i++)
				{
					state.CodeWords[i] = 0;
				}
				state.WordIndex = 0;
				return 0;
			}
			else
			{
				int byteIndex = 0;
				int count = 0;
				// Words 0 through WordIndex are converted, including the one being filled.
				while (count <= state.WordIndex)
				{
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[(state.CodeWords[count] & 65280) >> 8];
					state.OutputBytes[byteIndex++] = (byte)state.ReversedBytes[state.CodeWords[count] & 255];
					count++;
				}
				if (mode == 3)
				{
					// Unused trailing bytes are dropped: one when the low byte is empty, and two
					// when the whole word is empty.
					count = (state.WordIndex + 1) * 2;
					if (state.BitsRemaining >= 8)
					{
						count--;
					}
					if (state.BitsRemaining == 16)
					{
						count--;
					}
				}
				int written = output.WriteBytes(state.OutputBytes, 0, count);
				if (written != count)
				{
					return -9;
				}
				state.WordIndex = 0;
				state.BitsRemaining = 16;
				return 0;
			}
		}

		/// <summary>
		/// Allocates per-call buffers. The code tables are built on the first call and then shared
		/// by every later state.
		/// </summary>
		private static void InitializeState(EncoderState state)
		{
			state.CodeWords = new short[20100];
			state.OutputBytes = new byte[20000];
			if (CcittEncoder.sharedTables == null)
			{
				CcittEncoder.sharedTables = new HuffmanTables();
			}
			state.Tables = CcittEncoder.sharedTables;
		}

		/// <summary>
		/// Looks up the code and sets CodeLength as a side effect, so WriteBits must follow before
		/// any other lookup. Callers pass only 0–63 or multiples of 64 up to 2560, which are the
		/// entries Fill sets.
		/// </summary>
		private static int GetRunCode(EncoderState state, int color, int runLength)
		{
			int result;
			if (color != 0)
			{
				state.CodeLength = state.Tables.BlackCodes[runLength][1] & 65535;
				result = state.Tables.BlackCodes[runLength][0] & 65535;
			}
			else
			{
				state.CodeLength = state.Tables.WhiteCodes[runLength][1] & 65535;
				result = state.Tables.WhiteCodes[runLength][0] & 65535;
			}
			return result;
		}

		private static HuffmanTables sharedTables = null;
	}

	internal class HuffmanTables
	{
		/// <summary>
		/// Each array holds (code, bit length) pairs. The terminating arrays cover runs 0–63 in
		/// order, and the makeup arrays cover 64, 128 and so on.
		/// </summary>
		private static readonly short[] BlackTerminatingCodes =
		{
			55, 10, 2, 3, 3, 2, 2, 2, 3, 3, 3, 4, 2, 4, 3, 5,
			5, 6, 4, 6, 4, 7, 5, 7, 7, 7, 4, 8, 7, 8, 24, 9,
			23, 10, 24, 10, 8, 10, 103, 11, 104, 11, 108, 11, 55, 11, 40, 11,
			23, 11, 24, 11, 202, 12, 203, 12, 204, 12, 205, 12, 104, 12, 105, 12,
			106, 12, 107, 12, 210, 12, 211, 12, 212, 12, 213, 12, 214, 12, 215, 12,
			108, 12, 109, 12, 218, 12, 219, 12, 84, 12, 85, 12, 86, 12, 87, 12,
			100, 12, 101, 12, 82, 12, 83, 12, 36, 12, 55, 12, 56, 12, 39, 12,
			40, 12, 88, 12, 89, 12, 43, 12, 44, 12, 90, 12, 102, 12, 103, 12
		};

		private static readonly short[] BlackMakeupCodes =
		{
			15, 10, 200, 12, 201, 12, 91, 12, 51, 12, 52, 12, 53, 12, 108, 13,
			109, 13, 74, 13, 75, 13, 76, 13, 77, 13, 114, 13, 115, 13, 116, 13,
			117, 13, 118, 13, 119, 13, 82, 13, 83, 13, 84, 13, 85, 13, 90, 13,
			91, 13, 100, 13, 101, 13, 8, 11, 12, 11, 13, 11, 18, 12, 19, 12,
			20, 12, 21, 12, 22, 12, 23, 12, 28, 12, 29, 12, 30, 12, 31, 12
		};

		private static readonly short[] WhiteTerminatingCodes =
		{
			53, 8, 7, 6, 7, 4, 8, 4, 11, 4, 12, 4, 14, 4, 15, 4,
			19, 5, 20, 5, 7, 5, 8, 5, 8, 6, 3, 6, 52, 6, 53, 6,
			42, 6, 43, 6, 39, 7, 12, 7, 8, 7, 23, 7, 3, 7, 4, 7,
			40, 7, 43, 7, 19, 7, 36, 7, 24, 7, 2, 8, 3, 8, 26, 8,
			27, 8, 18, 8, 19, 8, 20, 8, 21, 8, 22, 8, 23, 8, 40, 8,
			41, 8, 42, 8, 43, 8, 44, 8, 45, 8, 4, 8, 5, 8, 10, 8,
			11, 8, 82, 8, 83, 8, 84, 8, 85, 8, 36, 8, 37, 8, 88, 8,
			89, 8, 90, 8, 91, 8, 74, 8, 75, 8, 50, 8, 51, 8, 52, 8
		};

		private static readonly short[] WhiteMakeupCodes =
		{
			27, 5, 18, 5, 23, 6, 55, 7, 54, 8, 55, 8, 100, 8, 101, 8,
			104, 8, 103, 8, 204, 9, 205, 9, 210, 9, 211, 9, 212, 9, 213, 9,
			214, 9, 215, 9, 216, 9, 217, 9, 218, 9, 219, 9, 152, 9, 153, 9,
			154, 9, 24, 6, 155, 9, 8, 11, 12, 11, 13, 11, 18, 12, 19, 12,
			20, 12, 21, 12, 22, 12, 23, 12, 28, 12, 29, 12, 30, 12, 31, 12
		};

		internal HuffmanTables()
		{
			// 2561 rows allow index 2560. Rows that Fill does not set keep code 0 and length 0.
			this.BlackCodes = new short[2561][];
			this.WhiteCodes = new short[2561][];
			for (int i = 0; i < 2561; i++)
			{
				this.BlackCodes[i] = new short[2];
				this.WhiteCodes[i] = new short[2];
			}
			HuffmanTables.Fill(this.BlackCodes, HuffmanTables.BlackTerminatingCodes, HuffmanTables.BlackMakeupCodes);
			HuffmanTables.Fill(this.WhiteCodes, HuffmanTables.WhiteTerminatingCodes, HuffmanTables.WhiteMakeupCodes);
		}

		private static void Fill(short[][] table, short[] terminating, short[] makeup)
		{
			for (int run = 0; run < 64; run++)
			{
				table[run][0] = terminating[run * 2];
				table[run][1] = terminating[run * 2 + 1];
			}
			for (int i = 0; i < makeup.Length / 2; i++)
			{
				// Makeup pair i goes to run (i + 1) × 64, so the 40 pairs fill runs 64 through
				// 2560.
				int run = (i + 1) * 64;
				table[run][0] = makeup[i * 2];
				table[run][1] = makeup[i * 2 + 1];
			}
		}

		internal short[][] BlackCodes;

		internal short[][] WhiteCodes;
	}

	internal class BitmapInfo
	{
		internal BitmapInfo(int width, int height, bool blackIsZero)
		{
			this.width = width;
			this.height = height;
			// Rows are whole bytes, with pixels read from bit 7 downward, so width 10 gives 2
			// bytes per row.
			this.bytesPerRow = (width + 7) / 8;
			this.blackIsZero = blackIsZero;
		}

		internal int Width
		{
			get
			{
				return this.width;
			}
		}

		internal int Height
		{
			get
			{
				return this.height;
			}
		}

		internal int BytesPerRow
		{
			get
			{
				return this.bytesPerRow;
			}
		}

		internal bool BlackIsZero
		{
			get
			{
				return this.blackIsZero;
			}
		}

		private int width;

		private int height;

		private int bytesPerRow;

		private bool blackIsZero;
	}
}
