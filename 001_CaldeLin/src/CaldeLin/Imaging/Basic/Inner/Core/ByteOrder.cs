/*
 * Defines the two byte orders for multi-byte values.
 */
namespace CaldeLin.Imaging.Basic.Inner.Core
{
    internal enum ByteOrder
    {
        /// <summary>
        /// Least significant byte first; zero, so the default.
        /// </summary>
        LittleEndian = 0,
        /// <summary>
        /// Most significant byte first.
        /// </summary>
        BigEndian = 1
    }
}
