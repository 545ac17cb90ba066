/*
 * Abstract base that only declares pixel write, read, clear, clone, lock and dispose operations,
 * with no fields or shared state; PixelMemory overrides every abstract member.
 */
using System;
using System.Drawing.Imaging;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Raster
{
    public abstract class PixelAccessor
    {
        public static IntPtr PixelDataFromPixelMemory(CaldeLin.Imaging.Raster.Core.REImage img)
        {
            throw (new Exception("The method or operation is not implemented."));
        }

        public abstract void WriteColumn(int destIndex, byte[] data, int dataIndex, int length);

        public abstract void SetPixelValue(int index, CaldeLin.Imaging.Basic.Core.RColor color);

        public abstract void Clear();

        public abstract void SetRowPixel(int rowIdx, byte[] data, bool padding);

        public abstract byte[] getPixelValue();

        public abstract void Clone();

        public abstract void Dispose();

        /// <summary>
        /// Dispose and Dispose(bool) are plain abstract methods, not an IDisposable implementation,
        /// since the class declares no interface, so a using block cannot release an instance.
        /// </summary>
        public abstract void Dispose(bool flag);

        public abstract void DisposeManagedResources();

        public abstract void DisposeUnmanagedResources();

        public abstract void LLClone();

        public abstract void Lock();
    }
}
