/*
 * Keeps a running Adler-32 checksum over bytes given one at a time or as ranges. The low 16 bits
 * hold the byte sum and the high 16 bits the sum of those sums, both modulo 65521, and Reset
 * restores the starting value 1.
 */
namespace Checksums
{
	using System;

	internal sealed class Adler32
	{
		private const uint Modulus = 65521u;

		private uint checksum = 1u;

        internal long Value
		{
			get
			{
				return this.checksum;
			}
		}

		internal Adler32()
		{
			this.Reset();
		}

		internal void Reset()
		{
			this.checksum = 1u;
		}

        /// <summary>
        /// The single-byte path reduces both sums after every byte.
        /// </summary>
        internal void UpdateByte(int value)
		{
			uint num = this.checksum & 65535u;
			uint num2 = this.checksum >> 16;
			num = (num + (uint)(value & 255)) % Modulus;
			num2 = (num + num2) % Modulus;
			this.checksum = (num2 << 16) + num;
		}

		internal void Update(byte[] buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			this.UpdateRange(buffer, 0, buffer.Length);
		}

        internal void UpdateRange(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			if (offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset", "cannot be negative");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count", "cannot be negative");
			}
			if (offset > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("offset", "not a valid index into buffer");
			}
			if (offset + count > buffer.Length)
			{
				throw new ArgumentOutOfRangeException("count", "exceeds buffer size");
			}
			uint num = this.checksum & 65535u;
			uint num2 = this.checksum >> 16;
			while (count > 0)
			{
				// Taking the modulo only once per 3800 bytes keeps the unreduced sums inside uint
				// range; the usual limit for this is 5552 bytes.
				int blockSize = 3800;
				if (blockSize > count)
				{
					blockSize = count;
				}
				count -= blockSize;
				while (--blockSize >= 0)
				{
					num += (uint)(buffer[offset++] & 255);
					num2 += num;
				}
				num %= Modulus;
				num2 %= Modulus;
			}
			// After one zero byte from the start, a = 1 and b = 1, which gives 0x00010001.
			this.checksum = (num2 << 16 | num);
		}
	}
}
