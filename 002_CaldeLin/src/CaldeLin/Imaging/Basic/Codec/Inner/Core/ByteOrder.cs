/*
 * Two byte orders, LittleEndian 0 and BigEndian 1; ImageConverter.FromRasterImage passes
 * LittleEndian when it builds a pixel format.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Core
{
	internal enum ByteOrder
	{
		LittleEndian,
		BigEndian
	}
}
