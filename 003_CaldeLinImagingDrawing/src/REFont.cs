using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.IO;
using System.Drawing.Imaging;
using System.Threading;
using CaldeLin.Imaging.FontManager;
namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// class to represent fonts loaded into Image
    /// </summary>
    /// <remarks>
    /// 
    /// Availbe for all platform：Win32_x86/x64 ,Linux32/64 and MAC，iOS。
    /// <br/>
    /// For C/C++ development，please refer to our documents.
    /// </br>
    /// For .Net-related development，please refer to our tutorial in samples
    /// 
    /// </remarks>
    /// <code>
    /// /*This code would load fonts from disk. It would select the charMap of unicode encoding, 
    /// pick up the unicode values of the first 10 chars in the font charMap, then draw those chars into a bmp image.
    /// */
    /// 
    /// string outputPath = savePath + "Output";
    ///        if (!System.IO.Directory.Exists(outputPath))
    ///        System.IO.Directory.CreateDirectory(outputPath);
    ///
    ///        List<string> filepath = REHelpCommon.GetFiles(testFilesPath + "Fonts\\", "*.ttc",
    ///        System.IO.SearchOption.AllDirectories);
    ///
    ///        if (filepath != null)
    ///        {
    ///        for (int i = 0; i < filepath.Count; i++)
    ///        {
    ///        REFont redm = new REFont(filepath[i],72);
    ///
    ///        int x = 500;
    ///        int y = 40;
    ///        int blank = 500;
    ///        int col = 0;
    ///        Bitmap img = new Bitmap(500,
    ///        y + 3 * blank);
    ///        int w = 0;
    ///        int h = 0;
    ///        REBitmap.FillRect(new Rectangle(0, 0,
    ///        img.Width, img.Height), img, Color.WhiteSmoke);
    ///
    ///        List<MapEncoding> lst = redm.RESelectedCharMapEncodeStructs;
    ///        if (lst.Count > 0)
    ///        {
    ///        GlyphBitmap[] decoder = new GlyphBitmap[1];
    ///        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(outputPath);
    ///        try
    ///         {
    ///         decoder[0] = redm.GetGlyphBitmap(200,9310 , 42);
    ///         
    ///         ImageIncise imc = new ImageIncise();
    ///          REDrawingImaging.Incise(img, decoder[0].Bitmap, new RERectangle(w, h, decoder[0].Bitmap.Width, decoder[0].Bitmap.Height), ref imc);
    ///           }
    ///              catch (Exception ex)
    ///              { }
    ///              img.Save(outputPath + "\\ToString.bmp");
    ///        }
    /// else
    /// {
    ///   //Fail to get Encoding
    /// }
    /// }
    /// }
    /// else
    /// {
    ///   //Return Fail
    /// }
    /// </code>
    /// 
    public class REFont:IDisposable
    {
        
        /// <summary>
        /// Dots per inch passed with every SetCharSize call in this class, for both the horizontal
        /// and the vertical resolution, so a size change always rasterizes at 96 dpi.
        /// </summary>
        internal const int DefaultDpi = 96;
        
        internal const int DefaultLogLevel = 10;

        /// <summary>
        /// a instance stand for Font in  reference layer .
        /// </summary>
        CoreFont face;

        /// <summary>
        /// the file path of Font file .
        /// </summary>
        string filePath;

        /// <summary>
        /// file stream of Font.
        /// </summary>
        private byte[] stream;

        /// <summary>
        /// composed bytes of embedded name of Font.
        /// </summary>
        string fontName;

        /// <summary>
        /// the default size of Font
        /// </summary>
        private float size = 0;
        /// <summary>
        /// the count of Glyphs.
        /// </summary>
        private int glyphCount;

        /// <summary>
        /// the name of Font file.
        /// </summary>
        string fontFileName;

        /// <summary>
        /// List of Different Encoding of single Font file .
        /// </summary>
        List<MapEncoding> Encodings;
        /// <summary>
        /// the current CharMap encoding.
        /// </summary>
        MapEncoding dpiDefaultEncoding;

        /// <summary>
        /// a bitmap of rasterized glyph
        /// </summary>
        Dictionary<int/*charCode*/, GlyphBitmap> glyphCache;

        /// <summary>
        /// the bitmaps that LoadGlyphBitmaps rasterized, by glyph index
        /// </summary>
        Dictionary<int/*glyph index*/, GlyphBitmap> glyphIndexCache;

        /// <summary>
        /// Unicode value and Index in the selected Map
        /// </summary>
        Dictionary<int, int> unicodeMap;

        /// <summary>
        /// the ascent of Font.
        /// </summary>
        int ascent;

        /// <summary>
        /// the last queried glyph info.
        /// </summary>
        REGlyphInfo glyphInfo;

        /// <summary>
        /// the char size that glyphInfo was queried at.
        /// </summary>
        float glyphInfoSize;

        /// <summary>
        /// the descent of Font.
        /// </summary>
        int descent;

        /// <summary>
        /// the em size of Font.
        /// </summary>
        int emsize;

        /// <summary>
        /// Unicode map
        /// </summary>
        public Dictionary<int, int> UnicodeMap
        {
            get { return unicodeMap; }
            set { unicodeMap = value; }
        }

        /// <summary>
        /// the ascent of Font
        /// </summary>
        public int Ascent
        {
            get { return ascent; }
        }

        /// <summary>
        /// the descent of Font
        /// </summary>
        public int Descent
        {
            get { return descent; }
        }

        /// <summary>
        /// the em size of Font
        /// </summary>
        public int EmSize
        {
            get { return emsize; }
        }
        #region constructors

        /// <summary>
        /// Loads only the ascent, descent and em size of the Font.
        /// </summary>
        /// <param name="byteArray">the data of Font file.
        /// </param>
        /// <param name="yayuan">not used.
        /// </param>
        public REFont(byte[] byteArray, bool yayuan)
        {
            // The face is built from the caller's array as given, and this constructor never sets
            // stream, glyphCache or Encodings, so methods that need them cannot be used on an
            // object made this way.
            face = new CoreFont(byteArray, byteArray.Length);
            try
            {
                // Only the three vertical metrics are read here, and any exception they throw is
                // swallowed, leaving the fields at zero.
                if (face != null)
                {
                    ascent = face.GetAsscent();
                    descent = face.GetDescent();
                    emsize = face.GetEmSize();
                }
            }
            catch (Exception ex)
            {
            }
           
        }

        /// <summary>
        /// get info when call the constructor .
        /// A instantiated object of REFont Class.
        /// </summary>
        public REFont(string filePath, float fontSize)
        {
            // A missing file returns an object with face, stream and glyphCache all null, so
            // FontIsLoaded reports false and most other members fail on it.
            if (!File.Exists(filePath))
            {
                return;
            }


            fontFileName = Path.GetFileName(filePath);


            this.filePath = filePath;

            byte[] fontByte = File.ReadAllBytes(filePath);
            stream = fontByte;
            // The whole file is held in stream because later calls such as RESelectCharMap,
            // LoadGlyphBitmapArrays and Save build new faces or write files from these bytes.
            face = new CoreFont(fontByte, fontByte.Length);

            // The size is truncated to an int before it reaches the face, so 12.7 renders as 12,
            // while the size field keeps 12.7.
            face.SetCharSize((int)fontSize, DefaultDpi, DefaultDpi);
            size = fontSize;
            fontName = face.GetFontName();

            List<int> embedmap = face.GetEmbedEncoding();
            Encodings = new List<MapEncoding>();


            for (int i = 0; i < embedmap.Count; i++)
            {
                // Each embedded encoding id is cast straight to MapEncoding; elsewhere the value
                // is split as platform = value / 100 and encoding = value % 100, so 301 means 3
                // and 1.
                Encodings.Add((MapEncoding)embedmap[i]);
            }

            glyphCache = new Dictionary<int, GlyphBitmap>();
        
            try
            {
                  // If the face reports no usable current map, UNDEF stands in so construction
                  // still succeeds.
                  dpiDefaultEncoding = (MapEncoding)face.GetCurrentMapEncoding();
            }
            catch
            {
                dpiDefaultEncoding = MapEncoding.UNDEF;
            }


            glyphCount = face.GetNumGlyph();

           

        }

        ///<summary>
        /// Instantiate the REFont Object from stream and fontSize.
        /// The load streamStream is the font file stream.
        /// The fontSize is the size of the font when load it.
        ///</summary>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        public REFont(Stream stream, float fontSize)
        {
            // The whole stream is read from its current position in one Read call, so it must be
            // seekable and report Length, and the buffer assumes Read fills every byte.
            this.stream = new byte[stream.Length];
            stream.Read(this.stream, 0, this.stream.Length);

            face = new CoreFont(this.stream, this.stream.Length);

            face.SetCharSize((int)fontSize, DefaultDpi, DefaultDpi);
            size = fontSize;
            fontName = face.GetFontName();

            List<int> embedmap = face.GetEmbedEncoding();
            Encodings = new List<MapEncoding>();


            for (int i = 0; i < embedmap.Count; i++)
            {
                Encodings.Add((MapEncoding)embedmap[i]);
            }

            glyphCache = new Dictionary<int, GlyphBitmap>();

                // Unlike the other constructors, a failure here is not caught and propagates to
                // the caller.
                dpiDefaultEncoding =(MapEncoding) face.GetCurrentMapEncoding();

            

           
            glyphCount = face.GetNumGlyph();


        }

        ///<summary>
        /// Instantiate the REFont Object from stream and fontSize.
        /// The load streamStream is the font file stream.
        /// The fontSize is the size of the font when load it.
        ///</summary>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        public REFont(byte[] fileData, float fontSize)
        {
            // The caller's array is copied, so later changes to fileData do not reach this font.
            stream = new byte[fileData.Length];
            Array.Copy(fileData, stream,stream.Length);
            face = new CoreFont(stream, stream.Length);

            face.SetCharSize((int)fontSize, DefaultDpi, DefaultDpi);
            size = fontSize;
            fontName = face.GetFontName();

            List<int> embedmap = face.GetEmbedEncoding();
            Encodings = new List<MapEncoding>();


            for (int i = 0; i < embedmap.Count; i++)
            {
                Encodings.Add((MapEncoding)embedmap[i]);
            }

            glyphCache = new Dictionary<int, GlyphBitmap>();

            try
            {
                dpiDefaultEncoding = (MapEncoding)face.GetCurrentMapEncoding();
            }
            catch
            {
                dpiDefaultEncoding = MapEncoding.UNDEF;
            }

            glyphCount = face.GetNumGlyph();

           
        }

        /// <summary>
        /// Uses 12 as the default size.
        /// </summary>
        public REFont(string filePath):this(filePath,12)
        { }
        public REFont(Stream stream) : this(stream, 12) { }

        /// <summary>
        /// default constructor of REFont oto noting.
        /// </summary>
        public REFont()
        {
           
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="REFont"/> class.
        /// 
        /// </summary>
        /// <param name="fontFileStream">The font file stream.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        public REFont(byte[] fontFileStream)
        {
            // The caller's array is kept without copying, and size stays 0, so the first
            // GetGlyphBitmap call with a nonzero size always calls SetCharSize.
            stream = fontFileStream;

            face = new CoreFont(fontFileStream, fontFileStream.Length);

            size = 0;
            fontName = face.GetFontName();

            List<int> embedmap = face.GetEmbedEncoding();
            Encodings = new List<MapEncoding>();


            for (int i = 0; i < embedmap.Count; i++)
            {
                Encodings.Add((MapEncoding)embedmap[i]);
            }

            glyphCache = new Dictionary<int, GlyphBitmap>();

            try
            {
                dpiDefaultEncoding = (MapEncoding)face.GetCurrentMapEncoding();
            }
            catch
            {
                dpiDefaultEncoding = MapEncoding.UNDEF;
            }



            glyphCount = face.GetNumGlyph();


      
        }

        #endregion

        #region properties

        public bool GIDToGlyphNameInited
        {
            get { return isGIDToGlyphNameInited; }
        }
        /// <summary>
        /// the Glyph list of this font.
        /// get, set a bitmap of rasterized glyph
        /// </summary>
        /// 
        internal Dictionary<int, GlyphBitmap> GlyphsCache
        {
            get { return glyphCache; }
        }

       
        /// <summary>
        /// Gets or sets the font file stream.
        /// </summary>
        /// <value>The font file stream.</value>
        public byte[] FontFileStream
        {
            get { return stream; }
            set { stream = value; }
        }

        /// <summary>
        /// the Encoding of this font. Selecting the Embedded Encoding of Font or Default Encoding of Font.
        /// </summary>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        public MapEncoding CurrentMapEncoding
        {
            get { return dpiDefaultEncoding; }
            set { dpiDefaultEncoding = value; }
        }

        /// <summary>
        /// the default size of Font
        /// </summary>
        public float Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// the file name of Font
        /// </summary>
        public string FontFileName
        {
            get { return fontFileName; }
            set { fontFileName = value; }
        }

        /// <summary>
        /// Get how many Glyphs are in this font.
        /// </summary>
        /// <returns>interge number stand for the count.</returns>
        public int GetGlyphCount()
        {
            // Falls back to a fresh face built from the stored bytes when no face exists; the
            // inner null check can never run because face is already null on that branch.
            if (face != null)
                return face.GetNumGlyph();
            else if (FontFileStream != null)
            {
                if (face != null)
                {
                    face.Dispose();
                    face = null;
                }
                face = new CoreFont(FontFileStream, FontFileStream.Length);
               return face.GetNumGlyph();
                
            }
            else
                return 0;
        }


        /// <summary>
        /// the name of Font
        /// </summary>
        public string FontName
        { get { return fontName; } }

        /// <summary>
        /// List of Different Encoding of single Font file .
        /// </summary>
        public List<MapEncoding> EmbedMaps
        {
            get { return Encodings; }
        }

        public string FontFilePath
        {
            get { return filePath; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Selects the re charmap encode structs.
        /// </summary>
        /// <param name="enc">The enc.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        public void RESelectCharMap(MapEncoding enc)
        {
            if (face != null)
            {
                face.Dispose();
                face = null;
            }

            // A new face is created on every call, so the char size kept in the size field is
            // applied to it again.
            face = new CoreFont(stream, stream.Length);
            if (size != 0)
                face.SetCharSize((int)size, DefaultDpi, DefaultDpi);

            // The encoding value packs two numbers: 301 selects platform 3, encoding 1.
            int ret = face.SelectCharmap((int)enc / 100, (int)enc % 100);


            // A result of 1 leaves CurrentMapEncoding unchanged even though the face was already
            // replaced.
            if (ret == 1)
            {
                return;
            }

            CurrentMapEncoding = enc;

        }
        #endregion

        #region Private method
         bool isLocked = false;
         readonly object lockSync = new object();

         /// <summary>
         /// Busy flag used by LoadGlyphBitmaps to run one batch at a time; it is a plain bool, so
         /// the check and the set are two separate steps.
         /// </summary>
         internal bool Lock
        {
            get { return isLocked; }
            set { isLocked = value; }
        }
         /// <summary>
         /// Renders each glyph index into its own row-major alpha array on a private face, so the
         /// shared face keeps its size and char map.
         /// </summary>
         internal List<byte[,]> LoadGlyphBitmapArrays(int[] charCodeValue, float _fontSize, float[] lsbArray, float[] topArray)
         {
             // Stays null if the private face cannot be created, and callers that read Count on
             // the result then throw.
             List<byte[,]> bmpList = null;
             CoreFont faceesnu = null;
             {
                 try
                 {
                     // A separate face is built from the stored bytes for this batch and disposed
                     // at the end of the method.
                     faceesnu = new CoreFont(this.FontFileStream, this.FontFileStream.Length);
                     {
                         bmpList = new List<byte[,]>();
                         int charArrayLength = charCodeValue.Length;

                         for (int i = 0; i < charArrayLength; i++)
                         {
                             uint charCode = (uint)charCodeValue[i];

                             // Truncates the size through Convert.ToInt32, which rounds halves to
                             // even, so 12.5 becomes 12 and 13.5 becomes 14.
                             faceesnu.SetCharSize(Convert.ToInt32(_fontSize), DefaultDpi, DefaultDpi);

                             // Codes are passed to LoadGlyph as given, so callers must pass glyph
                             // indices, not Unicode values.
                             faceesnu.LoadGlyph((int)charCode);
                             byte[,] bmpCache = new byte[faceesnu.LoadedGlyph.GetRows(), faceesnu.LoadedGlyph.GetCols()];


                             //bitmap clonning
                             for (int y = 0; y < faceesnu.LoadedGlyph.GetRows(); y++)
                             {
                                 for (int x = 0; x < faceesnu.LoadedGlyph.GetCols(); x++)
                                 {
                                     // The face's bitmap is a flat array of rows times cols, so
                                     // cell (y, x) sits at y * cols + x; for cols 10, (2, 3) is
                                     // element 23.
                                     bmpCache[y, x] = faceesnu.LoadedGlyph.GetBitmapArray()[y * faceesnu.LoadedGlyph.GetCols() + x];
                                 }
                             }



                             // The lsb and top arrays are filled by position and must be at least
                             // as long as charCodeValue.
                             lsbArray[i] = faceesnu.LoadedGlyph.GetLeft();
                             topArray[i] = faceesnu.LoadedGlyph.GetTop();




                             isGIDToGlyphNameInited = false;

                             // Any exception leaves a partial list, so callers can get fewer
                             // entries than they asked for.
                             bmpList.Add(bmpCache);
                         }
                     }
                 }
                 catch(Exception ex)
                 {
                 }
             }

             if (faceesnu != null)
                 faceesnu.Dispose();
             return bmpList;
         }
        
         bool isGIDToGlyphNameInited = false;
        /// <summary>
        /// Renders a batch of glyphs; black glyphs at size 130 or less use the per-font cache keyed
        /// by glyph index, and all others are rendered fresh and never cached.
        /// </summary>
        internal List<GlyphBitmap> LoadGlyphBitmaps(int[] unicodeArray,int[] indexArray, float fontSize, float[] lsbArray, float[] topArray, Color c)
        {
            // Spins until another batch clears Lock, then claims it under lockSync so the check
            // and the set happen together; finally always releases it, even on early return.
            while (true)
            {
                lock (lockSync)
                {
                    if (!Lock)
                    {
                        Lock = true;
                        break;
                    }
                }
                Thread.Sleep(1);
            }

            List<byte[,]> newBytes;
            List<GlyphBitmap> newBitmaps=new List<GlyphBitmap>();
            try
            {
                // Any color other than pure black sends the request down this uncached path,
                // because cached bitmaps are always black.
                if (Math.Abs(c.G - c.R) > 20 || Math.Abs(c.G - c.R) > 20 || c.G > 100 || fontSize > 130 || c != Color.Black)
                {
                    bool isIndexGet = true;
                    
                    newBytes = LoadGlyphBitmapArrays(indexArray, fontSize, lsbArray, topArray);
                    // An empty result means the private face failed, and the whole batch returns
                    // null.
                    if (newBytes.Count == 0)
                        return null;

                    int charCodeValueLength = (int)0;
                    
                    charCodeValueLength = indexArray.Length;

                    


                    for (int i = 0; i < charCodeValueLength; i++)
                    {
                        // A glyph with no rows, such as a space, gets a placeholder entry with a
                        // null bitmap so output positions stay in step with the input.
                        if (newBytes[i].GetLength(0) == 0)
                        { newBitmaps.Add(new GlyphBitmap ( null, 0, 0,Color.Black, 0,0)); continue; }
                        Bitmap obmp= ToBitmap(newBytes[i], c);

                        // isIndexGet is always true, so results are keyed by Unicode value here,
                        // while the cached path keys them by glyph index.
                        if (isIndexGet)
                            newBitmaps.Add(new GlyphBitmap(obmp, lsbArray[i], topArray[i], c, unicodeArray[i], fontSize));
                        else
                            newBitmaps.Add(new GlyphBitmap(obmp, lsbArray[i], topArray[i], c, indexArray[i], fontSize));

                       
                    }

                    return newBitmaps;
                }
                else//new way to render Glyph
                {
                    // Cache keys are glyph indices, not Unicode values, so these glyphs are kept
                    // apart from glyphCache.
                    int[] newCharCodeValue = indexArray;
                    if (glyphIndexCache == null)
                        glyphIndexCache = new Dictionary<int, GlyphBitmap>();

                    int charCodeValueLength;
                    
                    charCodeValueLength = newCharCodeValue.Length;

                    float[] hSetRe;
                    float[] vSetRe;

                    hSetRe = null;
                    vSetRe = null;

                    newBytes = null;

                    List<int> reIndex;
                    List<int> reUnicode;
                    List<int> TheSameIndex;
                    try
                    {
                        reIndex = new List<int>();
                        reUnicode = new List<int>();
                        TheSameIndex = new List<int>();

                        for (int t = 0; t < newCharCodeValue.Length; t++)
                        {

                            //if lut has content
                            if (glyphIndexCache.ContainsKey(newCharCodeValue[t]))
                            {
                                var bm = glyphIndexCache[newCharCodeValue[t]];

                                // A cached glyph is reused only when its size is within 5 percent
                                // of the request: a glyph cached at 20 serves 19 to 21, but 22 is
                                // re-rendered, since (22 - 20) / 22 is about 0.09.
                                if ((fontSize - bm.GlyphSize) / fontSize > 0.05 || (fontSize - bm.GlyphSize) / fontSize < -0.05)
                                {
                                    // These positions are rendered again because of a size
                                    // mismatch; positions in reUnicode have no cache entry yet.
                                    reIndex.Add(t);
                                }
                                else
                                    TheSameIndex.Add(t);
                            }
                            else
                            {
                                reUnicode.Add(t);
                            }
                        }



                        //conbine all the re-render item.
                        if (reIndex.Count + reUnicode.Count != 0)
                        {

                            List<int> reRender = new List<int>(reIndex.Count + reUnicode.Count);
                            // Order matters: every reIndex position comes before every reUnicode
                            // position, and newBytes, hSetRe and vSetRe follow that same order.
                            reRender.AddRange(reIndex);


                            reRender.AddRange(reUnicode);


                            int[] tempunicodeArray = new int[reRender.Count];
                            int[] tempindexArray = new int[reRender.Count];

                            for (int i = 0; i < reRender.Count; i++)
                            {
                                tempunicodeArray[i] = unicodeArray[reRender[i]];
                                tempindexArray[i] = indexArray[reRender[i]];
                            }

                            hSetRe = new float[reRender.Count];
                            vSetRe = new float[reRender.Count];


                            // Only the glyphs that need rendering go to the rasterizer; the metric
                            // arrays are sized to that subset.
                            newBytes = LoadGlyphBitmapArrays(tempindexArray, fontSize, hSetRe, vSetRe);

                            if (newBytes.Count == 0)
                                return null;
                        }

                        // n walks the re-render results from 0 and i2 starts after them at
                        // reIndex.Count; for 2 stale and 3 new glyphs, the stale ones take slots 0
                        // and 1, and the new ones take 2 to 4.
                        int n = (int)0, i2 =  reIndex.Count;
                        for (int i = 0; i < newCharCodeValue.Length; i++)
                        {
                            // TheSameIndex.Contains and the other Contains checks are linear
                            // scans, so this loop is quadratic in batch length.
                            if (TheSameIndex.Contains(i))
                            {
                                var aa = glyphIndexCache[newCharCodeValue[i]];
                                newBitmaps.Add(aa);
                                continue;
                            }
                            if (reIndex.Contains(i))
                            {
                                Bitmap bmp = ToBitmap(newBytes[n], Color.Black);

                                // Replaces the stale entry, so the cache then holds the new size.
                                glyphIndexCache[newCharCodeValue[i]] = new GlyphBitmap(bmp, hSetRe[n], vSetRe[n], Color.Black, newCharCodeValue[i], fontSize);
                                newBitmaps.Add(glyphIndexCache[newCharCodeValue[i]]);
                                n++;
                            }
                            else if (reUnicode.Contains(i))
                            {
                                // A glyph index repeated in the batch is cached by its first
                                // occurrence; i2 still advances because its rendered slot was
                                // already reserved.
                                if (glyphIndexCache.ContainsKey(newCharCodeValue[i]))
                                {
                                    newBitmaps.Add(glyphIndexCache[newCharCodeValue[i]]);
                                    i2++;
                                    continue;
                                }
                                Bitmap bmp = ToBitmap(newBytes[i2], Color.Black);


                                // Add is safe only because ContainsKey was checked just above for
                                // this key.
                                glyphIndexCache.Add(newCharCodeValue[i], new GlyphBitmap(bmp, hSetRe[i2], vSetRe[i2], Color.Black, newCharCodeValue[i], fontSize));
                                newBitmaps.Add(glyphIndexCache[newCharCodeValue[i]]);
                                i2++;
                            }


                        }
                    }
                    catch (Exception ex)
                    {
                        return null; }
                    return newBitmaps;


                }
            }
            catch (Exception ex)
            {
                // The message goes to the console and the caller only sees null.
                Console.WriteLine(ex.Message);

                return null;
            }
            finally
            {
                Lock = false;
            }

           
        }
        /// <summary>
        /// Builds a 32bpp ARGB bitmap where each pixel has color c and takes its alpha from the
        /// glyph coverage byte.
        /// </summary>
        internal unsafe Bitmap ToBitmap(byte[,] bmp,Color c)
        {
            // An empty glyph, with zero rows, yields a null bitmap, and callers must allow for
            // that.
            if (bmp.GetLength(0) == 0)
                return null;


            // The bitmap is one pixel wider and taller than the glyph, for example 10 by 20
            // coverage gives 11 by 21, and writing starts at (1, 1), leaving the top row and left
            // column untouched.
            Bitmap obmp = new Bitmap((bmp.Length / bmp.GetLength(0)) + 1, bmp.GetLength(0) + 1);


            Rectangle rect = new Rectangle(0, 0, obmp.Width,
            obmp.Height);

            BitmapData Data = obmp.LockBits(rect, ImageLockMode.ReadWrite,
                         PixelFormat.Format32bppArgb);
            try
            {

                // Skipping one stride and 4 bytes puts pixel (0, 0) of the glyph at bitmap pixel
                // (1, 1).
                byte* pRowFirst = (byte*)((IntPtr)Data.Scan0 + Data.Stride + 4);//获取图像数据的首地址 +4 是为了规避边界问题。

                //Copy the contenct to the bitmap

                int i = 0;

                byte* pRowCurrent;

                while (i < obmp.Height - 1)
                {
                    pRowCurrent = pRowFirst + Data.Stride * i;  //取像素的首地址为pRow.

                    int j = 0;


                    // The loops stop one short of the bitmap size, so they cover exactly the
                    // glyph's rows and columns.
                    while (j < obmp.Width - 1)
                    {
                        *pRowCurrent = c.B;
                        *(pRowCurrent + 1) = c.G;
                        *(pRowCurrent + 2) = c.R;
                        *(pRowCurrent + 3) = bmp[i, j];


                        pRowCurrent += 4;

                        j = j + 1;
                    }
                    i = i + 1;
                }


            }
            catch(Exception ex)
            { 
            }
            // UnlockBits runs outside the try, so the bitmap is unlocked even when the copy
            // throws.
            obmp.UnlockBits(Data);
            return obmp;
        }

         #region  IsFontLoaded
        /// <summary>
        /// Fonts the is loaded.
        /// 
        /// </summary>
        public bool FontIsLoaded()
        {
            if (face == null)
            {
                return false;
            }
            return face.IsLoadedFont();
        } 
        #endregion

        #region GetGlyphNameToGID
        /// <summary>
        /// Gets the glyph name to GID map.
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        public Dictionary<string, int> GetGlyphNameToGID()
        {
            if (face == null)
            {
                // Thrown only when no face exists, for example after a constructor given a missing
                // path.
                throw new Exception("REFont object is not inital! ");
            }

            Dictionary<string, int> dicGlyphNameToGID = new Dictionary<string,int> ();
            try
            {
                // Builds the map once; after that, because the flag is set in finally, later calls
                // return an empty dictionary, even when the first call failed.
                if (stream != null && !isGIDToGlyphNameInited)
              {
                    if (face != null)
                    {
                        face.GetGlyphName();
                        for (int i = 0; i < face.glyphNames.Length; i++)
                        {
                            try
                            {
                                // Glyph names that repeat keep their first id; the duplicate Add
                                // throws and is skipped.
                                dicGlyphNameToGID.Add(face.glyphNames[i], i);
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                        isGIDToGlyphNameInited = true;
                    }
                    else
                    {
                        if (face != null)
                        {
                            face.Dispose();
                            face = null;
                        }
                        face = new CoreFont(stream, stream.Length);
                        face.GetGlyphName();
                        for (int i = 0; i < face.glyphNames.Length; i++)
                        {
                            dicGlyphNameToGID.Add(face.glyphNames[i], i);
                        }
                        isGIDToGlyphNameInited = true;
                    }



                } 
            }
            catch(Exception ex)
            {
            }
            finally
            {
                // Set even on failure, so a failed first attempt is never retried.
                isGIDToGlyphNameInited = true;
            }
           
            return dicGlyphNameToGID;
        }

        #endregion
        /// <summary>
        /// Gets the GID.
        /// 
        /// </summary>
        /// <param name="charCode">The char code.</param>
        public int GetGID(int charCode)
        {

            // Looks up the index in whichever char map is currently selected on the face.
            if (face != null)
                return face.GetCharIndex(charCode);
            else
                throw new Exception("GetGID is failed");

        }


       /// <summary>
       /// Gets the GID.
       /// 
       /// </summary>
       /// <param name="charCode">The char code.</param>
       /// <param name="enc">The enc.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public int GetGID(int charCode, MapEncoding enc)
        {
            // Switching encodings rebuilds the face through RESelectCharMap, which applies the
            // stored char size again.
            if (dpiDefaultEncoding != enc)
            {
                if (Encodings.Contains(enc))
                {
                    RESelectCharMap(enc);
                    return GetGID(charCode);
                }
                else
                    throw new Exception("Current Font not contains this Encoding!");
            }
            else
                return GetGID(charCode);
        }
      
     #region IsExist
         /// <summary>
         /// Determines whether the specified unicode value is exist.
         /// 
         /// </summary>
         /// <param name="unicodeValue">The unicode value.</param>
         /// <returns>
         /// 	<c>true</c> if the specified unicode value is exist; otherwise, <c>false</c>.
         /// </returns>
         /// <exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
         /// </exception>
         ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
         ///</exception>
         public bool IsExist(int unicodeValue)
         {
             // Glyph index 0 is the missing-glyph slot, so 0 means the code is not mapped; a null
             // face throws here.
             if (face.GetCharIndex((int)(unicodeValue)) != 0)
             {
                 return true;
             }
             else
                 return false;

         }
        /// <summary>
         /// Determines whether the specified code value is exist.
        /// 
        /// </summary>
        /// <param name="codeValue">The code value.</param>
        /// <param name="enc">The enc.</param>
        /// <returns>
        /// 	<c>true</c> if the specified code value is exist; otherwise, <c>false</c>.
        /// </returns>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public bool IsExist(int codeValue, MapEncoding enc)
        {
            // Always rebuilds the face, even when enc is already current.
            RESelectCharMap(enc);
            return IsExist(codeValue);
        }
        #endregion

        #region IsLoaded
        /// <summary>
        /// Determines whether the specified code value is loaded.
        ///  
        /// </summary>
        /// <param name="codeValue">The code value.</param>
        /// <returns>
        /// 	<c>true</c> if the specified code value is loaded; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLoaded(int codeValue)
        {
            // The key is the Unicode value used by GetGlyphBitmap, not the glyph index used by
            // LoadGlyphBitmaps, which keeps its glyphs in glyphIndexCache.
            if (glyphCache.ContainsKey(codeValue))
            {
                return true;

            }
            return false;
        }
        #endregion

        #region GetAscent
        /// <summary>
        /// Gets the ascent.
        /// 
        /// </summary>
        public float GetAscent()
        {
            try
            {
                // Metric getters fall back to 0 on any error, which cannot be told apart from a
                // real zero.
                if (face != null)
                    return face.GetAsscent();
                else if (stream != null)
                {
                    if (face != null)
                    {
                        face.Dispose();
                        face = null;
                    }
                    face = new CoreFont(stream, stream.Length);
                    return face.GetAsscent();
                }
            }
            catch (Exception ex)
            {
            }


            return 0;
        }
        #endregion
        #region GetDescent
        /// <summary>
        /// Gets the descent.
        /// 
        /// </summary>
        public float GetDescent()
        {
            try
            {
                if (face != null)
                    return face.GetDescent();
                else if (stream != null)
                {
                    if (face != null)
                    {
                        face.Dispose();
                        face = null;
                    }
                    face = new CoreFont(stream, stream.Length);
                    return face.GetDescent();
                }
            }
            catch (Exception ex)
            {
            }


            return 0;
        }
        #endregion

        #region GetEmSize
        /// <summary>
        /// Gets the size of the em.
        /// 
        /// </summary>
        public float getEmSize()
        {
            try
            {
                if (face != null)
                    return face.GetEmSize();
                else if (stream != null)
                {
                    if (face != null)
                    {
                        face.Dispose();
                        face = null;
                    }
                    face = new CoreFont(stream, stream.Length);
                    return face.GetEmSize();
                }
            }
            catch (Exception ex)
            {
            }


            return 0;
        }
        #endregion
        #region GetEmAscent
        /// <summary>
        /// Gets the em ascent.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        public float GetEmAscent(float fontSize)
        {
            try
            {
                // Scales font units to the given size: ascent 1854, em 2048 and size 12 give about
                // 10.86. An em of 0 gives infinity or NaN rather than an exception.
                return this.GetAscent() * fontSize / this.getEmSize();
            }
            catch (Exception ex)
            {

            }
            return 0;
        }
        #endregion
        #region GetEmDescent
        /// <summary>
        /// Gets the em descent.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        public float GetEmDescent(float fontSize)
        {
            // Descent is usually negative in font units, so Abs returns a positive distance;
            // unlike GetEmAscent, this has no catch and no null check.
            return Math.Abs(face.GetDescent() * fontSize / face.GetEmSize());

        }
        #endregion
        #region GetAdvanceWidth
        /// <summary>
        /// Gets the width of the advance.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>
        public float GetAdvanceWidth(float fontSize, int unicodeValue)
        {
            face.LoadSingleGlyph((int)fontSize, 0, unicodeValue);
            // Approximated as the bitmap left offset plus the bitmap width, not read from the
            // font's advance.
            return face.LoadedGlyph.GetLeft() + face.LoadedGlyph.GetCols();
        }
        /// <summary>
        /// Gets the width of the advance.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>
        /// <param name="enc">The enc.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public float GetAdvanceWidth(float fontSize, int unicodeValue, MapEncoding enc)
        {
            // enc is ignored here, so the result uses the current char map.
            face.LoadSingleGlyph((int)fontSize, 0, unicodeValue);
            return face.LoadedGlyph.GetLeft() + face.LoadedGlyph.GetCols();
        }
        #endregion
        #region
        /// <summary>
        /// Gets the glyph bitmap by unicode value.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>

        public GlyphBitmap GetGlyphBitmap(float fontSize, int unicodeValue)
        {
            // With no face but stored bytes, a temporary font at size 12 does the work; it is not
            // disposed, and this object's cache is not filled.
            if (face == null && stream != null)
            {
                REFont thisFont = new REFont(stream);
                return thisFont.GetGlyphBitmap(fontSize, unicodeValue, MapEncoding.UNDEF);
            }
            return GetGlyphBitmap(fontSize, unicodeValue, MapEncoding.UNDEF);
        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>
        /// <param name="c">The c.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        public GlyphBitmap GetGlyphBitmap(float fontSize, int unicodeValue, Color c)
        {
            // A glyph cached at another size is rendered again. The color is not compared, so a
            // glyph cached in another color is returned unchanged.
            if (IsLoaded(unicodeValue) && glyphCache[unicodeValue].GlyphSize == fontSize)
            {
                return glyphCache[unicodeValue];
            }
            if (size != fontSize)
            {
                size = fontSize;
                // The face is changed only when the size differs, so the shared face keeps the
                // last requested size.
                face.SetCharSize((int)fontSize, DefaultDpi, DefaultDpi);
            }



            int charCode;
            charCode = face.GetCharIndex(unicodeValue);
            // An unmapped code is passed to LoadGlyph as if it were a glyph index.
            if (charCode == 0)
                charCode = unicodeValue;

            face.LoadGlyph(charCode);

            byte[,] bmpCache = new byte[face.LoadedGlyph.GetRows(), face.LoadedGlyph.GetCols()];


            //bitmap clonning
            for (int y = 0; y < face.LoadedGlyph.GetRows(); y++)
            {
                for (int x = 0; x < face.LoadedGlyph.GetCols(); x++)
                {
                    bmpCache[y, x] = face.LoadedGlyph.GetBitmapArray()[y * face.LoadedGlyph.GetCols() + x];
                }
            }



            int fixLeft = face.LoadedGlyph.GetLeft();
            int fixTop = face.LoadedGlyph.GetTop();




            Bitmap bmp = ToBitmap(bmpCache, c);

            // Cached under the Unicode value, so later calls hit the cache check at the top of
            // this method.
            GlyphBitmap rb = new GlyphBitmap(bmp, fixLeft, fixTop, c, unicodeValue, fontSize, CurrentMapEncoding);
            //save cache
            if (glyphCache.ContainsKey(unicodeValue))
            {
                glyphCache[unicodeValue] = rb;
            }
            else
            { glyphCache.Add(unicodeValue, rb); }


            return rb;
        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="codeValue">The code value.</param>
        /// <param name="enc">The enc.</param>

        public GlyphBitmap[] GetGlyphBitmap(float fontSize, int[] codeValue, MapEncoding enc)//unicode
        {
            // enc is passed on, so its char map is selected when the font has it.
            return GetGlyphBitmap(fontSize, codeValue, enc, Color.Black);
        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="codeValue">The code value.</param>
        /// <param name="enc">The enc.</param>
        /// <param name="c">The c.</param>
        public GlyphBitmap[] GetGlyphBitmap(float fontSize, int[] codeValue, MapEncoding enc, Color c)
        {
            // Splits the packed encoding, for example 301 into 3 and 1.
            int charmapEncodingValue1 = (int)enc / 100;
            int charmapEncodingValue2 = (int)enc % 100;

            // An unknown encoding, UNDEF included, leaves the current char map in place instead of
            // throwing.
            if (Encodings.Contains(enc))
            {
                face.SelectCharmap(charmapEncodingValue1, charmapEncodingValue2);
                dpiDefaultEncoding = enc;
            }

            GlyphBitmap[] bitmap = new GlyphBitmap[codeValue.Length];
            for (int i = 0; i < codeValue.Length; i++)
            {
                bitmap[i] = GetGlyphBitmap(fontSize, codeValue[i], c);
            }
            return bitmap;
        }

        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>
        public GlyphBitmap[] GetGlyphBitmap(float fontSize, int[] unicodeValue)
        {
            return GetGlyphBitmap(fontSize, unicodeValue, MapEncoding.UNDEF);
        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="unicodeValue">The unicode value.</param>
        /// <param name="c">The c.</param>
        public GlyphBitmap[] GetGlyphBitmap(float fontSize, int[] unicodeValue, Color c)
        {
            return GetGlyphBitmap(fontSize, unicodeValue, MapEncoding.UNDEF, c);
        }
        #endregion

        #region Save()

        /// <summary>
        /// Saves the specified font.
        /// 
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="filePath">The file path.</param>
        public static void Save(REFont font, string filePath)
        {
            if (font != null && font.stream != null)
            {
                // Writes the raw font bytes held by the object, not a re-encoded font.
                File.WriteAllBytes(filePath, font.stream);
                return;
             }
            throw new Exception("Refont object is invalid !");


        }

        
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static void Save(REFont font, string filePath, FontFormat format)
        {
            // The temp name uses only the current second, so two calls in the same second on
            // matching seconds share a file; this temp file is also never deleted.
            string tempPath = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.Second.ToString() + ".tmpfont";
            REFont.Save(font, tempPath);
            
            CoreFont.ConvertFont(tempPath, filePath, (CaldeLin.Imaging.FontManager.FontFormat)format);
        }

        /// <summary>
        /// save the font with the fileMode and glyph table,with the absolute file path and format of Font.
        /// 
        /// </summary>
        /// <param name="font">The REFont with specified properties.</param>
        /// <param name="filePath">The path that the subset font file should be stored.</param>
        /// <param name="format">Format of the font.</param>
        /// <param name="fMode">if set to <c>true</c> [f mode].</param>
        /// <param name="glyphTable">The glyph table.</param>
        /// <exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        /// </exception>
        /// <exception cref="ExceptionFileIO">File open error when doing file read operation.
        /// </exception>
        /// <exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        /// </exception>
        /// 
        public static void SubsetFont(REFont font, string filePath, FontFormat format , bool fMode, int[] glyphTable, bool isGlyphIdx)
        {
            string tempPath = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.Second.ToString() + ".tmpfont";
            REFont.Save(font, tempPath);

           
            // The temp file is deleted only when conversion returns normally.
            CoreFont.ConvertFont(tempPath, filePath, glyphTable, fMode, (CaldeLin.Imaging.FontManager.FontFormat)format, isGlyphIdx);
            try
            {
                File.Delete(tempPath);
            }
            catch { }
            
        }
        /// <summary>
        /// Subsets the font.
        /// 
        /// </summary>
        /// <remarks>
        ///   fileMode:
        ///  <para>False - Hwite list. </para>
        ///  <para>True - Black List.</para>
        ///  glyphTable:
        ///  <para>eg. Hwite List : 8364,8706  Subset Font contains glyph eg. EURO,producd. </para>
        ///  <para>eg. Black List : 8364,8706  Subset Font not contains glyph eg.EURO,producd. </para>
        /// </remarks>
        /// <param name="FilePath">Path of the quo font.</param>
        /// <param name="format">Format of the font.</param>
        /// <param name="fMode">List Mode.</param>
        /// <param name="glyphTable">Src charcode List.</param>
        /// <exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        /// </exception>
        /// <exception cref="ExceptionFileIO">File open error when doing file read operation.
        /// </exception>
        /// <exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        /// </exception>
        /// 
        /// <example>
        ///   fileMode:
        ///  <para>False - Hwite list. </para>
        ///  <para>True - Black List.</para>
        ///  glyphTable:
        ///  <para>eg. Hwite List : 8364,8706  Subset Font contains glyph eg. EURO,producd. </para>
        ///  <para>eg. Black List : 8364,8706  Subset Font not contains glyph eg.EURO,producd. </para>
        /// </example>
        public static byte[] SubsetFont(string FilePath, FontFormat format, bool fMode, int[] glyphTable, bool isGlyphIdx)
        {
            byte[] bytes=null;
            try
            {


                string filePath = FilePath;
                string savedPath = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.Second.ToString() + ".out";
                // Returns null when any step throws, including a failed conversion.
                CoreFont.ConvertFont(filePath, savedPath, glyphTable, fMode, (CaldeLin.Imaging.FontManager.FontFormat)format, isGlyphIdx);

                bytes = File.ReadAllBytes(savedPath);
                File.Delete(savedPath);
              
            }
            catch { }
            return bytes;
        }

        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static byte[] SubsetFont(byte[] fontStream, FontFormat format, bool fMode, int[] glyphTable, bool isGlyphIdx)
        {

            try
            {

                string savedPath = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.Second.ToString() + ".out"; ;
                // The output file name depends only on the current second, so concurrent calls can
                // overwrite each other's output.
                SubsetFont(fontStream, savedPath, format, fMode, glyphTable, isGlyphIdx);

                
                byte[] bytes = File.ReadAllBytes(savedPath);

                File.Delete(savedPath);
                
                return bytes;
            }
            catch
            {
                return null;
            }
        }


        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static void SubsetFont(byte[] fontStream, string fileSavePath, FontFormat format, bool fMode, int[] glyphTable, bool isGlyphIdx)
        {

            try
            {
                // When the conversion throws, the input temp file stays on disk and the error is
                // passed to the caller.
                string tempSrcPath = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.Second.ToString() + ".in";

                File.WriteAllBytes(tempSrcPath, fontStream );

                CoreFont.ConvertFont(tempSrcPath, fileSavePath, glyphTable, fMode, (CaldeLin.Imaging.FontManager.FontFormat)format, isGlyphIdx);



                File.Delete(tempSrcPath);

                
            }
            catch(Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Converts the PDF font to TTF.
        /// 
        /// </summary>
        /// <param name="srcFont">The src font.</param>
        /// <param name="unicodeMap">The unicode map.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static byte[] ConvertPDFFontToTTF(byte[] srcFont, Dictionary<int,int>unicodeMap)
        {
            // Both names use the same timestamp to the second, and the 12-hour hh format makes
            // morning and evening times produce the same name.
            string sourceTTF = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".in";
            string convertedFont = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".out";


            

            try
            {
                File.WriteAllBytes(sourceTTF, srcFont);
                CoreFont.ConvertFont(sourceTTF, convertedFont, unicodeMap, (CaldeLin.Imaging.FontManager.FontFormat)FontFormat.TrueType);

                return  File.ReadAllBytes(convertedFont);


            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                // Both temp files are removed on every path; this assumes File.Delete does not
                // throw when a file is absent.
                File.Delete(sourceTTF);

                File.Delete(convertedFont);
            }


        }

        


        /// <summary>
        /// Converts the PDF font to TTF.
        /// 
        /// </summary>
        /// <param name="srcFont">The src font.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static byte[] ConvertPDFFontToTTF(byte[] srcFont)
        {
            string sourceTTF = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".in";
            string convertedFont = AppDomain.CurrentDomain.BaseDirectory + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".out";




            try
            {
                File.WriteAllBytes(sourceTTF, srcFont);
                CoreFont.ConvertFont(sourceTTF, convertedFont, (CaldeLin.Imaging.FontManager.FontFormat)FontFormat.TrueType);

                return File.ReadAllBytes(convertedFont);


            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                File.Delete(sourceTTF);

                File.Delete(convertedFont);
            }


        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="codeValue">The code value.</param>
        /// <param name="enc">The enc.</param>
        public GlyphBitmap GetGlyphBitmap(float fontSize, int codeValue, MapEncoding enc)
        {
            return GetGlyphBitmap(fontSize, codeValue, enc, Color.Black);
        }
        /// <summary>
        /// Gets the glyph bitmap.
        /// 
        /// </summary>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="codeValue">The code value.</param>
        /// <param name="enc">The enc.</param>
        /// <param name="c">The c.</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public GlyphBitmap GetGlyphBitmap(float fontSize, int codeValue, MapEncoding enc, Color c)
        {
            int charmapEncodingValue1 = (int)enc / 100;
            int charmapEncodingValue2 = (int)enc % 100;

            //Check whether the encoding of font is contained in current fontface object. If so, re-select
            if (Encodings.Contains(enc))
            {
                // The char map is selected on the existing face, so the current char size is kept,
                // unlike RESelectCharMap.
                face.SelectCharmap(charmapEncodingValue1, charmapEncodingValue2);
                dpiDefaultEncoding = enc;
            }

            GlyphBitmap bitmap = GetGlyphBitmap(fontSize, codeValue, c); //Convert to bmp.
            return bitmap;
        }
        #endregion

        #region convertToWoff
        /// <summary>
        /// Converts to woff.
        /// 
        /// </summary>
        /// <param name="srcPath">The src path.</param>
        /// <param name="desPath">The des path.</param>
        /// <exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        /// </exception>
        /// <exception cref="ExceptionFileIO">File open error when doing file read operation.
        /// </exception>
        /// <exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        /// </exception>
        /// <exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        /// </exception>
        public static void ConvertToWoff(string srcPath,string desPath,Dictionary <int,int>Map)
        {
            try
            {
                // A non-empty map is passed so the conversion uses the given Unicode mapping;
                // otherwise the font's own mapping is used.
                if (Map != null && Map.Count != 0)
                {
                    CoreFont.ConvertFont(srcPath, desPath, Map, (CaldeLin.Imaging.FontManager.FontFormat)FontFormat.WebOpenFont);

                }
                else
                {
                    CoreFont.ConvertFont(srcPath, desPath, (CaldeLin.Imaging.FontManager.FontFormat)FontFormat.WebOpenFont);
   
                }
            }
            catch (Exception ex)
            {
                // The original exception is replaced with a generic message.
                throw new Exception("Convert font is failed. Pls check the path or file is valid ?");
            }
        }

        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public static void ConvertTTCToTTF(string srcPath, string desPath)
        {

            CoreFont.ConvertFont(srcPath, desPath, (CaldeLin.Imaging.FontManager.FontFormat)FontFormat.TrueType);
            
        }

        /// <summary>
        /// 释放非托管资源
        /// 
        /// </summary>
        public void Dispose()
        {
            // Only the face is released; glyph bitmaps in the cache are not disposed, and face is
            // not set to null.
            if (face != null)
                face.Dispose();
        }

        void IDisposable.Dispose()
        {
            Dispose();
        } 
        #endregion

        #region Simple Feature in rendering Unicode
        private static string SavePath = "Font";
        private static string FontPath = "Arial";
        public enum FontFormat
        {
            UNKNOWN = -1,

            /// <summary>
            /// TrueType font.
            /// </summary>
            TrueType = 1,

            /// <summary>
            /// Web font.
            /// </summary>
            WebOpenFont = 2,

            /// <summary>
            /// Type1 font.
            /// </summary>
            Type1 = 3,

            /// <summary>
            /// TrueType font with CFF outline.
            /// </summary>
            OpenType = 4,
        }

        
        #endregion

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <param name="charSize">Size of the char.</param>
        /// <param name="charCode">The char code.</param>
        /// <param name="isIndex">if set to <c>true</c> [is index].</param>
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public int GetIndex(float charSize, int charCode, bool isIndex)
        {
            // glyphInfo holds only the last queried glyph, and the checks below refresh it when
            // the code, index or charSize differs.
            if (glyphInfoSize != charSize)
            {
                glyphInfo = null;
                glyphInfoSize = charSize;
            }
            if (glyphInfo==null)
                glyphInfo = face.getGlyphInfo(charSize,charCode,isIndex);

            if ((isIndex && glyphInfo.index != charCode) )
                 glyphInfo =face.getGlyphInfo(charSize, charCode, true);
            
            // In Unicode mode each call looks up the index again through GetGID to test whether
            // the cached entry still matches.
            if ((!isIndex && GetGID(charCode) != glyphInfo.index))
                glyphInfo = face.getGlyphInfo(charSize, charCode, false);


            return glyphInfo.index;
        }
        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public float GetLSB(float charSize, int charCode, bool isIndex)
        {
            if (glyphInfoSize != charSize)
            {
                glyphInfo = null;
                glyphInfoSize = charSize;
            }
            if (glyphInfo == null)
                glyphInfo = face.getGlyphInfo(charSize, charCode, isIndex);

            if ((isIndex && glyphInfo.index != charCode))
                glyphInfo = face.getGlyphInfo(charSize, charCode, true);

            if ((!isIndex && GetGID(charCode) != glyphInfo.index))
                glyphInfo = face.getGlyphInfo(charSize, charCode, false);

            return glyphInfo.lsb;
        }

        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public float GetRSB(float charSize, int charCode, bool isIndex)
        {
            if (glyphInfoSize != charSize)
            {
                glyphInfo = null;
                glyphInfoSize = charSize;
            }
            if (glyphInfo == null)
                glyphInfo = face.getGlyphInfo(charSize, charCode, isIndex);

            if ((isIndex && glyphInfo.index != charCode))
                glyphInfo = face.getGlyphInfo(charSize, charCode, true);

            if ((!isIndex && GetGID(charCode) != glyphInfo.index))
                glyphInfo = face.getGlyphInfo(charSize, charCode, false);

            return glyphInfo.rsb;
        }


        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public float getAdvanceWidth(float charSize, int charCode, bool isIndex)
        {
            if (glyphInfoSize != charSize)
            {
                glyphInfo = null;
                glyphInfoSize = charSize;
            }
            if (glyphInfo == null)
                glyphInfo = face.getGlyphInfo(charSize, charCode, isIndex);

            if ((isIndex && glyphInfo.index != charCode))
                glyphInfo = face.getGlyphInfo(charSize, charCode, true);

            if ((!isIndex && GetGID(charCode) != glyphInfo.index))
                glyphInfo = face.getGlyphInfo(charSize, charCode, false);

            return glyphInfo.advanceWidth;
        }

        ///<exception cref="ExceptionMemoryAlloc">The library cannot allocate enough space for the operation. 
        ///</exception>
        ///<exception cref="ExceptionFileIO">File open error when doing file read operation.
        ///</exception>
        ///<exception cref="ExceptionPamaterInvalid">He supplied pamater is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionFontEncodingInvalid">The supplied pamater encoding is unexcepted.
        ///</exception>
        ///<exception cref="ExceptionInValidOperation">Font file type is unexcepted.
        ///</exception>
        public RectangleF getBoundary(float charSize, int charCode, bool isIndex)
        {
            if (glyphInfoSize != charSize)
            {
                glyphInfo = null;
                glyphInfoSize = charSize;
            }

            if (glyphInfo == null)
                glyphInfo = face.getGlyphInfo(charSize, charCode, isIndex);

            if ((isIndex && glyphInfo.index != charCode))
                glyphInfo = face.getGlyphInfo(charSize, charCode, true);

            if ((!isIndex && GetGID(charCode) != glyphInfo.index))
                glyphInfo = face.getGlyphInfo(charSize, charCode, false);
            
            return glyphInfo.boundary;
        }
    }
    #endregion
}
