/*
 * Concrete subclass of PixelAccessor that overrides every abstract member so it can be
 * instantiated, and also overrides Equals, GetHashCode and ToString. The pixel, clear, clone, lock
 * and dispose overrides hold no state and raise a base System.Exception when called, so only
 * construction and the object members return normally.
 */
using System;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Raster
{
    public class PixelMemory : PixelAccessor
    {
        public override void WriteColumn(int destIndex, byte[] data, int dataIndex, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override byte[] getPixelValue()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SetPixelValue(int index, CaldeLin.Imaging.Basic.Core.RColor color)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void SetRowPixel(int rowIdx, byte[] data, bool padding)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Having Dispose does not make this type IDisposable; neither this class nor PixelAccessor
        /// declares that interface.
        /// </summary>
        public override void Dispose()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Dispose(bool flag)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void DisposeManagedResources()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void DisposeUnmanagedResources()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void LLClone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Lock()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Defers to object's hash code, which stays consistent with Equals below: both are
        /// identity-based because PixelAccessor overrides neither.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Reference equality: two PixelMemory instances are equal only when they are the same
        /// object; no pixel data is compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Yields object's default, the full type name CaldeLin.Imaging.Raster.PixelMemory.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        public override void Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
