using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLin.Imaging.Basic.Core;
using System.Drawing;
namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Define the representation of THe operation Result of Incise
    /// </summary>
    /// <example>
    /// <code>
    /// //Clip img from centerImg with the special RERectangle object
    ///             String path = @"alpha.png";
    ///             ImageIncise model = new ImageIncise();
    ///             int width = (REBitmap.GetImageInfomation(path, false)).ImageWidth;
    ///             int height = (REBitmap.GetImageInfomation(path, false)).ImageHeight;
    ///             REDrawingImaging.Incise(path, 0, 0, new RERectangle(0, 0, width, height), out model);
    ///             Console.WriteLine("Result: "+model.Validate());
    /// 
    /// </code>
    /// 
    /// 
    /// 
    /// 
    /// </example>
    public class ImageIncise
    {
        /// <summary>
        /// Gets or sets the rects.
        /// </summary>
        /// <value>The rects.</value>
        public List<RERectangle> Rects { get; set; }
        /// <summary>
        /// Gets or sets the bitmaps.
        /// </summary>
        /// <value>The bitmaps.</value>
        public List<Bitmap> Bitmaps { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageIncise"/> class.
        /// </summary>
        public ImageIncise()
        {
            // Both lists start empty, so a new instance passes Validate.
            Rects = new List<RERectangle>();
            Bitmaps = new List<Bitmap>();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // Validate checks only that the lists are the same length, treating one rectangle per
            // bitmap as valid; it does not look at contents, and two empty lists also pass.
            if (Bitmaps.Count != Rects.Count)
                return false;
            return true;
        }
    }
}
