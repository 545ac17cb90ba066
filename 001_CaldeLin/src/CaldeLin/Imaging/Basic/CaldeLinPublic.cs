using System;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// Interface of BaseBrush of CaldeLin.Imaging.Basic.
    /// </summary>
    public abstract class BaseBrush
    {
        #region public abstract methods

        /// <summary>
        /// Convert BaseBrush to netBrush
        /// </summary>
        /// <returns></returns>
        public abstract System.Drawing.Brush ToNetBrush();

        /// <summary>
        /// Clone the current instance.
        /// </summary>
        public abstract BaseBrush Clone();

        #endregion

    }

    /// <summary>
    /// Interface of BaseChar of CaldeLin.Imaging.Basic.
    /// </summary>
    public abstract class BaseChar
    {
        #region public abstract methods

        /// <summary>
        /// Gets the char value of the char
        /// </summary>
        /// <returns></returns>
        public abstract int GetCharVal();

        /// <summary>
        /// Gets the font size of the char
        /// </summary>
        /// <returns></returns>
        public abstract float GetCharSize();

        /// <summary>
        /// Gets the width of the char
        /// </summary>
        /// <returns></returns>
        public abstract float GetWidth();

        /// <summary>
        /// Gets the height of the char
        /// </summary>
        /// <returns></returns>
        public abstract float GetHeight();

        /// <summary>
        /// Gets the original char value of the char
        /// </summary>
        /// <returns></returns>
        public abstract int GetOriginalCharVal();

        /// <summary>
        /// Gets the original font of the char
        /// </summary>
        /// <returns></returns>
        public abstract System.Drawing.Font GetFont();

        /// <summary>
        /// Clone the current instance.
        /// </summary>
        public abstract BaseChar Clone();

        #endregion

    }
}
