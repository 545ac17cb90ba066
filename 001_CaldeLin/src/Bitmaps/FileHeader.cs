/*
 * Holds the BMP file header; its field sizes, 2 + 4 + 2 + 2 + 4, add up to HeaderSize, and the
 * constructor leaves all five fields at zero.
 */
using System;

namespace Bitmaps
{
    internal class FileHeader
    {
        internal const int HeaderSize = 14; // 14

        internal UInt16 Type; //2
        internal UInt32 FileSize; //4
        internal UInt16 Reserved1;
        internal UInt16 Reserved2;
        internal UInt32 DataOffset; //4

        // construct function, do nothing
        internal FileHeader()
        {
            
        }
    }
}
