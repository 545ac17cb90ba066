using System;
using System.Text;

using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using PackBits;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// This is the class for Run-Length Decoding.<br />
	/// 用于Run-Length解码的类。
	/// </summary>
	public class RunLengthDecoder : BaseDecoder
	{
		/// <summary>
		/// Constructor.<br />
		/// 构造函数。
		/// </summary>
		public RunLengthDecoder()
			: base("RunLength")
		{
		}

		/// <summary>
		/// Decoding.<br />
		/// 解码。
		/// </summary>
		/// <param name="buf">Source buffer / 源数据缓存</param>
		/// <returns>Result / 结果</returns>
		public static DecodedData Apply(byte[] buf)
		{
			// Every failure returns null rather than throwing. This covers empty input, an empty
			// result and any exception from RleCodec, so callers must check for null.
			if (buf == null || buf.Length <= 0)
			{
				return null;
			}

			try
			{
				byte[] decodedBytes = RleCodec.Decode(buf);

				if (decodedBytes == null || decodedBytes.Length == 0)
				{
					return null;
				}

				return new DecodedData(decodedBytes, decodedBytes.Length);
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Decoding.<br />
		/// 解码。
		/// </summary>
		/// <param name="buf">Source buffer / 源数据缓存</param>
		/// <param name="offset">Offset / 偏移量</param>
		/// <param name="length">Length / 待解码数据长度</param>
		/// <returns>Result / 结果</returns>
		public static DecodedData Apply(byte[] buf, int offset, int length)
		{
			if (buf == null || buf.Length <= 0)
			{
				return null;
			}

			// An offset equal to buf.Length is rejected even when length is 0.
			if (offset < 0 || offset >= buf.Length)
			{
				return null;
			}

			// Rejects a range that runs past the buffer end; offset 2 with length 3 on a 4-byte
			// buffer fails.
			if (length < 0 || offset + length > buf.Length)
			{
				return null;
			}

			try
			{
				byte[] decodedBytes = RleCodec.DecodeRange(buf, offset, length);

				if (decodedBytes == null || decodedBytes.Length == 0)
				{
					return null;
				}

				return new DecodedData(decodedBytes, decodedBytes.Length);
			}
			catch (Exception)
			{
			}
			return null;
		}
	}

	/// <summary>
	/// This is the class for Run-Length Encoding.<br />
	/// 用于Run-Length编码的类。
	/// </summary>
	public class RunLengthEncoder : BaseEncoder
	{
		/// <summary>
		/// Constructor.<br />
		/// 构造函数。
		/// </summary>
		public RunLengthEncoder()
			: base("RunLength")
		{
		}

		/// <summary>
		/// Encoding.<br />
		/// 编码。
		/// </summary>
		/// <param name="buf">Source buffer / 源数据缓存</param>
		/// <returns>Result / 结果</returns>
		public static EncodedData Apply(byte[] buf)
		{
			// Like the decoder, this returns null for empty input, an invalid range, an empty
			// result or any exception.
			if (buf == null || buf.Length <= 0)
			{
				return null;
			}

			try
			{
				byte[] encodedBytes = RleCodec.Encode(buf);

				if (encodedBytes == null || encodedBytes.Length == 0)
				{
					return null;
				}

				return new EncodedData(encodedBytes, encodedBytes.Length);
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Encoding.<br />
		/// 编码。
		/// </summary>
		/// <param name="buf">Source buffer / 源数据缓存</param>
		/// <param name="offset">Offset / 偏移量</param>
		/// <param name="length">Length / 待编码数据长度</param>
		/// <returns>Result / 结果</returns>
		public static EncodedData Apply(byte[] buf, int offset, int length)
		{
			if (buf == null || buf.Length <= 0)
			{
				return null;
			}

			if (offset < 0 || offset >= buf.Length)
			{
				return null;
			}

			if (length < 0 || offset + length > buf.Length)
			{
				return null;
			}

			try
			{
				byte[] encodedBytes = RleCodec.EncodeRange(buf, offset, length);

				if (encodedBytes == null || encodedBytes.Length == 0)
				{
					return null;
				}

				return new EncodedData(encodedBytes, encodedBytes.Length);
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
