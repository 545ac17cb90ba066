using System;
using System.IO;
using System.Security.Permissions;
using System.IO.IsolatedStorage;

namespace CaldeLin.Imaging.Basic.IO
{
	// Summary:
	//     Class FileIOMgr provides easy API to do I/O jobs.
	public class FileIOMgr
	{
        // File full path and name
		private String filePath;
        // File opened flag
		private Boolean isOpened;
        // Stream object to do read/write job
		private Stream imgStream;
        // Length of the current file
        private long fileLen;
        // Current Offset
        private long fileOffset;
        // Whether the file was opened for writing, so that Open reopens it the same way
        private Boolean isWritable;

        /// <summary>
        /// Holds the byte count of the last successful operation, or -1 after a caught failure;
        /// ResultState exposes it. Not every method sets it, so it can still hold the value from an
        /// earlier call.
        /// </summary>
        private int resultByteCount = 0;

		/// <summary>
		/// Leaves filePath null and the stream unset, so Open, Create or OpenOrCreate must run
		/// before any read or write.
		/// </summary>
		public FileIOMgr()
		{
            this.isOpened = false;
            this.imgStream = null;
		}

        // Summary:
        //     Create a FileIOMgr object
        //
        // Parameters:
        //   stream:
        //     MemoryStream object.
        public FileIOMgr(Stream stream)
        {
            this.filePath = "";
            this.isOpened = false;
            this.imgStream = stream;
            this.fileOffset = 0;
            // Length is read once here. Later growth is tracked by the Write methods, and
            // shrinking by others is not seen. isOpened stays false, so Close and DeleteFile leave
            // a wrapped stream open.
            this.fileLen = stream.Length;
        }

		// Summary:
		//     Check whether file stream is FileStream object
		//
        // Returns:
		//     true:file stream is FileStream object　;
		//     false:file stream is not FileStream object;　
		private Boolean IsFileStream()
		{
			return this.imgStream is FileStream;
		}

		// Summary:
		//     Check whether file stream is opened
		//
		// Returns:
		//     true:file stream is opened;
		//     false:file stream is not opened;
		private Boolean isStreamOpened()
		{
			return this.isOpened;
		}
        /// <summary>
        /// Summary: Check whether file stream is MemoryStream object
        /// </summary>
        /// <returns>true:file stream is MemoryStream object　;
		///       false:file stream is not MemoryStream object;</returns>
        private Boolean IsMemoryStream()
        {
            return this.imgStream is MemoryStream;
        }

		// Summary:
		//     Get file path name
		//
		// Returns:
		//     file path name string.
		public String GetFilePath()
		{
			return this.filePath;
		}

        // Summary:
        //     Get file length
        //
        // Returns:
        //     file length. Byte count.
		public Int32 GetFileLength()
		{
			// Any failure, including a null stream, yields 0. A length above Int32.MaxValue cannot
			// be returned as-is.
			Int32 len = 0;
            try
            {
                len = (Int32)this.imgStream.Length;
            }catch(Exception e)
            {
            }
            
			return len;
		}

        // Summary:
        //     Seek file stream based on file beginning
        //
        // Parameters:
        //   offset:
        //     file stream seek offset.
        //
        // Returns:
        //     seek result offset.
        public int SeekBegin(long offset)
        {
            // Only the tracked offset moves; the stream is positioned on the next read or write.
            // No range check is made, so a negative or past-end offset is kept as given.
            this.fileOffset = offset;
            return (int)this.fileOffset;
        }

        // Summary:
        //     Seek file stream based on current offset
        //
        // Parameters:
        //   offset:
        //     file stream seek offset.
        //
        // Returns:
        //     seek result offset.
        public int SeekCurrent(long offset)
        {
            // Relative to the tracked offset, not the stream's own Position, which other users of
            // Stream may have moved.
            this.fileOffset = this.fileOffset + offset;
            return (int)this.fileOffset;
        }

