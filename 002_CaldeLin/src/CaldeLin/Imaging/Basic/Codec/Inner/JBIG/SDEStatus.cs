/*
 * Three states with fixed values: SDE_DONE is -1, SDE_TODO 0 and SDE_RUN 1.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG
{
	internal enum SDEStatus
	{
		SDE_DONE = -1,
		SDE_TODO,
		SDE_RUN
	}
}
