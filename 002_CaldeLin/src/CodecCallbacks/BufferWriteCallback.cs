/*
 * Callback signature that takes a byte range, given as array, start index and length, plus a
 * Stream, and returns nothing.
 */
using System.IO;

namespace CodecCallbacks
{
	internal delegate void BufferWriteCallback(byte[] buf, int start, int len, Stream file);
}
