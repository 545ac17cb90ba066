using System;

namespace Compression
{
    /// <summary>
    /// APP0 (JFIF) JPEG information
    /// </summary>
    class JfifHeader
    {
        /// <summary>
        /// Initialize
        /// </summary>
        internal JfifHeader()
        {
            // Identifier must hold at least five bytes, because ReadJfif reads exactly five into
            // it.
            Identifier = new byte[5];
            XDensity = 0;
            YDensity = 0;
        }

        /// <summary>
        /// info string "JFIF\0"
        /// </summary>
        internal byte[] Identifier;

        /// <summary>
        /// JFIF version
        /// </summary>
        internal short Version;
        /// <summary>
        /// Units of density
        /// </summary>
        internal byte Units;
        /// <summary>
        /// Horizontal dots per inch
        /// </summary>
        internal short XDensity;
        /// <summary>
        /// Vertical dots per inch
        /// </summary>
        internal short YDensity;
        /// <summary>
        /// thumbnail width
        /// </summary>
        internal byte ThumbnailWidth;
        /// <summary>
        /// thumbnail height
        /// </summary>
        internal byte ThumbnailHeight;

        /// <summary>
        /// Two-byte APP0 marker code: 0xFF followed by 0xE0.
        /// </summary>
        internal static ushort App0Marker = 0xffe0;
    }
}
