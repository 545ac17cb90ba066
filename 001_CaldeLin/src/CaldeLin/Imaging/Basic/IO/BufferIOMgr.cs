using System;

namespace CaldeLin.Imaging.Basic.IO
{

	/// <summary>
	/// Provides instruments for writing and reading data from byte arrays.
    /// BufferIOMgr类提供了用于从字节array中读写数据的工具。
	/// </summary>
	public  class 	BufferIOMgr
	{	

		/// <summary>
		/// Null is allowed: every read and write checks for it, and reads then return zero while
		/// the cursor still advances.
		/// </summary>
		private byte[] m_p_buffer;
		/// <summary>
		/// Logical length; writes past it grow this value, but the array itself never grows.
		/// </summary>
		private long m_buffer_length;
		private long m_offset;
		/// <summary>
		/// Holds the byte count of the last successful multi-byte read or write, or -1 after a
		/// failure.
		/// </summary>
		private int m_result_state;

		/// <summary>
        /// 构造函数创建一个空的array
		/// Constructor creates an empty array.
		/// </summary>
		public  BufferIOMgr()
		{
			m_p_buffer = null;
		}

		/// <summary>
        /// 构造函数基于data
		/// Constructor bases on "data".
		/// </summary>
        /// <param name="data">称为构造函数参数的字节array，构造函数应该基于此array。
        /// The byte array called the constructor's parameter, it is the array on which constructor should base on.</param>
		public  BufferIOMgr(byte[] data)
		{
			m_p_buffer = data;
			// An empty array leaves offset and length at their default of zero, the same as the
			// branch that applies otherwise.
			if (m_p_buffer.Length > 0)
			{
				m_offset = 0;
				m_buffer_length = m_p_buffer.Length;
			}
		}

		/// <summary>
        /// 构造函数基于data,包含了半开区间[off,off+len]
		/// Constructor bases on "data",including half-open interval[off,off+len].
		/// </summary>
        /// <param name="data">称为构造函数参数的字节array，构造函数应该基于此array。
        /// The byte array called the constructor's parameter, it is the array on which constructor should base on.</param>
        /// <param name="off">半开区间需要包含的未被copy的data区域的下限，于0开始</param>
        /// <param name="off">需要被copy的data区域的长度。</param>
        /// <param name="off"> Lower border in the non-copied part of the "data" array, that should enter
        /// the half-open interval, starting from 0.</param>
        /// <param name="len">Length of the copied part of "data" array.</param>
		public  BufferIOMgr(byte[] data,int off,int len)
		{
            if(data!=null&&data.Length>0 )
            {
                // When the requested range is the whole array it is shared rather than copied, so
                // changes through either side are seen by the other.
                if(off==0 && data.Length==len)
                {
                    m_p_buffer=data;
                    m_offset=0;
                    m_buffer_length=data.Length;
                }
                else
                {
                    // Any other range is copied, so the buffer no longer tracks the caller's
                    // array. Example: off=2, len=4 copies data[2..5] into a new 4-byte array.
                    m_p_buffer=new byte[len];
                    Array.Copy(data,off,m_p_buffer,0,len);
                    m_offset=0;
                    m_buffer_length=len;
                }

            }
            else
            {
                m_p_buffer=null;

                m_offset=0;
                m_buffer_length=0;
            }

		}

		/// <summary>
        /// 返回该buffer的长度。Returns the buffer's length.
		/// </summary>
		public  int getBufferLength()
		{
            // Returns the array size, which can differ from Length after writes have moved
            // m_buffer_length.
            if(m_p_buffer!=null)
                return m_p_buffer.Length;
		    return 0;
		}

		/// <summary>
        /// 移动游标到一个指定的位置。Sets the cursor position to the point given by the method.
		/// </summary>
		/// <param name="offset">target position in the buffer. Target position in
        /// the buffer.</param>
		public  int seekBegin(long offset)
		{
			// No bounds check: any offset is accepted, and reads past the end return zero.
			m_offset = (long) offset;
			return (int)m_offset;
		}

