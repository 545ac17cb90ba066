/*
 * Supplies the probability-state table that EncodeBit reads. Each entry holds a Qe value, the
 * state after coding the more probable symbol and the state after the less probable one. Table
 * builds 92 entries on first access: indices 0 to 45 form one half, and 46 to 91 repeat the same
 * Qe values and transitions offset by 46. Because EncodeBit derives the more probable value from
 * the index, the halves act as opposite values, and entries whose LPS successor crosses halves are
 * how a context swaps its more probable value.
 */
using System.Collections.Generic;

namespace ImageConversion
{
    internal class QeEntry
    {
		/// <summary>
		/// Returns the index unchanged; the first block's transitions are written through it.
		/// </summary>
		private static byte LowerState(byte state)
		{
			return state;
		}
		/// <summary>
		/// Adds 46, sending a first-half index into the second half; only the switching entries use
		/// it, for their LPS successor.
		/// </summary>
		private static byte SwitchFromLower(byte state)
		{
			return (byte)(state + 46);
		}
		/// <summary>
		/// Same offset as SwitchFromLower; it writes the second block's transitions as copies of
		/// the first block's.
		/// </summary>
		private static byte UpperState(byte state)
		{
			return (byte)(state + 46);
		}
		/// <summary>
		/// Subtracts 46, taking a second-half index back to the first half for the second block's
		/// switching entries.
		/// </summary>
		private static byte SwitchFromUpper(byte state)
		{
			return (byte)(state - 46);
		}
		internal static QeEntry[] Table
		{
			get
			{
				// Built once and cached in the static field, so every caller shares the same entry
				// objects.
				if (QeEntry.table == null) {
					List<QeEntry> list = new List<QeEntry> ();
					// Index 0, where every zero-initialized context starts: Qe 22017, an MPS moves
					// to 1, and an LPS moves to 47, the second-half copy of state 1, which flips
					// the more probable value in EncodeBit.
					list.Add (new QeEntry ((ushort)22017, QeEntry.LowerState (1), QeEntry.SwitchFromLower (QeEntry.LowerState (1))));
					list.Add (new QeEntry ((ushort)13313, QeEntry.LowerState (2), QeEntry.LowerState (6)));
					list.Add (new QeEntry ((ushort)6145, QeEntry.LowerState (3), QeEntry.LowerState (9)));
					list.Add (new QeEntry ((ushort)2753, QeEntry.LowerState (4), QeEntry.LowerState (12)));
					// Index 4 jumps to state 29 on an LPS rather than stepping back one.
					list.Add (new QeEntry ((ushort)1313, QeEntry.LowerState (5), QeEntry.LowerState (29)));
					list.Add (new QeEntry ((ushort)545, QeEntry.LowerState (38), QeEntry.LowerState (33)));
					// Indices 6 and 14 repeat the Qe of index 0 and are the other first-half
					// states whose LPS successor crosses halves, to 52 and 60.
					list.Add (new QeEntry ((ushort)22017, QeEntry.LowerState (7), QeEntry.SwitchFromLower (QeEntry.LowerState (6))));
					list.Add (new QeEntry ((ushort)21505, QeEntry.LowerState (8), QeEntry.LowerState (14)));
					list.Add (new QeEntry ((ushort)18433, QeEntry.LowerState (9), QeEntry.LowerState (14)));
					list.Add (new QeEntry ((ushort)14337, QeEntry.LowerState (10), QeEntry.LowerState (14)));
					list.Add (new QeEntry ((ushort)12289, QeEntry.LowerState (11), QeEntry.LowerState (17)));
					list.Add (new QeEntry ((ushort)9217, QeEntry.LowerState (12), QeEntry.LowerState (18)));
					list.Add (new QeEntry ((ushort)7169, QeEntry.LowerState (13), QeEntry.LowerState (20)));
					list.Add (new QeEntry ((ushort)5633, QeEntry.LowerState (29), QeEntry.LowerState (21)));
					list.Add (new QeEntry ((ushort)22017, QeEntry.LowerState (15), QeEntry.SwitchFromLower (QeEntry.LowerState (14))));
					// From index 15 on, an MPS steps forward by one and an LPS steps back by one
					// or two, while Qe falls as the index rises and reaches 1 at index 45.
					list.Add (new QeEntry ((ushort)21505, QeEntry.LowerState (16), QeEntry.LowerState (14)));
					list.Add (new QeEntry ((ushort)20737, QeEntry.LowerState (17), QeEntry.LowerState (15)));
					list.Add (new QeEntry ((ushort)18433, QeEntry.LowerState (18), QeEntry.LowerState (16)));
					list.Add (new QeEntry ((ushort)14337, QeEntry.LowerState (19), QeEntry.LowerState (17)));
					list.Add (new QeEntry ((ushort)13313, QeEntry.LowerState (20), QeEntry.LowerState (18)));
					list.Add (new QeEntry ((ushort)12289, QeEntry.LowerState (21), QeEntry.LowerState (19)));
					list.Add (new QeEntry ((ushort)10241, QeEntry.LowerState (22), QeEntry.LowerState (19)));
					list.Add (new QeEntry ((ushort)9217, QeEntry.LowerState (23), QeEntry.LowerState (20)));
					list.Add (new QeEntry ((ushort)8705, QeEntry.LowerState (24), QeEntry.LowerState (21)));
					list.Add (new QeEntry ((ushort)7169, QeEntry.LowerState (25), QeEntry.LowerState (22)));
					list.Add (new QeEntry ((ushort)6145, QeEntry.LowerState (26), QeEntry.LowerState (23)));
					list.Add (new QeEntry ((ushort)5633, QeEntry.LowerState (27), QeEntry.LowerState (24)));
					list.Add (new QeEntry ((ushort)5121, QeEntry.LowerState (28), QeEntry.LowerState (25)));
					list.Add (new QeEntry ((ushort)4609, QeEntry.LowerState (29), QeEntry.LowerState (26)));
					list.Add (new QeEntry ((ushort)4353, QeEntry.LowerState (30), QeEntry.LowerState (27)));
					list.Add (new QeEntry ((ushort)2753, QeEntry.LowerState (31), QeEntry.LowerState (28)));
					list.Add (new QeEntry ((ushort)2497, QeEntry.LowerState (32), QeEntry.LowerState (29)));
					list.Add (new QeEntry ((ushort)2209, QeEntry.LowerState (33), QeEntry.LowerState (30)));
					list.Add (new QeEntry ((ushort)1313, QeEntry.LowerState (34), QeEntry.LowerState (31)));
					list.Add (new QeEntry ((ushort)1089, QeEntry.LowerState (35), QeEntry.LowerState (32)));
					list.Add (new QeEntry ((ushort)673, QeEntry.LowerState (36), QeEntry.LowerState (33)));
					list.Add (new QeEntry ((ushort)545, QeEntry.LowerState (37), QeEntry.LowerState (34)));
					list.Add (new QeEntry ((ushort)321, QeEntry.LowerState (38), QeEntry.LowerState (35)));
					list.Add (new QeEntry ((ushort)273, QeEntry.LowerState (39), QeEntry.LowerState (36)));
					list.Add (new QeEntry ((ushort)133, QeEntry.LowerState (40), QeEntry.LowerState (37)));
					list.Add (new QeEntry ((ushort)73, QeEntry.LowerState (41), QeEntry.LowerState (38)));
					list.Add (new QeEntry ((ushort)37, QeEntry.LowerState (42), QeEntry.LowerState (39)));
					list.Add (new QeEntry ((ushort)21, QeEntry.LowerState (43), QeEntry.LowerState (40)));
					list.Add (new QeEntry ((ushort)9, QeEntry.LowerState (44), QeEntry.LowerState (41)));
					list.Add (new QeEntry ((ushort)5, QeEntry.LowerState (45), QeEntry.LowerState (42)));
					// Index 45 stays on itself after an MPS, so the estimate cannot fall below Qe
					// 1.
					list.Add (new QeEntry ((ushort)1, QeEntry.LowerState (45), QeEntry.LowerState (43)));
					// Index 46 starts the mirrored half with index 0's Qe; its LPS returns to
					// index 1 in the first half.
					list.Add (new QeEntry ((ushort)22017, QeEntry.UpperState (1), QeEntry.SwitchFromUpper (QeEntry.UpperState (1))));
					list.Add (new QeEntry ((ushort)13313, QeEntry.UpperState (2), QeEntry.UpperState (6)));
					list.Add (new QeEntry ((ushort)6145, QeEntry.UpperState (3), QeEntry.UpperState (9)));
					list.Add (new QeEntry ((ushort)2753, QeEntry.UpperState (4), QeEntry.UpperState (12)));
					list.Add (new QeEntry ((ushort)1313, QeEntry.UpperState (5), QeEntry.UpperState (29)));
					list.Add (new QeEntry ((ushort)545, QeEntry.UpperState (38), QeEntry.UpperState (33)));
					// Indices 52 and 60 likewise send an LPS back to 6 and 14 in the first half.
					list.Add (new QeEntry ((ushort)22017, QeEntry.UpperState (7), QeEntry.SwitchFromUpper (QeEntry.UpperState (6))));
					list.Add (new QeEntry ((ushort)21505, QeEntry.UpperState (8), QeEntry.UpperState (14)));
					list.Add (new QeEntry ((ushort)18433, QeEntry.UpperState (9), QeEntry.UpperState (14)));
					list.Add (new QeEntry ((ushort)14337, QeEntry.UpperState (10), QeEntry.UpperState (14)));
					list.Add (new QeEntry ((ushort)12289, QeEntry.UpperState (11), QeEntry.UpperState (17)));
					list.Add (new QeEntry ((ushort)9217, QeEntry.UpperState (12), QeEntry.UpperState (18)));
					list.Add (new QeEntry ((ushort)7169, QeEntry.UpperState (13), QeEntry.UpperState (20)));
					list.Add (new QeEntry ((ushort)5633, QeEntry.UpperState (29), QeEntry.UpperState (21)));
					list.Add (new QeEntry ((ushort)22017, QeEntry.UpperState (15), QeEntry.SwitchFromUpper (QeEntry.UpperState (14))));
					list.Add (new QeEntry ((ushort)21505, QeEntry.UpperState (16), QeEntry.UpperState (14)));
					list.Add (new QeEntry ((ushort)20737, QeEntry.UpperState (17), QeEntry.UpperState (15)));
					list.Add (new QeEntry ((ushort)18433, QeEntry.UpperState (18), QeEntry.UpperState (16)));
					list.Add (new QeEntry ((ushort)14337, QeEntry.UpperState (19), QeEntry.UpperState (17)));
					list.Add (new QeEntry ((ushort)13313, QeEntry.UpperState (20), QeEntry.UpperState (18)));
					list.Add (new QeEntry ((ushort)12289, QeEntry.UpperState (21), QeEntry.UpperState (19)));
					list.Add (new QeEntry ((ushort)10241, QeEntry.UpperState (22), QeEntry.UpperState (19)));
					list.Add (new QeEntry ((ushort)9217, QeEntry.UpperState (23), QeEntry.UpperState (20)));
					list.Add (new QeEntry ((ushort)8705, QeEntry.UpperState (24), QeEntry.UpperState (21)));
					list.Add (new QeEntry ((ushort)7169, QeEntry.UpperState (25), QeEntry.UpperState (22)));
					list.Add (new QeEntry ((ushort)6145, QeEntry.UpperState (26), QeEntry.UpperState (23)));
					list.Add (new QeEntry ((ushort)5633, QeEntry.UpperState (27), QeEntry.UpperState (24)));
					list.Add (new QeEntry ((ushort)5121, QeEntry.UpperState (28), QeEntry.UpperState (25)));
					list.Add (new QeEntry ((ushort)4609, QeEntry.UpperState (29), QeEntry.UpperState (26)));
					list.Add (new QeEntry ((ushort)4353, QeEntry.UpperState (30), QeEntry.UpperState (27)));
					list.Add (new QeEntry ((ushort)2753, QeEntry.UpperState (31), QeEntry.UpperState (28)));
					list.Add (new QeEntry ((ushort)2497, QeEntry.UpperState (32), QeEntry.UpperState (29)));
					list.Add (new QeEntry ((ushort)2209, QeEntry.UpperState (33), QeEntry.UpperState (30)));
					list.Add (new QeEntry ((ushort)1313, QeEntry.UpperState (34), QeEntry.UpperState (31)));
					list.Add (new QeEntry ((ushort)1089, QeEntry.UpperState (35), QeEntry.UpperState (32)));
					list.Add (new QeEntry ((ushort)673, QeEntry.UpperState (36), QeEntry.UpperState (33)));
					list.Add (new QeEntry ((ushort)545, QeEntry.UpperState (37), QeEntry.UpperState (34)));
					list.Add (new QeEntry ((ushort)321, QeEntry.UpperState (38), QeEntry.UpperState (35)));
					list.Add (new QeEntry ((ushort)273, QeEntry.UpperState (39), QeEntry.UpperState (36)));
					list.Add (new QeEntry ((ushort)133, QeEntry.UpperState (40), QeEntry.UpperState (37)));
					list.Add (new QeEntry ((ushort)73, QeEntry.UpperState (41), QeEntry.UpperState (38)));
					list.Add (new QeEntry ((ushort)37, QeEntry.UpperState (42), QeEntry.UpperState (39)));
					list.Add (new QeEntry ((ushort)21, QeEntry.UpperState (43), QeEntry.UpperState (40)));
					list.Add (new QeEntry ((ushort)9, QeEntry.UpperState (44), QeEntry.UpperState (41)));
					list.Add (new QeEntry ((ushort)5, QeEntry.UpperState (45), QeEntry.UpperState (42)));
					// Index 91, the last entry, stays on itself after an MPS, like index 45.
					list.Add (new QeEntry ((ushort)1, QeEntry.UpperState (45), QeEntry.UpperState (43)));
					QeEntry.table = list.ToArray ();
				}
				return QeEntry.table;
			}
		}
		/// <summary>
		/// Amount EncodeBit splits off range; a larger value means the less probable symbol is
		/// estimated as likelier.
		/// </summary>
		internal ushort qe;
		/// <summary>
		/// Table index a context moves to after coding its more probable value.
		/// </summary>
		internal byte nextIndexMps;
		/// <summary>
		/// Table index a context moves to after coding its less probable value.
		/// </summary>
		internal byte nextIndexLps;
		private static QeEntry[] table;

		internal QeEntry(ushort qe, byte nextIndexMps, byte nextIndexLps)
		{
			this.qe = qe;
			this.nextIndexMps = nextIndexMps;
			this.nextIndexLps = nextIndexLps;
		}
    }
}
