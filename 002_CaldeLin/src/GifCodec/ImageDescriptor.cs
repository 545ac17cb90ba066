namespace GifCodec
{
	
	/// <summary> Provides holding place for parsed data from a GIF89 image data header block
	/// 
	/// </summary>
	internal class ImageDescriptor
	{
		
		/// <summary> horizontal offset in virtual space for this image data</summary>
		
		internal short Left;
		
		/// <summary> vertical offset in virtual space for this image data</summary>
		
		internal short Top;
		
		/// <summary> width in pixels of this image data</summary>
		
		internal short ImageWidth;
		
		/// <summary> height in pixels of this image data</summary>
		
		internal short ImageHeight;
		
		/// <summary> bit-mask byte; the high byte holds the LZW minimum code size</summary>
		
		internal short PackedFlags;
	}
}
