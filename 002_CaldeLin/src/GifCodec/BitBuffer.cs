namespace GifCodec
{
	
	
	/// <summary> Provides LZW data fields
	/// 
	/// </summary>
	internal class BitBuffer
	{
		/// <summary>
		/// Bits loaded into the buffer that ReadCode has not yet consumed as codes.
		/// </summary>
		internal int PendingBits;
		
		
		internal int CodeMask;
		
		
		internal short CodeSize;
		
		
		internal int BitPosition;
		
		
		internal int Reserved;
		
		
		internal int Spare;
	}
}
