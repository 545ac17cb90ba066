/*
 * Builds and queries lookup tables that turn the bit pattern at the front of a 16-bit window into
 * a run length. White runs and black runs each have their own arrays, one per code length. Create
 * allocates every array filled with -1 through Initialize, then writes each code's run length at
 * the index equal to the code's bit pattern. If anything throws, Create clears the arrays and
 * returns null. Lookup tries lengths from shortest to longest against the window's top bits and
 * packs the matched length and value into one int, so the arrays must be filled before it is
 * called.
 */
using System;

namespace Ccitt
{
	internal class PrefixTable
	{
		/// <summary>
		/// Marks a slot that holds no code. The arrays are filled with the same -1, and Lookup
		/// treats any negative entry as no match.
		/// </summary>
		private const int EmptyEntry = -1;
		/// <summary>
		/// Largest value that fits in the low 12 bits of Lookup's packed result. Create stores it
		/// at index 1 of both 12-bit arrays.
		/// </summary>
		internal const int MaxCode = 4095;
		/// <summary>
		/// Each array is indexed by a code read as an unsigned number of the length in its name.
		/// For example, whiteCodes8 has 256 slots and pattern 00110101 lands at index 53. All
		/// fields stay null until Initialize runs.
		/// </summary>
		private int[] whiteCodes2;
		private int[] whiteCodes3;
		private int[] whiteCodes4;
		private int[] whiteCodes5;
		private int[] whiteCodes6;
		private int[] whiteCodes7;
		private int[] whiteCodes8;
		private int[] whiteCodes9;
		private int[] whiteCodes11;
		private int[] whiteCodes12;
		/// <summary>
		/// The black arrays cover every length from 2 through 13 without gaps, and Lookup checks
		/// each of them for black runs.
		/// </summary>
		private int[] blackCodes2;
		private int[] blackCodes3;
		private int[] blackCodes4;
		private int[] blackCodes5;
		private int[] blackCodes6;
		private int[] blackCodes7;
		private int[] blackCodes8;
		private int[] blackCodes9;
		private int[] blackCodes10;
		private int[] blackCodes11;
		private int[] blackCodes12;
		private int[] blackCodes13;
		/// <summary>
		/// Leaves every array null. Create is the path that also allocates and fills them.
		/// </summary>
		internal PrefixTable()
		{
		}
		/// <summary>
		/// Replaces any existing arrays with fresh -1-filled ones, so calling it again discards
		/// every entry written by Create.
		/// </summary>
		internal void Initialize()
		{
			AllocateTables();
		}
		/// <summary>
		/// Drops every array reference. Calling Lookup after this throws NullReferenceException.
		/// </summary>
		internal void ClearTables()
		{
			this.whiteCodes2 = null;
			this.whiteCodes3 = null;
			this.whiteCodes4 = null;
			this.whiteCodes5 = null;
			this.whiteCodes6 = null;
			this.whiteCodes7 = null;
			this.whiteCodes8 = null;
			this.whiteCodes9 = null;
			this.whiteCodes11 = null;
			this.whiteCodes12 = null;
			this.blackCodes2 = null;
			this.blackCodes3 = null;
			this.blackCodes4 = null;
			this.blackCodes5 = null;
			this.blackCodes6 = null;
			this.blackCodes7 = null;
			this.blackCodes8 = null;
			this.blackCodes9 = null;
			this.blackCodes10 = null;
			this.blackCodes11 = null;
			this.blackCodes12 = null;
			this.blackCodes13 = null;
		}
		/// <summary>
		/// Sizes each array from its length so that any pattern of that length is a valid index; 13
		/// bits gives 1 &lt;&lt; 13 = 8192 slots.
		/// </summary>
		private void AllocateTables()
		{
			this.whiteCodes2 = this.CreateTable(2);
			this.whiteCodes3 = this.CreateTable(3);
			this.whiteCodes4 = this.CreateTable(4);
			this.whiteCodes5 = this.CreateTable(5);
			this.whiteCodes6 = this.CreateTable(6);
			this.whiteCodes7 = this.CreateTable(7);
			this.whiteCodes8 = this.CreateTable(8);
			this.whiteCodes9 = this.CreateTable(9);
			this.whiteCodes11 = this.CreateTable(11);
			this.whiteCodes12 = this.CreateTable(12);
			this.blackCodes2 = this.CreateTable(2);
			this.blackCodes3 = this.CreateTable(3);
			this.blackCodes4 = this.CreateTable(4);
			this.blackCodes5 = this.CreateTable(5);
			this.blackCodes6 = this.CreateTable(6);
			this.blackCodes7 = this.CreateTable(7);
			this.blackCodes8 = this.CreateTable(8);
			this.blackCodes9 = this.CreateTable(9);
			this.blackCodes10 = this.CreateTable(10);
			this.blackCodes11 = this.CreateTable(11);
			this.blackCodes12 = this.CreateTable(12);
			this.blackCodes13 = this.CreateTable(13);
		}
		private int[] CreateTable(int bits)
		{
			int num = 1 << bits;
			int[] array = new int[num];
			// Every slot starts at -1 because 0 is a real stored value, so only a negative entry
			// can mean the pattern is not a code.
			for (int i = 0; i < num; i++)
			{
				array[i] = -1;
			}
			return array;
		}
		/// <summary>
		/// Returns a filled table, or null if allocation or filling throws, so callers must check
		/// the result for null.
		/// </summary>
		internal static PrefixTable Create()
		{
			PrefixTable result;
			PrefixTable table = new PrefixTable();
			try
			{
				table.Initialize();
				// Index 1 of a 12-bit array is the pattern 000000000001. It stores MaxCode, which
				// lies above every run length stored here, the largest being 2560.
				table.whiteCodes12[1] = 4095;
				// Entries first hold run lengths 0 to 63, then multiples of 64. The same index can
				// appear in arrays of different lengths because each length has its own array; 53
				// maps to 0 in whiteCodes8 but to 15 in whiteCodes6.
				table.whiteCodes8[53] = 0;
				table.whiteCodes6[7] = 1;
				table.whiteCodes4[7] = 2;
				table.whiteCodes4[8] = 3;
				table.whiteCodes4[11] = 4;
				table.whiteCodes4[12] = 5;
				table.whiteCodes4[14] = 6;
				table.whiteCodes4[15] = 7;
				table.whiteCodes5[19] = 8;
				table.whiteCodes5[20] = 9;
				table.whiteCodes5[7] = 10;
				table.whiteCodes5[8] = 11;
				table.whiteCodes6[8] = 12;
				table.whiteCodes6[3] = 13;
				table.whiteCodes6[52] = 14;
				table.whiteCodes6[53] = 15;
				table.whiteCodes6[42] = 16;
				table.whiteCodes6[43] = 17;
				table.whiteCodes7[39] = 18;
				table.whiteCodes7[12] = 19;
				table.whiteCodes7[8] = 20;
				table.whiteCodes7[23] = 21;
				table.whiteCodes7[3] = 22;
				table.whiteCodes7[4] = 23;
				table.whiteCodes7[40] = 24;
				table.whiteCodes7[43] = 25;
				table.whiteCodes7[19] = 26;
				table.whiteCodes7[36] = 27;
				table.whiteCodes7[24] = 28;
				table.whiteCodes8[2] = 29;
				table.whiteCodes8[3] = 30;
				table.whiteCodes8[26] = 31;
				table.whiteCodes8[27] = 32;
				table.whiteCodes8[18] = 33;
				table.whiteCodes8[19] = 34;
				table.whiteCodes8[20] = 35;
				table.whiteCodes8[21] = 36;
				table.whiteCodes8[22] = 37;
				table.whiteCodes8[23] = 38;
				table.whiteCodes8[40] = 39;
				table.whiteCodes8[41] = 40;
				table.whiteCodes8[42] = 41;
				table.whiteCodes8[43] = 42;
				table.whiteCodes8[44] = 43;
				table.whiteCodes8[45] = 44;
				table.whiteCodes8[4] = 45;
				table.whiteCodes8[5] = 46;
				table.whiteCodes8[10] = 47;
				table.whiteCodes8[11] = 48;
				table.whiteCodes8[82] = 49;
				table.whiteCodes8[83] = 50;
				table.whiteCodes8[84] = 51;
				table.whiteCodes8[85] = 52;
				table.whiteCodes8[36] = 53;
				table.whiteCodes8[37] = 54;
				table.whiteCodes8[88] = 55;
				table.whiteCodes8[89] = 56;
				table.whiteCodes8[90] = 57;
				table.whiteCodes8[91] = 58;
				table.whiteCodes8[74] = 59;
				table.whiteCodes8[75] = 60;
				table.whiteCodes8[50] = 61;
				table.whiteCodes8[51] = 62;
				table.whiteCodes8[52] = 63;
				// Multiples of 64 from 64 to 2560 are stored the same way as the small runs, so
				// any value of 64 or more comes from this group.
				table.whiteCodes5[27] = 64;
				table.whiteCodes5[18] = 128;
				table.whiteCodes6[23] = 192;
				table.whiteCodes7[55] = 256;
				table.whiteCodes8[54] = 320;
				table.whiteCodes8[55] = 384;
				table.whiteCodes8[100] = 448;
				table.whiteCodes8[101] = 512;
				table.whiteCodes8[104] = 576;
				table.whiteCodes8[103] = 640;
				table.whiteCodes9[204] = 704;
				table.whiteCodes9[205] = 768;
				table.whiteCodes9[210] = 832;
				table.whiteCodes9[211] = 896;
				table.whiteCodes9[212] = 960;
				table.whiteCodes9[213] = 1024;
				table.whiteCodes9[214] = 1088;
				table.whiteCodes9[215] = 1152;
				table.whiteCodes9[216] = 1216;
				table.whiteCodes9[217] = 1280;
				table.whiteCodes9[218] = 1344;
				table.whiteCodes9[219] = 1408;
				table.whiteCodes9[152] = 1472;
				table.whiteCodes9[153] = 1536;
				table.whiteCodes9[154] = 1600;
				table.whiteCodes6[24] = 1664;
				table.whiteCodes9[155] = 1728;
				// From 1792 upward, the white entries use 11- and 12-bit patterns that the black
				// section repeats with identical indexes and values.
				table.whiteCodes11[8] = 1792;
				table.whiteCodes11[12] = 1856;
				table.whiteCodes11[13] = 1920;
				table.whiteCodes12[18] = 1984;
				table.whiteCodes12[19] = 2048;
				table.whiteCodes12[20] = 2112;
				table.whiteCodes12[21] = 2176;
				table.whiteCodes12[22] = 2240;
				table.whiteCodes12[23] = 2304;
				table.whiteCodes12[28] = 2368;
				table.whiteCodes12[29] = 2432;
				table.whiteCodes12[30] = 2496;
				table.whiteCodes12[31] = 2560;
				// Black codes begin at 2 bits, which is why only the black branch of Lookup reads
				// 2- and 3-bit arrays.
				table.blackCodes12[1] = 4095;
				table.blackCodes10[55] = 0;
				table.blackCodes3[2] = 1;
				table.blackCodes2[3] = 2;
				table.blackCodes2[2] = 3;
				table.blackCodes3[3] = 4;
				table.blackCodes4[3] = 5;
				table.blackCodes4[2] = 6;
				table.blackCodes5[3] = 7;
				table.blackCodes6[5] = 8;
				table.blackCodes6[4] = 9;
				table.blackCodes7[4] = 10;
				table.blackCodes7[5] = 11;
				table.blackCodes7[7] = 12;
				table.blackCodes8[4] = 13;
				table.blackCodes8[7] = 14;
				table.blackCodes9[24] = 15;
				table.blackCodes10[23] = 16;
				table.blackCodes10[24] = 17;
				table.blackCodes10[8] = 18;
				table.blackCodes11[103] = 19;
				table.blackCodes11[104] = 20;
				table.blackCodes11[108] = 21;
				table.blackCodes11[55] = 22;
				table.blackCodes11[40] = 23;
				table.blackCodes11[23] = 24;
				table.blackCodes11[24] = 25;
				table.blackCodes12[202] = 26;
				table.blackCodes12[203] = 27;
				table.blackCodes12[204] = 28;
				table.blackCodes12[205] = 29;
				table.blackCodes12[104] = 30;
				table.blackCodes12[105] = 31;
				table.blackCodes12[106] = 32;
				table.blackCodes12[107] = 33;
				table.blackCodes12[210] = 34;
				table.blackCodes12[211] = 35;
				table.blackCodes12[212] = 36;
				table.blackCodes12[213] = 37;
				table.blackCodes12[214] = 38;
				table.blackCodes12[215] = 39;
				table.blackCodes12[108] = 40;
				table.blackCodes12[109] = 41;
				table.blackCodes12[218] = 42;
				table.blackCodes12[219] = 43;
				table.blackCodes12[84] = 44;
				table.blackCodes12[85] = 45;
				table.blackCodes12[86] = 46;
				table.blackCodes12[87] = 47;
				table.blackCodes12[100] = 48;
				table.blackCodes12[101] = 49;
				table.blackCodes12[82] = 50;
				table.blackCodes12[83] = 51;
				table.blackCodes12[36] = 52;
				table.blackCodes12[55] = 53;
				table.blackCodes12[56] = 54;
				table.blackCodes12[39] = 55;
				table.blackCodes12[40] = 56;
				table.blackCodes12[88] = 57;
				table.blackCodes12[89] = 58;
				table.blackCodes12[43] = 59;
				table.blackCodes12[44] = 60;
				table.blackCodes12[90] = 61;
				table.blackCodes12[102] = 62;
				table.blackCodes12[103] = 63;
				table.blackCodes10[15] = 64;
				table.blackCodes12[200] = 128;
				table.blackCodes12[201] = 192;
				table.blackCodes12[91] = 256;
				table.blackCodes12[51] = 320;
				table.blackCodes12[52] = 384;
				table.blackCodes12[53] = 448;
				table.blackCodes13[108] = 512;
				table.blackCodes13[109] = 576;
				table.blackCodes13[74] = 640;
				table.blackCodes13[75] = 704;
				table.blackCodes13[76] = 768;
				table.blackCodes13[77] = 832;
				table.blackCodes13[114] = 896;
				table.blackCodes13[115] = 960;
				table.blackCodes13[116] = 1024;
				table.blackCodes13[117] = 1088;
				table.blackCodes13[118] = 1152;
				table.blackCodes13[119] = 1216;
				table.blackCodes13[82] = 1280;
				table.blackCodes13[83] = 1344;
				table.blackCodes13[84] = 1408;
				table.blackCodes13[85] = 1472;
				table.blackCodes13[90] = 1536;
				table.blackCodes13[91] = 1600;
				table.blackCodes13[100] = 1664;
				table.blackCodes13[101] = 1728;
				table.blackCodes11[8] = 1792;
				table.blackCodes11[12] = 1856;
				table.blackCodes11[13] = 1920;
				table.blackCodes12[18] = 1984;
				table.blackCodes12[19] = 2048;
				table.blackCodes12[20] = 2112;
				table.blackCodes12[21] = 2176;
				table.blackCodes12[22] = 2240;
				table.blackCodes12[23] = 2304;
				table.blackCodes12[28] = 2368;
				table.blackCodes12[29] = 2432;
				table.blackCodes12[30] = 2496;
				table.blackCodes12[31] = 2560;
				result = table;
			}
			catch (Exception)
			{
				// A failure partway leaves a half-filled table, so its arrays are released and
				// null is returned instead of the table.
				table.ClearTables();
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Expects the next code bits left-aligned in bits, so shifting right by 16 - n leaves the
		/// top n bits as the index into the n-bit array. The result is the stored value ORed with n
		/// &lt;&lt; 12, which puts the length in bits 12-15 and the value in bits 0-11. For white
		/// with bits 0x7000, bits &gt;&gt; 12 is 7, whiteCodes4[7] is 2, and the result is 2 |
		/// 16384 = 16386.
		/// </summary>
		internal int Lookup(bool white, ushort bits)
		{
			int result;
			if (white)
			{
				// Shorter lengths are tried first, so if more than one array holds an entry for
				// this window, the shortest code wins.
				if (this.whiteCodes4[(int)(bits >> 12)] >= 0)
				{
					result = (this.whiteCodes4[(int)(bits >> 12)] | 16384);
					return result;
				}
				if (this.whiteCodes5[(int)(bits >> 11)] >= 0)
				{
					result = (this.whiteCodes5[(int)(bits >> 11)] | 20480);
					return result;
				}
				if (this.whiteCodes6[(int)(bits >> 10)] >= 0)
				{
					result = (this.whiteCodes6[(int)(bits >> 10)] | 24576);
					return result;
				}
				if (this.whiteCodes7[(int)(bits >> 9)] >= 0)
				{
					result = (this.whiteCodes7[(int)(bits >> 9)] | 28672);
					return result;
				}
				if (this.whiteCodes8[(int)(bits >> 8)] >= 0)
				{
					result = (this.whiteCodes8[(int)(bits >> 8)] | 32768);
					return result;
				}
				if (this.whiteCodes9[(int)(bits >> 7)] >= 0)
				{
					result = (this.whiteCodes9[(int)(bits >> 7)] | 36864);
					return result;
				}
				// White has no 10-bit array, so the search jumps from 9 bits straight to 11 (shift
				// 5).
				if (this.whiteCodes11[(int)(bits >> 5)] >= 0)
				{
					result = (this.whiteCodes11[(int)(bits >> 5)] | 45056);
					return result;
				}
				if (this.whiteCodes12[(int)(bits >> 4)] >= 0)
				{
					result = (this.whiteCodes12[(int)(bits >> 4)] | 49152);
					return result;
				}
			}
			else
			{
				// For black with bits 0xC000, bits >> 14 is 3 and blackCodes2[3] is 2, so the
				// result is 2 | 8192 = 8194, meaning length 2 and value 2.
				if (this.blackCodes2[(int)(bits >> 14)] >= 0)
				{
					result = (this.blackCodes2[(int)(bits >> 14)] | 8192);
					return result;
				}
				if (this.blackCodes3[(int)(bits >> 13)] >= 0)
				{
					result = (this.blackCodes3[(int)(bits >> 13)] | 12288);
					return result;
				}
				if (this.blackCodes4[(int)(bits >> 12)] >= 0)
				{
					result = (this.blackCodes4[(int)(bits >> 12)] | 16384);
					return result;
				}
				if (this.blackCodes5[(int)(bits >> 11)] >= 0)
				{
					result = (this.blackCodes5[(int)(bits >> 11)] | 20480);
					return result;
				}
				if (this.blackCodes6[(int)(bits >> 10)] >= 0)
				{
					result = (this.blackCodes6[(int)(bits >> 10)] | 24576);
					return result;
				}
				if (this.blackCodes7[(int)(bits >> 9)] >= 0)
				{
					result = (this.blackCodes7[(int)(bits >> 9)] | 28672);
					return result;
				}
				if (this.blackCodes8[(int)(bits >> 8)] >= 0)
				{
					result = (this.blackCodes8[(int)(bits >> 8)] | 32768);
					return result;
				}
				if (this.blackCodes9[(int)(bits >> 7)] >= 0)
				{
					result = (this.blackCodes9[(int)(bits >> 7)] | 36864);
					return result;
				}
				if (this.blackCodes10[(int)(bits >> 6)] >= 0)
				{
					result = (this.blackCodes10[(int)(bits >> 6)] | 40960);
					return result;
				}
				if (this.blackCodes11[(int)(bits >> 5)] >= 0)
				{
					result = (this.blackCodes11[(int)(bits >> 5)] | 45056);
					return result;
				}
				if (this.blackCodes12[(int)(bits >> 4)] >= 0)
				{
					result = (this.blackCodes12[(int)(bits >> 4)] | 49152);
					return result;
				}
				// This 13-bit check is the last one, so a black code is found only if its bits lie
				// within the window's top 13; for white the limit is 12.
				if (this.blackCodes13[(int)(bits >> 3)] >= 0)
				{
					result = (this.blackCodes13[(int)(bits >> 3)] | 53248);
					return result;
				}
			}
			// No array matched, so 0 is returned. A match never yields 0 because its length field
			// is at least 2; even white run 0 comes back as 0 | 32768 = 32768.
			result = 0;
			return result;
		}
	}
}
