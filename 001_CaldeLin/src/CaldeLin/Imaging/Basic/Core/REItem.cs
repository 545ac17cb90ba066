#if JSUNITTEST

#else

using System;
using System.Drawing;
using System.Collections.Generic;
using App.Build;
using CaldeLin.Imaging.Raster.Core;

namespace CaldeLin.Imaging.Basic.Core
{
    public class REItem : BaseItem
    {
        /** The REPoint to draw the image */
        private REPoint loc;
        private bool isLock = false;
        /** The transparency of the tool */
        private float transparency;
        /** The operators of this item*/
        protected List<BaseOperator> operators;
        /** The bitmap of this item, when it is made from one */
        private Bitmap image;
        private RELength width;
        private RELength height;
        /** The name of this item*/
        private string strItemName;
        public string ReitemName
        {
            get { return strItemName; }
            set { strItemName = value; }

        }

        public bool IsLock
        {
            get { return isLock; }
            set { isLock = value; }
        }
        /// <summary>
        /// Get the REPoint to draw this item
        /// </summary>
        public override REPoint GetLocation()
        {
            return loc;
        }
        /// <summary>
        /// Set the REPoint to draw this item
        /// </summary>
        public override void SetLocation(REPoint loc)
        {
            this.loc = loc;
        }
        /**
         * Get the unit of this item
         * @return the unit of this item
         */
        public override Units GetUnit()
        {
            return width.Unit;
        }
        public float Transparency
        {
            get { return transparency; }
        }
        public List<BaseOperator> ListOperator
        {
            get { return operators; }
            set { operators = value; }
        }
        public RELength Width
        {
            get { return width; }
            set { width = value; }
        }
        public RELength Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Create a new REItem by copy
        /// </summary>
        /// <param name="item">a REItem instance</param>
        protected REItem(REItem item)
        {
            if (!BuildMode.IsDebug)
            {
                new LicenseManager(1);
            }
            this.loc = new REPoint(item.loc.X.Clone(), item.loc.Y.Clone());
            this.width = item.width;
            this.height = item.height;
            this.transparency = item.transparency;
            this.strItemName = item.strItemName;
            this.image = item.image;
            this.operators = new List<BaseOperator>();
        }
        /// <summary>
        /// Create a new REItem without an image.
        /// </summary>
        public REItem()
            : this((Bitmap)null, new REPoint(0, 0))
        {
            this.operators = new List<BaseOperator>();
        }
        /// <summary>
        /// Create a new REItem.
        /// </summary>
        /// <param name="img"></param>
        public REItem(Bitmap img)
            : this(img, new REPoint(0, 0))
        {
            this.operators = new List<BaseOperator>();
        }
        /// <summary>
        /// Create a new REItem to point at x,y(points).
        /// <param name="img">a Bitmap instance</param>
        /// </summary>
        public REItem(Bitmap img, float x, float y)
            : this(img, new REPoint(x, y))
        {
            this.operators = new List<BaseOperator>();
        }
        /// <summary>
        /// Create A new REItem.
        /// <param name="img"></param>
        /// <param name="loc"></param>
        /// </summary>

        public REItem(Bitmap img, REPoint loc)
        {
            if (!BuildMode.IsDebug)
            {
                new LicenseManager(1);
            }
            this.loc = loc;            
            this.image = img;
            if (img != null)
            {
                this.width = new RELength(img.Width, Units.PX);
                this.height = new RELength(img.Height, Units.PX);
            }
            this.operators = new List<BaseOperator>();
        }
        ///<summary>
        /// Create a new REItem with the given size.
        /// <param name="width">the width value</param>
        /// <param name="height">the height value</param>
        /// <param name="unit">the unit type</param>
        ///</summary>
        public REItem(float width, float height, Units unit)
        {
            this.operators = new List<BaseOperator>();
            loc = new REPoint();
            this.width = new RELength(width, unit);
            this.height = new RELength(height, unit);
        }
        /// <summary>
        /// Get the operators to draw this item.
        /// This method will be called only if the item don't need to convert to image data.
        /// </summary>
        /// <returns>the operators to draw this item</returns> 
        public override List<BaseOperator> GetOperators()
        {
            return operators;
        }
        /// <summary>
        /// Convert the item to a Bitmap the drawing pad can recognize.
        /// </summary>
        /// <returns>a Bitmap </returns>
        public override Bitmap ToBitmap()
        {
            return image;
        }
        /// <summary>
        /// Get a RasterImage instance
        /// </summary>
        /// <returns>A RasterImage instance</returns>
        public override BaseImage ToImage()
        {
            return image == null ? null : new REImage(image);
        }
        /// <summary>
        /// Create a copy of REItem
        /// </summary>
        /// <returns>a copy of the item</returns>
        public override BaseItem Clone()
        {
            REItem item = new REItem(this);
            item.IsLock = IsLock;
            foreach (BaseOperator oper in this.operators)
            {
                item.operators.Add(oper.Clone());
            }
            return item;
        }
        /**
         * Set the transparency of the item
         * @param value transparency in [0,1], 0 for transparent, 1 for opaque.
         */
        public void SetTransparency(float value)
        {
            if (value < 0 || value > 1)
            {
                throw new ArgumentException("Transparency Out of Range. Value is between 0.0 and 1.0.");
            }
            this.transparency = value;
        }
        public override BaseItem ConvertToSpecifiedUnit(Units unit, float resolution)
        {
            REItem item = (REItem)this.Clone();
            item.ListOperator = new List<BaseOperator>();
            foreach (BaseOperator op in operators)
            {
                item.ListOperator.Add(op.ConvertToSpecifiedUnit(unit, resolution));
            }
            return item;
        }
    }
}
#endif
