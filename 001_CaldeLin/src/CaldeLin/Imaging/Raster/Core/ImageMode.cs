namespace CaldeLin.Imaging.Raster.Core
{
    /// <summary>
    /// Values are non-contiguous; 15–20, 28 and 32–42 are absent, so never derive a mode by
    /// arithmetic.
    /// </summary>
    public enum ImageMode
    {
        /// <summary>
        /// INVALID is distinct from UNDEF, which means no mode set yet.
        /// </summary>
        INVALID = -1,
        UNDEF = 0,
        Indexed1bpp = 1,
        Indexed4bpp = 2,
        Indexed8bpp = 3,
        GrayScale16bpp = 4,
        RGB555 = 5,
        RGB565 = 6,
        ARGB1555 = 7,
        RGB888 = 8,
        RGB0888 = 9,
        ARGB8888 = 10,
        PARGB8888 = 11,
        RGB48bpp = 12,
        ARGB64bpp = 13,
        PARGB64bpp = 14,
        BGR565 = 21,
        RGB332 = 22,
        ARGB4444 = 23,
        BGR888 = 24,
        BGRA8888 = 25,
        RGBA8888 = 26,
        XRGB8888 = 27,
        XBGR8888 = 29,
        ARGB2101010 = 30,
        ABGR2101010 = 31,
        ABGR8888 = 43,
        GrayScale8bpp = 44
    };
}
