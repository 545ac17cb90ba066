/*
 * Reads GIF structures from a FileIOMgr in the order the caller asks for them. The constructor
 * rewinds, the header methods read the 13-byte header, and ReadGlobalColorTable reads from
 * wherever the stream stands, so it belongs right after the header. The extension methods scan
 * forward from the current position. Most failures are caught and returned as -1 or null.
 */
namespace GifCodec
{
	using System;
	using CaldeLin.Imaging.Basic.Codec.Inner.Spec.gif;
	using CaldeLin.Imaging.Basic.IO;
	
	
	internal class GifStreamReader
	{
		private FileIOMgr stream;
		
		
		internal GIFVer Version;
		
		
		internal GifStreamReader(FileIOMgr source)
		{
			this.stream = source;
			this.stream.SeekBegin(0L);
		}

        /// <summary>
        /// Seeks to an absolute position and reads count bytes; returns -1 if either step throws,
        /// otherwise 0, without reporting how many bytes arrived.
        /// </summary>
        internal int ReadAt(int position, byte[] buffer, int offset, int count)
        {
            try
            {
                this.stream.SeekBegin((long)position);
                this.stream.ReadBytes(buffer, offset, count);
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }
		
		
		
		
		/// <summary>
		/// Reads the header at the current position without checking the signature.
		/// </summary>
		internal GifHeader ReadHeader()
		{
			return this.ReadHeaderChecked(false);
		}

        private int ReadHeaderFields(GifHeader header)
        {
            try
            {
                header.Signature = new byte[6];
                this.stream.ReadBytes(header.Signature, 0, 6);
                header.Width = this.stream.ReadInt16(false);
                header.Height = this.stream.ReadInt16(false);
                header.PackedFields = this.stream.ReadByte();
                header.BackgroundIndex = this.stream.ReadByte();
                header.PixelAspectRatio = this.stream.ReadByte();
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }
		
		
		
		
		
		
		
		
		/// <summary>
		/// With searchHeader set, an invalid signature makes it retry at offsets 1 through 100 from
		/// the start. It returns null if none holds GIF87a or GIF89a, or if a step throws.
		/// </summary>
		internal GifHeader ReadHeaderChecked(bool searchHeader)
		{
			int i = 0;
			int j = 100;
			GifHeader header = new GifHeader();
            try
            {
                if (this.ReadHeaderFields(header) != 0)
                {
                    throw new Exception("fail to read header from stream");
                }

                if (!searchHeader)
                {
                    return header;
                }

                if (!header.IsValidGifHeader())
                {
                    if (searchHeader)
                    {
                        do
                        {
                            i++;
                            j--;

                            this.stream.SeekBegin(i);
                            this.ReadHeaderFields(header);
                        }
                        while (!header.IsValidGifHeader() && j > 0);
                    }
                }

                if (!header.IsValidGifHeader())
                {
                    throw new Exception("no GIF header has been found");
                }
            }
            catch (Exception)
            {
                return null;
            }

            return header;
		}
		
		
		
		
		
		/// <summary>
		/// Reads 3 bytes per entry from the current position, e.g. 256 entries give 768 bytes; an
		/// empty array means the table flag is clear.
		/// </summary>
		internal byte[] ReadGlobalColorTable(GifHeader header)
		{
			if (!header.HasColorTable())
			{
				return new byte[0];
			}
			byte[] buf = new byte[header.GetColorTableSize() * 3];
			this.stream.ReadBytes(buf, 0, buf.Length);
			return buf;
		}
		
		
		
		
		/// <summary>
		/// Skips a chain of data sub-blocks, each a length byte and that many bytes, until a zero
		/// length. The stream must sit on the first length byte.
		/// </summary>
		internal int SkipSubBlocks()
		{

            try
            {
                byte b = this.stream.ReadByte();
                this.stream.SeekCurrent(b);
                byte b2 = this.stream.ReadByte();
                while (b2 != 0)
                {
                    this.stream.SeekCurrent(b2);
                    b2 = this.stream.ReadByte();
                }

            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
		}
		
		
		
		/// <summary>
		/// Scans for byte 33 followed by label 255, skipping other extensions' sub-blocks. Returns
		/// null if the offset reaches the length first or the block size is not 11.
		/// </summary>
		internal ImageHeader ReadApplicationExtension()
		{
			ImageHeader header = new ImageHeader();
            try
            {
                while (true)
                {
                    header.FirstFlag = this.stream.ReadByte();
                    while (header.FirstFlag != 33)
                    {
                        if (this.stream.Offset >= this.stream.Length)
                            throw new Exception("no Application Extension has been found");
                        header.FirstFlag = this.stream.ReadByte();
                    }
                    header.SecondFlag = this.stream.ReadByte();
                    if (header.SecondFlag == 255)
                    {
                        break;
                    }
                    this.SkipSubBlocks();
                }
                if (header.SecondFlag != 255)
                {
                    throw new Exception("no Application Extension has been found");
                }
                header.ThirdFlag = this.stream.ReadByte();
                if (header.ThirdFlag != 11)
                {
                    throw new Exception("unmatched Application Extension block size");
                }
                this.stream.ReadBytes(header.ScaleFactors, 0, 8);
                this.stream.ReadBytes(header.OffsetValues, 0, 3);
                // StripCount marks where the data sub-blocks begin. RowCount is their length with
                // length bytes but without the terminator: one 3-byte block at S ends at S + 5,
                // giving 4.
                header.StripCount = (int)this.stream.Offset;
                byte b2 = this.stream.ReadByte();
                while (b2 != 0)
                {
                    this.stream.SeekCurrent(b2);
                    b2 = this.stream.ReadByte();
                }
                header.RowCount = (int)this.stream.Offset - 1 - header.StripCount;
            }
            catch (Exception)
            {
                return null;
            }

            return header;
		}
	}
}
