using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLin.Imaging.Basic.Drawing;
using CaldeLin.Imaging.Basic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// draw  3D chart figures.
    ///</summary>
    public class DrawChart3D
    {
        #region  all surfaces
        /// <summary>
        /// top of pie
        /// </summary>
        private REPath topSuface;

        /// <summary>
        /// Gets or sets topSuface.
        /// </summary>
        public REPath TopSuface
        {
            get { return topSuface; }
            set { topSuface = value; }
        }
        /// <summary>
        /// bottom  of pie
        /// </summary>
        private REPath bottomSuface;

        /// <summary>
        /// Gets or sets bottomSuface.
        /// </summary>
        public REPath BottomSuface
        {
            get { return bottomSuface; }
            set { bottomSuface = value; }
        }
        /// <summary>
        /// sideSufaces of pie
        /// </summary>
        private List<REPath> sideSufaces;

        /// <summary>
        /// Gets or sets sideSufaces.
        /// </summary>
        public List<REPath> SideSufaces
        {
            get { return sideSufaces; }
            set { sideSufaces = value; }
        }
        /// <summary>
        /// cylinder  surfaces 
        /// </summary>
        public List<REPath> cylinderSurfaces;
        #endregion

        #region Constructor
        /// <summary>
        ///  DrawChart3D Constructor.
        /// </summary>
        public DrawChart3D()
        {
        }
        #endregion

        #region 3D Cube
        /// <summary>
        /// Draw 3D cube
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Cube</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{         
        ///    REPoint3[] pts ={ 
        ///                   new REPoint3( -50, -50, -50 ), 
        ///                   new REPoint3(  50, -50, -50 ), 
        ///                   new REPoint3(  50,  50, -50 ), 
        ///                   new REPoint3( -50,  50, -50 ), 
        ///                   new REPoint3( -50, -50,  50 ), 
        ///                   new REPoint3(  50, -50,  50 ), 
        ///                   new REPoint3(  50,  50,  50 ), 
        ///                   new REPoint3( -50,  50,  50 ) 
        ///               };
        ///    DrawChart3D.Draw3DCube(g, pts,new REPoint3(), new  RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red) ,30f, 20f, 1f, 2880f);
        ///    g.SaveAs(@"c:\Draw3DCube.png");
        /// }
        /// </example>
        public static void Draw3DCube(BaseContext g, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            DrawChart3D.Draw3DCube(g, new REMatrix(), pts, origin, brush, rotX, rotY, scale, d);
        }
        /// <summary>
        /// Draw 3D cube
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Cube</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="transform">Transform Matrix Information</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{         
        ///    REPoint3[] pts ={ 
        ///                   new REPoint3( -50, -50, -50 ), 
        ///                   new REPoint3(  50, -50, -50 ), 
        ///                   new REPoint3(  50,  50, -50 ), 
        ///                   new REPoint3( -50,  50, -50 ), 
        ///                   new REPoint3( -50, -50,  50 ), 
        ///                   new REPoint3(  50, -50,  50 ), 
        ///                   new REPoint3(  50,  50,  50 ), 
        ///                   new REPoint3( -50,  50,  50 ) 
        ///               };
        ///    DrawChart3D.Draw3DCube(g, pts,new REPoint3(), new  RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red) ,30f, 20f, 1f, 2880f);
        ///    g.SaveAs(@"c:\Draw3DCube.png");
        /// }
        /// </example>
        public static void Draw3DCube(BaseContext g, REMatrix transform, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            // Exactly eight corners are required, in the order the face lists below rely on: 0 to
            // 3 form one face and 4 to 7 the opposite one, with corner i+4 paired to corner i. Any
            // other count, or null, draws nothing.
            if (pts == null || pts.Length != 8)
                return;
            // The corners are turned on a copy, so the caller's points stay as they are.
            pts = REPoint3.Copy(pts);
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);
            REMatrix3 persp = REMatrix3.Perspective(d);

            for (int i = 0; i < pts.Length; i++)
            {
                // Rotation about X, then Y, then uniform scale are combined into one matrix and
                // applied to every corner before projection. The order of the product sets the
                // order in which the rotations take effect.
                pts[i].Transform(matrix * matrixY * scaleX);
            }
            PointF[] newPoints = new PointF[pts.Length];

            for (int i = 0; i < pts.Length; i++)
            {
                // Each corner becomes a 2D point by adding origin's X and Y. Z is dropped, so the
                // figure is a parallel view offset by origin.
                newPoints[i] = ProjectPoint(origin, pts[i]);
            }

            {
                // One four-entry buffer is refilled for every face. This works because AddPolygon
                // reads the points at the moment it is called.
                PointF[] points = new PointF[4];
                GraphicsPath gpr = new GraphicsPath();
                REPath Brpath = new REPath();
                points[0] = newPoints[0];
                points[1] = newPoints[1];
                points[2] = newPoints[2];
                points[3] = newPoints[3];
                gpr.AddPolygon(points);
                Brpath.AddPath(gpr, false);
                GraphicsPath gpb = new GraphicsPath();
                REPath Bbpath = new REPath();
                points[0] = newPoints[4];
                points[1] = newPoints[5];
                points[2] = newPoints[6];
                points[3] = newPoints[7];
                gpb.AddPolygon(points); Bbpath.AddPath(gpb, false);

                GraphicsPath gpl = new GraphicsPath();
                REPath Blpath = new REPath();
                points[0] = newPoints[0];
                points[1] = newPoints[3];
                points[2] = newPoints[7];
                points[3] = newPoints[4];
                gpl.AddPolygon(points);
                Blpath.AddPath(gpl, false);

                GraphicsPath gpRight = new GraphicsPath();
                REPath BRightpath = new REPath();
                points[0] = newPoints[1];
                points[1] = newPoints[2];
                points[2] = newPoints[6];
                points[3] = newPoints[5];
                gpRight.AddPolygon(points);
                BRightpath.AddPath(gpRight, false);
                GraphicsPath gpfr = new GraphicsPath();
                REPath frpath = new REPath();

                points[0] = newPoints[2];
                points[1] = newPoints[3];
                points[2] = newPoints[7];
                points[3] = newPoints[6];
                gpfr.AddPolygon(points);
                frpath.AddPath(gpfr, false);
                GraphicsPath gpft = new GraphicsPath();
                REPath ftpath = new REPath();
                points[0] = newPoints[0];
                points[1] = newPoints[1];
                points[2] = newPoints[5];
                points[3] = newPoints[4];
                gpft.AddPolygon(points);
                ftpath.AddPath(gpft, false);

                // All six faces are first filled with the plain brush. The darkened faces are
                // drawn afterwards so they paint over the plain fill.
                g.FillPath(brush, transform, frpath);
                g.FillPath(brush, transform, ftpath);
                g.FillPath(brush, transform, Bbpath);
                g.FillPath(brush, transform, Blpath);
                g.FillPath(brush, transform, BRightpath);
                g.FillPath(brush, transform, Brpath);

                // num20 is the screen X step from corner 1 to corner 2. When it is positive, the
                // face built from 1, 2, 6 and 5 faces the viewer and is shaded. For example, if
                // corner 1 projects to X 40 and corner 2 to X 55, num20 is 15 and that face is
                // darkened.
                float num20 = newPoints[2].X - newPoints[1].X;
                // num21 is the screen Y step from corner 2 up to corner 1. When it is positive,
                // the face built from corners 4 to 7 is shaded. Both tests use projected points,
                // so they follow rotX and rotY.
                float num21 = newPoints[1].Y - newPoints[2].Y;


                if (num20 > 0f)
                {
                    // 0.6 keeps 60 percent of each colour channel. A red of 200 becomes 120.
                    g.FillPath(DrakBrush(brush, 0.6f), transform, BRightpath);
                }
                if (num21 > 0f)
                {
                    g.FillPath(DrakBrush(brush, 0.6f), transform, Bbpath);
                }
            }
        }

        #endregion

        #region  Pie
        /// <summary>
        /// 3D Pie with all three sides/faces.
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Pie</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <param name="startAgle">start Angle </param>
        /// <param name="sweepAngle">sweep  Angle </param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{         
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-100, -20,-50),
        ///                    new REPoint3(100, -20,-50),
        ///                    new REPoint3(100,40,-50),
        ///                    new REPoint3(-100, 40,-50),
        ///                    new REPoint3(-100,-20,50),
        ///                    new REPoint3(100, -20,50),
        ///                    new REPoint3(100,40,50), 
        ///                    new REPoint3(-100, 40,50)
        ///              };
        ///           
        ///    DrawChart3D.Draw3DPie(g, pts, new REPoint3(), new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30f, 20f, 1.2f, 2880f, 0,270);
        ///    g.SaveAs(@"c:\Draw3DPie.png");
        /// }
        /// </example>
        public static void Draw3DPie(BaseContext g, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d, float startAgle, float sweepAngle)
        {
            DrawChart3D.Draw3DPie(g, new REMatrix(), pts, origin, brush, rotX, rotY, scale, d, startAgle, sweepAngle);
        }
        /// <summary>
        /// 3D Pie with all three sides/faces.
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Pie</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="transform">Transform Matrix Information</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <param name="startAngle">start Angle </param>
        /// <param name="sweepAngle">sweep  Angle </param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{         
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-100, -20,-50),
        ///                    new REPoint3(100, -20,-50),
        ///                    new REPoint3(100,40,-50),
        ///                    new REPoint3(-100, 40,-50),
        ///                    new REPoint3(-100,-20,50),
        ///                    new REPoint3(100, -20,50),
        ///                    new REPoint3(100,40,50), 
        ///                    new REPoint3(-100, 40,50)
        ///              };
        ///           
        ///    DrawChart3D.Draw3DPie(g, new REMatrix(),pts, new REPoint3(), new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30f, 20f, 1.2f, 2880f, 0,270);
        ///    g.SaveAs(@"c:\Draw3DPie.png");
        /// }
        /// </example>
        public static void Draw3DPie(BaseContext g, REMatrix transform, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d, float startAngle, float sweepAngle)
        {
            
            // The pie uses the eight cube corners only as a frame. Corners 0 and 1 give the width
            // and so the radius, corners 1 and 2 give the centre depth of one end, and corners 5
            // and 6 give the centre depth of the other end.
            if (pts == null || pts.Length != 8)
                return;
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);

            REMatrix3 persp = REMatrix3.Perspective(d);

            REPoint3[] newPoints = new REPoint3[4];
            PointF[] points = new PointF[4];
            // The radius is half the distance between corners 0 and 1. With the example corners at
            // X -100 and 100, r is 100.
            float r = Math.Abs(pts[1].X - pts[0].X) / 2;

            // xy and xy1 stay fixed at the centre of each end cap. They close the last slice back
            // to the centre after the loop.
            REPoint3 xy = new REPoint3(((pts[1].X + pts[0].X) / 2), pts[1].Y, (pts[1].Z + pts[2].Z) / 2);
            REPoint3 xy1 = new REPoint3(((pts[5].X + pts[4].X) / 2), pts[5].Y, (pts[5].Z + pts[6].Z) / 2);

            // xy2 and xy3 start at the same centres but are moved to the previous rim point on
            // every pass. Each slice therefore runs from the last rim point to the current one.
            REPoint3 xy2 = new REPoint3(((pts[1].X + pts[0].X) / 2), pts[1].Y, (pts[1].Z + pts[2].Z) / 2);
            REPoint3 xy3 = new REPoint3(((pts[5].X + pts[4].X) / 2), pts[5].Y, (pts[5].Z + pts[6].Z) / 2);

            List<PointF> MidPts = new List<PointF>();
            List<PointF> MidPts1 = new List<PointF>();
            // Angles are whole degrees. Fractions of startAngle are cut off, and one extra degree
            // is added to the end so the last partial degree is still covered. With start 0 and
            // sweep 270, i runs from 0 to 271, giving 272 slices. A negative sweep is taken as
            // positive, so the pie always grows from start in the same direction.
            int start = (int)startAngle;
            int end = (int)(startAngle + Math.Abs(sweepAngle)) + 1;

            GraphicsPath path = new GraphicsPath();
            List<REPath> BrTopsuface = new List<REPath>();

            // all cross sections of pie.
            for (int i = start; i <= end; i++)
            {
                REPoint3 temp1 = new REPoint3();
                REPoint3 temp2 = new REPoint3();
                float angle = i * (float)Math.PI / 180f;
                // The rim point is taken relative to corner 1 rather than the centre. At 0 degrees
                // X equals pts[1].X, and at 180 degrees it is 2r less. With r 100 this is 100 and
                // -100, so the circle is centred between corners 0 and 1. Z moves by r times the
                // sine around the centre depth.
                temp1.X = pts[1].X - r * (1 - (float)Math.Cos(angle));
                temp1.Y = pts[1].Y;
                temp1.Z = (pts[1].Z + pts[2].Z) / 2 + r * (float)Math.Sin(angle);



                // The same angle is used on the far end, taken from corners 5 and 6. The two rims
                // therefore stay aligned slice by slice.
                temp2.X = pts[5].X - r * (1 - (float)Math.Cos((angle)));
                temp2.Y = pts[5].Y;
                temp2.Z = ((pts[5].Z + pts[6].Z) / 2) + r * (float)Math.Sin((angle));

                // Each slice is a quad: the previous far rim point, the current far rim point, the
                // current near rim point, and the previous near rim point. On the first pass the
                // previous points are still the centres, so the first quad is a flat wall from the
                // centre to the start edge.
                newPoints[0] = new REPoint3(xy3.X, xy3.Y, xy3.Z);
                newPoints[1] = new REPoint3(temp2.X, temp2.Y, temp2.Z);
                newPoints[2] = new REPoint3(temp1.X, temp1.Y, temp1.Z);
                newPoints[3] = new REPoint3(xy2.X, xy2.Y, xy2.Z);
                for (int j = 0; j < newPoints.Length; j++)
                {
                    newPoints[j].Transform(matrix * matrixY * scaleX);
                    points[j] = ProjectPoint(origin, newPoints[j]);
                }

                // Only entries 0 and 3 are kept, which are the previous far and near points. The
                // two lists become the outlines of the two end faces. Their first entries are the
                // centres, so each outline starts at the middle and goes round the arc.
                MidPts.Add(points[0]);
                MidPts1.Add(points[3]);
                // Copying the current rim points here is what chains the slices together. If it
                // moves above the point building, every quad collapses to a line.
                xy3.X = temp2.X;
                xy3.Y = temp2.Y;
                xy3.Z = temp2.Z;
                xy3.W = temp2.W;
                xy2.X = temp1.X;
                xy2.Y = temp1.Y;
                xy2.Z = temp1.Z;
                xy2.W = temp1.W;
                // path is never cleared, so it gathers every quad added so far. It is wrapped into
                // a new REPath on each pass.
                path.AddPolygon(points);
                path.CloseAllFigures();
                REPath Brpath = new REPath();
                Brpath.AddPath(path, false);
                BrTopsuface.Add(Brpath);
            }
            // The closing quad joins the last rim points back to the fixed centres. This forms the
            // wall at the end of the sweep.
            newPoints[0] = new REPoint3(xy3.X, xy3.Y, xy3.Z);
            newPoints[1] = new REPoint3(xy1.X, xy1.Y, xy1.Z);
            newPoints[2] = new REPoint3(xy.X, xy.Y, xy.Z);
            newPoints[3] = new REPoint3(xy2.X, xy2.Y, xy2.Z);
            for (int j = 0; j < newPoints.Length; j++)
            {
                newPoints[j].Transform(matrix * matrixY * scaleX);
                points[j] = ProjectPoint(origin, newPoints[j]);
            }
            path.AddPolygon(points);
            path.CloseAllFigures();
            REPath temp = new REPath();
            temp.AddPath(path, false);
            BrTopsuface.Add(temp);
            PointF[] ListPoints = new PointF[MidPts.Count];
            PointF[] listPtsMid1 = new PointF[MidPts1.Count];

            // MidPts and MidPts1 always have the same count, because they are filled in the same
            // pass. This lets one loop copy both.
            for (int i = 0; i < MidPts.Count; i++)
            {
                ListPoints[i] = MidPts[i];
                listPtsMid1[i] = MidPts1[i];
               
            }
            GraphicsPath gpr = new GraphicsPath();
            gpr.AddPolygon(listPtsMid1);
            REPath brpathTop = new REPath();
            brpathTop.AddPath(gpr, false);
            // The order of drawing gives the result. The end face from MidPts1 is painted first,
            // then every slice darkened, then the face from MidPts on top, so the side walls lie
            // between the two caps.
            g.FillPath(brush, transform, brpathTop);
            for (int i = 0; i < BrTopsuface.Count; i++)
            {            
                   g.FillPath(DrakBrush(brush, 0.6f), transform, BrTopsuface[i]);
            }
            GraphicsPath gpl = new GraphicsPath();
            gpl.AddPolygon(ListPoints);
            REPath brpathbot = new REPath();
            brpathbot.AddPath(gpl, false);
            g.FillPath(brush, transform, brpathbot);
          
        }

        /// <summary>
        /// 3D Pie with only top and bottom faces.
        /// </summary>
        /// <param name="pts">3D Points of Pie</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <param name="startAgle">start Angle </param>
        /// <param name="sweepAngle">sweep  Angle </param>
        ///  <example>
        /// using (BaseContext g = new GdiContext())
        ///{  
        ///    DrawChart3D pieDraw = new DrawChart3D();
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-100, -20,-50),
        ///                    new REPoint3(100, -20,-50),
        ///                    new REPoint3(100,40,-50),
        ///                    new REPoint3(-100, 40,-50),
        ///                    new REPoint3(-100,-20,50),
        ///                    new REPoint3(100, -20,50),
        ///                    new REPoint3(100,40,50), 
        ///                    new REPoint3(-100, 40,50)
        ///              };
        ///    pieDraw.Get3DPiePaths(pts, new REPoint3(), 30f, 20f, 1.2f, 2880f, 0,270);      
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Green),pieDraw.BottomSuface);
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Yellow), pieDraw.TopSuface);
        ///    for (int i = 0; i < pieDraw.cylinderSurfaces.Count; i++)
        ///    {
        ///       g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Blue), pieDraw.cylinderSurfaces[i]);
        ///    }
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), pieDraw.SideSufaces[0]);
        ///    g.SaveAs(@"c:\Get3DPiePaths.png");
        /// }
        /// </example>
        public void Get3DPiePaths(REPoint3[] pts, REPoint3 origin,float rotX, float rotY, float scale, float d, float startAgle, float sweepAngle)
        {
            Get3DPiePaths(new REMatrix(), pts, origin, rotX, rotY, scale, d, startAgle, sweepAngle);
        }
   
        /// <summary>
        /// 3D Pie with only top and bottom faces.
        /// </summary>
        /// <param name="pts">3D Points of Pie</param>
        /// <param name="transform">Transform Matrix Information</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <param name="startAngle">start Angle </param>
        /// <param name="sweepAngle">sweep  Angle </param>
        ///<example>
        /// using (BaseContext g = new GdiContext())
        ///{  
        ///    DrawChart3D pieDraw = new DrawChart3D();
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-100, -20,-50),
        ///                    new REPoint3(100, -20,-50),
        ///                    new REPoint3(100,40,-50),
        ///                    new REPoint3(-100, 40,-50),
        ///                    new REPoint3(-100,-20,50),
        ///                    new REPoint3(100, -20,50),
        ///                    new REPoint3(100,40,50), 
        ///                    new REPoint3(-100, 40,50)
        ///              };
        ///    pieDraw.Get3DPiePaths(pts, new REPoint3(),30f, 20f, 1.2f, 2880f, 0,270);      
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Green),pieDraw.BottomSuface);
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Yellow), pieDraw.TopSuface);
        ///    for (int i = 0; i < pieDraw.cylinderSurfaces.Count; i++)
        ///    {
        ///       g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Blue), pieDraw.cylinderSurfaces[i]);
        ///    }
        ///    g.FillPath(new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), pieDraw.SideSufaces[0]);
        ///    g.SaveAs(@"c:\Get3DPiePaths.png");
        /// }
        /// </example>
        public void Get3DPiePaths(REMatrix transform, REPoint3[] pts, REPoint3 origin, float rotX, float rotY, float scale, float d, float startAngle, float sweepAngle)
        {

            // This uses the same geometry as Draw3DPie but draws nothing. It stores paths on this
            // instance, and a later call replaces all four of them. With null or a wrong corner
            // count it returns early, and the properties keep their earlier values.
            if (pts == null || pts.Length != 8)
                return;
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);

            REMatrix3 persp = REMatrix3.Perspective(d);

            REPoint3[] newPoints = new REPoint3[4];
            PointF[] points = new PointF[4];
            float r = Math.Abs(pts[1].X - pts[0].X) / 2;

            REPoint3 xy = new REPoint3(((pts[1].X + pts[0].X) / 2), pts[1].Y, (pts[1].Z + pts[2].Z) / 2);
            REPoint3 xy1 = new REPoint3(((pts[5].X + pts[4].X) / 2), pts[5].Y, (pts[5].Z + pts[6].Z) / 2);

            REPoint3 xy2 = new REPoint3(((pts[1].X + pts[0].X) / 2), pts[1].Y, (pts[1].Z + pts[2].Z) / 2);
            REPoint3 xy3 = new REPoint3(((pts[5].X + pts[4].X) / 2), pts[5].Y, (pts[5].Z + pts[6].Z) / 2);

            List<PointF> MidPts = new List<PointF>();
            List<PointF> MidPts1 = new List<PointF>();
            int start = (int)startAngle;
            // The range rules match Draw3DPie. Whole degrees are used, one extra degree is added,
            // and the sweep sign is ignored, so 0 and 270 give 272 passes.
            int end = (int)(startAngle + Math.Abs(sweepAngle)) + 1;

            GraphicsPath path = new GraphicsPath();
            // New lists are created on every call. Lists obtained from an earlier call are not
            // changed by this one.
            this.sideSufaces = new List<REPath>();
            this.cylinderSurfaces = new List<REPath>();
            // cntS counts passes. Only the first pass is stored as a side face, because its quad
            // runs from the centre to the start edge. Every later pass is stored as a curved
            // piece.
            int cntS = 0;
            // all cross sections of pie.
            for (int i = start; i <= end; i++)
            {
                REPoint3 temp1 = new REPoint3();
                REPoint3 temp2 = new REPoint3();
                float angle = i * (float)Math.PI / 180f;
                temp1.X = pts[1].X - r * (1 - (float)Math.Cos(angle));
                temp1.Y = pts[1].Y;
                temp1.Z = (pts[1].Z + pts[2].Z) / 2 + r * (float)Math.Sin(angle);



                temp2.X = pts[5].X - r * (1 - (float)Math.Cos((angle)));
                temp2.Y = pts[5].Y;
                temp2.Z = ((pts[5].Z + pts[6].Z) / 2) + r * (float)Math.Sin((angle));

                newPoints[0] = new REPoint3(xy3.X, xy3.Y, xy3.Z);
                newPoints[1] = new REPoint3(temp2.X, temp2.Y, temp2.Z);
                newPoints[2] = new REPoint3(temp1.X, temp1.Y, temp1.Z);
                newPoints[3] = new REPoint3(xy2.X, xy2.Y, xy2.Z);

                for (int j = 0; j < newPoints.Length; j++)
                {
                    newPoints[j].Transform(matrix * matrixY * scaleX);
                    points[j] = ProjectPoint(origin, newPoints[j]);
                }
                // These points build the cap outlines exactly as in Draw3DPie. Entry 0 is for the
                // far end and entry 3 is for the near end.
                MidPts.Add(points[0]);
                MidPts1.Add(points[3]);
                xy3.X = temp2.X;
                xy3.Y = temp2.Y;
                xy3.Z = temp2.Z;
                xy3.W = temp2.W;
                xy2.X = temp1.X;
                xy2.Y = temp1.Y;
                xy2.Z = temp1.Z;
                xy2.W = temp1.W;

                // path is shared and never reset, so each stored REPath holds all quads up to that
                // pass. cylinderSurfaces[k] includes the walls of the earlier passes.
                path.AddPolygon(points);
                REPath temppath = new REPath();
                temppath.AddPath(path, false);
                if (cntS == 0)
                {   
                    this.SideSufaces.Add(temppath);
                }
                else
                {   
                    this.cylinderSurfaces.Add(temppath);
                }
               
                cntS += 1;
            }
            // The closing wall back to the centres becomes the second side face. After a
            // successful call SideSufaces therefore holds two entries.
            newPoints[0] = new REPoint3(xy3.X, xy3.Y, xy3.Z);
            newPoints[1] = new REPoint3(xy1.X, xy1.Y, xy1.Z);
            newPoints[2] = new REPoint3(xy.X, xy.Y, xy.Z);
            newPoints[3] = new REPoint3(xy2.X, xy2.Y, xy2.Z);
            for (int j = 0; j < newPoints.Length; j++)
            {
                newPoints[j].Transform(matrix * matrixY * scaleX);
                points[j] = ProjectPoint(origin, newPoints[j]);
            }
            path.AddPolygon(points);
            REPath temp = new REPath();
            temp.AddPath(path, false);
            SideSufaces.Add(temp);
           
            PointF[] ListPoints = new PointF[MidPts.Count];
            PointF[] listPtsMid1 = new PointF[MidPts1.Count];

            for (int i = 0; i < MidPts.Count; i++)
            {
                ListPoints[i] = MidPts[i];
                listPtsMid1[i] = MidPts1[i];
               
            }
            // The outline from MidPts1, the near end, is stored as the bottom. The outline from
            // MidPts, the far end, is stored as the top. Draw3DPie fills them in the reverse
            // order.
            GraphicsPath gpr = new GraphicsPath();
            gpr.AddPolygon(listPtsMid1);
            this.bottomSuface = new REPath();
            this.bottomSuface.AddPath(gpr, false);
            GraphicsPath gpl = new GraphicsPath();
            gpl.AddPolygon(ListPoints);
            this.topSuface = new REPath();
            this.topSuface.AddPath(gpl, false);
        }
        #endregion

        /// <summary>
        /// 3D cone.
        /// </summary>
        /// <param name="pts">3D Cube points.</param>
        /// <param name="brush">The brush which using to fill the path.</param>
        /// <param name="rotX">Rotation angle on  X-axis of the render result.</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">Rotation angle on  Y-axis of the render result.</param>
        /// <param name="scale">Scale value used to draw and fil the path.</param>
        /// <param name="d">used to calculate perspective matrix .</param>
        /// <param name="g">The context to draw the 3d cube.</param>
        /// <example>
        ///  using (BaseContext g = new GdiContext())
        ///{
        ///      REPoint3[] pts ={    
        ///                               new REPoint3( -50., -50., 50. ), 
        ///                               new REPoint3( 50., -50., 50. ), 
        ///                               new REPoint3( 50., -50., -50. ), 
        ///                               new REPoint3( -50., -50., -50. ),
        ///                               new REPoint3( 0.,50., 0.) 
        ///                           };
        ///    DrawChart3D.Draw3DCone(g, pts, new REPoint3(), new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30, 20, 1, 2880);        
        ///    g.SaveAs(@"c:\Draw3DCone.png");
        /// }
        /// </example>
        public static void Draw3DCone(BaseContext g, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            DrawChart3D.Draw3DCone(g, new REMatrix(), pts, origin, brush, rotX, rotY, scale, d);
        }
        /// <summary>
        /// 3D cone.
        /// </summary>
        /// <param name="pts">3D Cube points.</param>
        /// <param name="brush">The brush which using to fill the path.</param>
        /// <param name="transform">Transform Matrix Information.</param>
        /// <param name="rotX">Rotation angle on  X-axis of the render result.</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">Rotation angle on  Y-axis of the render result.</param>
        /// <param name="scale">Scale value used to draw and fil the path.</param>
        /// <param name="d">used to calculate perspective matrix .</param>
        /// <param name="g">The context to draw the 3d cube.</param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{
        ///      REPoint3[] pts ={    
        ///                               new REPoint3( -50., -50., 50. ), 
        ///                               new REPoint3( 50., -50., 50. ), 
        ///                               new REPoint3( 50., -50., -50. ), 
        ///                               new REPoint3( -50., -50., -50. ),
        ///                               new REPoint3( 0.,50., 0.) 
        ///                           };
        ///     DrawChart3D.Draw3DCone(g, new REMatrix(),pts, new REPoint3(), new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30, 20, 1, 2880);        
        ///    g.SaveAs(@"c:\Draw3DCone.png");
        /// }
        /// </example>
        public static void Draw3DCone(BaseContext g, REMatrix transform, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            // A cone needs exactly five points: four base corners, then the apex at index 4. Any
            // other count, or null, draws nothing.
            if (pts == null || pts.Length != 5)
                return;
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);

            REMatrix3 persp = REMatrix3.Perspective(d);


            PointF[] points = new PointF[3];

            // The base radius is half the X span of corners 0 and 1. With -50 and 50 that is 50.
            float r = Math.Abs(pts[1].X - pts[0].X) / 2;
            // The rim starts at corner 1's X and Y with the apex's Z, which is angle 0 of the
            // circle below. The base circle is therefore centred under the apex in depth.
            REPoint3 xy = new REPoint3(pts[1].X, pts[1].Y, pts[4].Z, 1);

            GraphicsPath path = new GraphicsPath();
            REPoint3 temp1 = new REPoint3();

            // The step is 5 degrees and the loop runs while i is below 365, so the last pass is at
            // 360. That gives 73 triangles, and the last one ends where the first began, closing
            // the surface.
            for (int i = 0; i < 365; i += 5)
            {
                REPoint3[] newPoints = new REPoint3[3];
                REPoint3 temp2 = new REPoint3(pts[4].X, pts[4].Y, pts[4].Z, 1);

                float angle = i * (float)Math.PI / 180f;
                // The base ring lies in the plane of corner 1's Y. Z goes against the sine here,
                // the opposite direction to the pie.
                temp1.X = pts[1].X - r * (1 - (float)Math.Cos(angle));
                temp1.Y = pts[1].Y;
                temp1.Z = pts[4].Z - r * (float)Math.Sin(angle); ;
                temp1.W = 1;

                // Each triangle joins the apex, the previous rim point and the current rim point.
                // It is filled on every pass, so later triangles cover earlier ones.
                newPoints[0] = new REPoint3(temp2.X, temp2.Y, temp2.Z, 1);
                newPoints[1] = new REPoint3(xy.X, xy.Y, xy.Z, 1);
                newPoints[2] = new REPoint3(temp1.X, temp1.Y, temp1.Z, 1);

                for (int j = 0; j < newPoints.Length; j++)
                {
                    newPoints[j].Transform(matrix * matrixY * scaleX);
                    points[j] = ProjectPoint(origin, newPoints[j]);
                }
                // Moving the previous rim point forward after projection links each triangle to
                // the next.
                xy.X = temp1.X;
                xy.Y = temp1.Y;
                xy.Z = temp1.Z;
                xy.W = temp1.W;

                // path keeps every triangle added so far. Each fill on a pass covers all triangles
                // up to that point again.
                path.AddPolygon(points);
                REPath temppath = new REPath();
                temppath.AddPath(path, false);
                g.FillPath(brush, transform, temppath);
            }

        }
        #region  cylinder

        /// <summary>
        /// 3D Cyclinder
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Cyclinder</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{
        ///    DrawChart3D pieDraw = new DrawChart3D();
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-50, -50,-50),
        ///                    new REPoint3(50, -50,-50),
        ///                    new REPoint3(50,50,-50),
        ///                    new REPoint3(-50, 50,-50),
        ///                    new REPoint3(-50,-50,50),
        ///                    new REPoint3(50, -50,50),
        ///                    new REPoint3(50,50,50), 
        ///                    new REPoint3(-50, 50,50)
        ///              };
        ///    DrawChart3D.Draw3DCyclinder(g, pts, new REPoint3(),    new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 0f, 0f, 1.2f, 2880f);
        ///    g.SaveAs(@"c:\DrawChyclinder.png");
        /// }
        /// </example>
        public static void Draw3DCyclinder(BaseContext g, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            Draw3DCyclinder(g, new REMatrix(), pts, origin, brush, rotX, rotY, scale, d);
        }
        /// <summary>
        /// 3D Cyclinder
        /// </summary>
        /// <param name="g">Render context</param>
        /// <param name="pts">3D Points of Cyclinder</param>
        /// <param name="brush">Solid brush</param>
        /// <param name="transform">Transform Matrix Information</param>
        /// <param name="rotX">RotateAngle of X</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">RotateAngle of Y</param>
        /// <param name="scale">Scale Value</param>
        /// <param name="d">Distance of  Projection</param>
        /// <example>
        /// using (BaseContext g = new GdiContext())
        ///{
        ///    DrawChart3D pieDraw = new DrawChart3D();
        ///    REPoint3[] pts ={
        ///                    new REPoint3(-50, -50,-50),
        ///                    new REPoint3(50, -50,-50),
        ///                    new REPoint3(50,50,-50),
        ///                    new REPoint3(-50, 50,-50),
        ///                    new REPoint3(-50,-50,50),
        ///                    new REPoint3(50, -50,50),
        ///                    new REPoint3(50,50,50), 
        ///                    new REPoint3(-50, 50,50)
        ///              };
        ///    DrawChart3D.Draw3DCyclinder(g, new REMatrix(), pts, new REPoint3(),    new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 0f, 0f, 1.2f, 2880f);
        ///    g.SaveAs(@"c:\DrawChyclinder.png");
        /// }
        /// </example>
        public static void Draw3DCyclinder(BaseContext g, REMatrix transform, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            // The cylinder reads its ends from the cube corners. Corners 1 and 2 give one end and
            // corners 5 and 6 the other, and the radius is half the X span of corners 0 and 1.
            if (pts == null || pts.Length != 8)
                return;
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);

            REMatrix3 persp = REMatrix3.Perspective(d);
            PointF[] points = new PointF[4];
            float r = Math.Abs(pts[1].X - pts[0].X) / 2;
            GraphicsPath path = new GraphicsPath();
            // xy and xy1 start on the rim at angle 0, not at the centre. The first quad therefore
            // has zero width.
            REPoint3 xy = new REPoint3(pts[1].X, pts[1].Y, ((pts[1].Z + pts[2].Z) / 2), 1);
            REPoint3 xy1 = new REPoint3(pts[5].X, pts[5].Y, ((pts[5].Z + pts[6].Z) / 2), 1);
            REPoint3 temppp = new REPoint3();
            REPoint3 temppp1 = new REPoint3();
            List<PointF> MidPts = new List<PointF>();

            // This uses the same 5 degree steps as the cone, from 0 to 360 inclusive, giving 73
            // side quads.
            for (int i = 0; i < 365; i += 5)
            {
                REPoint3[] newPoints = new REPoint3[4];
                float angle = i * (float)Math.PI / 180f;
                temppp.X = pts[1].X - r * (1 - (float)Math.Cos(angle));
                temppp.Y = pts[1].Y;
                temppp.Z = ((pts[1].Z + pts[2].Z) / 2) - r * (float)Math.Sin(angle); ;
                temppp.W = 1;



                temppp1.X = pts[5].X - r * (1 - (float)Math.Cos((angle)));
                temppp1.Y = pts[5].Y;
                temppp1.Z = (((pts[5].Z + pts[6].Z) / 2) - r * (float)Math.Sin((angle)));
                temppp1.W = 1;

                // Each quad joins the previous and current rim points of both ends. Filling them
                // one by one builds the curved wall.
                newPoints[0] = new REPoint3(xy1.X, xy1.Y, xy1.Z, 1);
                newPoints[1] = new REPoint3(temppp1.X, temppp1.Y, temppp1.Z, 1);
                newPoints[2] = new REPoint3(temppp.X, temppp.Y, temppp.Z, 1);
                newPoints[3] = new REPoint3(xy.X, xy.Y, xy.Z, 1);
                for (int j = 0; j < newPoints.Length; j++)
                {
                    newPoints[j].Transform(matrix * matrixY * scaleX);
                    points[j] = ProjectPoint(origin, newPoints[j]);
                }

                // Only the far end's previous rim point is collected. Its outline becomes the
                // single cap drawn after the wall, so that cap covers the wall where they overlap.
                MidPts.Add(points[0]);
                xy1.X = temppp1.X;
                xy1.Y = temppp1.Y;
                xy1.Z = temppp1.Z;
                xy1.W = temppp1.W;
                xy.X = temppp.X;
                xy.Y = temppp.Y;
                xy.Z = temppp.Z;
                xy.W = temppp.W;



                // path is shared, so each fill repaints all quads added so far along with the new
                // one.
                path.AddPolygon(points);
                REPath temppath = new REPath();
                temppath.AddPath(path, false);
                g.FillPath(brush, transform, temppath);

            }
            PointF[] ListPoints = new PointF[MidPts.Count];

            for (int i = 0; i < MidPts.Count; i++)
            {
                ListPoints[i] = MidPts[i];
            }

            GraphicsPath gpl = new GraphicsPath();
            gpl.AddPolygon(ListPoints);
            REPath brpath1 = new REPath();
            brpath1.AddPath(gpl, false);
            g.FillPath(brush, transform, brpath1);

        }
        #endregion


        #region  Pyramid
        /// <summary>
        /// 3D Pyramid.
        /// </summary>
        /// <param name="pts">3D pyramid points.</param>
        /// <param name="brush">The brush which using to fill the path.</param>
        /// <param name="rotX">Rotation angle on  X-axis of the render result.</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">Rotation angle on  Y-axis of the render result.</param>
        /// <param name="scale">Scale value used to draw and fil the path.</param>
        /// <param name="d">used to calculate perspective matrix .</param>
        /// <param name="g">The context to draw the 3d pyramid figure.</param>
        ///<example>
        /// using (BaseContext g = new GdiContext())
        ///{
        ///     REPoint3[] pts ={
        ///                    new REPoint3(-60, -50, 60),
        ///                    new REPoint3(60,-50, 60),
        ///                    new REPoint3(60,-50,-60),
        ///                    new REPoint3(-60, -50,-60),
        ///                    new REPoint3(0,50,0)
        ///              };
        ///    DrawChart3D.Draw3DPyramid(g,pts,new REPoint3(),        new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30, 20, 1, 2880);
        /// }
        /// 
        /// </example>
        public static void Draw3DPyramid(BaseContext g, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            DrawChart3D.Draw3DPyramid(g, new REMatrix(), pts, origin, brush, rotX, rotY, scale, d);
        }

        /// <summary>
        /// 3D Pyramid.
        /// </summary>
        /// <param name="transform">Transform Matrix Information.</param>
        /// <param name="pts">3D pyramid points.</param>
        /// <param name="brush">The brush which using to fill the path.</param>
        /// <param name="rotX">Rotation angle on  X-axis of the render result.</param>
        /// <param name="origin">origin of cube left bottom point</param>
        /// <param name="rotY">Rotation angle on  Y-axis of the render result.</param>
        /// <param name="scale">Scale value used to draw and fil the path.</param>
        /// <param name="d">used to calculate perspective matrix .</param>
        /// <param name="g">The context to draw the 3d pyramid figure.</param>
        ///<example>
        /// using (BaseContext g = new GdiContext())
        ///{
        ///     REPoint3[] pts ={
        ///                    new REPoint3(-60, -50, 60),
        ///                    new REPoint3(60,-50, 60),
        ///                    new REPoint3(60,-50,-60),
        ///                    new REPoint3(-60, -50,-60),
        ///                    new REPoint3(0,50,0)
        ///              };
        ///    DrawChart3D.Draw3DPyramid(g, new REMatrix(), pts, new REPoint3(),        new RESolidBrush(CaldeLin.Imaging.Basic.REColor.Red), 30, 20, 1, 2880);
        /// }
        /// 
        /// </example>
        public static void Draw3DPyramid(BaseContext g, REMatrix transform, REPoint3[] pts, REPoint3 origin, BaseBrush brush, float rotX, float rotY, float scale, float d)
        {
            // A pyramid needs exactly five points: base corners 0 to 3 in order, then the apex at
            // index 4. Any other count, or null, draws nothing.
            if (pts == null || pts.Length != 5)
                return;
            // The corners are turned on a copy, so the caller's points stay as they are.
            pts = REPoint3.Copy(pts);
            REMatrix3 matrix = REMatrix3.Rotate3X(rotX);
            REMatrix3 matrixY = REMatrix3.Rotate3Y(rotY);
            REMatrix3 scaleX = REMatrix3.Scale3(scale, scale, scale);

            REMatrix3 persp = REMatrix3.Perspective(d);


            for (int i = 0; i < pts.Length; i++)
            {
                pts[i].Transform(matrix * matrixY * scaleX);
            }
            PointF[] newPoints = new PointF[pts.Length];

            for (int i = 0; i < pts.Length; i++)
            {
                newPoints[i] = ProjectPoint(origin, pts[i]);
            }

            {
                // The three-point buffer is reused for each side triangle. Every side pairs two
                // neighbouring base corners with the apex.
                PointF[] points = new PointF[3];
                GraphicsPath gpr = new GraphicsPath();
                REPath Brpath = new REPath();
                points[0] = newPoints[2];
                points[1] = newPoints[3];
                points[2] = newPoints[4];
                gpr.AddPolygon(points);
                Brpath.AddPath(gpr, false);
                GraphicsPath gpb = new GraphicsPath();
                REPath Bbpath = new REPath();
                points[0] = newPoints[0];
                points[1] = newPoints[3];
                points[2] = newPoints[4];

                gpb.AddPolygon(points);
                Bbpath.AddPath(gpb, false);

                GraphicsPath gpl = new GraphicsPath();
                REPath Blpath = new REPath();
                points[0] = newPoints[1];
                points[1] = newPoints[2];
                points[2] = newPoints[4];
                gpl.AddPolygon(points);
                Blpath.AddPath(gpl, false);

                // The base has four corners, so it needs its own four-point buffer.
                PointF[] points2 = new PointF[4];
                GraphicsPath gprFront = new GraphicsPath();
                REPath frontpath = new REPath();
                points2[0] = newPoints[0];
                points2[1] = newPoints[1];
                points2[2] = newPoints[2];
                points2[3] = newPoints[3];
                gprFront.AddPolygon(points2);
                frontpath.AddPath(gprFront, false);

                GraphicsPath gpr3 = new GraphicsPath();
                REPath Brpath3 = new REPath();
                points[0] = newPoints[0];
                points[1] = newPoints[1];
                points[2] = newPoints[4];
                gpr3.AddPolygon(points);
                Brpath3.AddPath(gpr3, false);

                // Filling starts with the base so that the side triangles cover it.
                g.FillPath(brush, transform, frontpath);
                g.FillPath(brush, transform, Bbpath);
                g.FillPath(brush, transform, Blpath);
                g.FillPath(brush, transform, Brpath);
                g.FillPath(brush, transform, Brpath3);

                // As with the cube, a positive screen X step from corner 1 to corner 2 darkens the
                // side through corners 1, 2 and the apex, drawing over its plain fill.
                float num20 = newPoints[2].X - newPoints[1].X;
                if (num20 > 0f)
                {
                    g.FillPath(DrakBrush(brush, 0.6f), transform, Blpath);
                }
            }


        }
        #endregion

        #region Common use
        /// <summary>
        /// Add Points.
        /// </summary>
        /// <param name="pointA">The first point.</param>
        /// <param name="pointB">The second point.</param>
        /// <returns>The point added from the two points.</returns>
        protected static PointF ProjectPoint(REPoint3 pointA, REPoint3 pointB)
        {
            // This adds pointA's X and Y to pointB's and ignores Z. Callers pass the origin as
            // pointA, so it acts as a screen offset.
            return new PointF
            {
                X = pointA.X + pointB.X,
                Y = pointA.Y + pointB.Y
            };
        }
        /// <summary>
        /// Drak brush.
        /// </summary>
        /// <param name="brush">The brush need to darken.</param>
        /// <param name="ratio">The ratio of darken.</param>
        /// <returns>The new brush which is darken as the ratio.</returns>
        public static BaseBrush DrakBrush(BaseBrush brush, float ratio)
        {
            // Only solid brushes are darkened. Any other brush is returned unchanged and draws
            // with no shading.
            if (brush is RESolidBrush)
            {
                System.Drawing.Color color = ((RESolidBrush)brush).BrushColor.ToNetColor();
                // Each channel is scaled by ratio and cut toward zero. Ratio 0.6 on 255 gives 153.
                // A ratio above 1 brightens, and the clamp then stops channels at 255.
                int red = ClampChannel((int)(color.R * ratio));
                int green = ClampChannel((int)(color.G * ratio));
                int blue = ClampChannel((int)(color.B * ratio));
                // The three-argument FromArgb gives an opaque colour, so the source brush's alpha
                // is not carried over.
                return new RESolidBrush(System.Drawing.Color.FromArgb(
                    red,
                    green,
                    blue));

            }
            return brush;
        }
        /// <summary>
        /// Convert int value to 8 bit unsigned value .
        /// </summary>
        /// <param name="num"> Int value.</param>
        /// <returns>8 bit unsigned value</returns>
        protected static int ClampChannel(int num)
        {
            // This limits any value to the byte range 0 to 255. For example, -3 gives 0 and 300
            // gives 255.
            if (num < 0)
            {
                return 0;
            }
            if (num > 255)
            {
                return 255;
            }
            return num;
        }
        #endregion
    }

}
