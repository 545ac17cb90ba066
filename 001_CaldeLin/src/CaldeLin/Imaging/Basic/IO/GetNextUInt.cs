/*
 * Signature for a method that returns a uint, given a DataStream and an int offset.
 */
namespace CaldeLin.Imaging.Basic.IO
{
    public delegate uint GetNextUInt(DataStream self, int offset);
}
