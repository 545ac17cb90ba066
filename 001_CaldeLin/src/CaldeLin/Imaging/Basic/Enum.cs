namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// This enumeration specifies the color mode.
    /// </summary>
    public enum ColorType
    {
        /// <summary>
        /// undefined.
        /// </summary>
        Undefine = 0,
        /// <summary>
        /// Monochrome. It is black and white without halftone.
        /// </summary>
        Monochrome = 1,
        /// <summary>
        /// Gray only black and white and gray.
        /// </summary>
        Gray = 2,
        /// <summary>
        /// Full color
        /// </summary>
        Color = 3
    }

    /// <summary>
    /// This enumeration specifies the type of context.
    /// </summary>
    public enum ContextType
    {
        /// <summary>
        /// Invalid Type. 
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// Context type undefined
        /// </summary>
        UNDEF = 0,
        /// <summary>
        /// Context type BMP
        /// </summary>
        BMP = 1,
        /// <summary>
        /// Context type SVG
        /// </summary>
        SVG = 2,
        /// <summary>
        /// Context type XPS
        /// </summary>
        XPS = 3,
        /// <summary>
        /// Context type TIFF
        /// </summary>
        TIFF = 4,
        /// <summary>
        /// Context type PDF
        /// </summary>
        PDF = 5,
        /// <summary>
        /// Context type DOCX
        /// </summary>
        DOCX = 6,
        /// <summary>
        /// Context type HTML
        /// </summary>
        HTML = 7,
        /// <summary>
        /// Context type MAX
        /// </summary>
        MAX = 8
    }

    /// <summary>
    /// This enumeration specifies the type of document.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// Invalid type.
        /// </summary>
        INVALID = -1,
        /// <summary>
        /// Document type undefined
        /// </summary>
        UNDEF = 0,
        /// <summary>
        /// Document type TIFF
        /// </summary>
        TIFF = 1,
        /// <summary>
        /// Document type PDF
        /// </summary>
        PDF = 2,
        /// <summary>
        /// Document type DOCX
        /// </summary>
        DOCX = 3,
        /// <summary>
        /// Document type XLSX
        /// </summary>
        XLSX = 4,
        /// <summary>
        /// Document type PPTX
        /// </summary>
        PPTX = 5,
        /// <summary>
        /// Document type DICOM
        /// </summary>
        DICOM = 6,
        /// <summary>
        /// Document type JBIG2
        /// </summary>
        JBIG2 = 7,
        /// <summary>
        /// Document type DOCM
        /// </summary>
        DOCM = 8,
        /// <summary>
        /// Document type DOTM
        /// </summary>
        DOTM = 9,
        /// <summary>
        /// Document type DOTX
        /// </summary>
        DOTX = 10,
        /// <summary>
        /// Document type XLSM
        /// </summary>
        XLSM = 11,
        /// <summary>
        /// Document type XLTX
        /// </summary>
        XLTX = 12,
        /// <summary>
        /// Document type POTM
        /// </summary>
        POTM = 13,
        /// <summary>
        /// Document type POTX
        /// </summary>
        POTX = 14,
        /// <summary>
        /// Document type PPSM
        /// </summary>
        PPSM = 15,
        /// <summary>
        /// Document type PPSX
        /// </summary>
        PPSX = 16,
        /// <summary>
        /// Document type PPTM
        /// </summary>
        PPTM = 17,
        /// <summary>
        /// Document type DOC
        /// </summary>
        DOC = 18,
        /// <summary>
        /// Document type XLS
        /// </summary>
        XLS = 19,
        /// <summary>
        /// Document type PPT
        /// </summary>
        PPT = 20,
        /// <summary>
        /// Document type TXT
        /// </summary>
        TXT = 21,
        /// <summary>
        /// Document type PPS
        /// </summary>
        PPS = 22,
        /// <summary>
        /// Document type ODT
        /// </summary>
        ODT = 23,
        /// <summary>
        /// Document type ODS
        /// </summary>
        ODS = 24,
        /// <summary>
        /// Document type ODP
        /// </summary>
        ODP = 25,
        /// <summary>
        /// Document type CSV
        /// </summary>
        CSV = 26,
        /// <summary>
        /// Document type OTT
        /// </summary>
        OTT = 27,
        /// <summary>
        /// Document type OTS
        /// </summary>
        OTS = 28,
        /// <summary>
        /// Document type OTP
        /// </summary>
        OTP = 29,
        /// <summary>
        /// Document type HTML
        /// </summary>
        HTML = 30,
        /// <summary>
        /// Document type RTF
        /// </summary>
        RTF = 31,

        /// <summary>
        /// Document type MAX
        /// </summary>
        MAX = 255
    }

    /// <summary>
    /// This enumeration specifies the type of PNG filtering method.
    /// </summary> 
    public enum FilterPNG
    {
        /// <summary>
        /// None
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Subtracts the byte a bytes to its left.
        /// </summary>
        SUB,
        /// <summary>
        /// Subtracts the byte b bytes above it.
        /// </summary>
        UP,
        /// <summary>
        /// Subtracts the floor of the average of a and b.
        /// </summary>
        Average,
        /// <summary>
        /// Subtracts a Paeth function of a,b,c.
        /// </summary>
        PAETH
    };

    /// <summary>
    /// This enumeration specifies the type of image compression. 
    /// </summary>
    public enum ImageCompress
    {
        /// <summary>
        /// Every member here has an explicit value, so adding a new member anywhere leaves the
        /// existing numbers unchanged.
        /// </summary>
        UNDEF = 0,
        /// <summary>
        /// FLATE and Deflate are separate members with different values, so a switch or equality
        /// test treats them as distinct cases.
        /// </summary>
        FLATE = 1,
        LZW = 2,
        CCITT = 3,
        DCT = 4,
        ///<summary>
        /// Uncompressed (raw) large images are put into a single PDF OBJECT, with filters applied as appropriate.
        /// </summary>
        Uncompressed = 5,
        ///<summary>
        /// 1D single If the /CCITTFaxDecode filter, table 9.2, is used to compress samples the CCITT facsimile standard Recommendation T.4 one-dimensional encoding (also called Modified Huffman encoding) is used
        /// </summary>
        CCITT1D = 6,
        ///<summary>
        /// According to the dictionary /CCITTFaxDecode for images to be compressed with ccitt G3_1D, K bigger than 0
        /// </summary>
        Group3Fax = 7,
        ///<summary>
        /// According to the dictionary /CCITTFaxDecode for images to be compressed with ccitt G3_2D, K smaller than 0
        /// </summary>
        Group4Fax = 8,
        /// <summary>
        /// JPEG_old and JPEG are likewise two distinct values.
        /// </summary>
        JPEG_old = 9,
        JPEG = 10,
        Deflate = 11,
        JBIG85 = 12,
        JBIG43 = 13,
        PackBits = 14,
        /// <summary>
        /// MAX is PackBits plus one, so the values below MAX cover every compression member.
        /// </summary>
        MAX = 15
    }

    /// <summary>
    /// This enumeration specifies the type of image.
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// INVALID is the only negative value. UNDEF is zero, which is also what an unassigned
        /// field of this type holds.
        /// </summary>
        INVALID = -1,

        UNDEF = 0,

        AI = 1,

        BMP = 2,

        DCM = 3,

        DIB = 4,

        DICOM = 5,

        DNG = 6,

        DOT = 7,

        DPS = 8,

        DPX = 9,

        EMF = 10,

        /// <summary>
        /// Fax is the only ansi standard method of communicating textual messages via a telephone communication path using a single page format
        /// </summary>
        FAX = 11,

        FPX = 12,

        GIF = 13,

        HDR = 14,

        HTML = 15,

        ICON = 16,

        J2C = 17,

        J2K = 18,

        JBIG = 19,

        JBIG2 = 20,

        JP2 = 21,

        JPEG = 22,

        JPEG2000 = 23,

        /// <summary>
        /// The numbering skips 24 before JPT, and later 27, 47, 55 and 56. Stepping by one from
        /// UNDEF to MAX therefore reaches values that have no member.
        /// </summary>
        JPT = 25,

        MAC = 26,

        MPEG = 28,

        PBM = 29,

        PCL = 30,

        PCX = 31,

        PDF = 32,

        PGM = 33,

        PICT = 34,

        PNG = 35,

        PNM = 36,

        PPM = 37,

        PS = 38,

        PSD = 39,

        RAW = 40,

        RLE = 41,

        SVG = 42,

        TGA = 43,

        TIFF = 44,

        TTF = 45,

        TXT = 46,

        URL = 48,

        WBMP = 49,

        WEBP = 50,

        WMF = 51,

        XBM = 52,

        XPM = 53,

        XPS = 54,

        /// <summary>
        /// MAX sits above the highest member. Enum.IsDefined tells a real member from a gap below
        /// it.
        /// </summary>
        MAX = 57
    }

    /// <summary>
    /// The first named value is SVG at zero, so it is also the default value. ASP and HTML follow
    /// as 1 and 2.
    /// </summary>
    public enum RelativeType
    {
        /// <summary>
        /// Unlike the other enums here, zero means SVG and not an undefined value; only INVALID
        /// marks a bad value.
        /// </summary>
        INVALID = -1,
        SVG = 0,
        ASP,
        HTML,
        /// <summary>
        /// MAX is 10, which leaves 3 to 9 without members.
        /// </summary>
        MAX = 10
    }

    /// <summary>
    /// This enumeration specifies stretch. 
    /// </summary>
    public enum TransformType
    {
        /// <summary>
        /// stretch
        /// </summary>
        FitToArea,
        /// <summary>
        /// context is cropped.
        /// </summary>
        Cropping
    }

    /// <summary>
    /// This enumeration specifies the unit of measure. 
    /// </summary>
    public enum UnitOfMeasure
    {
        /// <summary>
        /// Pixel
        /// </summary>
        PIXEL,
        /// <summary>
        /// inches
        /// </summary>
        INCH,
        /// <summary>
        /// centimeter
        /// </summary>
        CM
    }
}
