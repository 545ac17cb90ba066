using System.IO;
using System.Drawing;
using System.Drawing.Imaging;


namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// Utils for bitmap clone.
    /// </summary>
    public class CloneUtil
    {
        /// <summary>
        /// Copy a source bitmap to the new bitmap.
        /// </summary>
        /// <param name="source">source bitmap.</param>
        /// <returns>The new bitmap.</returns>
        public static Bitmap CloneBitmap(Bitmap source)
        {
            // The copy is decoded from an in-memory PNG encoding, so it holds its own pixel data
            // rather than sharing the source's.
            // The stream stays open, as GDI+ may read it for the lifetime of the bitmap.
            MemoryStream ms = new MemoryStream();
            source.Save(ms, ImageFormat.Png);
            // The stream is rewound so the decoder reads from the start of what Save wrote.
            ms.Seek(0, SeekOrigin.Begin);
            return new Bitmap(ms);
        }

    }
}
