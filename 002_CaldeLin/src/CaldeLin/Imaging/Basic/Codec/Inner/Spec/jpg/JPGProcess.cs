/*
 * Four JPEG process kinds, from Baseline at 0 to Hierarchical at 3.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg
{
	internal enum JPGProcess
	{
		Baseline,
		Extended,
		Lossless,
		Hierarchical
	}
}
