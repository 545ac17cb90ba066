using System;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// An exception was thrown when an invalid argument was passed to a method.
    /// </summary>
    public class InvalidArgumentException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the Basic.InvalidArgumentException class.
        /// </summary>
        public InvalidArgumentException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Basic.InvalidArgumentException class.
        /// </summary>
        /// <param name="msg">A message about the exception.</param>
        public InvalidArgumentException(string msg)
            : base(msg)
        {
        }
    }

    /// <summary>
    /// An exception was thrown when a feature was not supported.
    /// </summary>
    public class FeatureNotSupportException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the Basic.FeatureNotSupportException class.
        /// </summary>
        public FeatureNotSupportException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Basic.FeatureNotSupportException class.
        /// </summary>
        /// <param name="msg">A message about the exception.</param>
        public FeatureNotSupportException(string msg)
            : base(msg)
        {
        }
    }

    /// <summary>
    /// An exception was thrown when a feature was not registered.
    /// </summary>
    public class FeatureNotRegisterException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the Basic.FeatureNotRegisterException class.
        /// </summary>
        public FeatureNotRegisterException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Basic.FeatureNotRegisterException class.
        /// </summary>
        /// <param name="msg">A message about the exception.</param>
        public FeatureNotRegisterException(string msg)
            : base(msg)
        {
        }
    }

}
