/*
 * GIF version tag: Undef is 0, GIF87 is 1 and GIF89 is 2.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Spec.gif
{
	internal enum GIFVer
	{
		Undef,
		GIF87,
		GIF89
	}
}
