/*
 * Reads a comment segment from a stream: the big-endian length field, followed by that length
 * minus two comment bytes. It renders the segment as text, and Read must succeed before Describe
 * walks CommentBytes.
 */
using System;
using System.Text;
using CaldeLin.Imaging.Basic;

namespace Compression
{
    /// <summary>
    /// 注释式标记
    /// </summary>
    class CommentSegment : MarkerSegment
    {
        internal CommentSegment()
            : base(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker.COM)
        {

        }


        #region member
        /// <summary>
        /// 说明字段长度
        /// </summary>
        internal ushort CommentLength;
        /// <summary>
        /// 说明字段
        /// </summary>
        internal byte[] CommentBytes;
        #endregion  
      

        #region methods
        /// <summary>
        /// 从文件中读取信息
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal override int Read(System.IO.Stream reader)
        {
            try
            {
                // The field includes its own two bytes, so a value of 10 yields 8 comment bytes.
                CommentLength = this.ReadUInt16Checked(reader);
                CommentBytes = new byte[CommentLength - 2];
                for (int i = 0; i < CommentLength - 2; i++)
                {
                    CommentBytes[i] = this.ReadByteChecked(reader);
                }
                // Two more for the marker code itself, so a field of 10 gives Length 12.
                Length = CommentLength + 2;
            }
            catch (Exception)
            {
                // Reached when the stream ends early, or when a field below 2 makes the array size
                // negative.
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 转化为字符串
        /// </summary>
        /// <returns></returns>
        internal override string Describe()
        {
            StringBuilder s = new StringBuilder();
            s.Append(base.Describe());
            s.Append("Marker:    " + Code + "\n");
            s.Append("Lc:        " + CommentLength + "\n");
            s.Append("Cm:        ");
            for (int i = 0; i < CommentBytes.Length; i++)
            {
                // Each byte becomes the character with the same code, so multi-byte text appears
                // byte by byte rather than decoded.
                s.Append((char)CommentBytes[i]);
            }
            s.Append("\n");
            return s.ToString();
        } 
        #endregion
    }
}
