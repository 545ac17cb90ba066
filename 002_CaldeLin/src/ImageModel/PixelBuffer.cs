/*
 * Wraps the byte array that holds an image's pixel rows. Duplicate returns a buffer with its own
 * copy of the bytes, while the Values setter swaps in any array, null included.
 */
namespace ImageModel 
{
	using System;

	internal class PixelBuffer
	{
		#region Variables
		private byte[] _values;
		#endregion

		#region Constructors
		internal PixelBuffer()
		{
			_values = new byte[0];
		}

		internal PixelBuffer(uint length)
		{ 
			_values = new byte[(long)length];
		}	
		#endregion

		#region Methods
		internal PixelBuffer Duplicate()
		{
			PixelBuffer image = new PixelBuffer();
			if (_values != null && _values.Length > 0)
			{
				image._values = new byte[_values.Length];
				Array.Copy(_values, 0, image._values, 0, image._values.Length);
			}
			return image;
		}
		#endregion

		#region Properities
		internal uint Length 
		{ 
			get 
			{
				// A null array, possible through the Values setter, reports a length of 0.
				if (_values != null)
					return (uint)_values.Length;
				else 
					return 0;
			} 
		}
		internal byte[] Values{ get { return _values; } set { _values = value; } }
		#endregion
	}
}
