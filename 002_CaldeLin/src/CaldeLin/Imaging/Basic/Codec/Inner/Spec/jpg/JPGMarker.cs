/*
 * Two-byte JPEG marker codes stored as ushort, so SOF0 at 65472 is 0xFFC0. Declaration order is
 * not numeric order: DHT at 65476 comes after the frame markers. A member without a value follows
 * the previous one, so SOF1 to SOF3 are 65473 to 65475.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg
{
	internal enum JPGMarker : ushort
	{
		INVALID,
		UNDEF = 65280,
		SOF0 = 65472,
		SOF1,
		SOF2,
		SOF3,
		SOF5 = 65477,
		SOF6 = 65478,
		SOF7 = 65479,
		JPG = 65480,
		SOF9 = 65481,
		SOF10 = 65482,
		SOF11 = 65483,
		SOF13 = 65485,
		SOF14 = 65486,
		SOF15 = 65487,
		DHT = 65476,
		DAC = 65484,
		RST0 = 65488,
		RST1 = 65489,
		RST2 = 65490,
		RST3 = 65491,
		RST4 = 65492,
		RST5 = 65493,
		RST6 = 65494,
		RST7 = 65495,
		SOI = 65496,
		EOI = 65497,
		SOS = 65498,
		DQT = 65499,
		DNL = 65500,
		DRI = 65501,
		DHP = 65502,
		EXP = 65503,
		APP0 = 65504,
		APP1 = 65505,
		APP2 = 65506,
		APP3 = 65507,
		APP4 = 65508,
		APP5 = 65509,
		APP6 = 65510,
		APP7 = 65511,
		APP8 = 65512,
		APP9 = 65513,
		APP10 = 65514,
		APP11 = 65515,
		APP12 = 65516,
		APP13 = 65517,
		APP14 = 65518,
		APP15 = 65519,
		JPG0 = 65520,
		JPG1 = 65521,
		JPG2 = 65522,
		JPG3 = 65523,
		JPG4 = 65524,
		JPG5 = 65525,
		JPG6 = 65526,
		JPG7 = 65527,
		JPG8 = 65528,
		JPG9 = 65529,
		JPG10 = 65530,
		JPG11 = 65531,
		JPG12 = 65532,
		JPG13 = 65533,
		COM = 65534,
		TEM = 65281,
		/// <summary>
		/// Implicitly 65282, one above TEM.
		/// </summary>
		RES_MIN,
		RES_MAX = 65471
	}
}
