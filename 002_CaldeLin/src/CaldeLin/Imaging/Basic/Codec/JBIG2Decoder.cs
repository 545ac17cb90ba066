/*
 * Decodes JBIG2 data into monochrome REImage objects. Each entry point feeds its bytes in chunks
 * of up to 4096 to Jbig2Parser.ahd on a Jbig2Stream. After each chunk it checks the header from
 * aia() and may set its yi from a scan of the raw bytes. It then drains pages through aie() and
 * converts each one with ConvertBitmapToRawBitmap. Mode picks both the stream mode and how pages
 * are gathered: EMBEDDED stops at the first page, otherwise all convertible pages are collected.
 * Optional globals are parsed the same way into a separate stream that the page stream receives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// JBIG2 Decoder
	/// </summary>
	public class JBIG2Decoder : ImageDecoder
	{
		internal const string CodecName = "JBIG2Decoder";

        /// <summary>
        /// JBIG2 File Stream Mode
        /// </summary>
        public JBIG2FileStreamMode Mode;

        /// <summary>
        /// JBIG2 Decoder
        /// </summary>
        public JBIG2Decoder() : base("JBIG2Decoder")
        {
            // NORMAL, like any mode other than EMBEDDED, maps to a STANDALONE stream below.
            Mode = JBIG2FileStreamMode.NORMAL;
        }
        /// <summary>
        /// JBIG2 Decoder
        /// </summary>
        /// <param name="mode">JBIG2 File Stream Mode</param>
        public JBIG2Decoder(JBIG2FileStreamMode mode) : base("JBIG2Decoder")
        {
            Mode = mode;
        }
        /// <summary>
        /// Decode Image
        /// </summary>
        /// <param name="fileIOMgr">IO File Manager</param>
        /// <returns>Decoded BaseImage</returns>
        public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
        {
            // Any failure in reading or parsing comes back as null. No exception reaches the
            // caller.
            try { return DecodeRawImage(fileIOMgr); }
            catch (Exception ex) { }
            return null;
        }
        /// <summary>
        /// Decode Images
        /// </summary>
        /// <param name="fileIOMgr">IO File Manager</param>
        /// <returns>Decoded BaseImage List</returns>
        public List<BaseImage> DecodeImages(FileIOMgr fileIOMgr)
        {
            try
            {
                // A null list makes the foreach throw, and the catch then returns null.
                List<REImage> images = DecodeRawImages(fileIOMgr);
                List<BaseImage> list = new List<BaseImage>();
                foreach (REImage image in images) { list.Add(image); }
                return list;
            }
            catch (Exception ex) { }
            return null;
        }
		/// <summary>
		/// Decode Image
		/// </summary>
		/// <param name="buf">Image Buffer</param>
		/// <returns>Decoded BaseImage</returns>
		public BaseImage DecodeImage(byte[] buf)
		{
			// buf must not be null, since buf.Length is read before DecodeBuffer's checks run.
			return DecodeBuffer(buf, 0, buf.Length, null);
		}
		/// <summary>
		/// Decode Image
		/// </summary>
		/// <param name="buf">Image Buffer</param>
		/// <param name="offset">Image Buffer Offset</param>
		/// <param name="len">Image Buffer Length</param>
		/// <returns>Decoded BaseImage</returns>
		public BaseImage DecodeImage(byte[] buf, int offset, int len)
		{
			return DecodeBuffer(buf, offset, len, null);
		}
		/// <summary>
		/// Decode Image
		/// </summary>
		/// <param name="buf">Image Buffer</param>
		/// <param name="globals">Globals Buffer</param>
		/// <returns>Decoded BaseImage</returns>
		public BaseImage DecodeImage(byte[] buf, byte[] globals)
		{
			return DecodeBuffer(buf, 0, buf.Length, globals);
		}

		internal BaseImage DecodeBuffer(byte[] src, int offset, int len, byte[] globals)
		{
			if (src == null || src.Length == 0) { throw new Exception("Invalid Parameter: src"); }
			if (offset < 0 || offset >= src.Length) { throw new Exception("Invalid Parameter: offset"); }
			// offset + len must stay within src, or Array.Copy in the loop throws.
			if (len < 0) { throw new Exception("Invalid Parameter: len"); }
			// Globals are parsed first so the page stream can be built with them. Null or
			// unparsable globals give a null global stream.
			Jbig2Callbacks.Jbig2Stream globalDecoder = DecodeGlobals(globals);
			Jbig2Callbacks.Jbig2Handler eventsHandling = new Jbig2Callbacks.Jbig2Handler();
            JBIG2StreamMode mode = (Mode == JBIG2FileStreamMode.EMBEDDED) ? JBIG2StreamMode.EMBEDDED : JBIG2StreamMode.STANDALONE;
			Jbig2Callbacks.Jbig2Stream jbig2Reader = new Jbig2Callbacks.Jbig2Stream(mode, globalDecoder, null, eventsHandling);
			// Example: len 10000 from offset 0 is fed as 4096, 4096, then 1808 bytes.
			int readLen = len; int srcPos = offset; int curLen = 0;
			byte[] buffer = new byte[4096];
			while (readLen > 0)
			{
				curLen = readLen >= buffer.Length ? buffer.Length : readLen;
				readLen -= curLen;
				Array.Copy(src, srcPos, buffer, 0, curLen);
				srcPos += curLen;
				// A non-zero result from ahd stops feeding. Pages parsed so far are still drained
				// below.
				if (Jbig2Callbacks.Jbig2Parser.ahd(jbig2Reader, buffer, curLen) != 0) { break; }
				try
				{
					Jbig2Callbacks.Jbig2SegmentHeader pageInfo = jbig2Reader.aia();
					// When yi is -1 and HeaderFlags is 38, yi is replaced by a scanned length.
					// srcPos - curLen is where this chunk began in src, and L() is added to it as
					// the scan start.
					if (pageInfo.yi == -1 && pageInfo.HeaderFlags == 38)
					{
						pageInfo.yi = GetRefinementEmbeddedLength(src, srcPos - curLen + jbig2Reader.L());
					}
				}
				catch (Exception ex) { break; }
			}
			// EMBEDDED calls M() before draining and returns at the first page. It returns null if
			// that page cannot be converted.
			if (Mode == JBIG2FileStreamMode.EMBEDDED)
			{
				Jbig2Callbacks.Jbig2Page record;
				jbig2Reader.M();
				while ((record = jbig2Reader.aie()) != null)
				{
					REImage bitmap = ConvertBitmapToRawBitmap(record);
					// Each page is handed back through aia(record) after conversion, before the
					// next aie() call.
					jbig2Reader.aia(record);
					if (bitmap != null) return bitmap;
					else return null;
				}
			}
			else
			{
				Jbig2Callbacks.Jbig2Page record;
				List<REImage> bitmaps = new List<REImage>();
				while ((record = jbig2Reader.aie()) != null)
				{
					REImage bitmap = ConvertBitmapToRawBitmap(record);
					jbig2Reader.aia(record);
					if (bitmap != null) { bitmaps.Add(bitmap); }
				}
				// Every page is converted, but only the first is returned.
				if (bitmaps.Count > 0)
				{
					return bitmaps[0];
				}
			}
			return null;
		}
		/// <summary>
		/// Runs the same chunked feed as DecodeBuffer over the globals array, on a stream built
		/// with no globals of its own. Any exception returns null.
		/// </summary>
		private Jbig2Callbacks.Jbig2Stream DecodeGlobals(byte[] globals)
		{
			if (globals == null) { return null; }
			try
			{
				Jbig2Callbacks.Jbig2Handler eventsHandling = new Jbig2Callbacks.Jbig2Handler();
                JBIG2StreamMode mode = (Mode == JBIG2FileStreamMode.EMBEDDED) ? JBIG2StreamMode.EMBEDDED : JBIG2StreamMode.STANDALONE;
				Jbig2Callbacks.Jbig2Stream globalDecoder = new Jbig2Callbacks.Jbig2Stream(mode, null, null, eventsHandling);
				int readLen = globals.Length; int srcPos = 0; int curLen = 0;
				byte[] buffer = new byte[4096];
				while (readLen > 0)
				{
					curLen = readLen >= buffer.Length ? buffer.Length : readLen;
					readLen -= curLen;
					Array.Copy(globals, srcPos, buffer, 0, curLen);
					srcPos += curLen;
					if (Jbig2Callbacks.Jbig2Parser.ahd(globalDecoder, buffer, curLen) != 0) { break; }
					try
					{
						Jbig2Callbacks.Jbig2SegmentHeader pageInfo = globalDecoder.aia();
						if (pageInfo.yi == -1 && pageInfo.HeaderFlags == 38)
						{
							pageInfo.yi = GetRefinementEmbeddedLength(globals, srcPos - curLen + globalDecoder.L());
						}
					}
					catch (Exception ex) { break; }
				}
				// The stream is returned without draining pages from it.
				return globalDecoder;
			}
			catch (Exception ex) { }
			return null;
		}
		/// <summary>
		/// The method is not supported in this version.
		/// </summary>
		/// <param name="fileIOMgr">IO File Manager</param>
		/// <returns>JBIG2 Metadata</returns>
		public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
		{
			throw new RECodecException("The method or operation is not implemented.");
		}
		/// <summary>
		/// The method is not supported in this version.
		/// </summary>
		/// <param name="fileIOMgr">IO File Manager</param>
		/// <returns>XMP string</returns>
		public override String GetXMPMetadata(FileIOMgr fileIOMgr)
		{
			throw new RECodecException("The method or operation is not supported for JBIG2 decoder.");
		}

		private REImage DecodeRawImage(FileIOMgr fileIOMgr)
		{
			// Only the first image is kept. A null or empty list gives null.
			List<REImage> images = DecodeRawImages(fileIOMgr);
			if (images == null || images.Count == 0) { return null; }
			return images[0];
		}
		private REImage ConvertBitmapToRawBitmap(Jbig2Callbacks.Jbig2Page record)
		{
			try
			{
				// count rounds record.wm up to a multiple of 4. For example, wm = 5 gives (5 + 3)
				// / 4 * 4 = 8, and wm = 8 stays 8.
				int srcIndex = 0, t = 0, count = (record.wm + 3) / 4 * 4;
				// buf holds record.wl runs of count bytes each. Bytes past wm in each run are
				// never written and stay zero.
				byte[] buf = new byte[record.wl * count];
				int bufIndex = 0;
				for (int j = 0; j < record.wl; j++)
				{
					// Source runs in record.wn lie wm bytes apart with no padding, while target
					// runs lie count bytes apart.
					srcIndex = j * record.wm;
					bufIndex = j * count;
					for (int i = 0; i < record.wm; i++)
					{
						t = record.wn[srcIndex++];
						// Bits are inverted so that JBIG2 black (1) becomes 0, the first entry of
						// the monochrome palette.
						buf[bufIndex++] = (byte)(t ^ 0xff);
					}
				}
				// The rows are packed 1-bit pixels, top row first.
				return new REImage(record.wk, record.wl, ImageMode.Monochrome, buf, null, false, true, false);
			}
			catch (Exception ex) { }
			// Any failure, such as an index outside record.wn, yields null. Callers then skip the
			// page or return null.
			return null;
		}
		private List<REImage> DecodeRawImages(FileIOMgr fileIOMgr)
		{
			Jbig2Callbacks.Jbig2Handler eventsHandling = new Jbig2Callbacks.Jbig2Handler();
            JBIG2StreamMode mode = (Mode == JBIG2FileStreamMode.EMBEDDED) ? JBIG2StreamMode.EMBEDDED : JBIG2StreamMode.STANDALONE;
			Jbig2Callbacks.Jbig2Stream jbig2Reader = new Jbig2Callbacks.Jbig2Stream(mode, null, null, eventsHandling);
			// The whole file is read into memory first, from position 0 whatever the current
			// position is.
			byte[] buffer = new byte[fileIOMgr.Length];
			fileIOMgr.SeekBegin(0L);
			fileIOMgr.ReadBytes(buffer, 0, buffer.Length);
			int readLen = buffer.Length; int srcPos = 0; int curLen = 0;
			byte[] bufferLocal = new byte[4096];
			Jbig2Callbacks.Jbig2SegmentHeader pageInfo = null;
			while (readLen > 0)
			{
				curLen = readLen >= bufferLocal.Length ? bufferLocal.Length : readLen;
				readLen -= curLen;
				Array.Copy(buffer, srcPos, bufferLocal, 0, curLen);
				srcPos += curLen;
				if (Jbig2Callbacks.Jbig2Parser.ahd(jbig2Reader, bufferLocal, curLen) != 0) { break; }
				try
				{
					pageInfo = jbig2Reader.aia();
					if (pageInfo.yi == -1 && pageInfo.HeaderFlags == 38)
					{
						// The scan offset is relative to the whole file buffer, so the scan can
						// run beyond the current chunk.
						pageInfo.yi = GetRefinementEmbeddedLength(buffer, srcPos - curLen + jbig2Reader.L());
					}
				}
				catch (Exception ex) { break; }
			}
			List<REImage> imageList = new List<REImage>();
			// This drain matches DecodeBuffer's, but it returns a list. EMBEDDED yields at most
			// one image.
			if (Mode == JBIG2FileStreamMode.EMBEDDED)
			{
				Jbig2Callbacks.Jbig2Page record;
				jbig2Reader.M();
				while ((record = jbig2Reader.aie()) != null)
				{
					REImage bitmap = ConvertBitmapToRawBitmap(record);
					jbig2Reader.aia(record);
					if (bitmap != null)
					{
						imageList.Add(bitmap);
						return imageList;
					}
					else return null;
				}
			}
			else
			{
				Jbig2Callbacks.Jbig2Page record;
				while ((record = jbig2Reader.aie()) != null)
				{
					REImage bitmap = ConvertBitmapToRawBitmap(record);
					jbig2Reader.aia(record);
					if (bitmap != null) { imageList.Add(bitmap); }
				}
				if (imageList.Count > 0)
				{
					return imageList;
				}
			}
			// Null, not an empty list, is returned when no page converts.
			return null;
		}
		/// <summary>
		/// Returns 0 unless at least 19 bytes follow offset. It reads a big-endian 32-bit value
		/// from offset + 4 to offset + 7 and a flag byte at offset + 17. It then searches forward
		/// for a six-byte marker whose last four bytes equal that value. The result is the distance
		/// from offset to the marker's end.
		/// </summary>
		private static int GetRefinementEmbeddedLength(byte[] buf, int offset)
		{
			int length = 0;
			if (offset + 18 >= buf.Length) { return 0; }
			uint dataLength = ((uint)buf[offset + 4] << 24) +
				((uint)buf[offset + 5] << 16) +
				((uint)buf[offset + 6] << 8) +
				((uint)buf[offset + 7]);
			byte segmentData = buf[offset + 17];
			// Gives 0 when bit 0 is set together with bit 1 or bit 2.
			if ((segmentData & 1) != 0 && (segmentData & 6) != 0)
			{
				return 0;
			}
			bool pageRegionSegmentFlag = (segmentData & 1) != 0;
			// The loop bound stops at buf.Length - 6, so reading i + 5 stays in range.
			for (int i = offset; i < buf.Length - 5; i++)
			{
				if (!pageRegionSegmentFlag)
				{
					// With bit 0 clear the marker starts 0xFF 0xAC. With it set, the marker starts
					// with two zero bytes.
					if (buf[i] == 0xff && buf[i + 1] == 0xac)
					{
						uint size = ((uint)buf[i + 2] << 24) +
							((uint)buf[i + 3] << 16) +
							((uint)buf[i + 4] << 8) +
							(uint)buf[i + 5];
						if (dataLength != size) { continue; }
						// Example: a match at i = offset + 100 gives 106, which covers up to and
						// including the four value bytes.
						length = i - offset + 6;
						break;
					}
					continue;
				}
				if (buf[i] != 0 || buf[i + 1] != 0) { continue; }
				uint eoffset = ((uint)buf[i + 2] << 24) +
					((uint)buf[i + 3] << 16) +
					((uint)buf[i + 4] << 8) +
					(uint)buf[i + 5];
				if (dataLength != eoffset) { continue; }
				length = i - offset + 6;
				break;
			}
			// 0 also means that no matching marker was found.
			return length;
		}
	}
}
