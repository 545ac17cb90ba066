using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CaldeLin.Tests.Fonts
{
    /// <summary>
    /// Fonts the tests make from the installed DejaVu fonts (fonts-dejavu-core): the family is
    /// renamed, so that it is not an installed one, and the metrics get known values.
    /// </summary>
    internal static class TestFonts
    {
        internal const string DejaVu = "/usr/share/fonts/truetype/dejavu";

        /// <summary>
        /// "DejaVu" becomes family (six letters) in the names; every glyph gets the advance and
        /// left side bearing, and hhea the ascender and descender. The DejaVu em is 2048 units.
        /// </summary>
        internal static byte[] Make(string dejaVuFile, string family, int advance, int lsb, int ascender, int descender)
        {
            byte[] font = File.ReadAllBytes(Path.Combine(DejaVu, dejaVuFile));
            foreach (Encoding encoding in new Encoding[] { Encoding.ASCII, Encoding.BigEndianUnicode })
            {
                Replace(font, encoding.GetBytes("DejaVu"), encoding.GetBytes(family));
            }
            int hhea = TableOffset(font, "hhea"), hmtx = TableOffset(font, "hmtx");
            Put(font, hhea + 4, 2, ascender);
            Put(font, hhea + 6, 2, descender);
            for (int i = 0; i < Get(font, hhea + 34, 2); i++)
            {
                Put(font, hmtx + 4 * i, 2, advance);
                Put(font, hmtx + 4 * i + 2, 2, lsb);
            }
            return font;
        }

        /// <summary>
        /// A collection of one font: the 16-byte TTC header, then the font, its table offsets
        /// moved by those 16 bytes.
        /// </summary>
        internal static byte[] ToTtc(byte[] ttf)
        {
            byte[] ttc = new byte[16 + ttf.Length];
            Encoding.ASCII.GetBytes("ttcf").CopyTo(ttc, 0);
            Put(ttc, 4, 4, 0x10000);
            Put(ttc, 8, 4, 1);
            Put(ttc, 12, 4, 16);
            ttf.CopyTo(ttc, 16);
            for (int i = 0; i < Get(ttf, 4, 2); i++)
            {
                Put(ttc, 16 + 20 + 16 * i, 4, Get(ttf, 20 + 16 * i, 4) + 16);
            }
            return ttc;
        }

        /// <summary>
        /// Each run writes its own folder, deleted when the run ends: the font engine may still
        /// map the files of another run.
        /// </summary>
        private static readonly string Folder = MakeFolder();

        private static string MakeFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "caldelin-fonts-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            EventHandler delete = (sender, e) =>
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            };
            AppDomain.CurrentDomain.DomainUnload += delete;
            AppDomain.CurrentDomain.ProcessExit += delete;
            return dir;
        }

        internal static string Write(string fileName, byte[] data)
        {
            string path = Path.Combine(Folder, fileName);
            File.WriteAllBytes(path, data);
            return path;
        }

        internal static int TableOffset(byte[] font, string tag)
        {
            int record = 12;
            while (Encoding.ASCII.GetString(font, record, 4) != tag)
            {
                record += 16;
            }
            return Get(font, record + 8, 4);
        }

        private static int Get(byte[] data, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[at + i];
            }
            return value;
        }

        private static void Put(byte[] data, int at, int count, int value)
        {
            for (int i = count - 1; i >= 0; i--, value >>= 8)
            {
                data[at + i] = (byte)value;
            }
        }

        private static void Replace(byte[] data, byte[] from, byte[] to)
        {
            for (int i = 0; i + from.Length <= data.Length; i++)
            {
                int n = 0;
                while (n < from.Length && data[i + n] == from[n])
                {
                    n++;
                }
                if (n == from.Length)
                {
                    to.CopyTo(data, i);
                }
            }
        }
    }
}
