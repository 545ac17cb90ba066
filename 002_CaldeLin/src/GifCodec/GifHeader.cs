namespace GifCodec
{
	/// <summary> Provides holding place for parsed data from a GIF89 file's first 13 bytes
	/// 
	/// </summary>
	internal class GifHeader
	{
		/// <summary> GIF87 or GIF89a header</summary>
		internal byte[] Signature;
		
		/// <summary> width of virtual space</summary>
		internal short Width;
		
		/// <summary> height of virtual space</summary>
		internal short Height;
		
		/// <summary> bit mask byte</summary>
		internal byte PackedFields;
		
		/// <summary> index of background color, if global color table exists</summary>
		internal byte BackgroundIndex;
		
		/// <summary> aspect ratio byte</summary>
		internal byte PixelAspectRatio;
		
		/// <summary> creates header data structure</summary>
		internal GifHeader()
		{
			// Six signature bytes, as the Is* checks index 0 to 5.
			Signature = new byte[6];
		}
		
		/// <summary> true if GIF87a header has been found</summary>
		internal bool IsGif87a()
		{
			if (Signature[0] != 71)
			{
				return false;
			}
			if (Signature[1] != 73)
			{
				return false;
			}
			if (Signature[2] != 70)
			{
				return false;
			}
			if (Signature[3] != 56)
			{
				return false;
			}
			// Byte 4 is what separates GIF87a from GIF89a; the other five match.
			if (Signature[4] != 55)
			{
				return false;
			}
			if (Signature[5] != 97)
			{
				return false;
			}
			return true;
		}
		
		/// <summary> true if GIF89a header has been found</summary>
		internal bool IsGif89a()
		{
			if (Signature[0] != 71)
			{
				return false;
			}
			if (Signature[1] != 73)
			{
				return false;
			}
			if (Signature[2] != 70)
			{
				return false;
			}
			if (Signature[3] != 56)
			{
				return false;
			}
			if (Signature[4] != 57)
			{
				return false;
			}
			if (Signature[5] != 97)
			{
				return false;
			}
			return true;
		}
		
		/// <summary> true if either GIF87a or GIF89a header has been found</summary>
		internal bool IsValidGifHeader()
		{
			if (Signature[0] != 71)
			{
				return false;
			}
			if (Signature[1] != 73)
			{
				return false;
			}
			if (Signature[2] != 70)
			{
				return false;
			}
			if (Signature[3] != 56)
			{
				return false;
			}
			if (Signature[4] != 55 && Signature[4] != 57)
			{
				return false;
			}
			if (Signature[5] != 97)
			{
				return false;
			}
			return true;
		}
		
		/// <summary> true if global color table is present
		/// 
		/// this method evaluates bit mask byte
		/// </summary>
		internal bool HasColorTable()
		{
			// Bit 0x80 flags a global color table.
			return (PackedFields & 128) != 0;
		}
		
		/// <summary> returns number of entries in global color table
		/// 
		/// this method evaluates 3 lowest bits of bit mask byte
		/// </summary>
		internal int GetColorTableSize()
		{
			// 1 << (N + 1) for the low three bits N: 0 gives 2 entries and 7 gives 256.
			return 1 << ((PackedFields & 7) + 1);
		}
	}
}
