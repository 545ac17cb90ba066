namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// A point in 3-D space in homogeneous coordinates (X, Y, Z, W), used by the 3-D figures.
    /// </summary>
    public class REPoint3
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }

        /// <summary>
        /// The origin, with W = 1.
        /// </summary>
        public REPoint3()
            : this(0, 0, 0, 1)
        {
        }

        public REPoint3(float x, float y, float z)
            : this(x, y, z, 1)
        {
        }

        public REPoint3(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Replaces this point by the row vector (X, Y, Z, W) times the matrix.
        /// </summary>
        public void Transform(REMatrix3 m)
        {
            float[] v = { X, Y, Z, W };
            float[] r = new float[4];
            for (int j = 0; j < 4; j++)
            {
                for (int i = 0; i < 4; i++)
                {
                    r[j] += v[i] * m.M[i, j];
                }
            }
            X = r[0];
            Y = r[1];
            Z = r[2];
            W = r[3];
        }

        /// <summary>
        /// A copy of each point, so that turning the copies leaves the points as they are.
        /// </summary>
        public static REPoint3[] Copy(REPoint3[] points)
        {
            REPoint3[] copy = new REPoint3[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                copy[i] = new REPoint3(points[i].X, points[i].Y, points[i].Z, points[i].W);
            }
            return copy;
        }
    }
}
