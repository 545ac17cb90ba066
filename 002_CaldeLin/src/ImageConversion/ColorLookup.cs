namespace ImageConversion
{
    /// <summary>
    /// Widens 5- and 6-bit colour fields to 8 bits by repeating their top bits, so 0 stays 0 and
    /// the largest field value becomes 255.
    /// </summary>
    internal class ColorLookup
    {
        internal static readonly byte[] Expand5To8 = Expand(5);
        internal static readonly byte[] Expand6To8 = Expand(6);

        private static byte[] Expand(int bits)
        {
            byte[] table = new byte[1 << bits];
            for (int i = 0; i < table.Length; i++)
            {
                table[i] = (byte)((i << (8 - bits)) | (i >> (2 * bits - 8)));
            }
            return table;
        }
    }
}
