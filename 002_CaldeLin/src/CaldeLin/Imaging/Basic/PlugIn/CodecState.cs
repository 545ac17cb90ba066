using System;
using System.Runtime.InteropServices;

namespace CaldeLin.Imaging.Basic.PlugIn
{
    /// <summary>
    /// A jbig-kit decoder state (struct jbg_dec_state) in unmanaged memory. Dispose, or the
    /// finalizer, frees what the decoder allocated and then the state itself.
    /// </summary>
    internal class CodecState : IDisposable
    {
        // sizeof(struct jbg_dec_state) in jbig.h of jbig-kit 2.1, on 64-bit Linux.
        private const int StateSize = 1320;

        internal IntPtr Handle { get; private set; }

        internal CodecState()
        {
            Handle = Marshal.AllocHGlobal(StateSize);
        }

        ~CodecState()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (Handle == IntPtr.Zero)
                return;
            // jbg_dec_init must have run first, as it does right after the constructor.
            JbigInterop.jbg_dec_free(Handle);
            Marshal.FreeHGlobal(Handle);
            Handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }
    }
}
