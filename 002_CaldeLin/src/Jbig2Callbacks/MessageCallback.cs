/*
 * Callback signature for a message that carries a Jbig2Severity and a segment index, returning an
 * int.
 */
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;

namespace Jbig2Callbacks
{
	internal delegate int MessageCallback(object data, string msg, Jbig2Severity severity, int seg_idx);
}
