namespace GifCodec
{
	
	/// <summary> Provides holding place for parsed data from a GIF89 graphic control
	/// extension block
	/// 
	/// </summary>
	internal class GraphicControlBlock
	{
		/// <summary> byte size of this block in bytes</summary>
		internal byte BlockSize;
		
		/// <summary> various bit-mask values defining characteristics of image data following
		/// this block
		/// </summary>
		internal byte PackedFlags;
		
		/// <summary> number of 1/100th fractions of a second this image should be displayed</summary>
		internal short DelayTime;
		
		/// <summary> index of color in color table to be considered transparent. Only valid if
		/// bit 0 of bit-mask byte is set to 1
		/// </summary>
		internal byte TransparentIndex;
	}
}
