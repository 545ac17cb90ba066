using System;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The ImageOutputOption class is the use to specify parameter when conver PDF page to image.
    /// </summary>
    public class ImageOutputOption
    {
        /// <summary>
        /// Specifies the image format when convert pdf page to image.
        /// </summary>
        public ImageType Type
        {
            get { return type; }
            set { this.type = value; }
        }
        private ImageType type;
        /// <summary>
        /// Specifies the compression format when convert pdf page to image.
        /// </summary>
        public ImageCompress Compression
        {
            get { return compression; }
            set { this.compression = value; }
        }
        private ImageCompress compression;
        /// <summary>
        /// Specifies the zoom value of the page.(exp: zoomValue 100 = original size,50 = 50% of orignal size) when convert pdf page to image.
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }
        /// <summary>
        /// Zoom defaults to 1.0, while the summary describes 100 as original size; the scale a
        /// renderer expects is not fixed here.
        /// </summary>
        float zoom = 1.0F;
        /// <summary>
        /// Specifies the color format when convert pdf page to image.
        /// </summary>
        public ColorType Color
        {
            get { return colorType; }
            set { this.colorType = value; }
        }
        private ColorType colorType;
        /// <summary>
        /// Specifies the resolution when convert pdf page to image.
        /// </summary>
        public float Resolution
        {
            get { return resolution; }
            set { this.resolution = value; }
        }
        /// <summary>
        /// -1 marks the resolution as not set.
        /// </summary>
        private float resolution=-1f;
        /// <summary>
        /// Specifies the vertical resolution when convert pdf page to image.
        /// </summary>
        public float ResolutionY
        {
            get { return resolutionY; }
            set { this.resolutionY = value; }
        }
        /// <summary>
        /// -1 marks the vertical resolution as not set.
        /// </summary>
        private float resolutionY = -1f;
        /// <summary>
        /// Specifies the horizontal resolution when convert pdf page to image.
        /// </summary>
        public float ResolutionX
        {
            get { return resolutionX; }
            set { this.resolutionX = value; }
        }
        private float resolutionX = -1f;
        /// <summary>
        /// Specifies whether JPEG interlacing is Enabled or not when convert pdf page to image.
        /// </summary>
        public bool JpegProgressive
        {
            get { return jpegProgressive; }
            set { this.jpegProgressive = value; }
        }
        private bool jpegProgressive;
        /// <summary>
        /// Specifies the JPEG quality level when convert pdf page to image.
        /// Value range from 0 to 100.Default value is 100.
        /// This modifies the compression factor, or Quality attribute, used when capturing JPEG images. Valid values lie between 0 and 100, with 100 being the best. The default value is 100.
        /// </summary>
        public int JpegQualityLevel
        {
            get { return jpegQualityLevel; }
            set { this.jpegQualityLevel = value; }
        }
        /// <summary>
        /// Quality defaults to the highest level, 100; values outside 0 to 100 are not checked
        /// here.
        /// </summary>
        private int jpegQualityLevel = 100;
        /// <summary>
        /// Specifies whether PNG interlacing is Enabled or not when convert pdf page to image.
        /// </summary>
        public bool PngInterlance
        {
            get { return pngInterlance; }
            set { this.pngInterlance = value; }
        }
        private bool pngInterlance;
        /// <summary>
        /// Specifies the PNG filter Option when convert pdf page to image.
        /// When TIFF native parameter is set, FlateDefaultFilter Auto determines the best filter to use, based on the image content and Color Type. This is the default parameter.
        /// Select a FlateDefaultFilter setting to determine the filter used when saving PNG images.  0 - 4 decides the filter type as None, Sub, Up, Average, and Path. 
        /// The selected filter is applied to all image rows.  5 - PNG filters are chosen on a row-by-row basis.
        /// </summary>
        public FilterPNG PngFilter
        {
            get { return pngFilter; }
            set { this.pngFilter = value; }
        }
        private FilterPNG pngFilter;
        /// <summary>
        /// Specifies the Jpeg2000 Codec DefaultBlocking sizes when convert pdf page to image.
        /// NOTE: The PBox must contain at least 1 precinct, but can have fewer.If you wish to use more than the default active bands, or write a larger image, you must increase the DefaultBlocking parameters. The smallest precinct created for any image size is 64x64. Any precinct created smaller than 64x64 can corrupt the output. Also, larger precincts can be beneficial to overall compression. On small images, you may need to adjust these values to get the smallest file and maintain image quality.
        /// </summary>
        public int Jp2BlockSize
        {
            get { return jp2BlockSize; }
            set { this.jp2BlockSize = value; }
        }
        /// <summary>
        /// -1 marks the block size as not set.
        /// </summary>
        private int jp2BlockSize = -1;
        /// <summary>
        /// Specifies the Jpeg2000 Quality parameters when convert pdf page to image.
        /// CompressionRate. Determines the Image compression rate when using the LuraTech JPEG2000 Codec. For example, to specify a compression rate of 12:1, specify 12.
        /// A value of 12 allows the compression engine to determine the best bitrate to meet that desired compression level. Increasing this value decreases the required file size.
        /// </summary>
        public int Jp2CompressRate
        {
            get { return jp2CompressRate; }
            set { this.jp2CompressRate = value; }
        }
        /// <summary>
        /// -1 marks the compression rate as not set; a value such as 12 asks for roughly 12:1.
        /// </summary>
        private int jp2CompressRate = -1;
    }
}
