using System.Drawing;
using CaldeLin.Imaging.Basic;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The AnnotationHandler class is the basic class, it will be parsed in the Basic framewrok,
    /// the specific implement of AnnotationHandler class is in the Basic.Core framework
    /// </summary>
    public abstract class AnnotationHandler
    {
        #region === All Methods ==================================

        /// <summary>
        /// Generate the Bitmap based on the specific BaseItem and BaseImage
        /// </summary>
        /// <returns>return the image as expected, null if fail</returns>
        public abstract Bitmap ToBitmap();

        /// <summary>
        /// Generate the Bitmap based on the specific BaseItem and BaseImage with the zoom value
        /// if you need the bitmap is same with the HOVR, you can set the zoom value to the dpi/96,
        /// that is to say we design the Annotion in the 96 dpi resoltuion
        /// </summary>
        /// <returns>return the image bitmap as expected, null if fail</returns>
        public abstract Bitmap ToBitmap(float zoomValue);
        
        /// <summary>
        /// Get the BaseItem of the AnnotationHandler
        /// </summary>
        /// <returns>return the BaseItem of this Annotation, null if fail</returns>
        public abstract BaseItem GetItem();

        #endregion ========================================================
    }
}
