using System;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Imaging.Resampling
{
    using CaldeLin.Imaging.Raster.Core;
    using CaldeLin.Imaging.Basic.Core;
    /// <summary>
    /// Maps each ImageMode to a System.Drawing PixelFormat. Many modes share one format, so the map
    /// cannot be reversed.
    /// </summary>
    internal class PixelFormatMap
    {
        /// <summary>
        /// Filled by the first instance and shared by all later ones. Keys are boxed ImageMode
        /// values, so lookups must pass an ImageMode, not an int.
        /// </summary>
        static internal Dictionary<Enum, Enum> PixelFormats = new Dictionary<Enum, Enum>();
        internal PixelFormatMap()
        {
            // Already filled. Adding the same keys again would throw ArgumentException.
            if (PixelFormats.Count != 0)
            {
                return;
            }
            PixelFormats.Add(ImageMode.ARGB64bpp, PixelFormat.Format64bppArgb);
            // Formats with no exact GDI+ match map to a wider one, for example 10-bit channels to
            // 64bpp ARGB.
            PixelFormats.Add(ImageMode.ABGR2101010, PixelFormat.Format64bppArgb);
            PixelFormats.Add(ImageMode.ARGB2101010, PixelFormat.Format64bppArgb);
            PixelFormats.Add(ImageMode.RGB888, PixelFormat.Format24bppRgb);
            PixelFormats.Add(ImageMode.BGR888, PixelFormat.Format24bppRgb);
            PixelFormats.Add(ImageMode.ABGR8888, PixelFormat.Format32bppArgb);
            PixelFormats.Add(ImageMode.GrayScale16bpp,PixelFormat.Format24bppRgb);
            PixelFormats.Add(ImageMode.RGB332, PixelFormat.Format24bppRgb);
            PixelFormats.Add(ImageMode.ARGB1555, PixelFormat.Format16bppArgb1555);
            PixelFormats.Add(ImageMode.ARGB8888, PixelFormat.Format32bppArgb);
            PixelFormats.Add(ImageMode.ARGB4444, PixelFormat.Format32bppArgb);
            PixelFormats.Add(ImageMode.BGRA8888, PixelFormat.Format32bppArgb);
            PixelFormats.Add(ImageMode.RGBA8888, PixelFormat.Format32bppArgb);
            PixelFormats.Add(ImageMode.RGB565, PixelFormat.Format16bppRgb565);
            PixelFormats.Add(ImageMode.BGR565, PixelFormat.Format16bppRgb565);
            PixelFormats.Add(ImageMode.RGB48bpp, PixelFormat.Format48bppRgb);
            PixelFormats.Add(ImageMode.Indexed1bpp, PixelFormat.Format1bppIndexed);
            PixelFormats.Add(ImageMode.Indexed4bpp, PixelFormat.Format4bppIndexed);
            PixelFormats.Add(ImageMode.Indexed8bpp, PixelFormat.Format8bppIndexed);
            PixelFormats.Add(ImageMode.PARGB64bpp, PixelFormat.Format64bppPArgb);
            PixelFormats.Add(ImageMode.PARGB8888, PixelFormat.Format32bppPArgb);
            PixelFormats.Add(ImageMode.RGB0888 , PixelFormat.Format32bppRgb);
            PixelFormats.Add(ImageMode.XBGR8888, PixelFormat.Format32bppRgb);
            PixelFormats.Add(ImageMode.XRGB8888, PixelFormat.Format32bppRgb);
            PixelFormats.Add(ImageMode.RGB555, PixelFormat.Format16bppRgb555);
            // Both invalid and undefined modes map to PixelFormat.Undefined.
            PixelFormats.Add(ImageMode.INVALID, PixelFormat.Undefined);
            PixelFormats.Add(ImageMode.UNDEF, PixelFormat.Undefined);
        }
    }
}
