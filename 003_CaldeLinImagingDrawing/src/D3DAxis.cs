using System;
using System.Drawing.Imaging;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Drawing;
using System.Drawing;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary> 
    /// Class to create 3-D axis 
    /// </summary> 
    public class D3DAxis
    {
        /// <summary> 
        /// store the draw area of axis region 
        /// </summary> 
        internal RectangleF AxisRect;
        /// <summary> 
        /// store the axis coordinates in the 3D environment 
        /// </summary> 
        internal REPoint3[] Points;
        /// <summary> 
        /// scale of the original coords, 
        /// because after view the 3D axis will be bigger or smaller 
        /// </summary> 
        private float _scale;
        /// <summary> 
        /// offset z index is used to store the thickness of axis 
        /// </summary> 
        internal float DepthOffset;
        /// <summary> 
        /// each side's thoes point number of axis 
        /// </summary> 
        internal int Column;
        /// <summary> 
        /// the axis's z to center 
        /// </summary> 
        internal float ViewDistance;

        /// <summary> 
        /// Initialize a new instance of the D3DAxis class, this 3d axis is cuboid. 
        /// </summary> 
        /// <param name="axisRect">The area of the 3-D axis</param> 
        /// <param name="drawAreaRect">The draw area of the whole 3-D chart</param> 
        /// <param name="offsetZ">the dpeth of the axis</param>
        /// <param name="column">The division number</param>
        public D3DAxis(RectangleF axisRect, RectangleF drawAreaRect, float offsetZ, int column)
        {
            AxisRect = axisRect;
            DepthOffset = offsetZ;
            Column = column;
            Points = CreateAxis();//get the 3D axis coordinates  
        }

        /// <summary> 
        /// create the coords in 3D environment, 
        /// first, calculate the 2D coordinates 
        /// second, calculate the 3D points according to the 2D 
        /// </summary> 
        /// <returns>the 3d's coords</returns> 
        private REPoint3[] CreateAxis()
        {
            // Point i is corner i % 4 on level i / 4. Levels 0 to Column give Column + 1 levels of
            // four corners each, so Column = 0 leaves only the base four points.
            REPoint3[] pts = new REPoint3[(Column + 1) * 4];
            //first create the 2D POINT 
            //define the most basic coordinates 
            // 0,1,2,3 
            pts[0] = new REPoint3(-AxisRect.Width / 2, AxisRect.Height / 2, DepthOffset / 2, 1f);
            // The corners go around the box in order: 0 front-left, 1 front-right, 2 back-right, 3
            // back-left, with front at Z = +DepthOffset / 2. The drawing code depends on this
            // order.
            pts[1] = new REPoint3(AxisRect.Width / 2, AxisRect.Height / 2, DepthOffset / 2, 1f);
            pts[2] = new REPoint3(AxisRect.Width / 2, AxisRect.Height / 2, -DepthOffset / 2, 1f);
            pts[3] = new REPoint3(-AxisRect.Width / 2, AxisRect.Height / 2, -DepthOffset / 2, 1f);
            // Level n is shifted by n * Height / Column. For Height 100 and Column 4, the levels
            // sit at Y = 50, 25, 0, -25 and -50, so the last level always ends at -Height / 2.
            for (int i = 4; i < pts.Length;i++ )
            {
                int n = i / 4;
                int loc = i % 4;
                //4-8... move up (AxisRect.Height / Column) each 4 points 
                pts[i] = new REPoint3(pts[loc].X, pts[loc].Y - n * (AxisRect.Height / Column), pts[loc].Z, 1f);
            }
            return pts;
        }

        /// <summary> 
        /// draw the 3-D axis 
        /// </summary> 
        /// <param name="g">The graphic object</param>
        /// <param name="rotX">The degree that the axis rotate along X axis</param>
        /// <param name="rotY">The degree that the axis rotate along Y axis</param>
        /// <param name="perspectiveAngle">The perspective angle for the perspective view</param>
        public void Draw3DAxis(BaseContext g, float rotX, float rotY, float perspectiveAngle)
        {
            Draw3DAxis(g, new REMatrix(), rotX, rotY, perspectiveAngle);
        }

        /// <summary> 
        /// draw the 3-D axis 
        /// </summary> 
        /// <param name="g">The graphic object</param>
        /// <param name="transform">The transform matrix</param>
        /// <param name="rotX">The degree that the axis rotate along X axis</param>
        /// <param name="rotY">The degree that the axis rotate along Y axis</param>
        /// <param name="perspectiveAngle">The perspective angle for the perspective view</param>
        public void Draw3DAxis(BaseContext g, REMatrix transform, float rotX, float rotY, float perspectiveAngle)
        {
            #region                   //get the 2D of each vertex and draw lines   
            REPoint3[] axis = REPoint3.Copy(Points);
            REMatrix3 m11 = REMatrix3.Rotate3X(rotX);
            REMatrix3 m22 = REMatrix3.Rotate3Y(rotY);
            //calculate the distance between eye and the point 
            perspectiveAngle = perspectiveAngle * (float)Math.PI / 180;
            // This is the eye distance at which half the axis height fills the view angle. At 45
            // degrees, tan is 1, so the distance equals Height / 2.
            float distance = AxisRect.Height / 2 / (float)Math.Tan(perspectiveAngle);

            REMatrix3.Perspective(distance);
            ViewDistance = distance;

            for (int i = 0; i < axis.Length; i++)
            {
                // The rotation and the scale below work on a copy, so every call starts from the
                // coordinates built in CreateAxis.
                axis[i].Transform(m11 * m22);
            }
            //generate the new result according to the translation 
            PointF[] vts = new PointF[axis.Length];
            for (int i = 0; i < vts.Length; i++)
            {
                vts[i] = TranslationTo2D(new PointF(axis[i].X, axis[i].Y));
            }
            // The rotated points are projected once only to measure how far they overflow
            // AxisRect. The scale is then applied to the 3D points, and the points are projected
            // again.
            float scale = TranslatePointToRect(vts);

            REMatrix3 m4 = REMatrix3.Scale3(scale, scale, scale);

            for (int i = 0; i < axis.Length; i++)
            {
                axis[i].Transform(m4);
            }
            vts = new PointF[axis.Length];
            for (int i = 0; i < vts.Length; i++)
            {
                vts[i] = TranslationTo2D(new PointF(axis[i].X, axis[i].Y));
            }

            REPen pen = new REPen(Color.Black, 0.1f);
            for (int j = 0; j < Column + 1; j++)
            {
                PointF[] path = new PointF[3];
                for(int i= 0; i < 3;i++)
                {
                    // Corners 0, 3 and 2 of each level form the back-left and back-right edges.
                    // They are drawn as an L through corner 3.
                    if (i == 0 || i == 2)
                        path[i] = vts[i + 4 * j];
                    else
                        path[i] = vts[i + 4 * j + 2];
                }
                g.DrawLine(pen, transform, path[0].X, path[0].Y, path[1].X, path[1].Y);
                g.DrawLine(pen, transform, path[2].X, path[2].Y, path[1].X, path[1].Y);
            }
            PointF[] points = new PointF[4];
            for(int i = 0;i < 4;i++)
            {
                points[i] = vts[i];
            }
            //create the vertical edge from the first level to the last level 
            g.DrawLine(pen, transform, vts[0].X, vts[0].Y, vts[vts.Length - 4].X, vts[vts.Length - 4].Y);
            System.Drawing.Drawing2D.GraphicsPath axisPath = new System.Drawing.Drawing2D.GraphicsPath();
            // The base outline is closed from the first four projected corners only.
            axisPath.AddPolygon(points);
            CaldeLin.Imaging.Basic.Drawing.REPath path1 = new CaldeLin.Imaging.Basic.Drawing.REPath();
            path1.AddPath(axisPath, false);

            g.DrawPath(pen, transform, path1);
            #endregion
        }

        private PointF TranslationTo2D(PointF point)
        {
            // Model coordinates are centred on the origin, so adding the rectangle's centre moves
            // them into drawing coordinates.
            point.X += (AxisRect.X + AxisRect.Width / 2);
            point.Y += (AxisRect.Y + AxisRect.Height / 2);
            return point;
        }

        /// <summary> 
        /// when transform the 3d's coordinates to the 2d, 
        /// the result out of the region, 
        /// so scale the coordinates 
        /// </summary> 
        /// <param name="point">coordinates</param> 
        /// <returns>scale</returns> 
        private float TranslatePointToRect(PointF[] point)
        {
            // With no points there is nothing to fit, so the scale stays at 1.
            if (point == null)
                return 1;
            else if (point.Length == 0)
                return 1;
            float scale = 1;
            // The bounds start at AxisRect, so they only ever grow. Points lying inside the
            // rectangle leave the scale at 1.
            float top = this.AxisRect.Y;
            float bottom = this.AxisRect.Y + this.AxisRect.Height;
            float left = this.AxisRect.X;
            float right = this.AxisRect.X + this.AxisRect.Width;
            for (int i = 0; i < point.Length; i++)
            {
                if (point[i].Y < top)
                    top = point[i].Y;
                else if (point[i].Y > bottom)
                    bottom = point[i].Y;

                if (point[i].X < left)
                    left = point[i].X;
                else if (point[i].X > right)
                    right = point[i].X;

            }
            float newScale = 1;
            if (top < this.AxisRect.Y)
            {
                // Each ratio is half the rectangle size divided by the overshooting point's
                // distance from the centre. For Width 200 with the right edge reaching the centre
                // + 125, the ratio is 100 / 125 = 0.8.
                scale = (float)(this.AxisRect.Height * 0.5) / (this.AxisRect.Y + this.AxisRect.Height / 2f - top);
                // The smallest ratio wins, and it never exceeds 1, so the frame is only shrunk,
                // never enlarged.
                if (newScale > scale)
                    newScale = scale;
            }
            if (bottom > this.AxisRect.Y + this.AxisRect.Height)
            {
                scale = (float)(this.AxisRect.Height * 0.5) / (bottom - this.AxisRect.Y - this.AxisRect.Height / 2f);
                if (newScale > scale)
                    newScale = scale;
            }
            if (right > this.AxisRect.X + this.AxisRect.Width)
            {
                scale = (float)(this.AxisRect.Width * 0.5) / (right - this.AxisRect.X - this.AxisRect.Width / 2f);
                if (newScale > scale)
                    newScale = scale;
            }
            if (left < this.AxisRect.X)
            {
                scale = (float)(this.AxisRect.Width * 0.5) / (this.AxisRect.X + this.AxisRect.Width / 2f - left);
                if (newScale > scale)
                    newScale = scale;
            }
            // The value is stored so that it can be read back through Scale after drawing.
            _scale = newScale;
            return newScale;
        }

        public float Scale
        {
            set { _scale = value; }
            get { return _scale; }
        }
    }
}
