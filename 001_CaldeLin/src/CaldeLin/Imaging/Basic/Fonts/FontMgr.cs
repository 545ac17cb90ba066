/*
 * Builds a static, single-instance font registry and uses it to measure text. When the instance is
 * created, it scans the system font folder and maps lower-case family names, including localized
 * names from GDI+, to font file paths. Font files are parsed only on the first width or descent
 * request for a family; the results go into per-family, per-style caches of glyph metrics and
 * descents. Fonts embedded in a document are rebuilt from their keyed bytes and fed into the same
 * caches. A width request passes through a name replacement table, symbol-code remapping and style
 * selection with a plain-face fallback, and is then divided by the family's em height. Most static
 * entry points create the instance on first use, and most failures are swallowed, giving zero or
 * the unchanged input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using FontParsing;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// The per-instance caches belong to the single instance held in thisFont. emSizeCache,
    /// gIndexCache, DescentCache, FontNameReplace and alreadyLookFont are static and shared. The
    /// private constructor leaves creation to the static members that build the instance on demand.
    /// </summary>
    public class FontMgr
    {
        /// <summary>
        /// Returns a kerning value by mapping both characters to glyph indices through GIndexCache
        /// and then scanning the font's kern pairs for an exact left/right match. The first match
        /// wins. It returns 0 when either cache lacks the font, when either character has no glyph
        /// index, when rightChar is 0, or when no pair matches. The scan takes time in proportion
        /// to the number of kern pairs.
        /// </summary>
        internal static int GetKerning(string fontname, char leftChar, char rightChar)
        {
            if (thisFont.KernCache == null || !thisFont.KernCache.ContainsKey(fontname))
                return 0;

            List<kernValueTable> kernV = thisFont.KernCache[fontname];
            if (kernV != null && rightChar != 0)
            {
                if (thisFont.GIndexCache == null || !thisFont.GIndexCache.ContainsKey(fontname))
                    return 0;

                Dictionary<int, int> gIndex = thisFont.GIndexCache[fontname];
                if (!gIndex.ContainsKey(leftChar) || !gIndex.ContainsKey(rightChar))
                    return 0;

                int left = gIndex[leftChar];
                int right = gIndex[rightChar];

                foreach (kernValueTable kv in kernV)
                {
                    if (kv.left == left && kv.right == right)
                    {
                        int val = kv.value;
                        return val;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Em height used when neither GDI+ nor embedded bytes supply one. It is also used for
        /// characters up to 128 when the em height comes out as zero.
        /// </summary>
        private const float DefaultSize = 2048.0f;
        private const float MinSize = 256.0f;

        /// <summary>
        /// Style codes stored in TtfFilePathStyle. Each is chosen by an exact match of the face's
        /// subfamily name against one of the four strings below.
        /// </summary>
        private const int REGULAR_STYLE = 1;
        private const int BOLD_STYLE = 2;
        private const int ITALIC_STYLE = 3;
        private const int BOLD_ITALIC_STYLE = 4;

        /// <summary>
        /// Subfamily names as read from the fonts. Style lookups in charCache and DescentCache
        /// compare against these exactly, including case.
        /// </summary>
        private const string REGULAR = "Regular";
        private const string BOLD = "Bold";
        private const string ITALIC = "Italic";
        private const string BOLD_ITALIC = "Bold Italic";

        /// <summary>
        /// Names matched exactly and with case. Readers for these fonts stay in ttfCache so that
        /// ConvertGIndix can remap their character codes later.
        /// </summary>
        private static string[] SymbolFonts = { "Wingdings", "Wingdings 2", "Wingdings 3", "Symbol" };
        /// <summary>
        /// Maps a family name to its GDI+ em height. It is shared by all instances and never
        /// cleared; UnloadFont leaves it as it is.
        /// </summary>
        private static Dictionary<string, float> emSizeCache = new Dictionary<string, float>();
        /// <summary>
        /// Static per-symbol-font map from one character code to another code for the same glyph.
        /// ConvertGIndix fills it and GetCharWidth reads it. It is separate from the instance
        /// GIndexCache that GetKerning reads.
        /// </summary>
        private static Dictionary<string, Dictionary<int, int>> gIndexCache = new Dictionary<string, Dictionary<int, int>>();
        /// <summary>
        /// Family whose widths and em height are used instead when the requested family gives a
        /// width of zero.
        /// </summary>
        private static string _defaultFont = "Times New Roman";

        /// <summary>
        /// Family name substitutions, applied by exact key. ReadFonts drops entries whose key is an
        /// installed font, and AddEmbedFont adds entries mapping a document font name to the
        /// embedded family.
        /// </summary>
        public static Dictionary<string, string> FontNameReplace;
        /// <summary>
        /// Within this class only LookupCharWidth reads it: for an Excel file, a bold request
        /// served by the regular face is widened by 10%.
        /// </summary>
        public static OfficeFileType FileType;

        // font name -> file path name
        private Dictionary<string, List<string>> fFileNames = new Dictionary<string, List<string>>();

        // font name -> ttf parser object
        private Dictionary<string, FontReader> ttfCache = new Dictionary<string, FontReader>();

        // font name -> style -> ( charcode -> advance )
        private Dictionary<string, Dictionary<string, Dictionary<int, GlyphMetrics>>> charCache =
            new Dictionary<string, Dictionary<string, Dictionary<int, GlyphMetrics>>>();

        // font name -> ( vkerncode )
        private Dictionary<string, List<kernValueTable>> KernCache = new Dictionary<string, List<kernValueTable>>();

        // font -> ( charcode -> glyf index )
        private Dictionary<string, Dictionary<int, int>> GIndexCache = new Dictionary<string, Dictionary<int, int>>();

        /// <summary>
        /// Embedded font bytes, stored under both the document's font name and the GDI+ family
        /// name. GetFontHeight and the em-height fallback in GetCharWidthInEM read them.
        /// </summary>
        public Dictionary<string, byte[]> NameFileByte;
        //Font name -> Font Descent
        public static Dictionary<string, Dictionary<string, int>> DescentCache;

        /// <summary>
        /// Font file path -> font style (1 Regular, 2 Bold, 3 Italic, 4 Bold Italic).
        /// </summary>
        public Dictionary<string, int> TtfFilePathStyle { get; set; }

        /// <summary>
        /// Built from SystemFonts on the first IsSystemFont call.
        /// </summary>
        private static Dictionary<string, bool> systemFont;
        /// <summary>
        /// Looks the name up exactly, with case, in the fixed SystemFonts list. The scanned font
        /// folder is not consulted, so a listed name counts as a system font even when no file for
        /// it was found.
        /// </summary>
        public static bool IsSystemFont(string fontName)
        {
            if (systemFont == null)
            {
                systemFont = new Dictionary<string, bool>();
                foreach (string font in SystemFonts)
                {
                    systemFont.Add(font, true);
                }
            }

            if (systemFont.ContainsKey(fontName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each id is passed to FontFamily.GetName, so a family is also registered under its
        /// localized names.
        /// </summary>
        private static int[] LanguageIds = { 1078, 1052, 14337, 15361, 5121, 3073, 2049, 11265, 13313, 12289, 4097, 6145, 8193, 16385, 1025, 10241, 7169, 9217, 1069, 1059, 1026, 1027, 2052, 3076, 4100, 1028, 1050, 1029, 1030, 1043, 2067, 3081, 10249, 4105, 6153, 8201, 5129, 7177, 11273, 2057, 1033, 1061, 1065, 1035, 1080, 1036, 2060, 3084, 5132, 4108, 1084, 1031, 3079, 5127, 4103, 2055, 1032, 1037, 1081, 1038, 1039, 1057, 1040, 2064, 1041, 1042, 1062, 1063, 1071, 1086, 1082, 1044, 1045, 2070, 1046, 1047, 1048, 2072, 1049, 2073, 3098, 1074, 1060, 1051, 1070, 1034, 11274, 16394, 13322, 9226, 5130, 7178, 12298, 4106, 18442, 2058, 19466, 6154, 10250, 20490, 15370, 17418, 14346, 8202, 1072, 1053, 2077, 1054, 1055, 1073, 1058, 1056, 1066, 1076, 1085, 1077 };

        /// <summary>
        /// Names that checkTTFNew has already tried without filling charCache. Later lookups skip
        /// the file scan for these names until AddEmbedFont removes one.
        /// </summary>
        private static List<string> alreadyLookFont = new List<string>();

        /// <summary>
        /// Reading this creates the instance on first use, which runs the folder scan. Setting it
        /// replaces the instance; static members then work on the new one while the static caches
        /// keep their contents.
        /// </summary>
        public static FontMgr FontMgrT
        {
            get
            {
                if (thisFont == null)
                {
                    thisFont = new FontMgr();
                }
                return thisFont;
            }
            set { thisFont = value; }
        }

        /// <summary>
        /// Returns the current instance without creating one, so the result is null until a member
        /// that creates the instance has run.
        /// </summary>
        public static FontMgr getFontMgr()
        {
           return thisFont;
        }

        /// <summary>
        /// The fixed list of names that IsSystemFont accepts.
        /// </summary>
        private static string[] SystemFonts = new string[]{ "Arial","SimSun", "NSimSun", "宋体", "Calibri",
                        "Cambria", "Tahoma", "Times New Roman", "Symbol", "Verdana",
                        "Batang", "Gulim","Impact", "Lucida Sans","Lucida Console",
                        "Lucida Sans Unicode", "Wingdings", "Meiryo", "MingLiU",
                        "MingLiU-ExtB", "MS Gothic", "MS Mincho",
        };
        private static FontMgr thisFont = null;

        /// <summary>
        /// Runs the whole folder scan synchronously, so the first static call that creates the
        /// instance pays for reading the names of every font file. Glyph metrics are not parsed
        /// here.
        /// </summary>
        private FontMgr()
        {
            fFileNames = new Dictionary<string, List<string>>();
            ttfCache = new Dictionary<string, FontReader>();
            charCache =
                new Dictionary<string, Dictionary<string, Dictionary<int, GlyphMetrics>>>();
            NameFileByte = new Dictionary<string, byte[]>();
            KernCache = new Dictionary<string, List<kernValueTable>>();
            GIndexCache = new Dictionary<string, Dictionary<int, int>>();

            ReadFonts();
        }

        /// <summary>
        /// Registers every file under the font folder and its subfolders by name, then builds the
        /// replacement table. Any exception ends the scan silently, keeping whatever was registered
        /// before it.
        /// </summary>
        private void ReadFonts()
        {
            try
            {
                string rootDir = GetFontFolder();
                if (rootDir == null) 
                {
                    return;
                }

                if (!System.IO.Directory.Exists(rootDir))
                {
                    return;
                }

                // AllDirectories includes subfolders, such as the per-family folders found under a
                // shared fonts directory.
                string[] allFilesInFontRoot = System.IO.Directory.GetFiles(rootDir, "*", SearchOption.AllDirectories);
                foreach (string file in allFilesInFontRoot)
                {
                    this.FindFontFiles(file);
                }
                FindSystemFontNameDictionary();
                //遍历 替换字体表，判断替换的字体是否已存在，如果存在则不替换
                if(fFileNames!=null)
                {
                    foreach (string key in fFileNames.Keys)
                    {
                        // Keys of fFileNames are already lower case, so ToLower leaves them
                        // unchanged. A replacement entry is matched only when its key is exactly
                        // that lower-case name.
                        if (FontNameReplace.ContainsKey(key.ToLower()))
                        {
                            FontNameReplace.Remove(key);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handles one scanned file by its extension, compared without case. Files ending in .ttf
        /// or .ttc are registered, and .fon and all other files are ignored. Failures are swallowed
        /// so that one unreadable file does not stop the folder scan.
        /// </summary>
        private void FindFontFiles(string file)
        {
            try
            {
                string extName = Path.GetExtension(file);

                if (extName.ToLower().Equals(".fon"))
                {
                    return;
                }

                if (extName.ToLower().Equals(".ttf"))
                {
                    FindTTFFontNames(file);
                }
                else if (extName.ToLower().Equals(".ttc"))
                {
                    FindTTCFile(file);
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the replacement table only when none exists, so entries added later by
        /// AddEmbedFont survive later calls. Each key maps to the family used in its place.
        /// </summary>
        private static void FindSystemFontNameDictionary()
        {
            if (FontNameReplace == null)
            {
                FontNameReplace = new Dictionary<string, string>();
                FontNameReplace.Add("˜新宋体", "宋体");
                FontNameReplace.Add("˜NSimSun", "SimSun");
                FontNameReplace.Add("Adobe Garamond Pro Bold", "Calibri");
                FontNameReplace.Add("Copperplate", "Cambria");
                FontNameReplace.Add("Palatino", "Cambria");
                FontNameReplace.Add("Frutiger 65 Bold", "Arial");
            }
        }

        /// <summary>
        /// Reads the whole file into memory, then parses it into glyph metrics and descents through
        /// the reader overload. Paths ending in 'f' (.ttf, not .ttc) also get a style code. The
        /// code is recorded once per path and only for the four exact subfamily names; a name such
        /// as "Book" gets no entry.
        /// </summary>
        private void FindTTFFile(string path)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] contents = new byte[stream.Length];
                stream.Read(contents, 0, contents.Length);
                using (MemoryStream ms = new MemoryStream(contents))
                {
                    BinaryStream inStream = new BinaryStream(ms);
                    FontReader cttf = new FontReader(inStream, contents, inStream.Length);

                    if (path.EndsWith("f", StringComparison.OrdinalIgnoreCase))
                    {
                        if (TtfFilePathStyle == null)
                        {
                            TtfFilePathStyle = new Dictionary<string, int>();
                        }

                        if (!TtfFilePathStyle.ContainsKey(path))
                        {
                            // Case and spacing must match exactly once nul characters are
                            // stripped: "Bold Italic" maps to code 4, but "BoldItalic" gets no
                            // code.
                            string PostTableFontName = FontTableReader.GetSubfamilyName(cttf).Replace("\0", "");
                            if (PostTableFontName.Equals(REGULAR))
                            {
                                TtfFilePathStyle[path] = REGULAR_STYLE;
                            }
                            else if (PostTableFontName.Equals(BOLD))
                            {
                                TtfFilePathStyle[path] = BOLD_STYLE;
                            }
                            else if (PostTableFontName.Equals(ITALIC))
                            {
                                TtfFilePathStyle[path] = ITALIC_STYLE;
                            }
                            else if (PostTableFontName.Equals(BOLD_ITALIC))
                            {
                                TtfFilePathStyle[path] = BOLD_ITALIC_STYLE;
                            }
                        }
                    }

                    FindTTFFile(cttf);
                }
            }

        }

        /// <summary>
        /// Fills charCache and DescentCache from a parsed reader. Metrics for a name and style pair
        /// are stored only the first time, so a later file with the same face does not replace
        /// them. The descent, by contrast, is overwritten on each pass. Names keep the case found
        /// in the font's name table, unlike the lower-case keys of fFileNames.
        /// </summary>
        private void FindTTFFile(FontReader cttf)
        {
            if (DescentCache == null)
            {
                DescentCache = new Dictionary<string, Dictionary<string, int>>();
            }

            if (cttf.IsTtcFile)//是Collection字体
            {
                // For a collection, each face is read at its own offset.
                Dictionary<string, int> calculatedOffsetImplSupportCollection = FontTableReader.GetFontNameIndex(cttf);

                foreach (string fontName in calculatedOffsetImplSupportCollection.Keys)
                {
                    // Symbol faces keep their reader so that ConvertGIndix can later read their
                    // cmap tables.
                    if (IsSymbolFont(fontName))
                    {
                        ttfCache[fontName] = cttf;
                    }

                    //check Font Style
                    string fontStyle = FontTableReader.GetSubfamilyNameAt(cttf, calculatedOffsetImplSupportCollection[fontName]);
                    fontStyle = fontStyle.Replace("\0", "");

                    if (!charCache.ContainsKey(fontName))
                    {
                        Dictionary<string, Dictionary<int, GlyphMetrics>> temp = new Dictionary<string, Dictionary<int, GlyphMetrics>>();
                        temp[fontStyle] = FontTableReader.GetGlyphMetricsAt(cttf, calculatedOffsetImplSupportCollection[fontName]);
                        charCache[fontName] = temp;
                    }
                    else if (!charCache[fontName].ContainsKey(fontStyle))
                    {
                        charCache[fontName][fontStyle] = FontTableReader.GetGlyphMetricsAt(cttf, calculatedOffsetImplSupportCollection[fontName]);
                    }

                    // Unlike the metrics call above, GetDescender takes no offset, so the reader
                    // is moved to this face before the descent is read.
                    cttf.SeekToTtcFont(calculatedOffsetImplSupportCollection[fontName]);
                    if (DescentCache.ContainsKey(fontName))
                    {
                        DescentCache[fontName][fontStyle] = FontTableReader.GetDescender(cttf);
                    }
                    else
                    {
                        DescentCache[fontName] = new Dictionary<string, int>();
                        DescentCache[fontName][fontStyle] = FontTableReader.GetDescender(cttf);
                    }
                }

            }
            else
            {
                // Every family name in the table shares the face's single style and its metrics.
                // Nul characters are stripped from names and styles so they compare equal to plain
                // strings.
                foreach (string name in FontTableReader.GetFamilyNames(cttf))
                {
                    string fontName = name.Replace("\0", "");
                    if (IsSymbolFont(fontName))
                    {
                        ttfCache[fontName] = cttf; // only cache symbol fonts.
                    }

                    //check Font Style
                    string fontStyle = FontTableReader.GetSubfamilyName(cttf);
                    fontStyle = fontStyle.Replace("\0", "");

                    if (!charCache.ContainsKey(fontName))
                    {
                        Dictionary<string, Dictionary<int, GlyphMetrics>> temp = new Dictionary<string, Dictionary<int, GlyphMetrics>>();
                        temp[fontStyle] = FontTableReader.GetGlyphMetricsByCmap(cttf);
                        charCache[fontName] = temp;
                    }
                    else if (!charCache[fontName].ContainsKey(fontStyle))
                    {
                        charCache[fontName][fontStyle] = FontTableReader.GetGlyphMetricsByCmap(cttf);
                    }

                    if (DescentCache.ContainsKey(fontName))
                    {
                        DescentCache[fontName][fontStyle] = FontTableReader.GetDescender(cttf);
                    }
                    else
                    {
                        DescentCache[fontName] = new Dictionary<string, int>();
                        DescentCache[fontName][fontStyle] = FontTableReader.GetDescender(cttf);
                    }
                }
            }
        }

        /// <summary>
        /// Registers a .ttf under its names, using GDI+ first to get the family and localized
        /// names. If GDI+ throws, the family names are parsed from the file itself and lower-cased.
        /// In that case they are added without the repeated-path check that
        /// AddFontFileToFontDictionary performs.
        /// </summary>
        private void FindTTFFontNames(string path)
        {
            try
            {
                FindSystemFonts(path);
            }
            catch (Exception)
            {
                string[] fontNames;
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    byte[] contents = new byte[stream.Length];
                    stream.Read(contents, 0, contents.Length);
                    using (MemoryStream ms = new MemoryStream(contents))
                    {
                        BinaryStream inStream = new BinaryStream(ms);
                        FontReader cttf = new FontReader(inStream, contents, (long)contents.Length);
                        fontNames = FontTableReader.GetFamilyNames(cttf);
                    }
                }

                if (fontNames == null || fontNames.Length <= 0)
                    return;

                for (int i = 0; i < fontNames.Length; i++)
                {
                    // Lower-cased so that isExist and checkTTFNew, which lower-case their input,
                    // can find the name.
                    string fontName = fontNames[i].Replace("\0", "").ToLower();

                    if (fFileNames.ContainsKey(fontName))
                    {
                        fFileNames[fontName].Add(path);
                    }
                    else
                    {
                        fFileNames[fontName] = new List<string>();
                        fFileNames[fontName].Add(path);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as FindTTFFontNames for a collection file. If GDI+ fails, the face names
        /// come from the collection's name index and each is registered in lower case.
        /// </summary>
        private void FindTTCFile(string path)
        {
            try
            {
                FindSystemFonts(path);
            }
            catch (Exception)
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    byte[] contents = new byte[stream.Length];
                    stream.Read(contents, 0, contents.Length);
                    using (MemoryStream ms = new MemoryStream(contents))
                    {
                        BinaryStream inStream = new BinaryStream(ms);
                        FontReader cttf = new FontReader(inStream, contents, inStream.Length);
                        Dictionary<string, int> fontNamList = FontTableReader.GetFontNameIndex(cttf);

                        if (fontNamList == null || fontNamList.Count <= 0)
                            return;

                        foreach (string name in fontNamList.Keys)
                        {
                            string fontName = name.ToLower();

                            if (fFileNames.ContainsKey(fontName))
                            {
                                fFileNames[fontName].Add(path);
                            }
                            else
                            {
                                fFileNames[fontName] = new List<string>();
                                fFileNames[fontName].Add(path);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get font family names.
        /// </summary>
        /// <param name="path"></param>
        private void FindSystemFonts(string path)
        {
            // Registers the path under the family name and under each localized name that differs
            // from it, all in lower case. An exception from GDI+, for example for a file it cannot
            // load, reaches the caller, which then parses the file itself.
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(path);
            foreach (FontFamily ff in pfc.Families)
            {
                string fontName = ff.Name.ToLower();
                AddFontFileToFontDictionary(fontName, path);

                foreach (int languageId in LanguageIds)
                {
                    string fontFamilyName = ff.GetName(languageId).ToLower();
                    if (!fontName.Equals(fontFamilyName))
                    {
                        AddFontFileToFontDictionary(fontFamilyName, path);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the path to the name's list unless the same path string is already there, so
        /// rescanning a file leaves one entry per name.
        /// </summary>
        private void AddFontFileToFontDictionary(string fontName, string path)
        {
            if (fFileNames.ContainsKey(fontName))
            {
                foreach (string fon in fFileNames[fontName])
                {
                    if (fon.Equals(path))
                    {
                        return;
                    }
                }

                fFileNames[fontName].Add(path);
            }
            else
            {
                fFileNames[fontName] = new List<string>();
                fFileNames[fontName].Add(path);
            }
        }

        /// <summary>
        /// Check whether the font exist in font list. After call LoadFont.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool isExist(string name)
        {
            // Creating the instance here runs the folder scan. Only names in the file registry
            // count, matched without case; names known only from charCache or NameFileByte do not.
            if (thisFont == null)
            {
                thisFont = new FontMgr();
            }

            if (thisFont.fFileNames != null && thisFont.fFileNames.ContainsKey(name.ToLower()))
            {
                return true;
            }
            return false;
        }

        public static string getDefaultFontName()
        {
            return _defaultFont;
        }

        /// <summary>
        /// Covers the CJK Unified Ideographs block up to U+9FCC and the CJK Symbols and Punctuation
        /// block. For example, U+4E2D gives true, while kana such as U+3042 give false.
        /// </summary>
        public static bool IsCJKChar(int charVal)
        {
            // 中文
            if (charVal >= 0x4E00 && charVal <= 0x9FCC)
            {
                return true;
            }
            // 日文
            if (charVal >= 0x3000 && charVal <= 0x303F)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for the private-use range 0xF000 to 0xF0FF, so 0xF041 gives true but 0x41 gives
        /// false.
        /// </summary>
        public static bool IsWingding(int charVal)
        {
            if (charVal >= 0xf000 && charVal <= 0xf0ff)
            {
                return true;
            }
            return false;
        }

        //应名字替换
        public static string ForceChangeTheFontName(string fontname)
        {
            if ((FontNameReplace != null) && FontNameReplace.ContainsKey(fontname))
            {
                return FontNameReplace[fontname];
            }
            else
            {
                return fontname;
            }
        }

        /// <summary>
        /// The Fonts folder is taken to be next to the System folder, under the Windows directory.
        /// Mono has no System folder; there the fonts are in the "fonts" folder of the shared data
        /// folder (/usr/share/fonts).
        /// </summary>
        public static string GetFontFolder()
        {
            string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
            if (system.Length == 0)
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "fonts");
            }
            // For example, a System folder of C:\Windows\System32 gives C:\Windows\Fonts.
            DirectoryInfo parent = Directory.GetParent(system);
            return Path.Combine(parent.FullName, "Fonts");
        }

        /// <summary>
        /// A null or empty folder falls back to GetFontFolder. The file name is combined as given,
        /// so it may contain a relative subpath.
        /// </summary>
        public static bool IsFontFileExist(string fontFolder, string fontFileName)
        {
            string path = null;
            if (fontFolder != null && fontFolder.Length != 0)
            {
                path = Path.Combine(fontFolder, fontFileName);
            }
            else
            {
                path = Path.Combine(GetFontFolder(), fontFileName);
            }
            return File.Exists(path);
        }

        /// <summary>
        /// Only names found in the file registry are looked up. FontFamily then needs GDI+ to know
        /// the family, and any failure returns the input name.
        /// </summary>
        public static string getEnglishFontName(string fontName)
        {
            try
            {
                if (!isExist(fontName))
                {
                    return fontName;
                }

                FontFamily fontfamily = new FontFamily(fontName);
                const int Windows_Language_code_Identifier_for_English_United_States = 0x0409;
                return fontfamily.GetName(Windows_Language_code_Identifier_for_English_United_States);
            }
            catch (Exception)
            {

            }

            return fontName;
        }

        /// <summary>
        /// Works like getEnglishFontName but uses the Chinese Simplified id.
        /// </summary>
        public static string getChineseFontName(string fontName)
        {
            try
            {
                if (!isExist(fontName))
                {
                    return fontName;
                }

                FontFamily fontfamily = new FontFamily(fontName);
                const int Windows_Language_code_Identifier_for_Chinese_Simplified = 0x0804;
                return fontfamily.GetName(Windows_Language_code_Identifier_for_Chinese_Simplified);
            }
            catch (Exception)
            {

            }
            return fontName;
        }

        /// <summary>
        /// Turns a GUID-style hex string into bytes, two digits at a time, after removing dashes
        /// and braces. For example, "{0A1B-2C}" gives 0x0A, 0x1B, 0x2C in text order. An odd digit
        /// count makes the last Substring throw.
        /// </summary>
        public static byte[] KeytoByte(string fontKey)
        {
            fontKey = fontKey.Replace("-", "").Replace("{", "").Replace("}", "");
            byte[] k = new byte[fontKey.Length / 2];
            int j = 0;
            for (int i = 0; i < fontKey.Length; i += 2)
            {
                string substr = fontKey.Substring(i, 2);
                k[j++] = Convert.ToByte(substr, 16);
            }
            return k;
        }

        /// <summary>
        /// Returns a new buffer in which only the first 0x20 bytes are XORed with the key, read in
        /// reverse and repeated as needed; the remaining bytes are copied unchanged. With a 16-byte
        /// key, byte i uses reversed key byte i % 16. The caller's key array is reversed in place,
        /// and the input must hold at least 0x20 bytes.
        /// </summary>
        public static byte[] OdttfToTTF(byte[] fontFileDataBuffer, byte[] fontKey)
        {
            byte[] buffer = fontFileDataBuffer;
            byte[] buffer2 = new byte[buffer.Length];
            Array.Reverse(fontKey);
            for (int i = 0; i < 0x20; i++)
            {
                buffer2[i] = (byte)(buffer[i] ^ fontKey[i % fontKey.Length]);
            }
            for (int j = 0x20; j < buffer.Length; j++)
            {
                buffer2[j] = buffer[j];
            }
            return buffer2;
        }

        /// <summary>
        /// Applies the same transform to the bytes stored under id. A missing id throws before the
        /// key is reversed.
        /// </summary>
        public static byte[] OdttfToTTF(Dictionary<string, byte[]> fontInformation, string id, byte[] fontKey)
        {
            if (!fontInformation.ContainsKey(id))
            {
                throw new Exception("Information Error !!! ");
            }
            byte[] buffer = fontInformation[id];
            byte[] buffer2 = new byte[buffer.Length];
            Array.Reverse(fontKey);
            for (int i = 0; i < 0x20; i++)
            {
                buffer2[i] = (byte)(buffer[i] ^ fontKey[i % fontKey.Length]);
            }
            for (int j = 0x20; j < buffer.Length; j++)
            {
                buffer2[j] = buffer[j];
            }
            return buffer2;
        }

        /// <summary>
        /// Get the descent distance of font from base line
        /// </summary>
        /// <param name="fontName">the font name</param>
        /// <param name="isBold">font is bold</param>
        /// <param name="isItalic">font is italic</param>
        /// <returns>the descent distance of font</returns>
        public static int GetFontDesent(string fontName, bool isBold, bool isItalic)
        {
            if (thisFont == null)
            {
                thisFont = new FontMgr();
            }

            //check Font Style
            string fontStyle = REGULAR;

            // Style names must match the subfamily strings read from the fonts exactly. A plain
            // request takes the plain face; otherwise the lookup below falls to "Condensed", then
            // to the first style cached.
            if (isBold && isItalic)
            {
                fontStyle = BOLD_ITALIC;
            }
            else if (isBold)
            {
                fontStyle = BOLD;
            }
            else if (isItalic)
            {
                fontStyle = ITALIC;
            }
            // Loads the font's files before DescentCache is read. With no readable fonts at all,
            // DescentCache stays null and the descent is 0.
            thisFont.checkTTFNew(fontName);

            // The replacement is applied only after loading, so checkTTFNew sees the original
            // name. The substitute's DescentCache entry therefore exists only if that font was
            // loaded earlier.
            if (FontNameReplace != null && FontNameReplace.ContainsKey(fontName))
            {
                fontName = FontNameReplace[fontName];
            }

            // For example, a Bold request where only "Regular" and "Condensed" are cached returns
            // the Condensed descent. If neither "Bold" nor "Condensed" is cached, the first cached
            // style's descent is returned.
            if (DescentCache != null && DescentCache.ContainsKey(fontName))
            {
                if (fontStyle.Equals(REGULAR))
                {
                    fontStyle = GetPlainStyle(DescentCache[fontName].Keys);
                }
                if (DescentCache[fontName].ContainsKey(fontStyle))
                {
                    return DescentCache[fontName][fontStyle];
                }
                else if (DescentCache[fontName].ContainsKey("Condensed"))
                {
                    return DescentCache[fontName]["Condensed"];
                }
                foreach (int descent in DescentCache[fontName].Values)
                {
                    return descent;
                }
            }

            return 0;
        }

        public static bool isCJKFont(string fontName)
        {
            // Treats a registered family as CJK when its name under id 1033 differs from its name
            // under any of ids 2052, 1041 or 1042. A family with the same name under all four ids
            // is not CJK. Null, unregistered names and GDI+ failures give false.
            if (fontName == null)
            {
                return false;
            }
            try
            {
                if (!isExist(fontName))
                {
                    return false;
                }

                FontFamily fontfamily = new FontFamily(fontName);

                string engName = fontfamily.GetName(1033);

                string currentName = fontfamily.GetName(2052);
                string jpName = fontfamily.GetName(1041);
                string korName = fontfamily.GetName(1042);

                if (!engName.Equals(currentName) || !engName.Equals(jpName) || !engName.Equals(korName))
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Matches exactly and with case against SymbolFonts, so "symbol" or "Wingdings 3 Regular"
        /// do not count.
        /// </summary>
        private static bool IsSymbolFont(string fontName)
        {
            foreach (string symbolFont in SymbolFonts)
            {
                if (symbolFont.Equals(fontName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The plain face: "Regular", else the first cached style whose name has no Bold, Italic or
        /// Oblique (DejaVu names it "Book").
        /// </summary>
        private static string GetPlainStyle(ICollection<string> styles)
        {
            if (!styles.Contains(REGULAR))
            {
                foreach (string style in styles)
                {
                    if (!style.Contains(BOLD) && !style.Contains(ITALIC) && !style.Contains("Oblique"))
                    {
                        return style;
                    }
                }
            }
            // Also reached when every style is bold, italic or oblique, as in {"Bold", "Bold
            // Italic"}. Callers must therefore check that the returned style is actually a key.
            // The Contains checks are case-sensitive.
            return REGULAR;
        }

        /// <summary>
        /// Load font file with FontManager. (Named LoadFontWithName)
        /// </summary>
        /// <param name="fontName"></param>
        private void checkTTFNew(string fontName)
        {
            // In some cases, we can't query the font from system font, so we could use our font manager.
            if (!charCache.ContainsKey(fontName))
            {
                // Skips loading when the name is a replacement key whose substitute has already
                // been parsed, since the substitute's metrics are already available.
                if (FontNameReplace.ContainsKey(fontName) && charCache.ContainsKey(FontNameReplace[fontName]))
                {
                    return;
                }
                // only load font once
                if (alreadyLookFont.Contains(fontName))
                {
                    return;
                }

                string key = fontName.ToLower();
                // fFileNames keys are lower case, but loading fills charCache under the names read
                // from the files. The check below therefore passes only if fontName matches one of
                // those names with the same case. Otherwise the name is marked as already looked
                // up and is not tried again.
                if (fFileNames.ContainsKey(key))
                {
                    List<string> paths = fFileNames[key];

                    foreach (string path in paths)
                    {
                        string ext = Path.GetExtension(path);
                        if (ext.Equals(".ttf", StringComparison.OrdinalIgnoreCase) ||
                            ext.Equals(".ttc", StringComparison.OrdinalIgnoreCase))
                        {
                            this.FindTTFFile(path);
                        }
                    }
                }

                if (!charCache.ContainsKey(fontName))
                {
                    alreadyLookFont.Add(fontName);
                }
            }
        }

        /// <summary>
        /// Load font file directly.
        /// </summary>
        /// <param name="fontName"></param>
        private void checkTTF(string fontName)
        {
            // The argument is a file path, not a family name; files with other extensions are
            // ignored.
            string ext = Path.GetExtension(fontName);
            if (ext.Equals(".ttf", StringComparison.OrdinalIgnoreCase) ||
                ext.Equals(".ttc", StringComparison.OrdinalIgnoreCase))
            {
                this.FindTTFFile(fontName);
            }
            return;
        }

        /// <summary>
        /// Tries to load the family, then reports whether charCache holds it under exactly this
        /// name. Replacement entries are not consulted.
        /// </summary>
        public bool enableToRenderFont(string fontName)
        {
            if (fontName == null)
            {
                return false;
            }
            checkTTFNew(fontName);
            if (charCache.ContainsKey(fontName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maybe useful when we want to load a font file and parser it.
        /// </summary>
        public Dictionary<string, List<string>> FontFileNames { get { return fFileNames; } }

        /// <summary>
        /// Parses a file and caches its reader in ttfCache under every face or family name, not
        /// only symbol fonts. The file is read whole, and any failure returns null.
        /// </summary>
        private FontReader getTtfByPath(string path)
        {
            try
            {
                byte[] contents = File.ReadAllBytes(path);
                MemoryStream ms = new MemoryStream(contents);
                BinaryStream inStream = new BinaryStream(ms);
                FontReader cttf = new FontReader(inStream, contents, inStream.Length);

                if (cttf.IsTtcFile)//是Collection字体
                {
                    Dictionary<string, int> CalculatedOffset
                        = FontTableReader.GetFontNameIndex(cttf);
                    foreach (string FontName in CalculatedOffset.Keys)
                    {
                        ttfCache[FontName] = cttf;
                    }

                }
                else
                {
                    foreach (string fontName in FontTableReader.GetFamilyNames(cttf))
                    {
                        string name = fontName.Replace("\0", "");
                        ttfCache[name] = cttf;
                    }
                }

                return cttf;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Collects the names a file is known by. These come from GDI+, as the family plus
        /// differing localized names in lower case, possibly repeated. If GDI+ fails, they are
        /// every registry name whose list holds exactly this path.
        /// </summary>
        private List<string> getFontNamesByPath(string path)
        {
            List<string> fns = new List<string>();

            try
            {
                PrivateFontCollection pfc = new PrivateFontCollection();
                pfc.AddFontFile(path);
                foreach (FontFamily ff in pfc.Families)
                {
                    string fontName = ff.Name.ToLower();
                    fns.Add(fontName);

                    foreach (int languageId in LanguageIds)
                    {
                        string fontFamilyName = ff.GetName(languageId).ToLower();
                        if (!fontName.Equals(fontFamilyName))
                        {
                            fns.Add(fontFamilyName);
                        }
                    }
                }
            }
            catch (Exception)
            {
                if (fFileNames != null)
                {
                    foreach (string nm in fFileNames.Keys)
                    {

                        List<string> paths = fFileNames[nm];
                        foreach (string p in paths)
                        {
                            if (p.Equals(path))
                            {
                                fns.Add(nm);
                                break;
                            }
                        }
                    }
                }
            }

            return fns;
        }

        /// <summary>
        /// The FontTableReader calls below only touch the tables and ignore the results. A file
        /// that cannot be parsed throws. They read one font from its start, so a collection, whose
        /// fonts checkTTF has read at their own offsets, skips them.
        /// </summary>
        public void LoadFont(string fontFileName)
        {
            // Registration swallows its own failures, but parsing in checkTTF throws for an
            // unreadable .ttf or .ttc file. A reader that cannot be built throws from the check
            // below.
            this.FindFontFiles(fontFileName);
            checkTTF(fontFileName);

            FontReader cttf = getTtfByPath(fontFileName);
            if (cttf == null)
            {
                throw new Exception("No font file found: " + fontFileName);
            }
            if (cttf.IsTtcFile)
            {
                return;
            }
            FontTableReader.GetFamilyName(cttf);
            FontTableReader.GetSubfamilyName(cttf);
            FontTableReader.GetPostScriptName(cttf);
            FontTableReader.ReadWindowsCmap(cttf);
            FontTableReader.ReadHheaTable(cttf);
            FontTableReader.GetGlyphMetricsByCmap(cttf);
            FontTableReader.GetNumberOfHMetrics(cttf);
            FontTableReader.GetAscender(cttf);
            FontTableReader.GetDescender(cttf);
            FontTableReader.GetNumGlyphs(cttf);
        }

        /// <summary>
        /// Removes every cached name the file was registered under. Names are lower case from GDI+,
        /// so charCache entries are matched without case.
        /// </summary>
        public void UnloadFont(string fontFileName)
        {
            // DescentCache, emSizeCache, gIndexCache and alreadyLookFont keep their entries for
            // the font.
            List<string> fns = this.getFontNamesByPath(fontFileName);

            if(fns == null || fns.Count <= 0)
                return;

            foreach (string fontName in fns)
            {
                if (ttfCache.ContainsKey(fontName))
                {
                    FontReader cttf = ttfCache[fontName];
                    ttfCache.Remove(fontName);
                }

                // Removes the whole name entry, including paths of other files registered under
                // the same name.
                if (fFileNames.ContainsKey(fontName))
                {
                    fFileNames.Remove(fontName);
                }

                // The keys are copied first because removing from charCache while enumerating it
                // would throw.
                foreach (string cached in new List<string>(charCache.Keys))
                {
                    if (cached.ToLower().Equals(fontName))
                    {
                        charCache.Remove(cached);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one embedded face from the document and makes it measurable. It picks the embed
        /// for the requested style and restores its bytes with that embed's key, then loads them
        /// into GDI+ to learn the family name. The font is recorded in FontNameReplace and
        /// NameFileByte, and is parsed into the caches unless charCache already has that family. A
        /// style without its own embed is not served by another style's embed.
        /// </summary>
        public static void AddEmbedFont(Dictionary<string, byte[]> fontInformation, ArrayList Fonts, short fontId, bool isBold, bool isItalic)
        {
            if (thisFont == null)
            {
                thisFont = new FontMgr();
            }
            DocFont AFont = (DocFont)Fonts[fontId];
            string fontName = ((DocFont)Fonts[fontId]).Name.Value;

            FontRel fontInfo = new FontRel();
            if (isBold || isItalic)
            {
                if (isBold && isItalic)
                {
                    if (AFont.EmbedBoldItalic != null)
                    {
                        fontInfo = AFont.EmbedBoldItalic;
                    }
                }
                else if (isBold)
                {
                    if (AFont.EmbedBold != null)
                    {
                        fontInfo = AFont.EmbedBold;
                    }
                }
                else if (isItalic)
                {
                    if (AFont.EmbedItalic != null)
                    {
                        fontInfo = AFont.EmbedItalic;
                    }
                }
            }
            else if (AFont.EmbedRegular != null)
            {
                fontInfo = AFont.EmbedRegular;
            }

            // When the chosen style has no embed, fontInfo is still the new FontRel made above;
            // the method goes on only if the Id is set.
            if (fontInfo.Id == null)
            {
                return;
            }
            string fontId_Em = fontInfo.Id.Value;

            byte[] fontKey = KeytoByte(fontInfo.FontKey.Value);
            // Throws when the id has no stored bytes. This call sits outside the try, so the
            // caller sees the exception.
            byte[] fontBinaryData = OdttfToTTF(fontInformation, fontId_Em, fontKey);

            try
            {
                PrivateFontCollection pfc = new PrivateFontCollection();
                unsafe
                {
                    // AddMemoryFont takes an unmanaged pointer, so the array is pinned for the
                    // call to keep the garbage collector from moving it.
                    fixed (byte* ptr = fontBinaryData)
                    {
                        IntPtr p = new IntPtr(ptr);
                        pfc.AddMemoryFont(p, fontBinaryData.Length);
                    }
                }
                // Clearing the name lets checkTTFNew look it up again now that the embed may
                // supply it.
                if (alreadyLookFont.Contains(fontName))
                {
                    alreadyLookFont.Remove(fontName);
                }
                if (pfc.Families.Length > 0)
                {
                    // An existing substitution takes priority, so a font named in the built-in
                    // table keeps its mapping.
                    if (!FontNameReplace.ContainsKey(fontName))
                    {
                        FontNameReplace[fontName] = pfc.Families[0].Name;
                    }

                    // Both names get the bytes, so lookups under either the document's name or the
                    // GDI+ family name find them.
                    if (!FontMgr.getFontMgr().NameFileByte.ContainsKey(pfc.Families[0].Name))
                    {
                        FontMgr.getFontMgr().NameFileByte.Add(pfc.Families[0].Name, fontBinaryData);
                    }

                    if (!FontMgr.getFontMgr().NameFileByte.ContainsKey(fontName))
                    {
                        FontMgr.getFontMgr().NameFileByte.Add(fontName, fontBinaryData);
                    }

                    // The family is already parsed, so the bytes are not parsed again. When GDI+
                    // fails or finds no family, parsing still happens.
                    if (thisFont.charCache.ContainsKey(pfc.Families[0].Name))
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            ParseEmbedFontFile(fontBinaryData);
        }

        /// <summary>
        /// Parses the bytes with the same routine used for files, so the faces land in charCache
        /// and DescentCache under the names from their own tables. TtfFilePathStyle is not touched.
        /// </summary>
        public static void ParseEmbedFontFile(byte[] fileArray)
        {
            if (thisFont == null)
            {
                thisFont = new FontMgr();
            }
            MemoryStream stream = new MemoryStream(fileArray);
            BinaryStream inStream = new BinaryStream(stream);
            FontReader cttf = new FontReader(inStream, fileArray, inStream.Length);

            thisFont.FindTTFFile(cttf);
        }

        public static float getCharWidthInTwips(int val, RFont aFont)
        {
            float width = GetCharWidthInEM((char)val, aFont.getFamilyName(), aFont.isBold(), aFont.isItalic());
            // Em width times point size gives points, times 20 gives twips, and the result is then
            // scaled by 96/72. For example, 0.5 em at 12 pt gives 120, which becomes 160.
            return width * aFont.getFontSize() * 20f * 96f / 72f;
        }

        public static float GetCharWidthInEM(char aChar, string fontFamily, bool isBold, bool isItalic)
        {
            // Surrogate halves have no width of their own.
            if (0xDFFF >= aChar && aChar >= 0xD800)
            {
                return 0;
            }
            // Every "2b" or "2B" in the name is removed, not only the leading one; for example,
            // "2BArial" becomes "Arial".
            if (fontFamily.StartsWith("2b") || fontFamily.StartsWith("2B"))
            {
                fontFamily = fontFamily.Replace("2b", "").Replace("2B", "");
            }

            if (FontNameReplace != null && FontNameReplace.ContainsKey(fontFamily))
            {
                // A null substitute becomes an empty name.
                fontFamily = FontNameReplace[fontFamily] ?? "";
            }
            float widthInEm = GetCharWidth(aChar, fontFamily, isBold, isItalic);
            bool Replace = false;
            if (widthInEm == 0)//如果没取到字体，则用默认字体进行计算
            {
                //如果没取到字体，说明要么是要显示汉字，要么是某些特殊的Unicode字符编码
                if (IsCJKChar(aChar))
                {
                    widthInEm = 2048;
                }
                if (IsWingding(aChar))
                {
                    widthInEm = 2048;
                }
                // For any character other than a carriage return, the width is then taken from the
                // default font, or set to 2048 if that is also 0. This overrides any value set
                // above, and Replace marks that the default font's em height must be used.
                if (aChar != 0xD)
                {
                    widthInEm = GetCharWidth(aChar, _defaultFont, isBold, isItalic);
                    if (widthInEm == 0)
                    {
                        widthInEm = 2048;
                    }
                    Replace = true;
                }
                if (fontFamily.Equals("Ubuntu"))
                {
                    widthInEm = 1024;
                }
                // For a carriage return, widthInEm can still be 0 here; a registered CJK family
                // then gets 256.
                if (widthInEm <= 0.001 && FontMgr.isCJKFont(fontFamily))
                {
                    widthInEm = 256;
                }
            }


            float emSize;
            bool isTrustSystemFont = true;

            try
            {
                if (isTrustSystemFont)
                {
                    // A width taken from the default font is divided by the default font's em
                    // height; the requested family keeps its own.
                    if (Replace)
                    {
                        if (!emSizeCache.ContainsKey(_defaultFont))
                        {
                            emSizeCache[_defaultFont] = new FontFamily(_defaultFont).GetEmHeight(FontStyle.Regular);
                        }
                        emSize = emSizeCache[_defaultFont];
                    }
                    else
                    {
                        //Strings such as "#,##0.0000"  would cause exception
                        if (!emSizeCache.ContainsKey(fontFamily))
                        {
                            emSizeCache[fontFamily] = new FontFamily(fontFamily).GetEmHeight(FontStyle.Regular);
                        }

                        emSize = emSizeCache[fontFamily];
                    }

                }
                else
                {
                    FontFamily fontFa = null;
                    if (Replace)
                    {
                        fontFa = new FontFamily(_defaultFont);
                    }
                    else
                    {
                        fontFa = new FontFamily(fontFamily);
                    }
                    emSize = fontFa.GetEmHeight(FontStyle.Regular);
                }
            }
            catch (Exception)
            {
                // GDI+ does not know the family by name. If embedded bytes are stored for it, they
                // give its em height, which is then cached. Otherwise DefaultSize is used without
                // caching, so the FontFamily lookup is retried on every call.
                if (getFontMgr().NameFileByte.ContainsKey(fontFamily))
                {
                    byte[] fontBinaryData = getFontMgr().NameFileByte[fontFamily];
                    PrivateFontCollection pfc = new PrivateFontCollection();
                    unsafe
                    {
                        fixed (byte* ptr = fontBinaryData)
                        {
                            pfc.AddMemoryFont(new IntPtr(ptr), fontBinaryData.Length);
                        }
                    }
                    Font fontTemp = new Font(pfc.Families[0], 20);
                    emSize = fontTemp.FontFamily.GetEmHeight(FontStyle.Regular);
                    if (isTrustSystemFont)
                    {
                        emSizeCache[fontFamily] = (float)fontTemp.FontFamily.GetEmHeight(FontStyle.Regular);
                    }
                }
                else
                {
                    emSize = DefaultSize;
                }
            }

            // A zero em height would make the width below huge or infinite. Characters above 128
            // then use 0x00FA, and all others use DefaultSize.
            if (emSize > -0.0001 && emSize < 0.0001)//Singular Matrix
            {
                if (aChar > 128)
                {
                    emSize = 0x00FA;
                }
                else
                {
                    emSize = DefaultSize;
                }
            }
            // Tahoma's em height is set here by weight instead of taken from GDI+: 1888 for bold
            // and 2208 otherwise.
            if (fontFamily.Equals("Tahoma"))
            {
                if (isBold)
                {
                    emSize = 1888;
                }
                else
                {
                    emSize = 2208;
                }
            }
            // For example, an advance of 1024 over an em height of 2048 gives 0.5 em.
            return widthInEm / emSize;
        } // GetCharWidthInEM

        /// <summary>
        /// Returns the raw advance width in font units. For a symbol font below 0xF020, the code is
        /// first remapped through gIndexCache. The family is then swapped through FontNameReplace
        /// and measured by LookupCharWidth.
        /// </summary>
        public static float GetCharWidth(char aChar, string fontFamily, bool isBold, bool isItalic)
        {
            if (thisFont == null)
            {
                thisFont = new FontMgr();
            }
            if (FontNameReplace == null)
            {
                FindSystemFontNameDictionary();
            }
            // Codes from 0xF020 upward are left as they are. The symbol check uses the name before
            // replacement.
            if (aChar < 0xF020 && IsSymbolFont(fontFamily))
            {
                Dictionary<int, int> symbolDic = null;
                thisFont.checkTTFNew(fontFamily);
                // ConvertGIndix only adds an entry on success. If it fails, the character is
                // measured as it is.
                if (!gIndexCache.ContainsKey(fontFamily))
                {
                    ConvertGIndix(fontFamily); //convert charcode to glyph index
                }
                gIndexCache.TryGetValue(fontFamily, out symbolDic);
                if ((symbolDic != null) && symbolDic.ContainsKey(aChar))
                {
                    aChar = (char)symbolDic[aChar];
                }
            }

            if (FontNameReplace.ContainsKey(fontFamily))
            {
                return thisFont.LookupCharWidth(aChar, FontNameReplace[fontFamily], isBold, isItalic);
            }
            else
            {
                return thisFont.LookupCharWidth(aChar, fontFamily, isBold, isItalic);
            }
        }

        /// <summary>
        /// Loads the family if needed, then picks a style. It uses the exact requested style if
        /// cached, otherwise the plain face, otherwise the first style holding the character. If
        /// the name is still not cached after loading, it tries the name with "MS " and "Microsoft
        /// " swapped, then the first cached family name containing it.
        /// </summary>
        private float LookupCharWidth(char c, string fontName, bool isBold, bool isItalic)
        {
            int charCode = (int)c;

            checkTTFNew(fontName);
            bool contain = charCache.ContainsKey(fontName);
            if (!contain)
            {
                if (fontName.Contains("MS "))
                {
                    fontName = fontName.Replace("MS ", "Microsoft ");
                }
                else if (fontName.Contains("Microsoft "))
                {
                    fontName = fontName.Replace("Microsoft ", "MS ");
                }
                
                // Matches by substring, with case, in dictionary enumeration order; for example,
                // "Gothic" could match a key "MS Gothic". When nothing matches, fontName keeps its
                // swapped form.
                foreach (string fn in charCache.Keys)
                {
                    if (fn.Contains(fontName))
                    {
                        fontName = fn;
                        break;
                    }
                }
                checkTTFNew(fontName);
            }

            contain = charCache.ContainsKey(fontName);
            if (contain)
            {
                Dictionary<string, Dictionary<int, GlyphMetrics>> styledList
                    = new Dictionary<string, Dictionary<int, GlyphMetrics>>();

                styledList = charCache[fontName];

                // A requested style that is cached but lacks the character returns 0 right away,
                // without falling back to Regular. A style that is not cached at all falls through
                // to the plain face (see GetPlainStyle).
                if (isBold && isItalic)//if this 'styled list' cache the font which is 'Bold Italic', then return it directly
                {
                    if (styledList.ContainsKey(BOLD_ITALIC))
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithBoldItalic = styledList[BOLD_ITALIC];
                        if (CharWidthwithBoldItalic.ContainsKey(charCode))
                        {
                            return CharWidthwithBoldItalic[charCode].AdvanceWidth;
                        }
                        return 0;
                    }
                }
                else if (isBold)//if this 'styled list' cache the font which is 'Bold', then return it directly
                {
                    if (styledList.ContainsKey(BOLD))
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithBold = styledList[BOLD];
                        if (CharWidthwithBold.ContainsKey(charCode))
                        {
                            return CharWidthwithBold[charCode].AdvanceWidth;
                        }
                        return 0;
                    }
                }
                else
                {
                    if (isItalic && styledList.ContainsKey(ITALIC))//if this 'styled list' cache the font which is 'Italic', then return it directly
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithItalic = styledList[ITALIC];
                        if (CharWidthwithItalic.ContainsKey(charCode))
                        {
                            return CharWidthwithItalic[charCode].AdvanceWidth;
                        }
                        return 0;
                    }
                }
                //'else' or neither '---ALL' nor '--Bold' nor '--Italic', 'styledList' cache the font which is 'Regular'
                string plainStyle = GetPlainStyle(styledList.Keys);
                if (styledList.ContainsKey(plainStyle))
                {
                    Dictionary<int, GlyphMetrics> CharWidthwithRegular = styledList[plainStyle];
                    if (CharWidthwithRegular.ContainsKey(charCode))
                    {
                        // Bold was requested but no Bold face is cached. In Excel files the
                        // regular advance is then scaled, so 1000 becomes 1100. A bold-italic
                        // request that falls back here is scaled as well; italic alone is not.
                        if (isBold
                            &&
                            FileType == OfficeFileType.Excel)
                        {
                            return CharWidthwithRegular[charCode].AdvanceWidth * 1.1f;
                        }
                        else
                        {
                            return CharWidthwithRegular[charCode].AdvanceWidth;
                        }
                    }
                    return 0;
                }
                else
                {
                    // With no plain face, the first style holding the character is used.
                    foreach (string key in styledList.Keys)//if 'REGULAR' is not in this 'style list' cache
                    {
                        if (styledList[key].ContainsKey(charCode))//Check every font style in the style list to find if this char available
                        {
                            return styledList[key][charCode].AdvanceWidth;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Follows LookupCharWidth's style choice but returns the left side bearing. It does not
        /// load or rename the font, so it only sees families already in charCache. The last
        /// fallback returns advance plus bearing, so 1200 and 50 give 1250.
        /// </summary>
        private float GetCharSideBearing(char c, string fontName, bool isBold, bool isItalic)
        {
            int charCode = (int)c;

            bool contain = charCache.ContainsKey(fontName);
            if (contain)
            {
                Dictionary<string, Dictionary<int, GlyphMetrics>> styledList
                    = new Dictionary<string, Dictionary<int, GlyphMetrics>>();

                styledList = charCache[fontName];
                if (isBold && isItalic)//if this 'styled list' cache the font which is 'Bold Italic', then return it directly
                {
                    if (styledList.ContainsKey(BOLD_ITALIC))
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithBoldItalic = styledList[BOLD_ITALIC];
                        if (CharWidthwithBoldItalic.ContainsKey(charCode))
                        {
                            return CharWidthwithBoldItalic[charCode].Lsb;
                        }
                        return 0;
                    }
                }
                else if (isBold)//if this 'styled list' cache the font which is 'Bold', then return it directly
                {
                    if (styledList.ContainsKey(BOLD))
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithBold = styledList[BOLD];
                        if (CharWidthwithBold.ContainsKey(charCode))
                        {
                            return CharWidthwithBold[charCode].Lsb;
                        }
                        return 0;
                    }
                }
                else
                {
                    if (isItalic && styledList.ContainsKey(ITALIC))//if this 'styled list' cache the font which is 'Italic', then return it directly
                    {
                        Dictionary<int, GlyphMetrics> CharWidthwithItalic = styledList[ITALIC];
                        if (CharWidthwithItalic.ContainsKey(charCode))
                        {
                            return CharWidthwithItalic[charCode].Lsb;
                        }
                        return 0;
                    }
                }
                //'else' or neither '---ALL' nor '--Bold' nor '--Italic', 'styledList' cache the font which is 'Regular'
                string plainStyle = GetPlainStyle(styledList.Keys);
                if (styledList.ContainsKey(plainStyle))
                {
                    Dictionary<int, GlyphMetrics> CharWidthwithRegular = styledList[plainStyle];
                    if (CharWidthwithRegular.ContainsKey(charCode))
                    {
                        return CharWidthwithRegular[charCode].Lsb;
                    }
                    return 0;
                }
                else
                {
                    foreach (string key in styledList.Keys)//if 'REGULAR' is not in this 'style list' cache
                    {
                        if (styledList[key].ContainsKey(charCode))//Check every font style in the style list to find if this char available             
                        {
                            float advanceWithSideBearing = styledList[key][charCode].AdvanceWidth + styledList[key][charCode].Lsb;
                            return advanceWithSideBearing;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Builds, once per symbol font, the map GetCharWidth uses to move a character code to the
        /// Windows cmap code for the same glyph. For example, if the Mac cmap maps 0x41 to glyph 36
        /// and the Windows cmap maps 0xF041 to glyph 36, then 0x41 maps to 0xF041. Only fonts with
        /// a reader still in ttfCache are handled.
        /// </summary>
        private static void ConvertGIndix(string fontName)
        {
            if (!IsSymbolFont(fontName))
            {
                return;
            }
            try
            {
                if (thisFont.ttfCache.ContainsKey(fontName))
                {
                    FontReader cttf = thisFont.ttfCache[fontName];
                    if (cttf != null)
                    {
                        Dictionary<int, int> cmap = FontTableReader.ReadWindowsCmap(cttf);  //char -> g
                        Dictionary<int, int> reCmap = new Dictionary<int, int>(); //g -> char
                        // Inverts the Windows map. When several codes share a glyph, the first one
                        // enumerated is kept.
                        foreach (int key in cmap.Keys)
                        {
                            if (!reCmap.ContainsKey(cmap[key]))
                            {
                                reCmap.Add(cmap[key], key);
                            }
                        }

                        Dictionary<int, int> gindex = FontTableReader.ReadMacCmap(cttf);
                        Dictionary<int, int> gcMap = new Dictionary<int, int>(); //c -> char
                        foreach (int key in gindex.Keys)
                        {
                            int gv = gindex[key];
                            // Mac codes whose glyph has no Windows code are left out, and
                            // GetCharWidth then measures those codes unchanged.
                            if (reCmap.ContainsKey(gv) && !gcMap.ContainsKey(key))
                            {
                                gcMap.Add(key, reCmap[gv]);
                            }
                        }

                        // GetCharWidth calls this only when the font has no entry yet, which keeps
                        // Add from meeting a duplicate key.
                        gIndexCache.Add(fontName, gcMap);
                    }

                    // The reader is dropped after use, so a later call finds no reader and adds
                    // nothing. An exception before this line leaves the reader in place for a
                    // retry.
                    thisFont.ttfCache.Remove(fontName);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Get the PANOSE
        /// </summary>
        /// <param name="byteArry"></param>
        public static string GetPANOSE(byte[] byteArry)
        {
            // Passes the raw font bytes to FontTableReader and returns its signature string.
            return FontTableReader.ComputePanoseSignature(byteArry);
        }

        /// <summary>
        /// Works only for fonts whose bytes are in NameFileByte, meaning embedded fonts added by
        /// AddEmbedFont; all other names return 0. A fresh reader is built on each call, and the
        /// size is scaled by FontTableReader.
        /// </summary>
        public static float GetFontHeight(string name, float size)
        {
            if (null != FontMgrT.NameFileByte && FontMgrT.NameFileByte.ContainsKey(name))
            {
                byte[] fontByte = FontMgrT.NameFileByte[name];
                MemoryStream ms = new MemoryStream(fontByte);
                BinaryStream inStream = new BinaryStream(ms);
                FontReader cttf = new FontReader(inStream, fontByte, fontByte.Length);
                float rtn = FontTableReader.ScaleByEmRatio(cttf, size);
                ms.Close();
                ms.Dispose();
                return rtn;

            }
            return 0;
        }
    }
}
