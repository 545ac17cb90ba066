/*
 * Integer error codes for the codec layer, a message table indexed by code, and an exception that
 * carries a code. Throw wraps a code in ImageFormatException so callers read it back through
 * ErrCode.
 */
using System;

namespace Codecs
{
	internal class ErrorCodes
	{
		/// <summary>
		/// Codes run consecutively from 0 to 13 and double as ErrorMessages indexes, so a new code
		/// needs its message at the same position.
		/// </summary>
		internal const int NoError = 0;
		internal const int IllegalFileExtension = 1;
		internal const int UndefinedInputExtension = 2;
		internal const int FailToOpenFile = 3;
		internal const int FailToLoadFile = 4;
		internal const int UndefinedOutputExtension = 5;
		internal const int NullObject = 6;
		internal const int UnexpectedFileHeader = 7;
		internal const int InvalidFileStructure = 8;
		internal const int InvalidArgument = 9;
		internal const int FilePointerOutOfRange = 10;
		internal const int FeatureNotSupported = 11;
		internal const int UnsupportedCodec = 12;
		internal const int UnknownError = 13;

		internal static void Throw(int errorCode)
		{
			throw new ImageFormatException(errorCode);
		}

		private static string[] ErrorMessages = new string[]
		{
			"No Error!",
			"Illegal file extension! or unsupport file type!",
			"Undefined input file extension!",
			"Fail to open file!",
			"Fail to load file!",
			"Undefined output file extension!",
			"Null Object Error!",
			"Unexpected file header!",
			"Invalid file structure!",
			"Invalid argument!",
			"File pointer out of range!",
			"Feature is not supported yet!",
			"Unsupported codec!",
			"Unknown error!"
		};

		internal static string GetErrorMessage(int errorCode)
		{
			// A negative code, or one at or past the table length such as 14, gets the fallback
			// text instead of an IndexOutOfRangeException.
			if (errorCode >= 0 && errorCode < ErrorMessages.Length)
				return ErrorMessages[errorCode];
			else
				return "Error code out of range!";
		}
	}

	internal class ImageFormatException : Exception
	{
		/// <summary>
		/// Defaults to UnknownError (13); neither constructor passes a message to Exception, so
		/// Message shows the default text, not the table entry.
		/// </summary>
		internal ImageFormatException()
		{
			errorCode = ErrorCodes.UnknownError;
		}
		internal ImageFormatException(int errorCode)
		{
			this.errorCode = errorCode;
		}

		internal string GetDetail()
		{
			return null;
		}

		public int ErrCode
		{
			get { return errorCode; }
		}

		private int errorCode;
	}
}
