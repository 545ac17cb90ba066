/*
 * Holds encoding options, which start at level 1, no compression, no file path and output format
 * NONE.
 */
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;

namespace Jbig2Callbacks
{
    internal class Jbig2Handler
    {
		internal int Level;
		internal bool compress;
		internal string filePath;
		internal OutputFormat Format;

		internal Jbig2Handler()
		{
			this.Level = 1;
			this.compress = false;
			this.filePath = null;
			this.Format = OutputFormat.NONE;
		}
    }
}
