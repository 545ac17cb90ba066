/*
 * One table record: a tag string plus checksum, offset and length, each held as a double.
 */
namespace CaldeLin.Imaging.Basic.Fonts
{
    internal struct tRecordEntry
    {
        internal string tag;
        internal double checkSum;
        internal double offset;
        internal double length;
    }
}
