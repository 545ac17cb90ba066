/*
 * Public enum with three CCITT coding variants, numbered 0, 1 and 2 in declaration order.
 */
namespace CaldeLin.Imaging.Basic.Codec
{
	public enum CCITTType
	{
		G31D,
		G32D,
		G42D
	}
}
