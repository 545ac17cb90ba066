/*
 * Three resolution units: Inch is 0, CM is 1 and Meter is 2.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Core
{
	internal enum ResolutionUnit
	{
		Inch,
		CM,
		Meter
	}
}
