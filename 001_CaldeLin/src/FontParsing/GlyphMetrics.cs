/*
 * Holds horizontal metrics for one glyph. FontTableReader fills AdvanceWidth and Lsb from the hmtx
 * table, while GlyphWidth and Rsb keep the zero the constructor gives them unless some other
 * caller sets them.
 */
namespace FontParsing
{
    class GlyphMetrics
    {
        private int advanceWidth;
        private int lsb;
        private int glyphWidth;
        private int rsb;  
        /// <summary>
        /// int
        /// </summary>
        internal int AdvanceWidth
        {
            get
            {
                return advanceWidth;
            }
            set
            {
                advanceWidth = value;
            }
        }
        /// <summary>
        /// int
        /// </summary>
        internal int Lsb
        {
            get
            {
                return lsb;
            }
            set
            {
                lsb = value;
            }
        }
        /// <summary>
        /// int
        /// </summary>
        internal int GlyphWidth
        {
            get
            {
                return glyphWidth;
            }
            set
            {
                glyphWidth = value;
            }
        }
        /// <summary>
        /// int
        /// </summary>
        internal int Rsb
        {
            get
            {
                return rsb;
            }
            set
            {
                rsb = value;
            }
        }
        /// <summary>
        /// GlyphMetrics
        /// </summary>
        internal GlyphMetrics()
        {
            advanceWidth = 0;
            glyphWidth = 0;
            lsb = 0;
            rsb = 0;
        }
        /// <summary>
        /// int
        /// </summary>
        /// <param name="advanceWidth">advance width</param>
        internal GlyphMetrics(int advanceWidth) : this()
        {
            this.advanceWidth = advanceWidth;
        }
    }
}
