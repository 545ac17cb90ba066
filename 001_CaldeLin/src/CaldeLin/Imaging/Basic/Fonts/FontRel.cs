/*
 * Holds three values that link a font record to a key: an id and a font key as TypeString, and a
 * subsetting flag as TypeBool. Each property reads and writes its backing field directly, with no
 * checks. A new object starts with all three set to null.
 */
using CaldeLin.Imaging.Basic.Types;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// Plain data holder. Nothing here checks that the id and the key belong together or that they
    /// are set before they are read.
    /// </summary>
    public class FontRel
    {
        #region property

        #region id
        private TypeString id;
        /// <summary>
        /// id
        /// </summary>
        public TypeString Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        #endregion

        #region FontKey
        private TypeString fontKey;
        /// <summary>
        /// FontKey
        /// </summary>
        public TypeString FontKey
        {
            get
            {
                return fontKey;
            }
            set
            {
                fontKey = value;
            }
        }
        #endregion

        #region Subsetted
        private TypeBool subsetted;
        /// <summary>
        /// Subsetted
        /// </summary>
        public TypeBool Subsetted
        {
            get
            {
                return subsetted;
            }
            set
            {
                subsetted = value;
            }
        }
        #endregion

        #endregion

        #region constructor

        /// <summary>
        /// FontRel
        /// </summary>
        public FontRel()
        {
            // Assigns through the properties rather than the fields. Because the setters only
            // store the value, both give the same result.
            Id = null;
            FontKey = null;
            Subsetted = null;
        }
        #endregion
    }
}
