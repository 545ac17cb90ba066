/*
 * Run-length codes byte arrays in the PackBits layout. A header byte of 0 to 127 is followed by
 * header plus one literal bytes, and a header of 129 to 255 by one byte repeated 257 minus header
 * times. Both directions collect output in a List<byte> and copy it to a new array, so empty input
 * gives an empty array. Any exception ends the loop and returns what was produced so far.
 */
namespace PackBits
{
    using System;
    using System.Collections.Generic;

    /// <summary> Provides PackBits style run-length encoding and decoding of byte arrays.
    /// 
    /// </summary>
    internal class RleCodec
    {
        /// <summary> Decodes a whole run-length encoded array and returns the decoded
        /// bytes in a new array.
        /// 
        /// </summary>
        /// <param name="buffer">a valid array of type byte</param>
        internal static byte[] Decode(byte[] buffer)
        {
            return (DecodeRange(buffer, 0, buffer.Length));
        }

        internal static byte[] DecodeRange(byte[] buffer, int index, int len)
        {
            List<byte> arrList = new List<byte>();
            int i = 0;
            int n, k;
            int j, endOfLine;
            sbyte value;

            try
            {
                j = index;
                endOfLine = index + len;

                while (j < endOfLine)
                {
                    n = (int)buffer[j++] & 0xFF;
                    // A literal run, e.g. header 2 copies the next 3 bytes.
                    if ((n & 0x80) == 0)
                    {
                        n += 1;
                        for (k = j; k < j + n; k++)
                        {
                            arrList.Add(buffer[k]);
                        }
                        i += n;
                        j += n;
                    }
                    else
                    {
                        // Header 128 yields no output. Otherwise (n ^ 0xFF) + 2 is the count, e.g.
                        // 0xFE repeats the next byte 3 times.
                        if (n != 0x80)
                        {
                            value = (sbyte)buffer[j++];
                            n = n ^ 0xFF;
                            n += 2;
                            {
                                for (k = 0; k < n; k++)
                                {
                                    arrList.Add((byte)value);
                                }
                                i += n;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            byte[] bytes = new byte[arrList.Count];
            for (int x = 0; x < arrList.Count; x++)
            {
                bytes[x] = arrList[x];
            }
            return bytes;
        }


        /// <summary> Run-length encodes a whole array and returns the encoded bytes
        /// in a new array.
        /// 
        /// </summary>
        /// <param name="buffer">a valid array of bytes</param>
        internal static byte[] Encode(byte[] buffer)
        {
            return EncodeRange(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Runs of three or more equal bytes that start at least four bytes before the end become
        /// repeat runs of up to 127 bytes. Everything else, equal pairs included, goes into literal
        /// runs of up to 127 bytes.
        /// </summary>
        internal static byte[] EncodeRange(byte[] buffer, int index, int len)
        {
            List<byte> byDistList = new List<byte>();
            int i = 0;
            int j, endOfLine, n, k;
            int repeat;

            try
            {
                j = index;
                endOfLine = index + len;

                while (j < endOfLine)
                {
                    if (j == endOfLine - 1)
                    {
                        //this is the last byte, set it to 1 byte copy
                        byDistList.Add(0);
                        i++;
                        byDistList.Add(buffer[j]);
                        i++;
                        break;
                    }

                    if (buffer[j] != buffer[j + 1])
                    {
                        // The header slot is reserved and patched to n - 1 when the run ends. The
                        // run stops before two equal bytes, which start the next run, or before
                        // the last byte.
                        n = 0;
                        k = i;

                        //literal runs
                        byDistList.Add(0xFF);
                        i++;

                        for (; j < endOfLine - 1 && buffer[j] != buffer[j + 1] && n < 127; j++)
                        {
                            n++;
                            byDistList.Add(buffer[j]);
                            i++;
                        }

                        byDistList[k] = (byte)(n - 1);
                    }
                    else
                    {
                        //two matching ajacent bytes
                        if (j < endOfLine - 3 && buffer[j] == buffer[j + 2])
                        {
                            // Counts equal bytes up to 127 and leaves j on the first byte that
                            // differs; e.g. 'aaab' gives repeat 3 and header (3 - 2) ^ 0xFF =
                            // 0xFE.
                            repeat = 1;
                            for (j++; j < endOfLine && buffer[j] == buffer[j - 1] && repeat < 127; repeat++, j++)
                            {
                            }
                            byDistList.Add((byte)((repeat - 2) ^ 0xFF));
                            i++;
                            byDistList.Add(buffer[j - 1]);
                            i++;
                        }
                        else
                        {
                            // An equal pair with no third equal byte, or too near the end, opens a
                            // literal run with its first byte; e.g. 'aab' encodes as 1 'a' 'a' 0
                            // 'b'.
                            n = 1;
                            k = i;
                            byDistList.Add(0xFF);
                            i++;
                            byDistList.Add(buffer[j]);
                            i++;
                            j++;

                            for (; j < endOfLine - 1 && (buffer[j] != buffer[j + 1]) && n < 127; j++)
                            {
                                n++;
                                byDistList.Add(buffer[j]);
                                i++;
                            }
                            byDistList[k] = (byte)(n - 1);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            byte[] bytes = new byte[byDistList.Count];
            for (int x = 0; x < byDistList.Count; x++)
            {
                bytes[x] = byDistList[x];
            }
            return bytes;
        }
    }
}
