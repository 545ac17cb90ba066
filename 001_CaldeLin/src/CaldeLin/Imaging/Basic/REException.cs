using System;

namespace CaldeLin.Imaging.Basic
{
	/// <summary>
	/// Base exception class of the imaging library.
	/// </summary>
	public class REException : Exception
	{
		/// <summary>
		/// Constructor of the REException.
		/// </summary>
		public REException()
		{ 
		}

		/// <summary>
		/// Constructor of the REException.
		/// </summary>
		/// <param name="message"></param>
        public REException(string message)
            : base(message)
		{ }

		/// <summary>
		/// These are fixed message texts held as static fields, shared by the whole class rather
		/// than stored per instance.
		/// </summary>
		internal static string ImageFormatNotSupportedMessage = "Image format is not support.";
		internal static string NullReferenceMessage = "Object reference is not set to an instance of an object.";
		internal static string InvalidParameterMessage = "Parameter is invalid.";
		internal static string UnknownExceptionMessage = "Unknown exception message.";
        internal static string PixelFormatNotSupportedMessage = "Not support this PixelFormat"; 
        internal static string UnvalidateData = "The data is not valid.";
        }
}
