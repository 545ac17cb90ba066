/*
 * Decodes a JBIG stream into a monochrome REImage. DecodeImage reads the whole input into one byte
 * array and hands it to DecodeWithJbigDecLib. That method runs the JbigInterop decoder on a fresh
 * CodecState and reads width, height and plane 0 back from that same state. The plane is copied
 * row by row into a new buffer with the row order reversed, each row padded to a multiple of 4
 * bytes and every bit inverted. Decoder errors and exceptions both end in a null result, and the
 * metadata methods always throw.
 */
using System;
using CodecCallbacks;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.IO;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Raster.Core;
using CaldeLin.Imaging.Basic.PlugIn;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// The image decoder for JBIG image.
    /// </summary>
    public class JBIGDecoder : ImageDecoder
    {
        internal const string JbigDecoderName = "JBGDecoder";
        public JBIGDecoder()
            : base(JbigDecoderName)
        {
        }
        public override BaseImage DecodeImage(FileIOMgr fileIOMgr)
        {
            // The buffer is sized to the whole stream, and reading starts at position 0 wherever
            // the stream was left.
            byte[] data = new byte[fileIOMgr.Length];
            fileIOMgr.SeekBegin(0);
            fileIOMgr.ReadBytes(data, 0, data.Length);
            try
            {
                return DecodeWithJbigDecLib(data);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Runs the same init-then-decode sequence as DecodeWithJbigDecLib but returns plane 0
        /// unconverted, or null when the result code is rejected or the plane is empty.
        /// </summary>
        private byte[] DecodeToBuffer(byte[] data)
        {
            CodecState context = new CodecState();
            JbigInterop.jbg_kit_init_for_decode(context);
            int xy = 0;
            int decodeResult = JbigInterop.decode_jbg(context, data, data.Length, out xy);

            if(decodeResult != 16 && decodeResult != 0)
            {
                return null;
            }

            byte[] decodeBuf = JbigInterop.jbg_kit_buf_get_pointer(context, 0);
            if(decodeBuf == null || decodeBuf.Length == 0)
            {
                return null;
            }
            return decodeBuf;
        }
        private REImage DecodeWithJbigDecLib(byte[] data)
        {
            // context
            CodecState context = new CodecState();
            JbigInterop.jbg_kit_init_for_decode(context);

            int xy = 0;
            int decodeResult = JbigInterop.decode_jbg(context, data, data.Length, out xy);
            // Any result other than 0 or 16 returns null before the context is asked for size or
            // data.
            if(decodeResult != 16 && decodeResult != 0)
            {
                return null;
            }

            try
            {
                ulong width = JbigInterop.jbg_kit_get_width(context);
                ulong height = JbigInterop.jbg_kit_get_height(context);
                byte[] pixData = null;
                
                // for 1 bpp, the scan line is 4 bytes aligned
                byte[] rawData = JbigInterop.jbg_kit_buf_get_pointer(context, 0);
                // The row length comes from the plane size, not from the width. A 300-byte plane
                // with height 100 gives 3 bytes per row, padded to 4 in the destination, and
                // destination row 0 takes source row 99. A height of 0 makes this division throw,
                // and the catch below turns that into null.
                int srcRowStride = rawData.Length / (int)height;
                int dstRowStride = (srcRowStride + 3) / 4 * 4;
                pixData = new byte[dstRowStride * (int)height];
                for(int iRow = 0; iRow < (int)height; iRow ++)
                {
                    for(int i = 0; i < srcRowStride; i ++)
                    {
                        // XOR with 0xFF flips all 8 bits of each copied byte; the padding bytes
                        // keep the zero of the new array.
                        pixData[dstRowStride * iRow + i] = (byte)(rawData[srcRowStride * ((int)height - iRow - 1) + i] ^ 0xFF);
                    }
                }

                return new REImage((int)width, (int)height, ImageMode.Monochrome, pixData);
            }
            catch(Exception ex)
            {
            }

            return null;
        }

        public override BaseMetadata GetMetadata(FileIOMgr fileIOMgr)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string GetXMPMetadata(FileIOMgr fileIOMgr)
        {
            throw new Exception("The method or operation is not implemented.");
        }

    }
}
