using System;
using System.Runtime.InteropServices;
using CaldeLin.Imaging.Basic.IO;

namespace CaldeLin.Imaging.Basic.PlugIn
{
    /// <summary>
    /// A thin P/Invoke layer over jbig-kit, the JBIG1 (ITU-T T.82) library that Debian's libjbig0
    /// package serves as libjbig.so.0. Images are one plane of rows of ceil(width/8) bytes, most
    /// significant bit first, 1 = black, top row first.
    /// </summary>
    internal static class JbigInterop
    {
        private const string Library = "libjbig.so.0";

        // struct jbg_enc_state of jbig-kit 2.1 takes 192 bytes on 64-bit Linux.
        private const int EncoderStateSize = 192;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void DataOut(IntPtr start, UIntPtr length, IntPtr file);

        [DllImport(Library)] private static extern void jbg_dec_init(IntPtr s);
        [DllImport(Library)] private static extern int jbg_dec_in(IntPtr s, byte[] data, UIntPtr length, out UIntPtr count);
        [DllImport(Library)] private static extern UIntPtr jbg_dec_getwidth(IntPtr s);
        [DllImport(Library)] private static extern UIntPtr jbg_dec_getheight(IntPtr s);
        [DllImport(Library)] private static extern IntPtr jbg_dec_getimage(IntPtr s, int plane);
        [DllImport(Library)] private static extern UIntPtr jbg_dec_getsize(IntPtr s);
        [DllImport(Library)] internal static extern void jbg_dec_free(IntPtr s);
        [DllImport(Library)] private static extern void jbg_enc_init(IntPtr s, UIntPtr width, UIntPtr height, int planes, IntPtr p, DataOut dataOut, IntPtr file);
        [DllImport(Library)] private static extern void jbg_enc_out(IntPtr s);
        [DllImport(Library)] private static extern void jbg_enc_free(IntPtr s);

        internal static void jbg_kit_init_for_decode(CodecState s)
        {
            jbg_dec_init(s.Handle);
        }

        /// <summary>
        /// Feeds len bytes of data to the decoder; returns jbig-kit's code (0 = image complete) and
        /// the number of bytes it took.
        /// </summary>
        internal static int decode_jbg(CodecState s, byte[] data, int len, out int cnt)
        {
            UIntPtr count;
            int result = jbg_dec_in(s.Handle, data, (UIntPtr)(uint)len, out count);
            cnt = (int)count.ToUInt64();
            return result;
        }

        internal static ulong jbg_kit_get_width(CodecState s)
        {
            return jbg_dec_getwidth(s.Handle).ToUInt64();
        }

        internal static ulong jbg_kit_get_height(CodecState s)
        {
            return jbg_dec_getheight(s.Handle).ToUInt64();
        }

        /// <summary>
        /// Copies out the decoded image of a plane, or gives null when there is none.
        /// </summary>
        internal static byte[] jbg_kit_buf_get_pointer(CodecState s, int plane)
        {
            IntPtr image = jbg_dec_getimage(s.Handle, plane);
            if (image == IntPtr.Zero)
                return null;
            byte[] buffer = new byte[(int)jbg_dec_getsize(s.Handle).ToUInt64()];
            Marshal.Copy(image, buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Encodes one plane with jbig-kit's default options and writes the JBIG1 stream (BIH and
        /// data) to file.
        /// </summary>
        internal static void encode_jbg(byte[] image, int width, int height, FileIOMgr file)
        {
            IntPtr state = Marshal.AllocHGlobal(EncoderStateSize);
            // The encoder keeps the plane pointer until jbg_enc_free, so the image is not left to
            // the garbage collector.
            IntPtr[] planes = { Marshal.AllocHGlobal(image.Length) };
            GCHandle pinned = GCHandle.Alloc(planes, GCHandleType.Pinned);
            DataOut dataOut = delegate (IntPtr start, UIntPtr length, IntPtr unused)
            {
                byte[] chunk = new byte[(int)length.ToUInt64()];
                Marshal.Copy(start, chunk, 0, chunk.Length);
                file.WriteBytes(chunk, 0, chunk.Length);
            };
            try
            {
                Marshal.Copy(image, 0, planes[0], image.Length);
                jbg_enc_init(state, (UIntPtr)(uint)width, (UIntPtr)(uint)height, 1, pinned.AddrOfPinnedObject(), dataOut, IntPtr.Zero);
                jbg_enc_out(state);
                jbg_enc_free(state);
                GC.KeepAlive(dataOut);
            }
            finally
            {
                pinned.Free();
                Marshal.FreeHGlobal(planes[0]);
                Marshal.FreeHGlobal(state);
            }
        }
    }
}
