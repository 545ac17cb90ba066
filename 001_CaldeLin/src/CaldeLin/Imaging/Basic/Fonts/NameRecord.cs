/*
 * Declares internal font table records: an encoding ID enumeration, a record pairing a platform
 * and encoding with an offset, and a name record carrying language and name IDs, the length and
 * offset of a name, and its string value.
 */
using System;

namespace CaldeLin.Imaging.Basic.Fonts
{
    internal enum EncodingID : byte
    {
        Symbol = 0,
        UCS2 = 1,
        ShiftJIS = 2,
        PRC = 3,
        Big5 = 4,
        Wansung = 5,
        Johab = 6,
        UCS4 = 10
    }
    /// <summary>
    /// info for charcode to unicode.
    /// </summary>
    internal struct EncodingRecord
    {
        internal PlatformID platformID;
        internal EncodingID encodingID;
        internal double offset;
    }

    /// <summary>
    /// info for table name.
    /// </summary>
    internal struct NameRecord
    {
        internal PlatformID platformID;
        internal EncodingID encodingID;
        internal int languageID;
        internal int nameID;
        internal int length;
        internal int offset;
        internal string nameIDValue;
    }
}
