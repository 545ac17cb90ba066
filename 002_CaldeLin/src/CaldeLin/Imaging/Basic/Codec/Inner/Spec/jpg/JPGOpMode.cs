/*
 * Four JPEG operating modes, numbered 0 to 3.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg
{
	internal enum JPGOpMode
	{
		SequentialDCTBased,
		ProgressiveDCTBased,
		Lossless,
		Hierarchical
	}
}
