/*
 * Segment for markers that have no length field or body: Read consumes nothing and sets Length to
 * 2, the marker bytes alone, and Describe adds nothing to the base line.
 */
using System.Text;

namespace Compression
{
    /// <summary>
    /// 独立式标记
    /// </summary>
    class StandaloneMarkerSegment : MarkerSegment
    {
        internal StandaloneMarkerSegment(CaldeLin.Imaging.Basic.Codec.Inner.Spec.jpg.JPGMarker m)
            : base(m)
        {
        }

        #region methods
        internal override int Read(System.IO.Stream reader)
        {
            this.Length = 2;
            return 0;
        }

        internal override string Describe()
        {
            StringBuilder s = new StringBuilder();
            s.Append(base.Describe());
            return s.ToString();
        }
        #endregion
    }
}
