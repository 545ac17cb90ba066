/*
 * Callback signature that takes a dc value, a byte range, an unsigned 64-bit y and a Stream, and
 * returns an int.
 */
using System.IO;

namespace CodecCallbacks
{
	internal delegate int ScanlineCallback(dc s, byte[] data, int dataStart, int len, ulong y, Stream file);
}
