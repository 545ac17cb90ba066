/*
 * Pulls an XMP packet out of a GIF, JPEG or PNG stream and returns it as a UTF-8 decoded string.
 * Each public reader walks its container's blocks in order with a format-specific reader and stops
 * at the first block whose leading bytes pass a signature test. It then strips a fixed-size part
 * before decoding. Any failure, such as a bad header, a missing block or a short payload, is
 * thrown inside the reader and turned into a null result.
 */
using GifCodec;
using Compression;
using JpegDecoder;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using System;
using System.Text;

namespace XmpExtraction
{
	internal class XmpExtractor
	{
		/// <summary>
		/// Requires at least eight bytes and checks only the first eight against fixed values.
		/// </summary>
		private static bool IsXmpDataIdentifier(byte[] data)
		{
			bool result;
			if (data.Length < 8)
			{
				result = false;
			}
			else
			{
				if (data[0] != 88)
				{
					result = false;
				}
				else
				{
					if (data[1] != 77)
					{
						result = false;
					}
					else
					{
						if (data[2] != 80)
						{
							result = false;
						}
						else
						{
							if (data[3] != 32)
							{
								result = false;
							}
							else
							{
								if (data[4] != 68)
								{
									result = false;
								}
								else
								{
									if (data[5] != 97)
									{
										result = false;
									}
									else
									{
										if (data[6] != 116)
										{
											result = false;
										}
										else
										{
											if (data[7] != 97)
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
		/// Checks only the first three bytes, which must equal the first three bytes that
		/// IsXmpDataIdentifier expects.
		/// </summary>
		private static bool IsXmpAuthCode(byte[] data)
		{
			bool result;
			if (data.Length < 3)
			{
				result = false;
			}
			else
			{
				if (data[0] != 88)
				{
					result = false;
				}
				else
				{
					if (data[1] != 77)
					{
						result = false;
					}
					else
					{
						if (data[2] != 80)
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
			return result;
		}

		/// <summary>
		/// Keeps everything except the last 257 bytes, so a 300-byte block decodes its first 43
		/// bytes. A block of 257 bytes or fewer throws, and ReadGifXmp turns that into null.
		/// </summary>
		private static string DecodeGifXmp(byte[] data)
		{
			if (data == null || data.Length <= 257)
			{
				throw new Exception("invalid XMP section");
			}
			byte[] array = new byte[data.Length - 257];
			Array.Copy(data, 0, array, 0, array.Length);
			return Encoding.UTF8.GetString(array);
		}

		/// <summary>
		/// An 87a header is rejected before any extension is read. The global color table is read
		/// first, so the extension scan starts after it.
		/// </summary>
		internal static string ReadGifXmp(FileIOMgr io)
		{
			string result;
			try
			{
				GifStreamReader reader = new GifStreamReader(io);
				GifHeader header = reader.ReadHeader();
				if (!header.IsValidGifHeader())
				{
					throw new Exception("invalid GIF stream");
				}
				if (header.IsGif87a())
				{
					throw new Exception("GIF 87a file does not support XMP");
				}
				reader.ReadGlobalColorTable(header);
				ImageHeader extension = null;
				// Reads application extensions until one passes IsXmpDataIdentifier on
				// ScaleFactors and IsXmpAuthCode on OffsetValues; a null ends the search.
				while ((extension = reader.ReadApplicationExtension()) != null && (!XmpExtractor.IsXmpDataIdentifier(extension.ScaleFactors) || !XmpExtractor.IsXmpAuthCode(extension.OffsetValues)))
				{
				}
				if (extension == null)
				{
					throw new Exception("file does not have Application Extension");
				}
				// RowCount sizes the payload buffer, and StripCount is passed to ReadAt as its
				// first argument. A zero or negative count is rejected.
				if (extension.RowCount <= 0)
				{
					throw new Exception("invalid XMP section");
				}
				byte[] array = new byte[extension.RowCount];
				reader.ReadAt(extension.StripCount, array, 0, array.Length);
				result = XmpExtractor.DecodeGifXmp(array);
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Needs at least 29 bytes. The first 28 must equal the fixed namespace string below,
		/// character by character, and byte 28 must be zero.
		/// </summary>
		private static bool IsJpegXmpSignature(byte[] data)
		{
			bool result;
			if (data == null)
			{
				result = false;
			}
			else
			{
				if (data.Length < 29)
				{
					result = false;
				}
				else
				{
					if (data[28] != 0)
					{
						result = false;
					}
					else
					{
						string text = "http://ns.adobe.com/xap/1.0/";
						int i = 0;
						while (i < text.Length)
						{
							if (data[i] != (byte)text[i])
							{
								result = false;
								return result;
							}
							i++;
						}
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Drops the 29-byte header checked by IsJpegXmpSignature, so a 129-byte payload decodes
		/// its last 100 bytes. A payload of 29 bytes or fewer throws.
		/// </summary>
		private static string DecodeJpegXmp(byte[] data)
		{
			if (data == null || data.Length <= 29)
			{
				throw new Exception("invalid XMP section");
			}
			byte[] array = new byte[data.Length - 29];
			Array.Copy(data, 29, array, 0, array.Length);
			return Encoding.UTF8.GetString(array);
		}

		internal static string ReadJpegXmp(FileIOMgr io)
		{
			string result;
			try
			{
				StreamScanner scanner = new StreamScanner(io);
				// FindSoi must return 0; any other value counts as a stream that is not JPEG.
				if (scanner.FindSoi() != 0)
				{
					throw new Exception("invalid JPEG stream: missing SOI marker");
				}
				AppSegment segment = null;
				// APP1 segments are read in order until one carries the namespace header; a null
				// ends the search.
				while ((segment = scanner.ReadApp1Segment()) != null && !XmpExtractor.IsJpegXmpSignature(segment.Payload))
				{
				}
				if (segment == null)
				{
					throw new Exception("no XMP section has been found");
				}
				result = XmpExtractor.DecodeJpegXmp(segment.Payload);
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Needs at least 22 bytes. The first 17 must equal the keyword below, and bytes 17 to 21
		/// must all be zero, so a nonzero byte in any of those five positions rejects the chunk.
		/// </summary>
		private static bool IsPngXmpKeyword(byte[] data)
		{
			bool result;
			if (data == null)
			{
				result = false;
			}
			else
			{
				if (data.Length < 22)
				{
					result = false;
				}
				else
				{
					string text = "XML:com.adobe.xmp";
					int i = 0;
					while (i < text.Length)
					{
						if (data[i] != (byte)text[i])
						{
							result = false;
							return result;
						}
						i++;
					}
					if (data[17] != 0)
					{
						result = false;
					}
					else
					{
						if (data[18] != 0)
						{
							result = false;
						}
						else
						{
							if (data[19] != 0)
							{
								result = false;
							}
							else
							{
								if (data[20] != 0)
								{
									result = false;
								}
								else
								{
									if (data[21] != 0)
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
			return result;
		}

		/// <summary>
		/// Drops the 22-byte prefix checked by IsPngXmpKeyword, so a 222-byte chunk decodes its
		/// last 200 bytes.
		/// </summary>
		private static string DecodePngXmp(byte[] data)
		{
			if (data == null || data.Length <= 22)
			{
				throw new Exception("invalid XMP section");
			}
			byte[] array = new byte[data.Length - 22];
			Array.Copy(data, 22, array, 0, array.Length);
			return Encoding.UTF8.GetString(array);
		}

		internal static string ReadPngXmp(FileIOMgr io)
		{
			string result;
			try
			{
				PngReader reader = new PngReader(io);
				if (reader.FindPngSignature() != 0)
				{
					throw new Exception("invalid PNG stream");
				}
				DecodeState chunk = null;
				// Each FindChunk call resumes after the previous chunk, so the loop tries every
				// iTXt chunk in order until one passes the keyword test.
				while ((chunk = reader.FindChunk("iTXt")) != null && !XmpExtractor.IsPngXmpKeyword(chunk.Values))
				{
				}
				if (chunk == null)
				{
					throw new Exception("no XMP section has been found");
				}
				result = XmpExtractor.DecodePngXmp(chunk.Values);
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}
	}
}
