/*
 * Writes a page as a binary PBM: the text "P4", the wk and wl values in decimal, then wl * wm
 * bytes copied straight from wn.
 */
using System;
using System.IO;
using CaldeLin.Imaging.Basic;

namespace Jbig2Callbacks
{
    internal class BitmapFile
    {
		/// <summary>
		/// Returns 1 if the file cannot be opened and otherwise WritePbm's result; FileMode.Create
		/// overwrites an existing file.
		/// </summary>
		internal static int SaveAsPbm(Jbig2Page page, string path)
		{
			FileStream fileStream;
			try {
				fileStream = File.Open (path, FileMode.Create, FileAccess.ReadWrite);
			} catch (Exception) {
				return 1;
			}
			int result = BitmapFile.WritePbm (page, fileStream);
			fileStream.Close ();
			return result;
		}
		private static int WritePbm(Jbig2Page page, FileStream stream)
		{
			string text = "P4\n" + page.wk + " " + page.wl + "\n";
			stream.Seek (0L, SeekOrigin.Begin);
			for (int i = 0; i < text.Length; i++) {
				stream.WriteByte ((byte)text [i]);
			}
			stream.Write (page.wn, 0, page.wl * page.wm);
			return 0;
		}
		internal static Jbig2Page LoadBitmap(Jbig2Stream stream, string path)
		{
			return null;
		}
		internal static Jbig2Page LoadBitmapFromStream(Jbig2Stream stream, Stream input)
		{
			return null;
		}
    }
}
