using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Raster.Core;
using Codecs;

namespace CaldeLin.Imaging.Raster.Codec
{
    /// <summary>
    /// A decoder of one of the plain raster formats, which reads through its format's reader.
    /// These formats carry no metadata.
    /// </summary>
    public abstract class RasterFileDecoder : ImageDecoder
    {
        private readonly Func<FileIOMgr, REImage> read;

        internal RasterFileDecoder(string name, Func<FileIOMgr, REImage> read)
            : base(name)
        {
            this.read = read;
        }

        public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
        {
            return read(fileIOMgr);
        }

        /// <summary>
        /// The method is not supported for this format.
        /// </summary>
        public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
        {
            throw new FeatureNotSupportException("The method or operation is not supported for " + GetName() + ".");
        }

        /// <summary>
        /// The method is not supported for this format.
        /// </summary>
        public override string GetXMPMetadata(FileIOMgr fileIOMgr)
        {
            throw new FeatureNotSupportException("The method or operation is not supported for " + GetName() + ".");
        }
    }

    /// <summary>
    /// An encoder of one of the plain raster formats, which writes through its format's writer.
    /// </summary>
    public abstract class RasterFileEncoder : ImageEncoder
    {
        private readonly Action<BaseImage, FileIOMgr> write;

        internal RasterFileEncoder(string name, Action<BaseImage, FileIOMgr> write)
            : base(name)
        {
            this.write = write;
        }

        public override void EncodeImage(BaseImage image, FileIOMgr fileIOMgr)
        {
            write(BottomUp(image), fileIOMgr);
        }

        /// <summary>
        /// The writers take rows bottom-up and padded to 4 bytes, as images hold them by default;
        /// an image stored otherwise, such as a decoded GIF, is copied into that layout first.
        /// </summary>
        private static BaseImage BottomUp(BaseImage image)
        {
            REImage raster = image as REImage;
            if (raster == null || (raster.UpsideDown && raster.RowPadding))
                return image;
            REImage copy = new REImage(raster.Width, raster.Height, raster.GetImageMode(), null, raster.GetColorPalette());
            copy.UpdateResolution(raster.GetResolutionHori(), raster.GetResolutionVert());
            byte[] row = new byte[Math.Max(raster.RowStride, copy.RowStride)];
            for (int r = 0; r < raster.Height; r++)
            {
                raster.GetImageData(row, r, raster.RowStride);
                copy.SetImageData(row, r, copy.RowStride);
            }
            return copy;
        }
    }


    /// <summary>
    /// PBM Decoder
    /// </summary>
    public class PBMDecoder : RasterFileDecoder
    {
        public PBMDecoder() : base("PBMDecoder", PbmBitReader.Read) { }
    }

    /// <summary>
    /// PBM Encoder
    /// </summary>
    public class PBMEncoder : RasterFileEncoder
    {
        public PBMEncoder() : base("PBMEncoder", PbmBitWriter.Write) { }
    }

    /// <summary>
    /// PGM Decoder
    /// </summary>
    public class PGMDecoder : RasterFileDecoder
    {
        public PGMDecoder() : base("PGMDecoder", PgmReader.Read) { }
    }

    /// <summary>
    /// PGM Encoder
    /// </summary>
    public class PGMEncoder : RasterFileEncoder
    {
        public PGMEncoder() : base("PGMEncoder", PgmWriter.Write) { }
    }

    /// <summary>
    /// PPM Decoder
    /// </summary>
    public class PPMDecoder : RasterFileDecoder
    {
        public PPMDecoder() : base("PPMDecoder", PpmReader.Read) { }
    }

    /// <summary>
    /// PPM Encoder
    /// </summary>
    public class PPMEncoder : RasterFileEncoder
    {
        public PPMEncoder() : base("PPMEncoder", PpmWriter.Write) { }
    }

    /// <summary>
    /// XBM Decoder
    /// </summary>
    public class XBMDecoder : RasterFileDecoder
    {
        public XBMDecoder() : base("XBMDecoder", XbmReader.Read) { }
    }

    /// <summary>
    /// XBM Encoder
    /// </summary>
    public class XBMEncoder : RasterFileEncoder
    {
        public XBMEncoder() : base("XBMEncoder", XbmWriter.Write) { }
    }

    /// <summary>
    /// XPM Decoder
    /// </summary>
    public class XPMDecoder : RasterFileDecoder
    {
        public XPMDecoder() : base("XPMDecoder", XpmReader.Read) { }
    }

    /// <summary>
    /// XPM Encoder
    /// </summary>
    public class XPMEncoder : RasterFileEncoder
    {
        public XPMEncoder() : base("XPMEncoder", XpmWriter.Write) { }
    }
}