        // Summary:
        //     Seek file stream based on file ending
        //
        // Parameters:
        //   offset:
        //     file stream seek offset.
        //
        // Returns:
        //     seek result offset.
        public int SeekEnd(long offset)
        {
            // Counts from the last byte, not from the length: on a 100-byte stream SeekEnd(0)
            // gives 99 and SeekEnd(1) gives 100. It uses GetFileLength (the live stream length),
            // not the tracked fileLen.
            this.fileOffset = this.GetFileLength() + offset - 1;
            return (int)this.fileOffset;
        }


        // Summary:
        //     Read one byte value from file stream
        //
        // Returns:
        //     byte value.
        //     when error occurred, return value 0. Please refer to
        //     function GetResult() to get the reason
		public byte ReadByte()
		{
            // Every read repositions the stream from fileOffset first, so callers sharing the
            // stream do not disturb the next read here.
            byte data = 0;
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                int tmpval = this.imgStream.ReadByte();
                // At end of stream this returns 0 without advancing the offset or touching
                // resultByteCount, so a stored zero byte and end of data look the same.
                if (tmpval == -1)
                {
                    return 0;
                }
                data = (byte)tmpval;
            } catch (Exception e)
            {
                // A caught failure sets -1; a successful byte read leaves resultByteCount
                // unchanged.
                this.resultByteCount = -1;
                return 0;
            }
            this.fileOffset++;
			return data;
		}

        /// <summary>
        /// The one-argument overloads default to big-endian.
        /// </summary>
        public UInt16 ReadUInt16()
        {
            return this.ReadUInt16(true);
        }

        // Summary:
        //     read unsigned 16 bit value from file stream
        //
        // Parameters:
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian.
        //
        // Returns:
        //     unsigned 16 bit value.
        //     when error occurred, return value 0. Please refer to
        //     function GetResult() to get the reason
		public UInt16 ReadUInt16(Boolean isBE)
		{
            UInt16 data = 0;
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                byte[] tmpbuf = new byte[2];
                // A short read stops early and the missing bytes stay 0, yet the offset still
                // advances by 2 and resultByteCount is 2. Callers cannot tell a truncated value
                // from a real one.
                for (int i = 0; i < 2; i++)
                {
                    int tmpval = this.imgStream.ReadByte();
                    if (tmpval == -1)
                    {
                        break;
                    }
                    tmpbuf[i] = (byte)tmpval;
                }

                if (isBE)
                {
                    // Big-endian: bytes 0x12 0x34 give 0x1234. Little-endian gives 0x3412.
                    data = (UInt16)(((tmpbuf[0] & 0xff) << 8) + (tmpbuf[1] & 0xff));
                }
                else
                {
                    data = (UInt16)(((tmpbuf[1] & 0xff) << 8) + (tmpbuf[0] & 0xff));
                }
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 2;
            this.fileOffset += 2;
			return data;
		}

        public Int16 ReadInt16()
        {
            return this.ReadInt16(true);
        }

        // Summary:
        //     read signed 16 bit value from file stream
        //
        // Parameters:
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian.
        //
        // Returns:
        //     signed 16 bit value.
        //     when error occurred, return value 0. Please refer to
        //     function GetResult() to get the reason
        public Int16 ReadInt16(Boolean isBE)
        {
            Int16 data = 0;
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                byte[] tmpbuf = new byte[2];
                for (int i = 0; i < 2; i++)
                {
                    int tmpval = this.imgStream.ReadByte();
                    if (tmpval == -1)
                    {
                        break;
                    }
                    tmpbuf[i] = (byte)tmpval;
                }

                if (isBE)
                {
                    // Adding the shifted bytes yields an int up to 0xFFFF; the Int16 cast wraps in
                    // the default unchecked context, so 0xFF 0xFE gives -2.
                    data = (Int16)(((tmpbuf[0] & 0xff) << 8) + (tmpbuf[1] & 0xff));
                }
                else
                {
                    data = (Int16)(((tmpbuf[1] & 0xff) << 8) + (tmpbuf[0] & 0xff));
                }
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 2;
            this.fileOffset += 2;
			return data;
        }

