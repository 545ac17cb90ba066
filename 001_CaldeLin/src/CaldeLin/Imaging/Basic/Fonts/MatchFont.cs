/*
 * Picks a font for a requested style. On first use it scans the font folder for .ttf and .ttc
 * files and caches each file's PANOSE values under its bare file name. A match is the cached file
 * whose ten values lie nearest the request by Euclidean distance. One overload turns that file
 * into a FontFamily by reopening it, and another maps a pitch-and-family number to a fixed family
 * name without using the cache. The cache is static and nothing resets it, so fonts added after
 * the first scan are not seen.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using FontParsing;
using CaldeLin.Imaging.Basic.Types;

namespace CaldeLin.Imaging.Basic.Fonts
{
    public class MatchFont
    {
        /// <summary>
        /// Resolved once, when the type is initialised. Both the cache scan and the reopening of a
        /// matched file search under this folder.
        /// </summary>
        private static readonly string kFontPath = FontMgr.GetFontFolder();

        /// <summary>
        /// Keyed by bare file name, such as "arial.ttf", not by family name. The file is looked up
        /// again under kFontPath when it is reopened.
        /// </summary>
        private static Dictionary<string, OS2_PANOSE> map_fontname_panose;

        /// <summary>
        /// matching font
        /// </summary>
        /// <param name="panose"></param>
        /// <returns></returns>
        public static string MatchingFont(OS2_PANOSE panose)
        {
            // Builds the cache on the first call only. Later calls reuse it, including an empty
            // cache if the folder held no .ttf or .ttc files.
            init();
            if (map_fontname_panose == null)
            {
                return null;
            }
            
            // Starting value for the minimum search, larger than any distance that ten small style
            // values can produce.
            double minvalue = 268435455d;
            
            string minKey = null;
            double curvalue;
            foreach (var key in map_fontname_panose.Keys)
	        {
                curvalue = computeDistance(panose, map_fontname_panose[key]);
                // The comparison is strict, so when two files tie, the one enumerated first is
                // kept. With an empty cache the loop never runs and null is returned.
                if (minvalue > curvalue)
                {
                    minKey = key;
                    minvalue = curvalue;
                }
                
	        }
            return minKey;
        }

        /// <summary>
        /// matching font
        /// </summary>
        /// <param name="panose"></param>
        /// <returns></returns>
        public static FontFamily MatchingFont(OS2_PANOSE panose, int dummy)
        {
            // The result is a file name, not a family name, so it must be found under kFontPath
            // before it can be opened.
            string fontname = MatchingFont(panose);
            // The folder is searched recursively and the first path whose name matches is used. If
            // the name appears in several subfolders, the order Directory.GetFiles returns decides
            // which file is opened.
            FileStream fs = new FileStream(Directory.GetFiles(kFontPath, fontname, SearchOption.AllDirectories)[0], FileMode.Open, FileAccess.Read);
            byte[] buff = new byte[fs.Length];
            fs.Read(buff, 0, buff.Length);
            MemoryStream memoryStream = new MemoryStream(buff);
            BinaryStream binaryReader = new BinaryStream(memoryStream);
            FontReader reader = new FontReader(binaryReader, buff);

            // For a collection, GetFamilyNames keeps only names that System.Drawing accepts as
            // installed families. For a single font it returns the Windows family names. Either
            // way, the first entry becomes the result.
            return new FontFamily(FontTableReader.GetFamilyNames(reader)[0]);
        }
       
        /// <summary>
        /// matching font
        /// </summary>
        /// <param name="pitchFamily"></param>
        /// <returns></returns>
        public static string MatchingFont(int pitchFamily)
        {
            // Only the listed numbers are mapped. Every other value, negative ones included, falls
            // to the default. Most listed cases also give Arial.
            switch (pitchFamily)
            {
                case 0:
                    return "Arial";
                case 1:
                    return "Arial";
                case 2:
                    return "Arial";
                case 16:
                    return "Times New Roman";
                case 17:
                    return "Times New Roman";
                case 18:
                    return "Times New Roman";
                case 32:
                    return "Arial";
                case 33:
                    return "Arial";
                case 34:
                    return "Arial";
                case 48:
                    return "Arial";
                case 49:
                    return "Miram Fixed";
                case 50:
                    return "OCR A Extended";
                case 64:
                    return "Arial";
                case 65:
                    return "DFKai-SB";
                case 66:
                    return "Estrangelo Edessa";
                case 80:
                    return "Arial";
                case 81:
                    return "Arial";
                case 82:
                    return "Arial";
                default:
                    return "Arial";
            }
        }
        /// <summary>
        /// Fills the cache lazily. The field is assigned before the scan, so if a file fails to
        /// parse, a partly filled map stays in place and is not rebuilt on a later call.
        /// </summary>
        static void init()
        {
            if (map_fontname_panose == null)
            {
                map_fontname_panose = new Dictionary<string, OS2_PANOSE>();
                // Lists every file under the folder and its subfolders. The extension test below
                // then keeps only .ttf and .ttc files, compared case-insensitively.
                string[] fileNames = System.IO.Directory.GetFiles(kFontPath, "*", SearchOption.AllDirectories);
                foreach (var file in fileNames)
                {
                    string extension = System.IO.Path.GetExtension(file);
                    if (extension.ToLower().Equals(".ttf") || extension.ToLower().Equals(".ttc"))
                    {
                        // The whole file is read into memory and the stream is closed at once.
                        // Parsing then works on the byte array, not on the open file.
                        FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                        byte[] data = new byte[fs.Length];
                        fs.Read(data, 0, data.Length);
                        fs.Close();
                        MemoryStream memoryStream = new MemoryStream(data);
                        BinaryStream binaryReader = new BinaryStream(memoryStream);
                        FontReader reader = new FontReader(binaryReader, data);
                        OS2_PANOSE panose = FontTableReader.ReadPanose(reader);
                        // A collection file contributes one style entry, taken from its first
                        // font.
                        map_fontname_panose.Add(Path.GetFileName(file), panose);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Euclidean distance over the ten PANOSE values, all weighted equally. Example: if two
        /// records differ only in serif style by 4 and weight by 3, the result is sqrt(16 + 9) = 5.
        /// </summary>
        static double computeDistance(OS2_PANOSE p1, OS2_PANOSE p2)
        {
            return Math.Sqrt(
                  Math.Pow(p1.BFamilyType - p2.BFamilyType, 2)
                + Math.Pow(p1.BSerifStyle - p2.BSerifStyle, 2)
                + Math.Pow(p1.BWeight - p2.BWeight, 2)
                + Math.Pow(p1.BProportion - p2.BProportion, 2)
                + Math.Pow(p1.BContrast - p2.BContrast, 2)
                + Math.Pow(p1.BStrokeVariation - p2.BStrokeVariation, 2)
                + Math.Pow(p1.BArmStyle - p2.BArmStyle, 2)
                + Math.Pow(p1.BLetterform - p2.BLetterform, 2)
                + Math.Pow(p1.BMidline - p2.BMidline, 2)
                + Math.Pow(p1.BXheight - p2.BXheight, 2)
                
                );
        }
    }
}
