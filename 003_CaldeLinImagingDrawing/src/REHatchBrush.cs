using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using Support;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Class for hatch brush
    /// </summary>
    public class REHatchBrush : BaseBrush
    {
        #region Private variables

        private REHatchStyle m_hatchStyle;
        private REColor m_foreColor;
        private REColor m_backGroundColor;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or Set the Hatch  Style
        /// </summary>
        public REHatchStyle Style
        {
            get
            {
                return m_hatchStyle;
            }
            set
            {
                m_hatchStyle = value;
            }
        }

        /// <summary>
        /// Get or set the front color
        /// </summary>
        public REColor ForeColor
        {
            get
            {
                return m_foreColor;
            }
            set
            {
                m_foreColor = value;
            }
        }

        /// <summary>
        /// Get or set the BackGround Color
        /// </summary>
        public REColor BackColor
        {
            get
            {
                return m_backGroundColor;
            }
            set
            {
                m_backGroundColor = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of REHatchBrush
        /// </summary>
        /// <param name="style">The REHatchStyle enum property</param>
        /// <param name="foreColor">the fore color</param>
        /// <param name="backGroundColor">the background color</param>
        public REHatchBrush(REHatchStyle style, REColor foreColor, REColor backGroundColor)
        {
            m_hatchStyle = style;
            m_foreColor = foreColor;
            m_backGroundColor = backGroundColor;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clone a REHatchBrush object
        /// </summary>
        /// <returns>Returns a Clone of the HatchBrush Object</returns>
        public override BaseBrush Clone()
        {
            try
            {
                // Colors are passed by reference, so the clone shares its REColor objects with
                // this brush.
                REHatchBrush clonebrush = new REHatchBrush(m_hatchStyle, m_foreColor, m_backGroundColor);
                return clonebrush;
            }
            catch (Exception error)
            {
                // Failures are reported through ErrorReporter and give back null rather than
                // throwing, so callers must check for null.
                ErrorReporter.Report("REHatchBrush Clone() " + error.Message);
                return null;
            }
        }

        /// <summary>
        /// Compares this REHatchBrush object to two objects respectively
        /// </summary>
        /// <param name="obj">The REHatchBrush  object to comoare</param>
        /// <returns>Return true or false(If the two object are the same then return true) </returns>
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (obj is REHatchBrush)
            {
                REHatchBrush brush = (REHatchBrush)obj;
                if (brush.m_hatchStyle != m_hatchStyle)
                {
                    return false;
                }
                // Color comparison goes through BaseContextUtil.IsEqual rather than reference
                // equality.
                if (!BaseContextUtil.IsEqual(brush.m_foreColor, m_foreColor))
                {
                    return false;
                }
                if (!BaseContextUtil.IsEqual(brush.m_backGroundColor, m_backGroundColor))
                {
                    return false;
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// convert REHatchBrush to the HatchBrush of .net
        /// </summary>
        /// <returns>return a HatchBrush of .net</returns>
        public override System.Drawing.Brush ToNetBrush()
        {
            try
            {
                // The cast assumes the REHatchStyle values line up with GDI+ HatchStyle values. A
                // null color makes this fail, and the method then returns null.
                return new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)m_hatchStyle, m_foreColor.ToNetColor(), m_backGroundColor.ToNetColor());
            }
            catch (Exception error)
            {
                ErrorReporter.Report("REHatchBrush ToNetBrush()" + error.Message);
                return null;
            }
        }

        #endregion
    }
}