        public UInt32 ReadUInt32()
        {
            return this.ReadUInt32(true);
        }

        // Summary:
        //     read unsigned 32 bit value from file stream
        //
        // Parameters:
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian.
        //
        // Returns:
        //     unsigned 32 bit value.
        //     when error occurred, return value 0. Please refer to
        //     function GetResult() to get the reason
        public UInt32 ReadUInt32(Boolean isBE)
        {
            UInt32 data = 0;
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                byte[] tmpbuf = new Byte[4];
                // As with the 16-bit reads, missing bytes past end of stream read as 0 while the
                // offset still moves by 4.
                for (int i = 0; i < 4; i++)
                {
                    int tmpval = this.imgStream.ReadByte();
                    if (tmpval == -1)
                    {
                        break;
                    }
                    tmpbuf[i] = (byte)tmpval;
                }

                if (isBE)
                {
                    // Shifts each byte in from the low end: 0x01 0x02 0x03 0x04 builds 0x01020304;
                    // the little-endian loop walks the buffer backwards to give 0x04030201.
                    for (int i = 0; i < 4; i++)
                    {
                        data <<= 8;
                        data |= (UInt32)(tmpbuf[i] & 0xff);
                    }
                }
                else
                {
                    for (int i = 3; i >= 0; i--)
                    {
                        data <<= 8;
                        data |= (UInt32)(tmpbuf[i] & 0xff);
                    }
                }
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 4;
            this.fileOffset += 4;
			return data;
        }

        public Int32 ReadInt32()
        {
            return this.ReadInt32(true);
        }

