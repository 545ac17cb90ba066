/*
 * An Exception subclass with a parameterless constructor and one that passes its message to the
 * base class.
 */
namespace CaldeLin.Imaging.Basic.Core
{
    using System;

    public class ImageFormatNotSupportedException : Exception
    {
        public ImageFormatNotSupportedException()
        {
        }

        public ImageFormatNotSupportedException(string msg) : base(msg)
        {
        }
    }
}
