/*
 * Writes the first count bytes of a buffer to an output FileIOMgr, starting at index 0.
 */
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Decoding {
	internal class SegmentWriter {
		internal SegmentWriter() {
		}
		internal static void WriteData(byte[] data, int count, FileIOMgr output) {
			output.WriteBytes(data, 0, count);
		}
	}
}
