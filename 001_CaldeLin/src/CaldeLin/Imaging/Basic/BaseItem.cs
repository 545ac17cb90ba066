using System.Collections.Generic;
using System.Drawing;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// All the drawn items are defined in the omponent of a Page which is a BaseItem instance,
    /// we define many different drawing item in the BaseItem framework, you can also customer the
    /// drawing item, please refer to the BaseItem class.
    /// 
    /// </summary>
    public abstract class BaseItem
    {
        /// <summary>
        /// Get the unit of the Item, we strongly recommands that designing a specific unit while
        /// drawing the item, so we don't need to convert the unit, and keep the best precise.
        /// </summary>
        /// <returns>Returns the unit.</returns>
        public abstract Units GetUnit();

        /// <summary>
        /// Get the REPoint instance, which define the item's location, normally it's x,y.
        /// We use the REPoint instance to make it more extendable.
        /// </summary>
        /// <returns>Returns the item's location.</returns>
        public abstract REPoint GetLocation();

        /// <summary>
        /// Set the item's location, which has the REPoint data structure.
        /// </summary>
        /// <param name="loc">REPoint instance to be set.</param>
        public abstract void SetLocation(REPoint loc);

        /// <summary>
        /// Conver the item to a specified unit, for the items needed additional
        /// computation, we need to use the serial BaseOperators instance to 
        /// do the Drawing.
        /// </summary>
        /// <returns>Returns the BaseItem instance.</returns>
        /// <exception cref="FeatureNotSupportException">
        /// This exception will be thrown when a unit conversion is
        /// not supported by Drawing framework.
        /// </exception>
        public abstract BaseItem ConvertToSpecifiedUnit(Units unit, float resolution);

        /// <summary>
        /// Gets the List instance of the BaseOperator serial instance
        /// </summary>
        /// <returns>The List instance of BaseOperator instance.</returns>
        public abstract List<BaseOperator> GetOperators();

        /// <summary>
        /// Gets the Bitmapinstance from the BaseItem, we use the BaseItem.ToBitmap as
        /// the tranmission bridge, the original BaseImage will be changed to Bitmap instance
        /// from BaseItem. In the BaseItem.ToBitmap instance BaseItem will use a BaseContext
        /// to be the drawing context, the BaseContext is mainly used to append the drawing
        /// sigments.
        /// </summary>
        /// <returns>Returns the Bitmapinstance.</returns>
        public abstract Bitmap ToBitmap();

        /// <summary>
        /// Gets the BaseImage instance from the BaseItem, the advantage to do the transformation
        /// as BaseImage is that in this way we can have the PNG format as background color with
        /// alpha bits. The BaseItem.ToImage is using the BaseContext as basic, and use a BaseContext
        /// to draw all the segements on it.
        /// </summary>
        /// <returns>Returns the BaseImage instance.</returns>
        public abstract BaseImage ToImage();

        /// <summary>
        /// Clone the item's instance.
        /// </summary>
        /// <returns>Returns the cloned BaseItem instance.</returns>
        public abstract BaseItem Clone();
    }
}
