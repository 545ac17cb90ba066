using System;
using CaldeLin.Imaging.Basic.Codec.Inner.Core;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// CCITT Configuration
	/// </summary>
	public class CCITTConfig
	{
		#region Private Fields
		/// <summary>
		/// The first four fields are fixed at construction. The flags below have setters and can
		/// change after construction.
		/// </summary>
		private CCITTType _type;
		private bool _blackIsZero;
		private int _fillOrder;
		private int _bitPerRow;
		private int _rowCount;
		private bool _uncompressedMode;
		private bool _fillBitsBeforeEOL;
		private int _k;
		private bool _encodedByteAlign;
		private bool _eol;
		private bool _eob;
		#endregion
		/// <summary>
		/// CCITT Configuration
		/// </summary>
		/// <param name="type">CCITT Type</param>
		/// <param name="blackIsZero">Black is Zero Flag</param>
		/// <param name="bitsPerRow">Max Bits Per Row</param>
		/// <param name="rowCount">Max Row Count</param>
		public CCITTConfig(CCITTType type, bool blackIsZero, int bitsPerRow, int rowCount)
		{
			_type = type;
			_blackIsZero = blackIsZero;
			_bitPerRow = bitsPerRow;
			_rowCount = rowCount;
			
			// This constructor always leaves K at 0, whatever the type, unlike the five-argument
			// one.
			_fillOrder = 0;
			_uncompressedMode = false;
			_fillBitsBeforeEOL = false;
			_k = 0;
			_encodedByteAlign = false;
			_eol = false;
			_eob = false;
		}
		/// <summary>
		/// CCITT Configuration
		/// </summary>
		/// <param name="type">CCITT Type</param>
		/// <param name="blackIsZero">Black is Zero Flag</param>
		/// <param name="bitsPerRow">Max Bits Per Row</param>
		/// <param name="rowCount">Max Row Count</param>
        /// <param name="fillOrder">Fill Order</param>
        public CCITTConfig(CCITTType type, bool blackIsZero, int bitsPerRow, int rowCount, int fillOrder)
		{
			_type = type;
			_blackIsZero = blackIsZero;
			_bitPerRow = bitsPerRow;
			_rowCount = rowCount;
			
			// Any value other than 1 is stored as 0, so FillOrder is always 0 or 1.
			_fillOrder = fillOrder == 1 ? 1 : 0;

			// G32D gets K = 2 by default. In the decoder, a K above 1 selects the overload that
			// takes K.
			if (_type == CCITTType.G32D) { _k = 2; } else { _k = 0; }
			_uncompressedMode = false;
			_fillBitsBeforeEOL = false;
			_encodedByteAlign = false;
			_eol = false;
			_eob = false;
		}
		#region Decoding and Encoding Common Fields
		/// <summary>
		/// CCITT Type
		/// </summary>
		public CCITTType Type
		{
			get { return _type; }
		}
		/// <summary>
		/// Fill Order Flag
		/// </summary>
		public int FillOrder
		{
			get { return _fillOrder; }
		}
		/// <summary>
		/// Black Is Zero Flag
		/// </summary>
		public bool BlackIsZero
		{
			get { return _blackIsZero; }
		}
		/// <summary>
		/// Max Bits Per Row
		/// </summary>
		public int BitsPerRow
		{
			get { return _bitPerRow; }
		}
		/// <summary>
		/// Max Row Count
		/// </summary>
		public int RowCount
		{
			get { return _rowCount; }
		}
		#endregion
		#region Fields for Decoding Only
		/// <summary>
		/// Enable The Uncompressed Mode
		/// </summary>
		public bool EnableUncompressedMode
		{
			get { return _uncompressedMode; }
			set { _uncompressedMode = value; }
		}
		/// <summary>
		/// Enable Fill Bits Before EOL
		/// </summary>
		public bool EnableFillBitsBeforeEOL
		{
			get { return _fillBitsBeforeEOL; }
			set { _fillBitsBeforeEOL = value; }
		}
		/// <summary>
		/// The "K" Value
		/// </summary>
		public int K
		{
			get { return _k; }
			set { _k = value; }
		}
		/// <summary>
		/// The "Encoded Byte Align" Flag
		/// </summary>
		public bool EncodedByteAlign
		{
			get { return _encodedByteAlign; }
			set { _encodedByteAlign = value; }
		}
		/// <summary>
		/// The "EOL" Flag
		/// </summary>
		public bool EndOfLine
		{
			get { return _eol; }
			set { _eol = value; }
		}
		/// <summary>
		/// The "EOB" Flag
		/// </summary>
		internal bool EndOfBlock
		{
			// This is internal, so outside callers cannot set EOB.
			get { return _eob; }
			set { _eob = value; }
		}
		#endregion
	}
}
