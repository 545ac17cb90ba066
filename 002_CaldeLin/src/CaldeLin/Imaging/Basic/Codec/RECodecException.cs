using System;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// RECodecException
	/// </summary>
	public class RECodecException : Exception
	{
		/// <summary>
		/// RECodecException
		/// </summary>
		public RECodecException() : base() {}
        /// <summary>
        /// RECodecException
        /// </summary>
        /// <param name="msg">Message</param>
        public RECodecException(String msg) : base(msg) { }
	}
}
