/*
 * Holds the mutable state of one arithmetic-coding run: the interval registers, the pending output
 * byte with its counters, the output split into fixed-size chunks, and one probability state per
 * context. Reset must run before encoding, because the constructor leaves the registers at zero.
 */
using System.Collections.Generic;

namespace ImageConversion
{
    internal class EncoderState
    {
		internal const int BufferSize = 65536;
		internal const int ChunkSize = 20480;
		internal EncoderState()
		{
			this.contexts = new byte[65536];
			this.contextTables = new byte[13][];
			for (int i = 0; i < 13; i++) {
				this.contextTables [i] = new byte[512];
			}
		}
		internal static void Reset(EncoderState state)
		{
			state.contexts = new byte[65536];
			state.contextTables = new byte[13][];
			for (int i = 0; i < 13; i++) {
				state.contextTables [i] = new byte[512];
			}
			// With byteCount at -1, the first Renormalize skips writing the initial pendingByte,
			// and the zero-filled contexts start every context at table index 0.
			state.range = 32768;
			state.low = 0u;
			state.bitCounter = 12;
			state.byteCount = -1;
			state.pendingByte = 0;
			state.chunkPosition = 0;
			state.currentChunk = new byte[ChunkSize];
			state.chunks = new List<byte[]> ();
			state.output = null;
		}
		internal uint low;
		internal ushort range;
		internal byte bitCounter;
		internal byte pendingByte;
		internal int byteCount;
		internal List<byte[]> chunks;
		internal byte[] currentChunk;
		internal int chunkPosition;
		internal byte[] contexts;
		internal byte[][] contextTables;
		internal byte[] output;
    }
}