		/// <summary>
        /// 移动游标到一个指定的位置。Sets the buffer position to the point given by the method.
		/// </summary>
        /// <param name="offset">Target position in the buffer.</param>
		public  int seekCurrent(long offset)
		{
			m_offset += (long) offset;
			return (int)m_offset;
		}

		/// <summary>
        /// 移动游标到一个指定的位置。Sets the cursor position to the point given by the method.
		/// </summary>
		/// <param name="offset">Target position in the buffer 移动游标到最后一个位置是可以的，endBefore和
        /// endAfter不是必须的。Sets the cursor position to the last element in the buffer. That is possible,
        /// and endBefore and endAfter are not required.</param>
		public  int seekEnd(long offset)
		{
			// Positions relative to the last element, not one past it. Example: length 10 with
			// offset 0 gives 9.
			m_offset = (long)((long) getBufferLength() + (long) offset - 1L);
			return (int)m_offset;
		}

		/// <summary>
        /// 从字节array中读取一个byte.Reads one byte from buffer.
		/// </summary>
		public  byte readByte()
		{
			byte val = 0;
			try
			{
				if(m_p_buffer!=null)
				{
					// Reading at or past the end returns 0 and leaves the cursor unchanged, unlike
					// the multi-byte reads.
					if(m_offset >= m_buffer_length) return 0;
					val = (byte) (m_p_buffer[(long)(m_offset)]);
				}
			}
			catch (System.Exception)
			{
				m_result_state = -1;
				return 0;
			}
			// Also reached with a null buffer, so the cursor advances by one even though nothing
			// was read.
			m_offset++;
			return val;
		}
        /// <summary>
        /// 从指定的字节位置读取一个无符号的16位bit(2字节word) 
        /// Reads one unsigned 16-bit word from buffer beginning from the specified byte position.
        /// </summary>
		public  ushort readUInt16()
		{
			return readUInt16(true);
		}
        /// <summary>
        /// 从指定的字节位置读取一个无符号的16位bit(2字节word)并按照指定的字节顺序保存
        /// Reads one unsigned 16-bit word from buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
        /// <param name="isBE">
        /// 按照 the Big Endian（头忤位尾忤位）byte order如果此值是true，或  the Little Endian（尾忤位头忤位）byte order
        /// 如果值是false(BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为)
        /// The Big Endian（头忤位尾忤位）byte order if this value is true, or the Little Endian（尾忤位头忤位）
        /// byte order if false(BE:most significant bit first, LE:least significant bit first).
        /// </param>
		public  ushort readUInt16(bool isBE) 
		{
		 	ushort val = 0;
			try
			{
		      if (m_p_buffer != null) 
				{
			        int ptr = (int) m_offset;
			        byte[] num_ar = new byte[2];
					for (int i = 0; i < 2; i ++)
				  {
						// A short tail leaves the missing bytes at zero instead of failing.
						// Example: with one byte 0x12 left, a big-endian read yields 0x1200.
						if (ptr >= m_buffer_length)
							break;
						num_ar[i] = m_p_buffer[ptr ++];
				  }
				  // Big-endian puts the first byte high: bytes 0x12 0x34 give 0x1234 as BE and
				  // 0x3412 as LE.
				  if (isBE) val = (ushort) ((((num_ar[0] & 0xFF) << 8) + (num_ar[1] & 0xFF)));
				  else      val = (ushort) ((((num_ar[1] & 0xFF) << 8) + (num_ar[0] & 0xFF)));
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	return 0;
			}
			// The state and cursor advance by the full width even after a short or null read, so
			// the offset can pass Length.
			m_result_state = 2;
			m_offset += 2;
			return val; 
		}
        /// <summary>
        /// 从指定的字节位置读取一个有符号的16位bit(2字节word)
        /// Reads one signed 16-bit word from buffer beginning from the specified byte position.
        /// </summary>
		public  short readInt16()
		{
			return readInt16(true);
		}
        /// <summary>
        /// 从指定的字节位置读取一个有符号的16位bit(2字节word)并按照指定的字节顺序保存
        /// Reads one unsigned 16-bit word from buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
        /// <param name="isBE">按照
        /// the Big Endian（头忤位尾忤位）byte 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）
        /// byte order 的顺序如果此值是false
        /// (BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为)。
        /// The Big Endian byte order if this value is true, or the Little Endian(尾忤位头忤位)
        /// byte order if false
        /// (BE是：头忤位最先，LE是：尾忤位最先)。
        /// </param>
		public  short readInt16(bool isBE) 
		{
			short val= 0;
			try
			{
		      if (m_p_buffer != null) 
				{
			        int ptr = (int) m_offset;
			        byte[] num_ar = new byte[2];
					for (int i = 0; i < 2; i ++)
				  {
						if (ptr >= m_buffer_length)
							break;
						num_ar[i] = m_p_buffer[ptr ++];
				  }
				  // The cast to short reinterprets the top bit as the sign: 0xFF 0xFE read BE
				  // gives -2.
				  if (isBE) val = (short) ((((num_ar[0] & 0xFF) << 8) + (num_ar[1] & 0xFF)));
				  else      val = (short) ((((num_ar[1] & 0xFF) << 8) + (num_ar[0] & 0xFF)));
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	return 0;
			}
			m_result_state = 2;
			m_offset += 2;
			return val; 
		}
        /// <summary>
        /// 从指定的字节位置读取一个无符号的32位bit(4字)
        /// Reads one unsigned 32-bit word from buffer beginning from the specified byte position.
        /// </summary>
		public  uint readUInt32()
		{
			return readUInt32(true);
		}
        /// <summary>
        /// 从指定的字节位置读取一个无符号的32位bit(4字)并按照指定的字节顺序保存
        /// Reads one unsigned 32-bit word from buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
        /// <param name="isBE">按照
        /// the Big Endian（头忤位尾忤位）byte 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）
        /// byte order 的顺序如果此值是false（BE是：头忤位最先，LE是：尾忤位最先）。
        /// The Big Endian（头忤位尾忤位） byte order if this value is true, or the Little Endian（尾忤位头忤位）
        /// byte order if false(BE:most significant bit first, LE:least significant bit first).
        /// </param>
		public  uint readUInt32(bool isBE) 
		{
			uint val=0 ;
			try
			{
		      if (m_p_buffer != null) 
				{
			        int ptr = (int) m_offset;
			        byte[] num_ar = new byte[4];
					for (int i = 0; i < 4; i ++)
				  {
						if (ptr >= m_buffer_length)
							break;
						num_ar[i] = m_p_buffer[ptr ++];
				  }
                   if (isBE)
                   {
                       // Shifts each byte in from the most significant end: 01 02 03 04 gives
                       // 0x01020304.
                       for (int i = 0; i < 4; i++)
                       {
                           val <<= 8; val |= (uint)(num_ar[i] & 0xFF);
                       }
                   }
                   else
                   {
                       // Little-endian walks the bytes in reverse order, so 01 02 03 04 gives
                       // 0x04030201.
                       for (int i = 3; i >= 0; i--)
                       {
                           val <<= 8; val |= (uint)(num_ar[i] & 0xFF);
                       }
                   }
              }
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	return 0;
			}
			m_result_state = 4;
			m_offset += 4;
			return val; 
		}
        /// <summary>
        /// 从指定的字节位置读取一个有符号的32位bit(4字)
        /// Reads one signed 32-bit word from buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
		public  int readInt32()
		{
			return readInt32(true);
		}
        /// <summary>
        /// 从指定的字节位置读取一个有符号的32位bit(4字)并按照指定的字节顺序保存
        /// Reads one signed 32-bit word from buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
        /// <param name="isBE">按照
        /// the Big Endian（头忤位尾忤位）byte 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）
        /// byte order 的顺序如果此值是false（BE是：头忤位最先，LE是：尾忤位最先）。
        /// The Big Endian（头忤位尾忤位） byte order if this value is true, or the Little Endian（尾忤位头忤位）
        /// byte order if false(BE:most significant bit first, LE:least significant bit first).
        /// </param>
		public  int readInt32(bool isBE) 
		{
			int val=0 ;
			try
			{
		      if (m_p_buffer != null) 
				{
			        int ptr = (int) m_offset;
			        byte[] num_ar = new byte[4];
					for (int i = 0; i < 4; i ++)
				  {
						if (ptr >= m_buffer_length)
							break;
						num_ar[i] = m_p_buffer[ptr ++];
				  }
				  if (isBE)
				  {
					  for (int i = 0; i < 4; i ++) 
					  {
						  // Shifting into a signed int, a high first byte makes the result
						  // negative: FF FF FF FF gives -1.
						  val <<= 8; val |= (int) (num_ar[i] & 0xFF); 
					  }
				  }
				  else
				  {
					  for (int i = 3; i >= 0; i --) 
					  {
						  val <<= 8; val |= (int) (num_ar[i] & 0xFF); 
				      }
				  }
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	return 0;
			}
			m_result_state = 4;
			m_offset += 4;
			return val; 
		}
        /// <summary>
        /// 从字节array中读取一个byte
        /// Reads a byte from buffer.
        /// </summary>
        /// <param name="buf">location where the read results will be saved.</param>
        /// <param name="off">位置从此处开始占用字节。position since that the buffer will be occupied.</param>
        /// <param name="len">要被读出的字节数Quantity of bytes to be read.</param>
		public  int readBytes(byte[] buf, int off, int len) 
		{
			int i;
			try
			{
				// A request past the end is clipped to the bytes left and flagged with -1, but
				// that flag is overwritten with len below.
				if(len+m_offset>m_buffer_length)
				{
					len = (int) (m_buffer_length-m_offset);
					m_result_state = -1;
					// Negative only when the cursor is already past Length, such as after a seek
					// or an over-long read.
					if(len<0)
						return -1;
				}
			   // The copy uses m_offset + i, so the cursor itself stays put until the read
			   // finishes.
			   if (m_p_buffer != null) 
				  for (i = 0; i < len; i ++) buf[off + i] = m_p_buffer[m_offset + i];
			}
			catch(System.Exception) 
			{
				m_result_state = -1;
			   return 0;
			}
			// After clipping this holds the shortened count, replacing the -1 set above.
			m_result_state = len;
			m_offset += len;
			return len ;
		}
        /// <summary>
        /// 在字节array中写入 one byte in the buffer.写入一个 one byte in the buffer.
        /// </summary>
		public  byte writeByte(byte val)
		{
			try
			{
			  if(m_p_buffer != null)
				{
					// Writing past the array's end throws into the catch, which returns 0 and
					// leaves the cursor unchanged.
					m_p_buffer[m_offset] = val;
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	return 0;
			}
			m_result_state = 0;
			m_offset++;
			// Writes can extend the logical length, but only up to the array size, since larger
			// indexes throw.
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return 1;
		}
        /// <summary>
        /// 从指定的字节位置读取一个无符号的16位bit(2字节word)
        /// Writes one unsigned 16-bit word to buffer beginning from the specified byte position.
        /// </summary>
		public  int writeUInt16(ushort val)
		{
			return writeUInt16(val, true);
		}
        /// <summary>
        /// 写一个unsigned 16-bit word in the buffer beginning from a specified byte position
        /// in a specified byte order.
        /// </summary>
        /// <param name="isBE">
        /// the Big Endian（头忤位尾忤位）byte order if this value is true, or the Little Endian（尾忤位头忤位）byte order if false(BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为).
        /// The Big Endian（头忤位尾忤位）byte order if this value is true, or the Little Endian（尾忤位头忤位）byte order if false(BE:most significant bit first, LE:least significant bit first).
        /// </param>
		public  int writeUInt16(ushort val, bool isBE) 
		{
			try
			{
			  if (m_p_buffer != null) 
				{
			      int ptr = (int) m_offset;
				  // Same byte layout as readUInt16, so a value written then read back with the
				  // same isBE flag comes back unchanged.
				  if (isBE) 
				  {
					  // If the second byte falls outside the array, the first has already been
					  // stored before the catch returns 0.
					  m_p_buffer[ptr ++] = (byte) (((val >> 8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
				  } 
				  else 
				  {
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 8) & 0xFF));
				  }
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	 return 0;
			}
			m_result_state = 2;
			m_offset += 2;
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return 2;
		}

        /// <summary>
        /// 从指定的字节位置写入一个无符号的16位bit(2字节word)。Writes one unsigned 16-bit word to buffer beginning from the specified byte position.
        /// </summary>
		public  int writeInt16(short val)
		{
			return writeInt16(val, true);
		}
        /// <summary>
        /// 从指定的字节位置写入一个无符号的16位bit(2字节word)并按照指定的字节顺序保存
        /// Writes one unsigned 16-bit word for buffer beginning from the specified byte position
        /// in the specified byte order.
        /// </summary>
        /// <param name="isBE">
        /// 按照
        /// the Big Endian（头忤位尾忤位）byte order 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）byte order 的顺序如果此值是false(BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为)。
        /// The Big Endian byte order if this value is true, or the Little Endian byte order if false(BE是：头忤位最先，LE是：尾忤位最先).        
        /// </param>
		public  int writeInt16(short val, bool isBE) 
		{
			try
			{
			  if (m_p_buffer != null) 
				{
			      int ptr = (int) m_offset;
				  if (isBE) 
				  {
					  // The sign is kept by the shift, and masking with 0xFF keeps only the low
					  // byte: -2 is written BE as FF FE.
					  m_p_buffer[ptr ++] = (byte) (((val >> 8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
				  } 
				  else 
				  {
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 8) & 0xFF));
				  }
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	 return 0;
			}
			m_result_state = 2;
			m_offset += 2;
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return 2;
		}

        /// <summary>
        /// 写一个无符号的32位bit(4字)在array中 Writes one unsigned 32-bit word（4 bytes） in the array.
        /// </summary>
        public int writeUInt32(uint val)
		{
			return writeUInt32(val, true);
		}
        /// <summary>
        /// 写一个无符号的32位bit(4字)在array中 Writes one unsigned 32-bit word（4 bytes） in the array.
        /// </summary>
        ///<param name="isBE">
        /// the Big Endian（头忤位尾忤位）byte order if this value is true, or the Little Endian（尾忤位头忤位）byte order if false(BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为).
        /// 按照
        /// the Big Endian（头忤位尾忤位）byte order 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）byte order 的顺序如果此值是false(BE：最头忤位有最大的符号为，LE：最头忤位有最低的符号为)。
        /// </param>
        public int writeUInt32(uint val, bool isBE)
		{
			try
			{
			  if (m_p_buffer != null) 
				{
			      int ptr = (int) m_offset;
				  if (isBE) 
				  {
					  // A write that overruns the array keeps whatever bytes were stored before
					  // the exception.
					  m_p_buffer[ptr ++] = (byte) (((val >> 24) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 16) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >>  8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
				  } 
				  else 
				  {
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >>  8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 16) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 24) & 0xFF));
				  } 
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	 return 0;
			}
			m_result_state = 4;
			m_offset += 4;
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return 4;
		}

        /// <summary>
        /// 在array中写一个有符号的32位bit(4字),Writes a signed 32-bit word（4 bytes） in the array.
        /// </summary>
		public  int writeInt32(int val)
		{
			return writeInt32(val, true);
		}

        /// <summary>
        /// 在array中写一个有符号的32位bit(4字)，Writes a signed 32-bit word（4 bytes） in the array.
        /// </summary>
        /// <param name="isBE">按照
        /// the Big Endian（头忤位尾忤位）byte order 的顺序如果此值是true，或 the Little Endian（尾忤位头忤位）byte order 的顺序如果此值是false。
        /// if this value is true, or the Little Endian（尾忤位头忤位） byte order if false.
        /// </param>
		public  int writeInt32(int val, bool isBE) 
		{
			try
			{
			  if (m_p_buffer != null) 
				{
			      int ptr = (int) m_offset;
				  if (isBE) 
				  {
					  // Arithmetic shift keeps the sign bits, but the mask drops them, so -1 is
					  // written as FF FF FF FF.
					  m_p_buffer[ptr ++] = (byte) (((val >> 24) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 16) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >>  8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
				  } 
				  else 
				  {
					  m_p_buffer[ptr ++] = (byte) ((val & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >>  8) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 16) & 0xFF));
					  m_p_buffer[ptr ++] = (byte) (((val >> 24) & 0xFF));
				  } 
				}
			}
			catch(System.Exception)
			{
				m_result_state = -1;
			 	 return 0;
			}
			m_result_state = 4;
			m_offset += 4;
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return 4;
		}


        /// <summary>
        /// 写bytes在BufferIOMgr类的字节array中。
        /// Writes bytes into buffer.
        /// </summary>
        /// <param name="buf">要写的字节array  The byte buffer to be written.</param>
        /// <param name="off">的下限可以看到部分要写的字节，开始0.The lower border of the visible part of the buffer to be written, starting from 0.</param>
        /// <param name="len">长度可以看到部分要写的字节。Length of the visible part of the buffer to be written.</param>
		public  int writeBytes(byte[] buf, int off, int len) 
		{
			int i;
			try
			{
			   // With a null buffer nothing is copied, but the cursor and length still advance by
			   // len.
			   if (m_p_buffer != null) 
				  for (i = 0; i < len; i ++) m_p_buffer[m_offset + i] = buf[off + i];
			}
			catch(System.Exception) 
			{
				m_result_state = -1;
				return 0;
			}
			m_result_state = len;
			m_offset += len;
			if(m_offset > m_buffer_length) m_buffer_length = m_offset;
			return len;
		}

        /// <summary>
        /// 关闭BufferIOMgr字节array.Closes the BufferIOMgr byte array.
        /// </summary>
		public  int close()
		{
			try
			{
				if(m_p_buffer != null)
				{				
					// Drops the reference only; a caller's array shared at construction is left
					// untouched.
					m_p_buffer = null;
					m_offset = 0;
					m_buffer_length = 0;
				}
			}
			catch(System.Exception)
			{
			}
			return 0;
		}

        /// <summary>
        /// 返回buffer的长度。Returns buffer length.
        /// </summary>
		public long Length
		{
			// Logical data length; it can be less than getBufferLength() when a range was given,
			// or grow as writes extend it.
			get
			{
				return m_buffer_length;
			}
		}
      
        /// <summary>
        /// 返回buffer的偏移。Returns buffer offset.
        /// </summary>
		public long Offset
		{
			get
			{
				return m_offset;
			}
		}
        
        /// <summary>
        /// 如果方法调用成功，返回状态值，如果方法调用失败，返回
        /// 方法本身返回状态值。Returns the status value if the method call is successful and the
        /// method's self status value if the method call fails.
        /// </summary>
		public int ResultState
		{
			// Read it right after the call it describes, since every later read or write replaces
			// it.
			get
			{
				return m_result_state;
			}
		}
	}
}
