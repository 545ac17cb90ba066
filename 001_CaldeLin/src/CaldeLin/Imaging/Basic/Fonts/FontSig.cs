/*
 * Groups six TypeString values, Usb0 through Usb3 plus Csb0 and Csb1, into one signature record
 * for a font. Every property passes its value straight to and from its backing field, so any
 * TypeString is accepted, null included. The constructor sets all six to null, so a new object
 * holds no signature until each value is assigned.
 */
using CaldeLin.Imaging.Basic.Types;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// refer to  http://msdn.microsoft.com/en-us/library/cc194829.aspx
    /// </summary>
    public class FontSig
    {
        #region property

        #region Usb0
        /// <summary>
        /// The four Usb values and the two Csb values are stored as TypeString rather than as
        /// numbers. Any parsing or comparison is up to the code that reads them.
        /// </summary>
        private TypeString usb0;
        /// <summary>
        /// Usb0
        /// </summary>
        public TypeString Usb0
        {
            get
            {
                return usb0;
            }
            set
            {
                usb0 = value;
            }
        }
        #endregion

        #region Usb1
        private TypeString usb1;
        /// <summary>
        /// Usb1
        /// </summary>
        public TypeString Usb1
        {
            get
            {
                return usb1;
            }
            set
            {
                usb1 = value;
            }
        }
        #endregion

        #region Usb2
        private TypeString usb2;
        /// <summary>
        /// Usb2
        /// </summary>
        public TypeString Usb2
        {
            get
            {
                return usb2;
            }
            set
            {
                usb2 = value;
            }
        }
        #endregion

        #region Usb3
        private TypeString usb3;
        /// <summary>
        /// Usb3
        /// </summary>
        public TypeString Usb3
        {
            get
            {
                return usb3;
            }
            set
            {
                usb3 = value;
            }
        }
        #endregion

        #region Csb0
        private TypeString csb0;
        /// <summary>
        /// Csb0
        /// </summary>
        public TypeString Csb0
        {
            get
            {
                return csb0;
            }
            set
            {
                csb0 = value;
            }
        }
        #endregion

        #region Csb1
        private TypeString csb1;
        /// <summary>
        /// Csb1
        /// </summary>
        public TypeString Csb1
        {
            get
            {
                return csb1;
            }
            set
            {
                csb1 = value;
            }
        }
        #endregion

        #endregion

        #region constructor

        /// <summary>
        /// FontSig
        /// </summary>
        public FontSig()
        {
            // Each value starts as null, not as an empty TypeString. A reader that uses a value
            // without checking for null would fail on a freshly built object.
            Usb0 = null;
            Usb1 = null;
            Usb2 = null;
            Usb3 = null;
            Csb0 = null;
            Csb1 = null;
        }
        #endregion
    }
}
