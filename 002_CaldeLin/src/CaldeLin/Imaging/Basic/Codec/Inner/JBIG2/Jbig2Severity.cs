/*
 * Four message severities in rising order, DEBUG 0 to FATAL 3; MessageCallback receives one of
 * them.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum Jbig2Severity
	{
		JBIG2_SEVERITY_DEBUG,
		JBIG2_SEVERITY_INFO,
		JBIG2_SEVERITY_WARNING,
		JBIG2_SEVERITY_FATAL
	}
}
