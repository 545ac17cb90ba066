/*
 * Base for serializable segments: each subclass reports its size through ComputeDataLength and
 * writes header and body through WriteSegmentData, and both rely on the WriteBigEndian overloads.
 * Every overload writes the most significant byte first and returns the byte count, which callers
 * add to their position. An out-of-range write is caught and returns 0, so a short buffer appears
 * as a smaller total rather than an error.
 */
using System;
using CaldeLin.Imaging.Basic.Codec.Inner;

namespace ImageConversion
{
    internal abstract class SegmentBase
    {
		internal abstract int ComputeDataLength();
		internal abstract int WriteSegmentData(byte[] data, int offset);
		/// <summary>
		/// Bytes stored before the index that throws remain in data even though the method returns
		/// 0.
		/// </summary>
		internal static int WriteBigEndian(byte[] data, int offset, uint value)
		{
			try {
				data [offset] = (byte)(value >> 24 & 255u);
				data [offset + 1] = (byte)(value >> 16 & 255u);
				data [offset + 2] = (byte)(value >> 8 & 255u);
				data [offset + 3] = (byte)(value & 255u);
				return 4;
			} catch (Exception) {
			}
			return 0;
		}
		internal static int WriteBigEndian(byte[] data, int offset, int value)
		{
			try {
				data [offset] = (byte)(value >> 24 & 255);
				data [offset + 1] = (byte)(value >> 16 & 255);
				data [offset + 2] = (byte)(value >> 8 & 255);
				data [offset + 3] = (byte)(value & 255);
				return 4;
			} catch (Exception) {
			}
			return 0;
		}
		internal static int WriteBigEndian(byte[] data, int offset, ushort value)
		{
			try {
				data [offset] = (byte)(value >> 8 & 255);
				data [offset + 1] = (byte)(value & 255);
				return 2;
			} catch (Exception) {
			}
			return 0;
		}
		internal static int WriteBigEndian(byte[] data, int offset, short value)
		{
			try {
				data [offset] = (byte)(value >> 8 & 255);
				data [offset + 1] = (byte)(value & 255);
				return 2;
			} catch (Exception) {
			}
			return 0;
		}
		internal static int WriteBigEndian(byte[] data, int offset, byte value)
		{
			try {
				data [offset] = value;
				return 1;
			} catch (Exception) {
			}
			return 0;
		}
		internal static int WriteBigEndian(byte[] data, int offset, sbyte value)
		{
			try {
				data [offset] = (byte)value;
				return 1;
			} catch (Exception) {
			}
			return 0;
		}
		/// <summary>
		/// Copies the array as it is; Array.Copy checks the range before writing, so a buffer that
		/// is too short is left untouched. Null or empty input writes nothing.
		/// </summary>
		internal static int WriteBigEndian(byte[] data, int offset, byte[] value)
		{
			if (value == null || value.Length == 0) {
				return 0;
			}
			try {
				Array.Copy (value, 0, data, offset, value.Length);
				return value.Length;
			} catch (Exception) {
			}
			return 0;
		}
		/// <summary>
		/// Unlike the byte[] overload, copies one element at a time, so a short buffer keeps the
		/// bytes written before the failure.
		/// </summary>
		internal static int WriteBigEndian(byte[] data, int offset, sbyte[] value)
		{
			if (value == null || value.Length == 0) {
				return 0;
			}
			try {
				for (int i = 0; i < value.Length; i++) {
					data [offset + i] = (byte)value [i];
				}
				return value.Length;
			} catch (Exception) {
			}
			return 0;
		}
		internal SegmentBase(uint segmentNumber, JB2SegmentType segmentType)
		{
			this.header = new SegmentHeader();
			this.header.SegmentNumber = segmentNumber;
			this.header.SegmentType = segmentType;
		}
		internal SegmentHeader Header
		{
			get
			{
				return this.header;
			}
			set
			{
				this.header = value;
			}
		}
		private SegmentHeader header;
    }
}
