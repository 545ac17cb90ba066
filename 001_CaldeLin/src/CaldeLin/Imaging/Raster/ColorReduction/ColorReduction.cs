/*
 * Reduces a 24- or 32-bit bitmap to a 2-, 16- or 256-colour indexed bitmap by grouping similar
 * pixel colours into clusters. GetBitmap and GetREImage first reset the instance state and convert
 * 32-bit input to 24-bit. They then copy the pixels into per-row Pixel arrays, split the row
 * indices into chunks and seed the cluster centroids. Get then assigns pixels to their nearest
 * centroid on thread-pool workers and averages each cluster. The centroids become the palette, and
 * each pixel's cluster index is packed into the output rows. All of this lives in instance fields,
 * so one call must finish before another starts on the same object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Raster.Core;

namespace CaldeLin.Imaging.Raster.ColorReduction
{
    /// <summary>
    /// An instance holds the working state of one reduction; Init clears it at the start of each
    /// public call so the object can be reused.
    /// </summary>
    public class ColorReduction
    {
        /// <summary>
        /// Number of clusters, equal to the requested colour depth (2, 16 or 256); it sets the size
        /// of the cluster array and so of the palette.
        /// </summary>
        private int ClusterCount {
            get{ return clusterCount; }
            set{ clusterCount= value ;}
        }
        int clusterCount;

        /// <summary>
        /// Number of assign-and-average passes that Get runs; Init sets it to 1 and Get counts it
        /// down to 0.
        /// </summary>
        private int Iterative {
            get { return iterative; }
            set { iterative = value; }
        }
        int iterative = 1;
        
        /// <summary>
        /// Source pixels, one array per row, indexed [row][column]; workers write each Pixel's
        /// Belong and WriteBitmap reads it back.
        /// </summary>
        private List<Pixel []> pixels;

        /// <summary>
        /// The index in this array is the palette index of the cluster's centroid.
        /// </summary>
        private Cluster[] clusters;

        /// <summary>
        /// One AutoResetEvent per chunk, set by the worker when its rows are done.
        /// </summary>
        WaitHandle[] doneSignals;

        /// <summary>
        /// Row indices split into chunks; each chunk becomes one thread-pool work item.
        /// </summary>
        List<int[]> chunks = new List<int[]>();

        /// <summary>
        /// Maps a packed 24-bit colour to the cluster chosen for it, so repeated colours skip the
        /// distance search; all workers share it and access it under lock(this).
        /// </summary>
        Dictionary<int, int> colorCache = new Dictionary<int, int>();

        /// <summary>
        /// Returns a new indexed bitmap whose palette holds the cluster centroids; colorDepth picks
        /// 1, 4 or 8 bits per pixel, and any other value throws before any pixel is read.
        /// </summary>
        public Bitmap GetBitmap(Bitmap source, int colorDepth) {          
            Init();
            Bitmap toPicBuffer = null;
            int width = source.Width;
            int height = source.Height;
            // This is computed before any 32-bit conversion. PixelSizeByte returns 3 for every
            // accepted format, matching the 24-bit data read later, and throws for other formats.
            int PixelSize = PixelSizeByte(source.PixelFormat);
            ClusterCount = colorDepth;
            switch (colorDepth) {
                case 2:
                    toPicBuffer = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
                    break;
                case 16:
                    toPicBuffer = new Bitmap(width, height, PixelFormat.Format4bppIndexed);
                    break;
                case 256:
                    toPicBuffer = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
                    break;
                default:
                    throw new Exception("Just Support ColorDepth 2,16,256");
            }
            // Both 32-bit formats are repacked to 24 bits so ReadBitmap can assume three bytes per
            // pixel; from here on, source refers to the new bitmap.
            if (source.PixelFormat == PixelFormat.Format32bppArgb || source.PixelFormat == PixelFormat.Format32bppRgb)
            {
                source = Convert32To24(source);
            }
            BitmapData toPicData = toPicBuffer.LockBits(new Rectangle(0, 0, width, height),
                                                                        ImageLockMode.WriteOnly, toPicBuffer.PixelFormat);
            BitmapData fromPicData = source.LockBits(new Rectangle(0, 0, width, height),
                                                           ImageLockMode.ReadOnly, source.PixelFormat);

            // Workers read only this copy, not the locked bitmap memory.
            pixels = ReadBitmap(fromPicData, PixelSize, width, height);
            // Rows per chunk grow in steps of 5 until there are fewer than 63 full chunks, which
            // with one remainder chunk keeps the wait handles within the 64 that
            // WaitHandle.WaitAll accepts. Example: height 3010 gives 3010/40 = 75, 3010/45 = 66
            // and 3010/50 = 60, so count is 50.
            int count = 40;
            while (height / count >= 63 )
            {
                count = count + 5;
            }     

            chunks = new List<int[]>();
            int[] data = null;
            int[] temp =null;
            // Remainder chunk for the last height % count rows; for height 3010 and count 50 it
            // holds rows 3000 to 3009, and its length is 0 when height divides evenly.
            if (height / count != 0)
                temp = new int[height - height / count * count ];
            // For an image shorter than one chunk, a single chunk holds every row, and no full or
            // remainder chunks follow because height / count is 0.
            if (height < count)
            {
                data = new int[height];
                for (int k = 0; k < height; k++)
                {
                    data[k] = k;
                }
                chunks.Add(data);
            }           
            // Full chunks of consecutive rows: chunk j covers rows j*count to j*count+count-1.
            for (int j = 0; j < height / count; j++)
            {
                data = new int[count];
                for (int i = 0; i < count ; i++)
                {
                    data[i] = (int)(j * count + i);
                }
                chunks.Add(data);
            }           
            if (temp != null)
            {
                for (int j = 0; j < temp.Length; j++)
                {
                    temp[j] = (int)(height / count * count + j);
                }
                chunks.Add(temp);
            }
            // Seeds the centroids; Get then runs the parallel passes and blocks until all chunks
            // finish.
            CalculateSuperColorWawe(fromPicData, width, height, PixelSize, iterative);
            Get(height);

            // The palette of the chosen format has exactly ClusterCount entries, so entry i is
            // centroid i. Bitmap.Palette returns a copy, which is why it is assigned back below.
            ColorPalette pa = toPicBuffer.Palette;
            for (int i = 0; i < pa.Entries.Length; i++)
            {
                pa.Entries[i] = Color.FromArgb(
                    clusters[i].CentroSuperColor.R ,
                    clusters[i].CentroSuperColor.G,
                    clusters[i].CentroSuperColor.B );
            }
            // Writes each pixel's cluster index, packed to the output bit depth.
            WriteBitmap(toPicData, width, height);
            toPicBuffer.Palette = pa;
            toPicBuffer.UnlockBits(toPicData);
            // When the input was 32-bit, this unlocks the converted 24-bit copy, not the caller's
            // bitmap.
            source.UnlockBits(fromPicData);
            return toPicBuffer;
        }

        /// <summary>
        /// Same pipeline as GetBitmap, but chunks start at 50 rows with a bound of 64 full chunks,
        /// and the result is wrapped in an REImage.
        /// </summary>
        public REImage GetREImage(System.Drawing.Bitmap source, int colorDepth)
        {
            Init();
            System.Drawing.Bitmap toPicBuffer = null;
            int width = source.Width;
            int height = source.Height;
            int PixelSize = PixelSizeByte(source.PixelFormat);
            ClusterCount = colorDepth;
            switch (colorDepth)
            {
                case 2:
                    toPicBuffer = new System.Drawing.Bitmap(width, height, PixelFormat.Format1bppIndexed);
                    break;
                case 16:
                    toPicBuffer = new System.Drawing.Bitmap(width, height, PixelFormat.Format4bppIndexed);
                    break;
                case 256:
                    toPicBuffer = new System.Drawing.Bitmap(width, height, PixelFormat.Format8bppIndexed);
                    break;
                default:
                    throw new Exception("Just Support ColorDepth 2,16,256");
            }
            if (source.PixelFormat == PixelFormat.Format32bppArgb || source.PixelFormat == PixelFormat.Format32bppRgb)
            {
                source = Convert32To24(source);
            }
            BitmapData toPicData = toPicBuffer.LockBits(new Rectangle(0, 0, width, height),
                                                                        ImageLockMode.WriteOnly, toPicBuffer.PixelFormat);
            BitmapData fromPicData = source.LockBits(new Rectangle(0, 0, width, height),
                                                           ImageLockMode.ReadOnly, source.PixelFormat);

            pixels = ReadBitmap(fromPicData, PixelSize, width, height);
            int count = 50;
            // Example: height 3400 gives 3400/50 = 68 and 3400/55 = 61, so count is 55, giving 61
            // full chunks plus a 45-row remainder.
            while (height / count >= 64)
            {
                count = count + 5;
            }

            chunks = new List<int[]>();
            int[] data = null;
            int[] temp = null;
            if (height / count != 0)
                temp = new int[height - height / count * count];
            if (height < count)
            {
                data = new int[height];
                for (int k = 0; k < height; k++)
                {
                    data[k] = k;
                }
                chunks.Add(data);
            }
            for (int j = 0; j < height / count; j++)
            {
                data = new int[count];
                for (int i = 0; i < count; i++)
                {
                    data[i] = (int)(j * count + i);
                }
                chunks.Add(data);
            }
            if (temp != null)
            {
                for (int j = 0; j < temp.Length; j++)
                {
                    temp[j] = (int)(height / count * count + j);
                }
                chunks.Add(temp);
            }
            CalculateSuperColorWawe(fromPicData, width, height, PixelSize, iterative);
            Get(height);

            ColorPalette pa = toPicBuffer.Palette;
            for (int i = 0; i < pa.Entries.Length; i++)
            {
                pa.Entries[i] = Color.FromArgb(
                    clusters[i].CentroSuperColor.R,
                    clusters[i].CentroSuperColor.G,
                    clusters[i].CentroSuperColor.B);
            }
            WriteBitmap(toPicData, width, height);
            toPicBuffer.Palette = pa;
            toPicBuffer.UnlockBits(toPicData);
            source.UnlockBits(fromPicData);
            return new REImage(toPicBuffer); ;
        }

        private static void ReadBitmap(BitmapData data, byte[] Buffer, int rowSize, int Height, int loopCount) {
            IntPtr scan0 = data.Scan0;
            long data2 = scan0.ToInt64();
            int i;
            IntPtr source;
            for (i = 0; i < loopCount; i++)
            {
                source = new IntPtr(data2 + Convert.ToInt32(i * data.Stride));
                System.Runtime.InteropServices.Marshal.Copy(source, Buffer, i * rowSize * Height, rowSize * Height );
            }        
        }    
    
        /// <summary>
        /// Stores the pass count and creates the initial centroids: fixed black and white for two
        /// colours, otherwise one randomly sampled pixel colour per cluster.
        /// </summary>
        private void CalculateSuperColorWawe(BitmapData data, int width, int height, int PixelSize, int IterativeCount)
        {
           
            this.Iterative = IterativeCount;
            clusters = new Cluster[ClusterCount];

            // With two clusters the centroids stay black and white for every pass, since Get skips
            // ReSetSuperColor in that case.
            if (clusters.Length == 2)
            {
                clusters[0] = new Cluster();
                Pixel color0 = new Pixel();
                color0.R = 0;
                color0.G = 0;
                color0.B = 0;
                clusters[0].CentroSuperColor = color0;

                clusters[1] = new Cluster();
                Pixel color1 = new Pixel();
                color1.R = 255;
                color1.G = 255;
                color1.B = 255;
                clusters[1].CentroSuperColor = color1;
            }
            else
            {
                Dictionary<int, int> temp = new Dictionary<int, int>();
                Random Rnd = new Random();
                Random Rnd2 = new Random();
                // Rows are split into equal bands, one per cluster, and cluster i samples a row
                // from its own band, which spreads the seeds down the image. Example: height 512
                // with 16 clusters gives bands of 32 rows, so cluster 3 draws from rows 96 to 127,
                // because Random.Next excludes its upper bound.
                int DistributeArea = height / clusters.Length;
                int start = 0;
                int end = DistributeArea;
                // With fewer rows than clusters, every cluster samples from rows 0 to height-2,
                // since a band width of 0 never moves start or end.
                if (DistributeArea == 0)
                {
                    start = 0;
                    end = height - 1;
                }

                for (int i = 0; i < clusters.Length; i++)
                {
                    // The last band is clamped so end stays a valid row, and start moves back by
                    // one band width.
                    if (end >= height)
                    {
                        end = height - 1;
                        start = end - DistributeArea;
                    }         
                    clusters[i] = new Cluster();
                    clusters[i].CentroSuperColor = pixels[Rnd.Next(start, end)][Rnd2.Next(0, (width - 1))];

                    // Packs the colour as R<<16 | G<<8 | B; for example R=1, G=2, B=3 gives
                    // 0x010203. The worker cache uses the same key.
                    int value = clusters[i].CentroSuperColor.B + (clusters[i].CentroSuperColor.G << 8) + (clusters[i].CentroSuperColor.R << 16);
                    if (!temp.ContainsKey(value))
                    {
                        temp.Add(value, i);
                    }
                    else
                    {
                        // A colour already used by an earlier seed is redrawn up to four times; if
                        // it still repeats, its dictionary entry is moved to this cluster and the
                        // repeated centroid is kept.
                        int Loop = 4;
                        while (temp.ContainsKey(value) && Loop > 0)
                        {
                            clusters[i] = new Cluster();
                            Loop = Loop - 1;
                            clusters[i].CentroSuperColor = pixels[Rnd.Next(start, end)][Rnd2.Next(0, (width - 1))];
                            value = clusters[i].CentroSuperColor.B + (clusters[i].CentroSuperColor.G << 8) + (clusters[i].CentroSuperColor.R << 16);

                        }
                        if (temp.ContainsKey(value))
                            temp.Remove(value);                       
                        temp.Add(value, i);
                    }
                    end = end + DistributeArea;
                    start = start + DistributeArea;
                }
            }           
        }

        /// <summary>
        /// Thread-pool worker for one chunk: it assigns each pixel in the chunk's rows to its
        /// nearest centroid, adds the pixel to that cluster's sums, then signals the chunk's event.
        /// </summary>
        private void Distribute(Object obj)
        {
            PixelChunkJob lp = (PixelChunkJob)obj;            
            
            AutoResetEvent e = (AutoResetEvent)lp.doneSignal;
            for (int k = 0; k < lp.pixelIndices.Length; k++)
            {
                int i = lp.pixelIndices[k];
                for (int j = 0; j < pixels[i].Length; j++)
                {
                    try { 
                    Pixel PixelColor = pixels[i][j];
                    int key = PixelColor.B + (PixelColor.G << 8) + (PixelColor.R << 16);
                    bool cached;
                    // Only the lookup is locked; the distance search below runs unlocked, so two
                    // workers may both compute the same new colour.
                    lock (this)
                    {
                        cached = colorCache.ContainsKey(key);
                    }
                    if (!cached)
                    {
                       
                        // Starts above the largest possible Chebyshev distance of 255, so the
                        // first cluster is always accepted; because of <=, a tie goes to the later
                        // cluster index.
                        double  TempDistance = 257;
                        for (int m = 0; m < clusters.Length; m++)
                        {                                           
                            double  dis = ChebyshevDistance(PixelColor, clusters[m].CentroSuperColor);
                            if (dis <= TempDistance)
                            {
                                TempDistance = dis;                              
                                pixels[i][j].Belong = m;                                   
                            }
                        }
                   
                        // Cluster sums and the cache are shared across workers, so both are
                        // updated under the same lock.
                        lock (this)
                        {
                            int value = pixels[i][j].Belong;
                            clusters[value].SumB = clusters[value].SumB + PixelColor.B;
                            clusters[value].SumG = clusters[value].SumG + PixelColor.G;
                            clusters[value].SumR = clusters[value].SumR + PixelColor.R;
                            clusters[value].SameItemCount = clusters[value].SameItemCount + 1;

                            // Checked again under the lock, since another thread may have cached
                            // the same colour after the first check.
                            if (!colorCache.ContainsKey(key))
                                colorCache.Add(key, pixels[i][j].Belong);
                        }
                    }
                    else
                    {                      
                        // For a cached colour, the stored cluster index is reused without a
                        // distance search, and the pixel is still added to that cluster's totals.
                        lock (this)
                        {
                            int temp = colorCache[key];
                            pixels[i][j].Belong = temp;
                            clusters[temp].SumB += PixelColor.B;
                            clusters[temp].SumG += PixelColor.G;
                            clusters[temp].SumR += PixelColor.R;
                            clusters[temp].SameItemCount++;
                        }
                    }
                    }
                    catch (Exception ) { }
                }
            }
            // Set once all of the chunk's rows are processed; WaitAll blocks until this is
            // signalled.
            e.Set();
        }

        /// <summary>
        /// Queues one work item per chunk, each with its own unsignalled AutoResetEvent, and
        /// returns without waiting.
        /// </summary>
        private void MultiCalculateSuperColorWawe(int height)
        {
            doneSignals = new WaitHandle[chunks.Count];

            for (int i = 0; i < chunks.Count; i++)
            {
                doneSignals[i] = new AutoResetEvent(false);

                PixelChunkJob lp = new PixelChunkJob(chunks[i], doneSignals[i]);
                ThreadPool.QueueUserWorkItem(new WaitCallback(Distribute), lp);
            }
        }

        /// <summary>
        /// Moves each centroid to the mean colour of its members, truncated toward zero. Example:
        /// SumR 301 over 3 pixels gives R 100. An empty cluster divides by 1 instead of 0, so its
        /// centroid takes its sums, which are 0 if it never gained a member.
        /// </summary>
        private void ReSetSuperColor()
        {
            for (int i = 0; i < clusters.Length; i++)
            {
                int count = clusters[i].SameItemCount == 0 ? 1 : clusters[i].SameItemCount;
                clusters[i].CentroSuperColor.R = (int)(clusters[i].SumR / count);
                clusters[i].CentroSuperColor.G = (int)(clusters[i].SumG / count);
                clusters[i].CentroSuperColor.B = (int)(clusters[i].SumB / count);
            }
        
        }

        /// <summary>
        /// Each pass dispatches all chunks and waits for every one before averaging, so the
        /// centroids do not change while workers read them.
        /// </summary>
        private void Get(int height)
        {            
            while (Iterative != 0)
            {
                MultiCalculateSuperColorWawe(height);
                WaitAll(doneSignals);
                if (clusters.Length != 2)
                {
                    ReSetSuperColor();
                }
                Iterative = Iterative - 1;
            }
        }

        /// <summary>
        /// WaitHandle.WaitAll on several handles is not supported on an STA thread such as a
        /// Windows Forms UI thread, so there each handle is waited on in turn. The outcome is the
        /// same, since every handle must be signalled before the method returns.
        /// </summary>
        private void WaitAll(WaitHandle[] whs)
        {
            if (Thread.CurrentThread.ApartmentState == ApartmentState.STA)
            {
                foreach (WaitHandle wh in whs)
                {
                    WaitHandle[] switcher = new WaitHandle[1];
                    switcher[0] = wh;
                    WaitHandle.WaitAny(switcher); 
                }
            }
            else
            {
                WaitHandle.WaitAll(whs); 
            }
        }
        

        /// <summary>
        /// Bytes per pixel of the data ReadBitmap will see: 3 for 24-bit input and also for 32-bit
        /// input, which is converted to 24-bit before reading.
        /// </summary>
        int PixelSizeByte(PixelFormat format)
        {
            switch (format)
            {
              
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                    return 3;                  
                default:
                    break;
            }
            throw new ApplicationException("Only 24bit colors supported now");
        }

        /// <summary>
        /// Copies a 32-bit bitmap into a new 24-bit one row by row, keeping the first three bytes
        /// of every four (blue, green, red in GDI+ memory order) and dropping the fourth.
        /// </summary>
        Bitmap Convert32To24(Bitmap source)
        {
            int width = source.Width;
            int height = source.Height;
            BitmapData data32 = source.LockBits(new Rectangle(0, 0, width, height),
                                                                        ImageLockMode.ReadOnly, source.PixelFormat);
            Bitmap target = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData dataTarget = target.LockBits(new Rectangle(0, 0, width, height),
                                                                        ImageLockMode.ReadWrite, target.PixelFormat);
            
            IntPtr SourcePtr = data32.Scan0;
            long addr = SourcePtr.ToInt64();
            long destAddr = dataTarget.Scan0.ToInt64();
            
            for (int y = 0; y < height; y++)
            { 
                byte[] theRow32 = new byte[width * 4];
                // Rows are addressed by Stride because each row in memory may be padded beyond
                // width times the pixel size.
                IntPtr theRowAddress32 = new IntPtr(addr + Convert.ToInt32( y * data32.Stride));
                Marshal.Copy(theRowAddress32, theRow32, 0, width * (4));
                byte[] theRow24 = new byte[(width * 3)];
                int index = 0;
                for (int i = 0; i < theRow32.Length / 4; i++)
                {
                    theRow24[index++] = theRow32[i * 4];
                    theRow24[index++] = theRow32[(i * 4) + 1];
                    theRow24[index++] = theRow32[(i * 4) + 2];
                }
                
                IntPtr theTargetAddr = new IntPtr(destAddr + Convert.ToInt32(y * dataTarget.Stride));
                Marshal.Copy(theRow24, 0, theTargetAddr, theRow24.Length);
            }
            // Both bitmaps are unlocked so the caller can lock the returned one again.
            source.UnlockBits(data32);
            target.UnlockBits(dataTarget);
            return target;
        }

        /// <summary>
        /// Reads locked 24-bit data into one Pixel array per row, taking bytes in blue, green, red
        /// order. Example: width 10 reads 30 bytes per row from a 32-byte stride, skipping the
        /// padding.
        /// </summary>
        private List<Pixel[]> ReadBitmap(BitmapData data, int PixelSize, int width, int height)
        {
            IntPtr scan0 = data.Scan0;
            long data2 = scan0.ToInt64();
            List<Pixel[]> Buffer = new List<Pixel[]>();
            int i;
            for (i = 0; i < height; i++)
            {
                byte[] theRow = new byte[width * PixelSize];
                IntPtr theRowAddress = new IntPtr(data2 + Convert.ToInt32(i * data.Stride));
                Marshal.Copy(theRowAddress, theRow, 0, width * PixelSize);
               
                Pixel[] newRow = new Pixel[width];
                int j;
                for (j = 0; j < theRow.Length / 3; j++)
                {
                    newRow[j] = new Pixel();
                    newRow[j].B = theRow[3 * j];
                    newRow[j].G = theRow[3 * j + 1];
                    newRow[j].R = theRow[3 * j + 2];
                }
                Buffer.Add(newRow);
            }
            return Buffer;
        }           
       
        /// <summary>
        /// Packs each pixel's cluster index into the locked output rows; the branch is chosen by
        /// the cluster count, which matches the output pixel format.
        /// </summary>
        private void WriteBitmap(BitmapData data, int width, int height)
        {
            IntPtr scan0 = data.Scan0;
            long address = scan0.ToInt64();
            int i;

            // 8 bits per pixel: one byte per pixel, holding its index 0 to 255.
            if (clusters.Length == 256)
            {
                int lineLong = pixels[0].Length;
                for (i = 0; i < height; i++)
                {
                    byte[] theRow = new byte[lineLong];
                    IntPtr theRowAddress = new IntPtr(address + Convert.ToInt32(i * data.Stride));
                    int j;
                    for (j = 0; j < pixels[i].Length; j++)
                    {
                        theRow[j] = (byte)(pixels[i][j].Belong);
                    }
                   
                    Marshal.Copy(theRow, 0, theRowAddress, theRow.Length);
                }               
            }
            else if (clusters.Length == 16)
            {
                // 4 bits per pixel: two indices per byte, with the left pixel in the high nibble.
                // Example: width 5 gives 3 bytes, the last holding pixel 4 in its high nibble and
                // 0 in its low one.
                int lineLong = (pixels[0].Length % 2 == 0) ? pixels[0].Length / 2 : pixels[0].Length / 2 + 1;
                int j;
                for (j = 0; j < height; j++)
                {
                    byte[] theRow = new byte[lineLong];
                    IntPtr theRowAddress = new IntPtr(address + Convert.ToInt32(j * data.Stride));
                    for (i = 0; i < pixels[j].Length / 2; i++)
                    {
                        byte temp = (byte)((byte)pixels[j][2 * i].Belong << 4);
                        temp += (byte)pixels[j][2 * i + 1].Belong;
                        theRow[i] = temp;
                    }
                    if (pixels[j].Length % 2 != 0)
                    {
                        theRow[theRow.Length - 1] = (byte)((byte)pixels[j][(pixels[j].Length >> 1) << 1].Belong << 4);                        
                    }                    
                    Marshal.Copy(theRow, 0, theRowAddress, theRow.Length);
                }              
            }
            else if (clusters.Length == 2)
            {
                // 1 bit per pixel: eight indices per byte, with the leftmost pixel in the most
                // significant bit; Belong is 0 or 1 here.
                int lineLong = ((pixels[0].Length & 7) == 0) ? (pixels[0].Length >> 3) : (pixels[0].Length >> 3) + 1;
                int j;
                for (j = 0; j < height; j++)
                {
                    byte[] theRow = new byte[lineLong];
                    IntPtr theRowAddress = new IntPtr(address + Convert.ToInt32(j * data.Stride));
                    for (i = 0; i < pixels[j].Length >> 3; i++)
                    {
                        int temp = pixels[j][(i << 3)].Belong;
                        int k;
                        for (k = 1; k < 8; k++)
                            temp = (temp << 1) | pixels[j][8 * i+k].Belong;
                        theRow[i] = (byte)temp;                       
                    }
                    // Leftover pixels are packed, then shifted into the top bits. Example: width
                    // 10 leaves 2 pixels; Belong 1 and 0 give binary 10, which shifted left by 6
                    // becomes 0x80.
                    if ((pixels[j].Length & 7) != 0)
                    {
                        //处理最后一个
                        int count = pixels[j].Length & 7;
                        int count1 = pixels[j].Length >> 3 << 3;
                        int temp = pixels[j][count1].Belong;
                        int k;
                        for (k = 1; k < count; k++)
                            temp = (temp << 1) | pixels[j][count1+k].Belong;
                        if ((8 - count) != 0)
                            temp <<= (8 - count);
                        theRow[theRow.Length - 1] = (byte)temp;
                    }                   
                    Marshal.Copy(theRow, 0, theRowAddress, theRow.Length );
                }              
            }
        }

        /// <summary>
        /// Straight-line RGB distance, rounded down to an int.
        /// </summary>
        private int EuclideanDistance(Pixel PixelColor, Pixel CentroSuperColor) {
            int sum = (PixelColor.R - CentroSuperColor.R)*(PixelColor.R - CentroSuperColor.R) + (PixelColor.G - CentroSuperColor.G)*(PixelColor.G - CentroSuperColor.G) + (PixelColor.B - CentroSuperColor.B)*(PixelColor.B - CentroSuperColor.B);
            int dis = (int)Math.Sqrt(sum );
            return dis;            
        }

        /// <summary>
        /// Largest absolute difference over the three channels, from 0 to 255. Example: (R10, G20,
        /// B30) against (R15, G40, B25) gives differences 5, 20 and 5, so the distance is 20.
        /// </summary>
        private int ChebyshevDistance(Pixel PixelColor, Pixel CentroSuperColor)
        {
            int disB = Math.Abs(PixelColor.B - CentroSuperColor.B);
            int disG = Math.Abs(PixelColor.G - CentroSuperColor.G);
            int disR = Math.Abs(PixelColor.R - CentroSuperColor.R);
            int dis = disB > disG ? disB : disG;
            dis = dis > disR ? dis : disR;
            return dis;
        }

        /// <summary>
        /// Clears every per-call field and sets one pass, a fresh chunk list and a fresh colour
        /// cache, so an earlier call on this instance does not affect the next.
        /// </summary>
        private void Init() {
            ClusterCount = 0;
            Iterative = 1;
            pixels = null;
            clusters = null;
            doneSignals = null;
            chunks = new List<int[]>();
            colorCache = new Dictionary<int, int>();
        }

      

        /// <summary>
        /// Work item state: the row indices one worker processes and the event it sets when done.
        /// </summary>
        internal class PixelChunkJob
        {
            internal int[] pixelIndices;           
            internal WaitHandle doneSignal;
            internal PixelChunkJob(int[] pixelIndices, WaitHandle doneSignal) {
                this.pixelIndices = pixelIndices;
                this.doneSignal = doneSignal ;               
            }
        }

        /// <summary>
        /// One colour plus the index of its cluster; Belong is -1 until a worker assigns it.
        /// </summary>
        private class Pixel
        {
            private int b;
            private int r;
            private int g;
            private int a;
            private int sum;         
          
            public int ArgbSum { get { return sum; } set { sum = value; } }
            public int B { get { return b; } set { b = value; } }
            public int G { get { return g; } set { g = value; } }
            public int R { get { return r; } set { r = value; } }
            public int Belong { get { return belong; } set { belong = value; } }
            public int A { get { return a; } set { a = value; } }
            private int belong = -1;
        }

        /// <summary>
        /// Centroid plus running per-channel sums and a member count, used for averaging. The sums
        /// are long because an int total would overflow past about 8.4 million pixels of value 255.
        /// </summary>
        private class Cluster
        {
            private long sumR;
            private long sumG;
            private long sumB;
            private int count;
            private Pixel centroSuperColor = new Pixel();

            internal Cluster() {
            }
            public long SumR { get { return sumR; } set { sumR = value; } }
            public long SumG { get { return sumG; } set { sumG = value; } }
            public long SumB { get { return sumB; } set { sumB = value; } }

            public int SameItemCount { get { return count; } set { count = value; } }
            public Pixel CentroSuperColor { get { return centroSuperColor; } set { centroSuperColor = value; } }
        }    
    }
}
