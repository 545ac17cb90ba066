/*
 * Walks a PNG byte stream through a FileIOMgr. The constructor rewinds to the start,
 * FindPngSignature looks for an eight-byte signature near the start, and FindChunk then reads
 * length, type and data records forward from the current position. FindChunk keeps no state of its
 * own: each call resumes wherever the stream was left. Repeated calls with the same type therefore
 * return successive matching chunks, which XmpExtractor.ReadPngXmp relies on.
 */
using CaldeLin.Imaging.Basic.IO;
using System;

namespace JpegDecoder
{
	internal class PngReader
	{
		private FileIOMgr stream;

		internal PngReader(FileIOMgr io)
		{
			this.stream = io;
			this.stream.SeekBegin(0L);
		}

		/// <summary>
		/// True only when the first eight bytes equal the fixed values below. Bytes past index 7
		/// are ignored, and a shorter array fails.
		/// </summary>
		private bool IsPngSignature(byte[] data)
		{
			bool result;
			if (data.Length < 8)
			{
				result = false;
			}
			else
			{
				if (data[0] != 137)
				{
					result = false;
				}
				else
				{
					if (data[1] != 80)
					{
						result = false;
					}
					else
					{
						if (data[2] != 78)
						{
							result = false;
						}
						else
						{
							if (data[3] != 71)
							{
								result = false;
							}
							else
							{
								if (data[4] != 13)
								{
									result = false;
								}
								else
								{
									if (data[5] != 10)
									{
										result = false;
									}
									else
									{
										if (data[6] != 26)
										{
											result = false;
										}
										else
										{
											if (data[7] != 10)
											{
												result = false;
											}
											else
											{
												result = true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Tries offsets one byte apart and reads eight bytes at each; because attempts-- &gt; 0 is
		/// checked after each try, a start of 100 gives 101 tries, at offsets 0 through 100.
		/// Returns -1 when a read comes up short or throws, otherwise 0. On a match the stream sits
		/// just after the eight matched bytes.
		/// </summary>
		internal int FindPngSignature()
		{
			int result;
			try
			{
				long offset = 0L;
				int attempts = 100;
				byte[] signature = new byte[8];
				do
				{
					this.stream.SeekBegin(offset);
					if (this.stream.ReadBytes(signature, 0, 8) != 8)
					{
						throw new Exception("no more bytes");
					}
					if (this.IsPngSignature(signature))
					{
						break;
					}
					offset += 1L;
				}
				while (attempts-- > 0);
			}
			catch (Exception)
			{
				result = -1;
				return result;
			}
			result = 0;
			return result;
		}

		/// <summary>
		/// Compares each character's code with the byte at the same index. A length mismatch
		/// returns false before any comparison.
		/// </summary>
		internal bool MatchesChunkType(string type, byte[] data)
		{
			bool result;
			if (type.Length != data.Length)
			{
				result = false;
			}
			else
			{
				for (int i = 0; i < type.Length; i++)
				{
					if (type[i] != data[i])
					{
						result = false;
						return result;
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Each record is a 32-bit length, four type bytes, the data and four trailing bytes, and a
		/// type that is not four characters returns null. On a match, Depth holds the offset where
		/// the data starts, Count and Values hold the data, and Lengths holds the trailing four
		/// bytes. A non-match skips length + 4 bytes: with length 13 the stream moves 17 bytes,
		/// onto the next record's length.
		/// </summary>
		internal DecodeState FindChunk(string type)
		{
			DecodeState result;
			if (type.Length != 4)
			{
				result = null;
			}
			else
			{
				DecodeState chunk = new DecodeState();
				try
				{
					do
					{
						chunk.Position = this.stream.ReadInt32();
						this.stream.ReadBytes(chunk.Codes, 0, 4);
						// A length that points outside the data ends the search.
						if (chunk.Position < 0 || chunk.Position > this.stream.Length - this.stream.Offset)
						{
							result = null;
							return result;
						}
						if (this.MatchesChunkType(type, chunk.Codes))
						{
							chunk.Depth = (int)this.stream.Offset;
							chunk.Count = chunk.Position;
							chunk.Values = new byte[chunk.Count];
							this.stream.ReadBytes(chunk.Values, 0, chunk.Count);
							this.stream.ReadBytes(chunk.Lengths, 0, 4);
							result = chunk;
							return result;
						}
						this.stream.SeekCurrent((long)(chunk.Position + 4));
					}
					while (this.stream.Offset < this.stream.Length);
				}
				catch (Exception)
				{
					result = null;
					return result;
				}
				// No chunk of that type before the end of the stream.
				result = null;
			}
			return result;
		}
	}
}
