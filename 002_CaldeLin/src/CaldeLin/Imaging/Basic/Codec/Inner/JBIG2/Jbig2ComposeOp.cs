/*
 * Five compose operations numbered 0 to 4, from OR at 0 to REPLACE at 4.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.JBIG2
{
	internal enum Jbig2ComposeOp
	{
		JBIG2_COMPOSE_OR,
		JBIG2_COMPOSE_AND,
		JBIG2_COMPOSE_XOR,
		JBIG2_COMPOSE_XNOR,
		JBIG2_COMPOSE_REPLACE
	}
}
