using System.Drawing;
using CaldeLin.Imaging.Raster.Core;
using Imaging.Resampling;

namespace CaldeLin.Imaging.Processing
{
    internal static class ImageProcessing
    {
        /// <summary>
        /// Resizes the image in place: the resampled copy's content replaces the argument's.
        /// </summary>
        internal static void ApplyResize(REImage image, int width, int height)
        {
            image.SetContent(ImageResampler.Resample(image, new Size(width, height)));
        }
    }
}
