using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// Represents a transform.Copy from .Net matrix.
    /// </summary>
    public class REMatrix
    {
        /// <summary>
        /// Elements follow the order of System.Drawing.Drawing2D.Matrix. A point maps as x' = A x +
        /// C y + E and y' = B x + D y + F.
        /// </summary>
        private float tA, tB, tC, tD, tE, tF;

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Drawing.REMatrix" /> class.
        /// </summary>
        public REMatrix()
        {
            // Starts as the identity matrix.
            tA = 1f; tB = 0f; tC = 0f; tD = 1f; tE = 0f; tF = 0f;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Drawing.REMatrix" /> class.
        /// </summary>
        /// <param name="a">matrix element value A.</param>
        /// <param name="b">matrix element value B.</param>
        /// <param name="c">matrix element value C.</param>
        /// <param name="d">matrix element value D.</param>
        /// <param name="e">matrix element value E.</param>
        /// <param name="f">matrix element value F.</param>
        public REMatrix(float a, float b, float c, float d, float e, float f)
        {
            tA = a;
            tB = b;
            tC = c;
            tD = d;
            tE = e;
            tF = f;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaldeLin.Imaging.Basic.Drawing.REMatrix" /> class.
        /// </summary>
        /// <param name="vals">array to matrix.</param>
        public REMatrix(float[] vals)
        {
            // An array that is null or not exactly 6 long leaves every element at zero, not at
            // identity.
            if (vals != null && vals.Length == 6)
            {
                this.tA = vals[0];
                this.tB = vals[1];
                this.tC = vals[2];
                this.tD = vals[3];
                this.tE = vals[4];
                this.tF = vals[5];
            }
        }

        /// <summary>
        /// Multiply two matrixes.
        /// </summary>
        /// <param name="m1">matrix1.</param>
        /// <param name="m2">matrix2.</param>
        /// <returns>The new matrix.</returns>
        public static REMatrix Multiply(REMatrix m1, REMatrix m2)
        {
            // m1 is left as it is; the product is a new matrix.
            REMatrix m = m1.Clone();
            m.Multiply(m2);
            return m;
        }

        /// <summary>
        /// Set elements of the matrix.
        /// </summary>
        /// <param name="a">matrix element value A.</param>
        /// <param name="b">matrix element value B.</param>
        /// <param name="c">matrix element value C.</param>
        /// <param name="d">matrix element value D.</param>
        /// <param name="e">matrix element value E.</param>
        /// <param name="f">matrix element value F.</param>
        public void Set(float a, float b, float c, float d, float e, float f)
        {
            this.tA = a;
            this.tB = b;
            this.tC = c;
            this.tD = d;
            this.tE = e;
            this.tF = f;
        }

        /// <summary>
        /// Set elements of the matrix.
        /// </summary>
        /// <param name="m">matrix source.</param>
        public void Set(REMatrix m)
        {
            this.tA = m.tA;
            this.tB = m.tB;
            this.tC = m.tC;
            this.tD = m.tD;
            this.tE = m.tE;
            this.tF = m.tF;
        }

        /// <summary>
        /// Multiply a matrixe with the current matrix and replace current matrix with result.
        /// </summary>
        /// <param name="m">matrix for multipliy.</param>
        public void Multiply(REMatrix m)
        {
            // In point terms the result applies m first and then this matrix, so p maps to
            // this(m(p)).
            float a = this.tA * m.ElementA + this.tC * m.ElementB;
            float b = this.tB * m.ElementA + this.tD * m.ElementB;
            float c = this.tA * m.ElementC + this.tC * m.ElementD;
            float d = this.tB * m.ElementC + this.tD * m.ElementD;
            float e = this.tA * m.OffsetX + this.tC * m.OffsetY + this.tE;
            float f = this.tB * m.OffsetX + this.tD * m.OffsetY + this.tF;
            this.tA = a;
            this.tB = b;
            this.tC = c;
            this.tD = d;
            this.tE = e;
            this.tF = f;
        }

        /// <summary>
        /// Multiply two matrixes.
        /// </summary>
        /// <param name="m1">matrix1.</param>
        /// <param name="m2">matrix2.</param>
        /// <returns>The result matrix.</returns>
        public static REMatrix  operator *(REMatrix m1, REMatrix m2)
        {
            return Multiply(m1, m2);
        }

        /// <summary>
        /// Multiply the current matrix and a specified matrix.Conforms m*current.
        /// </summary>
        /// <param name="m">matrix right.</param>
        public void PostMultiply(REMatrix m)
        {
            // Here this matrix applies first and m second, so p maps to m(this(p)).
            float a = this.tA * m.ElementA + this.tB * m.ElementC;
            float b = this.tA * m.ElementB + this.tB * m.ElementD;
            float c = this.tC * m.ElementA + this.tD * m.ElementC;
            float d = this.tC * m.ElementB + this.tD * m.ElementD;
            float e = this.tE * m.ElementA + this.tF * m.ElementC + m.OffsetX;
            float f = this.tE * m.ElementB + this.tF * m.ElementD + m.OffsetY;
            this.tA = a;
            this.tB = b;
            this.tC = c;
            this.tD = d;
            this.tE = e;
            this.tF = f;
        }

        /// <summary>
        /// Apply translation.
        /// </summary>
        /// <param name="x">X-axis value.</param>
        /// <param name="y">Y-axis value.</param>
        public void Translate(float x, float y)
        {
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.Translate(x, y);
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// Apply scale.
        /// </summary>
        /// <param name="scaleX">scale X-axis value.</param>
        /// <param name="scaleY">scale Y-axis value.</param>
        public void Scale(float scaleX, float scaleY)
        {
            // GDI+ Matrix defaults to MatrixOrder.Prepend, so the scale applies before the
            // existing transform. Translate, Rotate, RotateAt and Shear behave the same way.
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.Scale(scaleX, scaleY);
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// Apply rotation.
        /// </summary>
        /// <param name="degree">angle for rotation.</param>
        public void Rotate(float degree)
        {
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.Rotate(degree);
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// Elements returns a new array on every access, so each read builds a copy.
        /// </summary>
        private void SetMatrixByNetMatrix(Matrix m)
        {
            this.tA = m.Elements[0];
            this.tB = m.Elements[1];
            this.tC = m.Elements[2];
            this.tD = m.Elements[3];
            this.tE = m.Elements[4];
            this.tF = m.Elements[5];
        }

        /// <summary>
        /// Apply rotation.
        /// </summary>
        /// <param name="x">X-axis value to rotate at.</param>
        /// <param name="y">Y-axis value to rotate at.</param>
        /// <param name="degree">angle for rotation.</param>
        public void RotateAt(float x, float y, float degree)
        {
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.RotateAt(degree, new PointF(x, y));
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// Apply rotation.
        /// </summary>
        /// <param name="point">point to rotate at.</param>
        /// <param name="degree">angle for rotation.</param>
        public void RotateAt(float degree, PointF point)
        {
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.RotateAt(degree, point);
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// Transfer a normal vector by current matrix.
        /// </summary>
        /// <param name="v">normal vector.</param>
        /// <returns>vector for transfered.</returns>
        public float[] Transfer(float[] v)
        {
            // Returns null for fewer than two values. Any extra values are ignored, and the third
            // result element is always 1.
            if (v == null || v.Length < 2)
                return null;
            float x = v[0] * this.tA + v[1] * this.tC + this.tE;
            float y = v[0] * this.tB + v[1] * this.tD + this.tF;

            return new float[] { x, y, 1f };
        }

        /// <summary>
        /// Transfer a normal vector by current matrix.
        /// </summary>
        /// <param name="x">X-axis value of normal vector.</param>
        /// <param name="y">Y-axis value of normal vector.</param>
        /// <returns>vector for transfered.</returns>
        public float[] Transfer(float x, float y)
        {
            float x1 = x * this.tA + y * this.tC + this.tE;
            float y1 = x * this.tB + y * this.tD + this.tF;

            return new float[] { x1, y1, 1f };
        }

        /// <summary>
        /// Revert transfer a normal vector by current matrix.
        /// </summary>
        /// <param name="x">X-axis value of normal vector.</param>
        /// <param name="y">Y-axis value of normal vector.</param>
        /// <returns>vector for transfered.</returns>
        public float[] RevTransfer(float x, float y)
        {
            // The determinant is zero for a singular matrix, which has no inverse, so the point is
            // returned unchanged.
            float val = GetValue();
            if (val == 0)
            {
                return new float[] { x, y };
            }
            // These are the inverse matrix elements. Example: A=2, D=2, E=10 gives a=0.5 and e=-5,
            // so (20,0) maps back to (5,0), and 2*5+10=20.
            float a = this.tD / val;
            float b = -this.tB / val;
            float c = -this.tC / val;
            float d = this.tA / val;
            float e = (this.tC * this.tF - this.tD * this.tE) / val;
            float f = (this.tE * this.tB - this.tA * this.tF) / val;
            float x1 = a * x + c * y + e;
            float y1 = b * x + d * y + f;

            return new float[] { x1, y1 };
        }

        private float GetValue()
        {
            return this.tA * this.tD - this.tB * this.tC;
        }

        /// <summary>
        /// Apply shear.
        /// </summary>
        /// <param name="shearX">shear X-axis.</param>
        /// <param name="shearY">shear Y-axis.</param>
        public void Shear(float shearX, float shearY)
        {
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.Shear(shearX, shearY);
            this.SetMatrixByNetMatrix(m);
        }

        /// <summary>
        /// transform points by matrix.
        /// </summary>
        /// <param name="PtLst">points for transform.</param>
        public void TransformPoints(PointF[] PtLst)
        {
            // The array is transformed in place.
            Matrix m = new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
            m.TransformPoints(PtLst);
        }

        /// <summary>
        /// convert to .Net matrix.
        /// </summary>
        /// <returns>.Net matrix object.</returns>
        public Matrix ToNetMatrix()
        {
            // The caller owns and must dispose the returned Matrix.
            return new Matrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
        }

        /// <summary>
        /// Gets rotate angle from the matrix.
        /// </summary>
        /// <returns>The rotate angle.</returns>
        public float GetRotateAngle()
        {
            // Offsets are cleared so only the linear part decides where the unit x vector points.
            REMatrix m = this.Clone();
            m.OffsetX = 0f;
            m.OffsetY = 0f;
            float[] tV = m.Transfer(1f, 0f);
            // The image of the x axis is vertical here. The y of the image of (1,1) is B+D, and
            // its sign picks 90 or 270.
            if (tV[0] == 0)
            {
                float[] tV1 = m.Transfer(1f, 1f);
                if (tV1[1] > 0)
                    return 90f;
                else
                    return 270f;
            }
            // Atan covers -90 to 90 degrees, and the left half-plane adds 180. Results run from
            // about -90 to 270, so a rotation of -30 reports -30, not 330.
            float angle = (float)(Math.Atan((double)(tV[1] / tV[0])) * 180.0 / Math.PI);
            if (tV[0] < 0)
            {
                if (tV[1] < 0)
                    return 180f + angle;
                else
                    return 180f + angle;
            }
            return angle;
        }

        /// <summary>
        /// Gets x axis scale from the matrix.
        /// </summary>
        /// <returns>The x axis scale.</returns>
        public float GetXScale()
        {
            REMatrix m = this.Clone();
            m.OffsetX = 0f;
            m.OffsetY = 0f;
            float[] tV = m.Transfer(1f, 0f);
            // This is the length of the image of the unit x vector. A scale of 3 at any rotation
            // gives 3, while a shear changes it.
            float x = (float)(Math.Sqrt((double)(tV[0] * tV[0] + tV[1] * tV[1])));
            return x;
        }

        /// <summary>
        /// Gets y axis scale from the matrix.
        /// </summary>
        /// <returns>The y axis scale.</returns>
        public float GetYScale()
        {
            REMatrix m = this.Clone();
            m.OffsetX = 0f;
            m.OffsetY = 0f;
            float[] tV = m.Transfer(0f, 1f);
            float y = (float)(Math.Sqrt((double)(tV[0] * tV[0] + tV[1] * tV[1])));
            return y;
        }

        /// <summary>
        /// Copy the current matrix.
        /// </summary>
        /// <returns>a new matrix.</returns>
        public REMatrix Clone()
        {
            return new REMatrix(this.tA, this.tB, this.tC, this.tD, this.tE, this.tF);
        }

        /// <summary>
        /// Test if matrix is equals with current matrix.If is equals returns true else returns false.
        /// </summary>
        /// <param name="obj">the object for test.</param>
        public override bool Equals(object obj)
        {
            if (obj is REMatrix)
            {
                REMatrix m = (REMatrix)obj;
                // Elements are compared with exact float equality, with no tolerance.
                if (m.ElementA == this.ElementA && m.ElementB == this.ElementB && m.ElementC == this.ElementC && m.ElementD == this.ElementD && m.OffsetX == this.OffsetX && m.OffsetY == this.OffsetY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets matrix element value A.
        /// </summary>
        public float ElementA
        {
            get { return this.tA; }
            set { this.tA = value; }
        }

        /// <summary>
        /// Gets matrix element value B.
        /// </summary>
        public float ElementB
        {
            get { return this.tB; }
            set { this.tB = value; }
        }

        /// <summary>
        /// Gets matrix element value C.
        /// </summary>
        public float ElementC
        {
            get { return this.tC; }
            set { this.tC = value; }
        }

        /// <summary>
        /// Gets matrix element value D.
        /// </summary>
        public float ElementD
        {
            get { return this.tD; }
            set { this.tD = value; }
        }

        /// <summary>
        /// Gets matrix element value E.
        /// </summary>
        public float OffsetX
        {
            get { return this.tE; }
            set { this.tE = value; }
        }

        /// <summary>
        /// Gets matrix element value F.
        /// </summary>
        public float OffsetY
        {
            get { return this.tF; }
            set { this.tF = value; }
        }
    }
}
