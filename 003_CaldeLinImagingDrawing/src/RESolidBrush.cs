using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Class for the solid brush
    /// </summary>
    public class RESolidBrush : BaseBrush
    {
        #region Private variables

        /// <summary>
        /// Initialised so that the component constructors can set A, R, G and B directly.
        /// </summary>
        private REColor _brushColor = new REColor();

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of RESolidBrush
        /// </summary>
        public RESolidBrush()
        {

        }

        /// <summary>
        /// Fills an interior with a solid color.
        /// </summary>
        /// <param name="color">Solid color.</param>
        public RESolidBrush(System.Drawing.Color color)
        {
            _brushColor.A = (int)color.A;
            _brushColor.R = (int)color.R;
            _brushColor.G = (int)color.G;
            _brushColor.B = (int)color.B;
        }

        /// <summary>
        /// Constructor of RESolidBrush
        /// </summary>
        /// <param name="color">the brush color</param>
        public RESolidBrush(REColor color)
        {
            // The given REColor is kept by reference, so later changes to it change this brush.
            _brushColor = color;
        }

        /// <summary>
        /// Constructor of RESolidBrush
        /// </summary>
        /// <param name="A">the opacity of the brush</param>
        /// <param name="R">he red component of the brush</param>
        /// <param name="G">the green component of the brush</param>
        /// <param name="B">the blue component of the brush</param>
        public RESolidBrush(int A, int R, int G, int B)
        {
            _brushColor.A = A;
            _brushColor.R = R;
            _brushColor.G = G;
            _brushColor.B = B;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Color property of RESolidBrush
        /// </summary>
        public REColor BrushColor
        {
            set
            {
                _brushColor = value;
            }
            get
            {
                return _brushColor;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified RESolidBrush is equal to the current object.
        /// </summary>
        /// <param name="obj">The rebrush to compare</param>
        /// <returns>true or false</returns>
        public override bool Equals(System.Object obj)
        {
            if (obj is RESolidBrush)
            {
                RESolidBrush newobj = (RESolidBrush)obj;
                // This uses REColor.Equals, and it throws when this brush's color is null.
                if (BrushColor.Equals(newobj.BrushColor))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Convert to System.Drawing.SolidBrush
        /// </summary>
        /// <returns>Return a System.Drawing.SolidBrush</returns>
        public override System.Drawing.Brush ToNetBrush()
        {
            // FromArgb throws ArgumentException for any component outside 0..255.
            System.Drawing.SolidBrush newbrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(_brushColor.A, _brushColor.R, _brushColor.G, _brushColor.B));
            return newbrush;
        }
        /// <summary>
        /// Clone a RESolidBrush object
        /// </summary>
        /// <returns>Returns a Clone of the SolidBrush Object</returns>
        public override BaseBrush Clone()
        {
            // Unlike the REColor constructor, this always gives the clone its own color instance.
            return new RESolidBrush(_brushColor.A, _brushColor.R, _brushColor.G, _brushColor.B);
        }
        #endregion
    }
}
