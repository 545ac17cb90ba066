using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Compression
{
    /// <summary>
    /// Two-byte codes of the markers that open and close a JPEG stream, as ReadUInt16 returns
    /// them.
    /// </summary>
    internal class MarkerCodes
    {
        internal const ushort SOI = (ushort)JPGMarker.SOI;
        internal const ushort EOI = (ushort)JPGMarker.EOI;
    }
}
