using System;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg;

namespace Compression
{
    /// <summary>
    /// Adobe application segment
    /// </summary>
    class AdobeSegment
    {
        /// <summary>
        /// Initialize
        /// </summary>
        internal AdobeSegment()
        {
            Signature = new byte[5];
        }

        /// <summary>
        /// copy values from another segment
        /// </summary>
        /// <param name="jci"></param>
        internal void CopyFrom(AdobeSegment jci)
        {
            System.Array.Copy(jci.Signature, 0, this.Signature, 0, 5);
            this.Version = jci.Version;
            this.Flags0 = jci.Flags0;
            this.Flags1 = jci.Flags1;
            this.Transform = jci.Transform;
        }

        /// <summary>
        /// information segment valid
        /// </summary>
        internal bool IsValid
        {
            get
            {
                // Only the first signature byte is tested; the other four bytes do not affect the
                // result.
                return Signature[0] == 'A';
            }
        }


        /// <summary>
        /// info string "Adobe"
        /// </summary>
        internal byte[] Signature;

        /// <summary>
        /// DCT encode version
        /// </summary>
        internal short Version;

        /// <summary>
        /// flag bits
        /// </summary>
        internal short Flags0;

        /// <summary>
        /// flag bits
        /// </summary>
        internal short Flags1;

        /// <summary>
        /// color transform code
        /// </summary>
        internal byte Transform;

    }
}
