/*
 * Codes a packed 1-bit image into an adaptive binary arithmetic-coded byte stream held in an
 * EncoderState. EncodeGeneric walks the rows, builds a 16-bit context for each pixel from its
 * neighbours in the current row and the two rows above, and passes each pixel to EncodeBit.
 * EncodeBit narrows the interval using QeEntry.Table and updates the shared contexts array.
 * Renormalize and PutByte move finished bytes into the state's chunks, and Flush ends the stream
 * after the last EncodeBit.
 */
using System;

namespace ImageConversion
{
    internal class ArithmeticEncoder
    {
		/// <summary>
		/// Context slot EncodeGeneric uses for the per-row typical-prediction bit.
		/// </summary>
		internal const uint ContextBase = 39717u;
		internal static void EncodeGeneric(EncoderState state, byte[] data, int width, int height, bool typicalPrediction)
		{
			// Bytes are packed big-endian into 32-bit words, so each row must start on a 4-byte
			// boundary; if the length is not a multiple of 4, the read past the end throws on the
			// last word and is caught, leaving that word with only the bytes already added.
			uint[] words = new uint[(data.Length + 3) / 4];
			int k;
			for (k = 0; k < words.Length; k++) {
				try {
					words [k] = (uint)((uint)data [k * 4] << 24);
					words [k] += (uint)((uint)data [k * 4 + 1] << 16);
					words [k] += (uint)((uint)data [k * 4 + 2] << 8);
					words [k] += (uint)data [k * 4 + 3];
				} catch (Exception) {
				}
			}
			byte[] contexts = state.contexts;
			// Words per row, rounded up: a width of 100 gives 4 words.
			uint stride = (uint)((width + 31) / 32);
			uint strideBytes = stride * 4u;
			byte ltp = 0;
			byte sltp = 0;
			for (int row = 0; row < height; row++) {
				int col = 0;
				uint zero = 0u;
				ushort line2;
				ushort line1;
				ushort line0;
				uint above2;
				uint above1;
				uint current = above2 = (above1 = zero);
				if (row >= 2) {
					above2 = words [(int)((row - 2) * (int)stride)];
				}
				if (row >= 1) {
					above1 = words [(int)((row - 1) * (int)stride)];
					// A row equal to the one above is typical; sltp is 1 only when this status
					// differs from the previous row's, e.g. a typical row after an atypical one.
					if (typicalPrediction) {
						if (UintArrayComparer.CompareRanges (words, (int)(row * (int)stride), words, (int)((row - 1) * (int)stride), (int)stride) == 0) {
							sltp = (byte)(ltp ^ 1);
							ltp = 1;
						} else {
							sltp = ltp;
							ltp = 0;
						}
					}
				}
				if (typicalPrediction) {
					ArithmeticEncoder.EncodeBit (state, contexts, ContextBase, sltp);
					// Typical rows send only the flag bit and none of their pixels.
					if (ltp != 0) {
						continue;
					}
				}
				current = words [row * (int)stride];
				// Preloads 3 pixels of the row two above and 4 of the row above; after the shifts,
				// each register's top bit sits 3 and 4 columns ahead of the current pixel.
				line2 = (ushort)(above2 >> 29);
				line1 = (ushort)(above1 >> 28);
				above2 <<= 3;
				above1 <<= 4;
				line0 = 0;
				for (col = 0; col < width; col++) {
					// Context layout: 5 pixels from two rows above at bits 11-15, 7 from the row
					// above at bits 4-10, and 4 earlier pixels of this row at bits 0-3, so the
					// index stays below 65536.
					ushort context = (ushort)((int)line2 << 11 | (int)line1 << 4 | (int)line0);
					byte bit = (byte)((current & 2147483648u) >> 31);
					ArithmeticEncoder.EncodeBit (state, contexts, (uint)context, bit);
					line2 <<= 1;
					line1 <<= 1;
					line0 <<= 1;
					line2 |= (ushort)((above2 & 2147483648u) >> 31);
					line1 |= (ushort)((above1 & 2147483648u) >> 31);
					line0 |= (ushort)bit;
					int bitInWord = col % 32;
					// Each register reloads right after its last bit of a word is taken: the row
					// two above runs 3 columns ahead and reloads at bit 28, the row above at 27,
					// the current row at 31; past the row's last word, zeros are fed in.
					if (bitInWord == 28 && row >= 2) {
						uint nextWord = (uint)(col / 32 + 1);
						if (nextWord >= stride) {
							above2 = 0u;
						} else {
							above2 = words [(row - 2) * (int)stride + (int)nextWord];
						}
					} else {
						above2 <<= 1;
					}
					if (bitInWord == 27 && row >= 1) {
						uint nextWord = (uint)(col / 32 + 1);
						if (nextWord >= stride) {
							above1 = 0u;
						} else {
							above1 = words [(row - 1) * (int)stride + (int)nextWord];
						}
					} else {
						above1 <<= 1;
					}
					if (bitInWord == 31) {
						uint nextWord = (uint)(col / 32 + 1);
						if (nextWord >= stride) {
							current = 0u;
						} else {
							current = words [row * (int)stride + (int)nextWord];
						}
					} else {
						current <<= 1;
					}
					// Keeps only the most recent 5, 7 and 4 pixels of each line.
					line2 &= 31;
					line1 &= 127;
					line0 &= 15;
				}
			}
		}
		internal static void EncodeBit(EncoderState state, byte[] contexts, uint context, byte bit)
		{
			byte index = contexts [(int)context];
			ushort qe = QeEntry.Table [(int)index].qe;
			// States up to 46 treat 0 as the more probable value; higher states treat 1 as more
			// probable.
			byte mps = (index <= 46) ? (byte)0 : (byte)1;
			if (bit == mps) {
				state.range -= qe;
				// If the top range bit is still set, no renormalization and no state change are
				// needed, so the method returns after adding qe to low.
				if ((state.range & 32768) == 0) {
					// When the remaining range is smaller than qe, the sub-intervals swap, so the
					// more probable symbol gets the larger one.
					if (state.range < qe) {
						state.range = qe;
					} else {
						state.low += (uint)qe;
					}
					contexts [(int)context] = QeEntry.Table [(int)index].nextIndexMps;
				} else {
					state.low += (uint)qe;
					return;
				}
			} else {
				state.range -= qe;
				if (state.range < qe) {
					state.low += (uint)qe;
				} else {
					state.range = qe;
				}
				contexts [(int)context] = QeEntry.Table [(int)index].nextIndexLps;
			}
			// Doubles range and low until the top range bit is set again; when bitCounter reaches
			// zero, Renormalize moves a byte out of low.
			do {
				state.range = (ushort)(state.range << 1);
				state.low <<= 1;
				state.bitCounter -= 1;
				if (state.bitCounter == 0) {
					ArithmeticEncoder.Renormalize (state);
				}
			} while ((state.range & 32768) == 0);
		}
		/// <summary>
		/// Sets the low 16 bits of low and takes 32768 back off if that passes low + range. Two
		/// shift-and-byte steps empty the register, then it writes the pending byte, a 255 unless
		/// the byte already was one, and a closing 172.
		/// </summary>
		internal static void Flush(EncoderState state)
		{
			uint limit = state.low + (uint)state.range;
			state.low |= 65535u;
			if (state.low >= limit) {
				state.low -= 32768u;
			}
			state.low <<= (int)state.bitCounter;
			ArithmeticEncoder.Renormalize (state);
			state.low <<= (int)state.bitCounter;
			ArithmeticEncoder.Renormalize (state);
			ArithmeticEncoder.PutByte (state);
			if (state.pendingByte != 255) {
				state.pendingByte = byte.MaxValue;
				ArithmeticEncoder.PutByte (state);
			}
			state.pendingByte = 172;
			ArithmeticEncoder.PutByte (state);
		}
		/// <summary>
		/// Each branch first writes the previous pending byte, but not while byteCount is still -1
		/// after Reset, and then takes the top bits of low as the new pending byte.
		/// </summary>
		internal static void Renormalize(EncoderState state)
		{
			// After a 255 byte, the next byte holds only 7 bits: low >> 20 with bitCounter 7.
			if (state.pendingByte == 255) {
				if (state.byteCount >= 0) {
					ArithmeticEncoder.PutByte (state);
				}
				state.pendingByte = (byte)(state.low >> 20);
				state.byteCount++;
				state.low &= 1048575u;
				state.bitCounter = 7;
				return;
			}
			// Bit 27 of low is the carry; below 2^27 there is none, and 8 bits are taken with low
			// >> 19.
			if (state.low < 134217728u) {
				if (state.byteCount >= 0) {
					ArithmeticEncoder.PutByte (state);
				}
				state.pendingByte = (byte)(state.low >> 19);
				state.byteCount++;
				state.low &= 524287u;
				state.bitCounter = 8;
				return;
			}
			// The carry is added to the pending byte; if it becomes 255, the carry bit is cleared
			// and the next byte is cut to 7 bits.
			state.pendingByte += 1;
			if (state.pendingByte != 255) {
				if (state.byteCount >= 0) {
					ArithmeticEncoder.PutByte (state);
				}
				state.pendingByte = (byte)(state.low >> 19);
				state.byteCount++;
				state.low &= 524287u;
				state.bitCounter = 8;
				return;
			}
			state.low &= 134217727u;
			if (state.byteCount >= 0) {
				ArithmeticEncoder.PutByte (state);
			}
			state.pendingByte = (byte)(state.low >> 20);
			state.byteCount++;
			state.low &= 1048575u;
			state.bitCounter = 7;
		}
		/// <summary>
		/// A full chunk moves to chunks only when the next byte arrives, so the final partial chunk
		/// stays in currentChunk with chunkPosition bytes used.
		/// </summary>
		internal static void PutByte(EncoderState state)
		{
			if (state.chunkPosition == EncoderState.ChunkSize) {
				state.chunks.Add (state.currentChunk);
				state.currentChunk = new byte[EncoderState.ChunkSize];
				state.chunkPosition = 0;
			}
			byte[] chunk = state.currentChunk;
			int position = state.chunkPosition;
			state.chunkPosition = position + 1;
			chunk [position] = state.pendingByte;
		}
    }
}
