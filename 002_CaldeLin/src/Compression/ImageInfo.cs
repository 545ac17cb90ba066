/*
 * Holds a marker together with a 16-bit width and height, as data only.
 */
using CaldeLin.Imaging.Basic.IO;


namespace Compression
{
    internal class ImageInfo
    {
        internal CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker Marker;
        internal ushort Width;
        internal ushort Height;
    }
}
