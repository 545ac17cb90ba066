/*
 * Lists pixel layouts for raster images, each with a fixed int value. The values 15 to 20, 28 and
 * 32 to 42 are unused. Many members further down are aliases that share a value with a main
 * member, so they compare equal: for example, ImageMode.Gray == ImageMode.GrayScale8bpp, and both
 * are 44.
 */
namespace CaldeLin.Imaging.Raster.Core
{
    public enum ImageMode
    {
        INVALID = -1,
        /// <summary>
        /// UNDEF is 0, so default(ImageMode) and an unset field equal UNDEF, not INVALID.
        /// </summary>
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
        GrayScale8bpp = 44,

        // Names used by the codecs and the drawing part for the modes above.
        Unknown = UNDEF, Undefined = UNDEF,
        /// <summary>
        /// Because aliases share values, one switch cannot list both an alias and its main member
        /// as cases. ToString on such a value may return either name.
        /// </summary>
        BLACK_WHITE = Indexed1bpp, BlackAndWhite = Indexed1bpp, Monochrome = Indexed1bpp,
        Gray16 = Indexed4bpp, Palette = Indexed4bpp, Indexed = Indexed4bpp,
        Indexed8 = Indexed8bpp, Gray256 = Indexed8bpp, Palette8 = Indexed8bpp, Index8 = Indexed8bpp,
        Gray = GrayScale8bpp, Gray8 = GrayScale8bpp, Bitmap = GrayScale8bpp, Grayscale = GrayScale8bpp,
        Indexed4 = GrayScale16bpp,
        Rgb555 = RGB555, Rgb565 = RGB565,
        Rgb16 = BGR565, Bgr565 = BGR565,
        Rgb555X = ARGB1555, Argb1555 = ARGB1555,
        Rgb4444 = ARGB4444, Rgb332 = RGB332, Rgb48 = RGB48bpp,
        Rgb = RGB888, RGB = RGB888, Color256 = RGB888,
        Rgb24 = BGR888, Bgr24 = BGR888, BGR = BGR888,
        Argb = ARGB8888, Argb32 = ARGB8888, ARGB = ARGB8888,
        Bgra = BGRA8888, Bgra32 = BGRA8888, BGRA = BGRA8888, COLOR24 = BGRA8888,
        Abgr = ABGR8888, Abgr32 = ABGR8888, ABGR = ABGR8888,
        Rgba32 = RGBA8888, RGBA = RGBA8888,
        Xrgb = XRGB8888, Xrgb32 = XRGB8888, Y10 = XRGB8888,
        Xbgr32 = XBGR8888, Bgrx32 = XBGR8888, Y11 = XBGR8888,
        Rgb32 = RGB0888, YC10 = RGB0888, Rgba = RGB0888,
        Bggr = PARGB8888,
        Rgba64 = ARGB64bpp, Argb64 = PARGB64bpp,
        Argb2101010 = ARGB2101010, Xrgb2101010 = ABGR2101010
    };
}
