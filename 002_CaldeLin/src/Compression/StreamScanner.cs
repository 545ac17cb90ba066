/*
 * Locates SOI and then the first APP1 segment in a FileIOMgr by probing two bytes at each
 * successive offset. The constructor seeks to 0, and FindSoi leaves the stream just after SOI when
 * it finds it. ReadApp1Segment searches from the current offset, so FindSoi should run first.
 */
using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;
using CaldeLin.Imaging.Basic.IO;

namespace Compression {
	internal class StreamScanner
	{
		private FileIOMgr file;

		internal StreamScanner(FileIOMgr file)
		{
			this.file = file;
			this.file.SeekBegin(0L);
		}

		internal int FindSoi()
		{
			try
			{
				long position = 0L;
				int attempts = 100;
				while (true)
				{
					this.file.SeekBegin(position);
					ushort marker = this.file.ReadUInt16();
					if (marker == 65496)
					{
						break;
					}
					position += 1L;
					// Positions 0 through 100 are checked; 0 is returned whether or not SOI was
					// found, and -1 only on an exception.
					if (attempts-- <= 0)
					{
						break;
					}
				}
			}
			catch (Exception)
			{
				return -1;
			}
			return 0;
		}

		internal AppSegment ReadApp1Segment()
		{
			AppSegment segment = new AppSegment();
			try
			{
				long position = this.file.Offset;
				while (position < this.file.Length)
				{
					this.file.SeekBegin(position++);
					segment.Marker = this.file.ReadUInt16();
					if (segment.Marker == 65505)
					{
						break;
					}
				}
				if (segment.Marker != 65505)
				{
					throw new Exception("no APP1 in the stream");
				}
				// Length counts its own two bytes, so 2 means an empty payload and Payload stays
				// null; any exception yields null.
				segment.Length = this.file.ReadUInt16();
				if (segment.Length < 2)
				{
					throw new Exception("invalid Lp value");
				}
				segment.Offset = (int)this.file.Offset;
				segment.PayloadLength = (int)(segment.Length - 2);
				if (segment.PayloadLength > 0)
				{
					segment.Payload = new byte[segment.PayloadLength];
					this.file.ReadBytes(segment.Payload, 0, segment.PayloadLength);
				}
				return segment;
			}
			catch (Exception)
			{
			}
			return null;
		}
	}
}
