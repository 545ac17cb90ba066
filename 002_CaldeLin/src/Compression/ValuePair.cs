/*
 * Pairs an unsigned and a signed 16-bit value, with no behavior.
 */
using CaldeLin.Imaging.Basic.IO;

namespace Compression
{
    internal class ValuePair
    {
        internal ushort Unsigned;
        internal short Signed;
    }
}
