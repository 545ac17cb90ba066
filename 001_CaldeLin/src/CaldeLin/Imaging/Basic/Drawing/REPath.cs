using System.Drawing.Drawing2D;

namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// A path of lines and curves, kept as a GDI+ GraphicsPath.
    /// </summary>
    public class REPath : IPathOperator
    {
        private GraphicsPath tPath = new GraphicsPath();

        public void MoveTo(float x, float y)
        {
            this.tPath.StartFigure();
        }

        public void AddLine(float x0, float y0, float x1, float y1)
        {
            this.tPath.AddLine(x0, y0, x1, y1);
        }

        public void AddBezier(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            this.tPath.AddBezier(x0, y0, x1, y1, x2, y2, x3, y3);
        }

        public void CloseCurrentPath()
        {
            this.tPath.CloseFigure();
        }

        /// <summary>
        /// Appends a GDI+ path; with connect its first figure joins the current one.
        /// </summary>
        public void AddPath(GraphicsPath path, bool connect)
        {
            this.tPath.AddPath(path, connect);
        }

        /// <summary>
        /// Gets the path itself, not a copy.
        /// </summary>
        public GraphicsPath ToNetPath()
        {
            return this.tPath;
        }

        public REPath Clone()
        {
            REPath path = new REPath();
            path.tPath = (GraphicsPath)this.tPath.Clone();
            return path;
        }

        /// <summary>
        /// Two paths are equal when they hold the same points of the same types in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            REPath path = obj as REPath;
            if (path == null)
                return false;
            if (this.tPath.PointCount == 0 || path.tPath.PointCount == 0)
                return this.tPath.PointCount == path.tPath.PointCount;
            return BaseContextUtil.IsEqual(ToObjects(this.tPath.PathPoints), ToObjects(path.tPath.PathPoints))
                && BaseContextUtil.IsEqual(ToObjects(this.tPath.PathTypes), ToObjects(path.tPath.PathTypes));
        }

        public override int GetHashCode()
        {
            return this.tPath.PointCount;
        }

        private static object[] ToObjects<T>(T[] values)
        {
            object[] objects = new object[values.Length];
            values.CopyTo(objects, 0);
            return objects;
        }
    }
}
