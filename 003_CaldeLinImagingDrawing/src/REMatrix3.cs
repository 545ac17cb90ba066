using System;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// A 4x4 matrix for 3-D transforms. Points are row vectors, so in A * B the transform A applies
    /// first.
    /// </summary>
    public class REMatrix3
    {
        internal float[,] M = new float[4, 4];

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public REMatrix3()
        {
            for (int i = 0; i < 4; i++)
            {
                M[i, i] = 1;
            }
        }

        /// <summary>
        /// Rotation about the X axis, in degrees.
        /// </summary>
        public static REMatrix3 Rotate3X(float degree)
        {
            double a = degree * Math.PI / 180;
            REMatrix3 m = new REMatrix3();
            m.M[1, 1] = m.M[2, 2] = (float)Math.Cos(a);
            m.M[1, 2] = (float)Math.Sin(a);
            m.M[2, 1] = -m.M[1, 2];
            return m;
        }

        /// <summary>
        /// Rotation about the Y axis, in degrees.
        /// </summary>
        public static REMatrix3 Rotate3Y(float degree)
        {
            double a = degree * Math.PI / 180;
            REMatrix3 m = new REMatrix3();
            m.M[0, 0] = m.M[2, 2] = (float)Math.Cos(a);
            m.M[2, 0] = (float)Math.Sin(a);
            m.M[0, 2] = -m.M[2, 0];
            return m;
        }

        public static REMatrix3 Scale3(float sx, float sy, float sz)
        {
            REMatrix3 m = new REMatrix3();
            m.M[0, 0] = sx;
            m.M[1, 1] = sy;
            m.M[2, 2] = sz;
            return m;
        }

        /// <summary>
        /// Perspective seen from distance d on the Z axis: W becomes 1 - Z / d.
        /// </summary>
        public static REMatrix3 Perspective(float d)
        {
            REMatrix3 m = new REMatrix3();
            m.M[2, 3] = -1 / d;
            return m;
        }

        public static REMatrix3 operator *(REMatrix3 a, REMatrix3 b)
        {
            REMatrix3 r = new REMatrix3();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.M[i, k] * b.M[k, j];
                    }
                    r.M[i, j] = sum;
                }
            }
            return r;
        }
    }
}
