/*
 * Platform identifiers 0 to 3 for font data, stored as a byte-sized enum.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal enum PlatformID : byte
    {
        Unicode = 0,
        Macintosh = 1,
        ISO = 2,
        Windows = 3
    }
}
