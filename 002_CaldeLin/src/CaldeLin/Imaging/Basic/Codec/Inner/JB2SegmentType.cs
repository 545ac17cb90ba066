/*
 * Segment type codes, most with explicit numbers. A member without a number takes the previous
 * value plus one, so RegionImmediateLosslessText is 7, RegionIntermediateGenericRefinement 40,
 * EndOfPage 49, Tables 53 and Mask 63.
 */
namespace CaldeLin.Imaging.Basic.Codec.Inner
{
	internal enum JB2SegmentType
	{
		DictionarySymbol,
		RegionIntermediateText = 4,
		RegionImmediateText = 6,
		RegionImmediateLosslessText,
		DictionaryPattern = 16,
		RegionIntermediateHalftone = 20,
		RegionImmediateHalftone = 22,
		RegionImmediateLosslessHalftone,
		RegionIntermediateGeneric = 36,
		RegionImmediateGeneric = 38,
		RegionImmediateLosslessGeneric,
		RegionIntermediateGenericRefinement,
		RegionImmediateGenericRefinement = 42,
		RegionImmediateLosslessGenericRefinement,
		PageInformation = 48,
		EndOfPage,
		EndOfStripe,
		EndOfFile,
		Profiles,
		Tables,
		Extension = 62,
		Mask
	}
}