        // Summary:
        //     read signed 32 bit value from file stream
        //
        // Parameters:
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian.
        //
        // Returns:
        //     signed 32 bit value.
        //     when error occurred, return value 0. Please refer to
        //     function GetResult() to get the reason
        public Int32 ReadInt32(Boolean isBE)
        {
            Int32 data = 0;
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                byte[] tmpbuf = new byte[4];
                for (int i = 0; i < 4; i++)
                {
                    int tmpval = this.imgStream.ReadByte();
                    if (tmpval == -1)
                    {
                        break;
                    }
                    tmpbuf[i] = (byte)tmpval;
                }

                if (isBE)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        data <<= 8;
                        // The & 0xff keeps each byte non-negative, so only the final shift can set
                        // the sign bit. 0xFF 0xFF 0xFF 0xFE gives -2.
                        data |= (Int32)(tmpbuf[i] & 0xff);
                    }
                }
                else
                {
                    for (int i = 3; i >= 0; i--)
                    {
                        data <<= 8;
                        data |= (Int32)(tmpbuf[i] & 0xff);
                    }
                }
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 4;
            this.fileOffset = this.fileOffset + 4;
			return data;
        }

        // Summary:
        //     read a block from file stream
        //
        // Parameters:
        //   buf:
        //    buffer to save read data.
        //   off:
        //    the offset counted from the beginning of 'buf'.
        //   len;
        //    read length of bytes from file stream.
        //
        // Returns:
        //     EOF if bytes to read are not enough. When error occurred, return
        //     -1. Please refer to function GetResult() to get the reason
        public int ReadBytes(byte[] buf, int off, int len)
        {
            try
            {
                // Clamps len to what remains before the tracked length; resultByteCount is marked
                // -1 to flag the shortfall even when some bytes are still read.
                if ((len + this.fileOffset) > this.fileLen)
                {
                    len = (int)(this.fileLen - this.fileOffset);
                    this.resultByteCount = -1;
                    // Reached only when fileOffset already lies past fileLen; nothing is read and
                    // the offset is unchanged.
                    if (len < 0)
                    {
                        return -1;
                    }
                }
                this.imgStream.Seek(fileOffset, SeekOrigin.Begin);
                // Stream.Read may return fewer bytes than asked; the returned count is ignored, so
                // offset and result assume len bytes arrived.
                this.imgStream.Read(buf, off, len);
                this.resultByteCount = len;
                this.fileOffset += len;
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                // A caught failure returns 0, not -1, while resultByteCount is -1.
                return 0;
            }

            return len;
        }

        // Summary:
        //     write one byte to file stream
        //
        // Parameters:
        //   val:
        //    data to be written.
        //
        // Returns:
        //     written length of bytes, If return 0， check the reason by calling
        //     function GetResult()
        public byte WriteByte(byte val)
        {
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                this.imgStream.WriteByte(val);
            }
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            // After a successful single-byte write this stores 0, unlike the multi-byte writes,
            // which store their byte count.
            this.resultByteCount = 0;
            this.fileOffset++;
            // Writing past the known end extends the tracked length so later ReadBytes clamping
            // allows the new bytes.
            if (this.fileOffset > this.fileLen)
            {
                this.fileLen = this.fileOffset;
            }

            return 1;
		}

        public int WriteUInt16(UInt16 val)
        {
            return this.WriteUInt16(val, true);
        }

        // Summary:
        //     write unsigned 16 bit value to file stream
        //
        // Parameters:
        //   val:
        //    data to be written.
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian
        //
        // Returns:
        //     written length of bytes, If return 0， check the reason by calling
        //     function GetResult()
		public int WriteUInt16(UInt16 val, Boolean isBE)
		{
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                if (isBE)
                {
                    // Big-endian puts the high byte first: 0x1234 is written as 0x12 0x34.
                    // Little-endian writes 0x34 0x12.
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)(val & 0xff));
                }
                else
                {
                    this.imgStream.WriteByte((byte)(val & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                }
            }
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 2;
            this.fileOffset += 2;
            if (this.fileOffset > this.fileLen)
            {
                this.fileLen = this.fileOffset;
            }

            return 2;
		}

        public int WriteInt16(Int16 val)
        {
            return this.WriteInt16(val, true);
        }

        // Summary:
        //     write signed 16 bit value to file stream
        //
        // Parameters:
        //   val:
        //    data to be written.
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian
        //
        // Returns:
        //     written length of bytes, If return 0， check the reason by calling
        //     function GetResult()
		public int WriteInt16(Int16 val, Boolean isBE)
		{
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                if (isBE)
                {
                    // For Int16 the shift is arithmetic on the promoted int, and & 0xff keeps only
                    // the wanted byte, so -2 is written as 0xFF 0xFE.
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)(val & 0xff));
                }
                else
                {
                    this.imgStream.WriteByte((byte)(val & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                }
            }
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 2;
            this.fileOffset += 2;
            if (this.fileOffset > this.fileLen)
            {
                this.fileLen = this.fileOffset;
            }

            return 2;
		}

        public int WriteUInt32(UInt32 val)
        {
            return this.WriteUInt32(val, true);
        }

        // Summary:
        //     write unsigned 32 bit value to file stream
        //
        // Parameters:
        //   val:
        //    data to be written.
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian
        //
        // Returns:
        //     written length of bytes, If return 0， check the reason by calling
        //     function GetResult()
		public int WriteUInt32(UInt32 val, Boolean isBE)
		{
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                if (isBE)
                {
                    // 0x01020304 is written as 01 02 03 04 in big-endian, and 04 03 02 01
                    // otherwise.
                    this.imgStream.WriteByte((byte)((val >> 24) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 16) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)(val & 0xff));
                }
                else
                {
                    this.imgStream.WriteByte((byte)(val & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 16) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 24) & 0xff));
                }
            }
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 4;
            this.fileOffset += 4;
            if (this.fileOffset > this.fileLen)
            {
                // If a write throws partway, some bytes may already be in the stream while offset
                // and length stay unchanged.
                this.fileLen = fileOffset;
            }

            return 4;
		}

        public int WriteInt32(Int32 val)
        {
            return this.WriteInt32(val, true);
        }

        // Summary:
        //     write signed 32 bit value to file stream
        //
        // Parameters:
        //   val:
        //    data to be written.
        //   isBE:
        //    data sequence direction. true: big endian; otherwise, little endian
        //
        // Returns:
        //     written length of bytes, If return 0， check the reason by calling
        //     function GetResult()
        public int WriteInt32(Int32 val, Boolean isBE)
        {
            try
            {
                this.imgStream.Seek(this.fileOffset, SeekOrigin.Begin);
                if (isBE)
                {
                    this.imgStream.WriteByte((byte)((val >> 24) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 16) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)(val & 0xff));
                }
                else
                {
                    this.imgStream.WriteByte((byte)(val & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 8) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 16) & 0xff));
                    this.imgStream.WriteByte((byte)((val >> 24) & 0xff));
                }
            }
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = 4;
            this.fileOffset += 4;
            if (this.fileOffset > this.fileLen)
            {
                this.fileLen = fileOffset;
            }

            return 4;
        }

        // Summary:
        //     write data block to file stream
        //
        // Parameters:
        //   buf:
        //    buffer to save data.
        //   off:
        //    the offset counted from the beginning of 'buf'.
        //   len;
        //    written length of bytes from file stream.
        //
        // Returns:
        //     EOF if bytes to write are not enough. When error occurred, return
        //     -1. Please refer to function GetResult() to get the reason
        public int WriteBytes(byte[] buf, int off, int len)
        {
            try
            {
                // Offset, length and resultByteCount advance by len only when the write succeeded.
                this.imgStream.Seek(fileOffset, SeekOrigin.Begin);
                this.imgStream.Write(buf, off, len);
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return 0;
            }
            this.resultByteCount = len;
            this.fileOffset += len;
            if (this.fileOffset > this.fileLen)
            {
                this.fileLen = fileOffset;
            }

            return len;
        }

        // Summary:
        //     Delete file.
        //
        // Parameters:
        //   filePath:
        //     full path name of the file to be deleted
        //
        // Returns:
        //     0 if function succeeds. When error occurred, return
        //     -1 or other values. Please refer to function GetResult()to get the
        //     reason.
        public int DeleteFile(String filePath)
        {
			if (filePath == null)
			{
				return -1;
			}

			try
			{
                // Records 1 if the file existed beforehand, otherwise -1; File.Delete does not
                // throw for a missing file, so -1 here means nothing was there.
                this.resultByteCount = (File.Exists(filePath) ? 1 : -1);
				// The open stream is closed first, because a handle still open on the file makes
				// deletion fail on Windows. It is closed even when filePath names another file.
				if (this.isStreamOpened())
				{
					this.imgStream.Close();
                    this.isOpened = false;
				}
				File.Delete(filePath);

                return this.resultByteCount;
			}
            catch (Exception e)
            {
                this.resultByteCount = -1;
                return -1;
            }
        }

        // Summary:
        //     Open file as a file stream
        //
        // Parameters:
        //   filePath:
        //     Full path name of the file to be opened.
        //
        // Returns:
        //     0 if function succeeds; otherwise, -1.
        public int OpenFile(String filePath)
        {
			if (filePath == null)
			{
				return -1;
			}

			try
			{
				FileInfo xFile = new FileInfo(filePath);
				// Clears ReadOnly and Hidden on the file itself before opening. A missing file
				// makes this throw, so OpenFile returns -1.
				xFile.Attributes = xFile.Attributes & ~FileAttributes.ReadOnly & ~FileAttributes.Hidden;
                // fileLen is set but fileOffset is not, so the offset from any previous file
                // carries over; call SeekBegin(0) after opening.
                fileLen = xFile.Length;
				// Opened read-only, so the Write methods fail on this stream. FileShare.ReadWrite
				// lets other handles keep reading and writing the same file.
				this.imgStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
				this.filePath = filePath;
				this.isOpened = true;
				this.isWritable = false;

                return 0;
			}
            catch (Exception e)
            {
                this.isOpened = false;
                this.resultByteCount = -1;
                return -1;
            }
        }

        // Summary:
        //     Create a file stream
        //
        // Parameters:
        //   filePath:
        //     Full path name of the file to be created.
        //
        // Returns:
        //     0 if function succeeds; otherwise, -1.
        public int CreateFile(String filePath)
        {
			if (filePath == null)
			{
				return -1;
			}
			
			try
			{
                if (File.Exists(filePath) == true)
                {
                    // The explicit delete also works on a ReadOnly file where FileMode.Create
                    // alone fails on an existing read-only file.
                    File.Delete(filePath);
                }

                this.imgStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create,
                    System.IO.FileAccess.ReadWrite);
				this.filePath = filePath;
				this.isOpened = true;
				this.isWritable = true;
				// The new file is empty, whatever file this object held before.
				fileLen = 0;
				fileOffset = 0;

                return 0;
			}
            catch (Exception e)
            {
                this.isOpened = false;
                this.resultByteCount = -1;
                return -1;
            }
        }

        // Summary:
        //     Open or create file
        //
        // Parameters:
        //   filePath:
        //     Full path name of the file to be opened.
        //
        // Returns:
        //     0 if function succeeds; otherwise, -1.
        public int OpenOrCreateFile(String filePath)
        {
			if (filePath == null)
			{
				return -1;
			}

			try
			{
				FileInfo xFile = new FileInfo(filePath);
				// The attributes and length are read only from a file that exists; a missing file
				// is created with length 0.
				if (xFile.Exists)
					xFile.Attributes = xFile.Attributes & ~FileAttributes.ReadOnly & ~FileAttributes.Hidden;
				fileLen = xFile.Exists ? xFile.Length : 0;
				// Unlike OpenFile, no FileShare is passed, so other handles get read sharing only.
				this.imgStream = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
				this.filePath = filePath;
				this.isOpened = true;
				this.isWritable = true;

                return 0;
			}
            catch (Exception e)
            {
                this.isOpened = false;
                this.resultByteCount = -1;
                return -1;
            }
        }

        // Summary:
        //     Open file stream if the file stream is closed
        //
        // Returns:
        //     0 if function succeeds; otherwise, -1.
        public int Open()
        {
            try
            {
                // Only a FileStream is reopened; any other stream reports success as is. A file
                // opened for writing is reopened for writing, any other read-only.
                if (this.IsFileStream())
                {
                    if (this.isStreamOpened())
                    {
                        return 0;
                    }
                    else
                    {
                        return this.isWritable ? this.OpenOrCreateFile(this.filePath) : this.OpenFile(this.filePath);
                    }
                }
            }
            catch (Exception e)
            {
                this.isOpened = false;
                return -1;
            }
            return 0;
        }

        // Summary:
        //     Close the current file
        //
        // Returns:
        //     0 if function succeeds; otherwise, -1.
		public int Close()
		{
            // Stream-wrapping instances never set isOpened, so Close returns 0 without closing
            // them.
            if (!this.isStreamOpened())
            {
                return 0;
            }
            try
            {
                if (this.IsFileStream())
                {
                    this.imgStream.Close();
                    this.isOpened = false;
                }
            }
            catch (Exception e)
            {
                // A failed Close keeps the opened flag so a later Close can retry.
                this.isOpened = true;
                return -1;
            }

            return 0;

        }


        // Summary:
        //     get the file length
        public long Length
        {
            get
            {
                return this.fileLen;
            }
        }

        // Summary:
        //     get file stream offset
        public long Offset
        {
            get
            {
                return this.fileOffset;
            }
        }

        // Summary:
        //     get error information.
        public int ResultState
        {
            get
            {
                return this.resultByteCount;
            }
        }
        // Summary:
        //     get file stream stream.
        public Stream Stream
        {
            get
            {
                return this.imgStream;
            }
            set
            {
                // Setting the stream leaves isOpened, fileLen and fileOffset unchanged; set them
                // up again before reading.
                this.imgStream = value;
            }
        }
    }
}
