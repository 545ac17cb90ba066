/*
 * Byte orders. LittleEndian is 0, so it is the default value.
 */
namespace CaldeLin.Imaging.Raster.Inner.Core
{
    internal enum ByteOrder
    {
        LittleEndian,
        BigEndian
    }
}
