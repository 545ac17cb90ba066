/*
 * Plain field holder; the empty constructor leaves Buffer null and numbers zero.
 */
using System;

namespace Compression {
	internal class DataBlock
	{
		internal short Flags;
		internal int Position;
		internal byte[] Buffer;
		internal int Count;

		internal DataBlock()
		{
		}
	}
}
