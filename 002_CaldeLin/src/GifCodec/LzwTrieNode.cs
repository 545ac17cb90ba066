namespace GifCodec
{
	
	/// <summary> Provides LZW data fields</summary>
	internal class LzwTrieNode
	{
		/// <summary>
		/// Child is the first code extending this string, -1 when none.
		/// </summary>
		internal short Child;
		
		
		internal short Sibling;
		
		
		internal byte Character;
	}
}
