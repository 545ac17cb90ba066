using System;
using System.Text;

namespace Delegates
{
	internal class Base32Codec
	{
		private Base32Codec()
		{ }
		/**
		 * Encodes the specified byte array to a Base32-encoded String using the
		 * class's alphabet.
		 */
        public static string Encode(byte[] bytes, int loc, int len)
		{
			int end = loc + len;
			int currByte = 0, nextByte = 0;
			int mod5 = 0;
			int index;
			// Capacity is a size hint only: len 5 gives 19, and 40 bits actually need 8
			// characters.
			StringBuilder sb = new StringBuilder((len + 7) * 8 / 5);
			while (loc < end)
			{
				currByte = bytes[loc];
				// With more than 3 bits already used, the 5-bit group crosses into the next byte.
				// A missing next byte counts as zero, padding the final character.
				if (mod5 > 3)
				{
					if (loc + 1 < end)
					{
						nextByte = bytes[loc + 1];
					}
					else
					{
						nextByte = 0;
					}

						// mask out current byte's unneeded bits ('11111111' -> '11110000')
						// & it with next byte shifted right by width of current byte
						// shifted left by given width
					index = (currByte & (0xff >> mod5))
							// mark that lower byte will be used
							<< (mod5 = (mod5+5) % 8)
							| ((nextByte & 0xff) >> (8 - mod5));
					++loc;
				}
				else
				{
					// just mask out unneeded current byte bits
					// and shift left by unused bits in given bit width
					index = (currByte >> (8 - (mod5+5))) & 0x1f;
					// When the group ends exactly on a byte boundary (mod5 back to 0), the next
					// group starts in the next byte.
					if ((mod5 = (mod5+5) % 8) == 0) // if reached the end of a byte
					{
						++loc;
					}
				}
				// No padding characters are added; 1 byte gives 2 characters and 5 bytes give 8.
				sb.Append(alphabet[index]);
			}
			return sb.ToString();
		}

		/**
		 * Decodes the given Base32-encoded String using the class's alphabet.
		 */
        public static byte[] Decode(string base32, int loc, int len)
		{
			if (base32 == null)
			{
				throw new Exception();
			}
			int end = loc + len;
			int lookup, index, mod5;
			// Output size rounds up: 8 characters give (40+7)/8 = 5 bytes, 2 characters give 2
			// bytes, the second holding only leftover zero bits.
			byte[] bytes = new byte[(len * 5 + 7) / 8];

			mod5 = 0;
			index = 0;

			for (; loc<end; loc++)
			{
				// Characters below '0' or beyond the table, and table entries of 0xff, are skipped
				// silently, so separators or bad characters do not stop decoding.
				lookup = base32[loc] - '0';

			   if (lookup >= 0 && lookup < LOOKUP.Length)
			   {
					 int b = LOOKUP[lookup];
					 if (b != 0xff)
					 {
							// With the bit position at 3 or less, the 5 bits fit in the current
							// byte; larger positions split them across two bytes.
							if (mod5 <= 3)
							{
								 // shift left by unused character bits
									 //  and mask out unused current bits (byte!)
								 // and them together
							 // mark that the bits from the next character
								  // will now be used   
								mod5 = (mod5+5) % 8;
								if (mod5 == 0)
								{
									bytes[index] |= (byte)(b);
									++index;
									// Stops once the buffer is full, so surplus characters are
									// ignored rather than overflowing.
									if (index >= bytes.Length)
									{
										break;
									}
								}
								else
								{
									bytes[index] |= (byte)(b << (8 - mod5));
								}
							}
							else
							{
								// shift right by (character - byte) bits
								   // mask out byte's used bits
								// store useful character bits
							 mod5 = (mod5+5) % 8;
							 bytes[index] |= (byte)(b >> mod5);
							 ++index;
							 if (index >= bytes.Length)
							 {
								 break;
							 }
							// mask out old byte bits, shift remainder
							  // to fit character in new byte offset, and store
								bytes[index] |= (byte)(b << (8 - mod5));
						 }
				  }
			   }
			}
			return bytes;
		}
		/// <summary>
		/// Order matters: the 5-bit value is the index into this string, and the decode table must
		/// map each character back to the same index.
		/// </summary>
		static string alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		/**
		 * This array is a lookup table that translates 7-bit positive integer
		 * values into their "Modified Base 32" equivalents. 
		 * <a href="http://en.wikipedia.org/wiki/Base_32#Variants">Click here</a> for 
		 * more information. This variant was chosen because it omits easily 
		 * confused characters.
		 */
		static int[] LOOKUP = new int[] {
			255,255,24,25,26,27,28,29,				 // 30-37 0-7     
			30,31,255,255,255,255,255,255,			 // 38-3F 8-?     
			255,0,1,2,3,4,5,6,						 // 40-47 @-G     
			7,255,8,9,10,11,12,255,					 // 48-4F H-O     
			13,14,15,16,17,18,19,20,				 // 50-57 P-W     
			21,22,23,255,255,255,255,255,			 // 58-5F X-_     
			255,0,1,2,3,4,5,6,						 // 60-67 `-g     
			7,255,8,9,10,11,12,255,					 // 68-6F h-o     
			13,14,15,16,17,18,19,20,				 // 70-77 p-w     
			21,22,23,255,255,255,255,255			 // 78-7f x-DEL   
		};
	}
}
