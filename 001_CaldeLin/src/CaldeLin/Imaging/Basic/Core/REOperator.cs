/*
 * Stores one drawing operation: a DrawType plus whichever transform, brush, pen, path, clipping
 * paths, points, character, string, image or item that kind of operation needs. Each constructor
 * fills only the fields for its case and leaves the rest null. The private Clone helpers keep the
 * same pen, brush and point list references and copy only clipping paths; the public Clone copies
 * each non-null member through its own Clone, except Points, whose list is shared.
 * ConvertToSpecifiedUnit builds on Clone to give a copy whose points are in another unit.
 */
using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Drawing;

namespace CaldeLin.Imaging.Basic.Core
{
    public class REOperator : BaseOperator
    {
        public DrawType Type;
        public Drawing.REMatrix Transform;
        public BaseChar ReChar;
        public Drawing.REString ReString;
        public BaseImage Image;
        public List<Drawing.REPath> ClippingPath;
        /// <summary>
        /// Coordinates of the operation, each carrying its own unit; ConvertToSpecifiedUnit puts
        /// them all into one unit in a copy.
        /// </summary>
        public List<RELength> Points;
        public BaseItem OpItem;
        public Drawing.REPen Pen;
        public BaseBrush Brush;
        public Drawing.REPath Path;

        public override DrawType GetDrawType()
        {
            return Type;
        }

        /// <summary>
        /// ctor
        /// </summary>
        public REOperator() { }
        /// <summary>
        /// this ctor can initalize this object with a transformation matrix and two points which it uses to outline processing
        /// </summary>
        /// <param name="type"></param>
        /// <param name="transform"></param>
        /// <param name="item"></param>
        /// <param name="points"></param>
        public REOperator(DrawType type, Drawing.REMatrix transform, BaseItem item, List<RELength> points)
        {
            Type = type;
            OpItem = item;
            // Stores the caller's list itself, so later changes to that list show in this
            // operator.
            Points = Clone(points);
            Transform = transform;
        }
        public REOperator(DrawType type, Drawing.REMatrix transform)
        {
            Transform = transform;
            Type = type;
        }
        public REOperator(DrawType type, BaseBrush brush)
        {
            Type = type;
            Brush = brush;
        }
        public REOperator(DrawType type, Drawing.REMatrix transform, BaseBrush basebrush,
            List<RELength> point, BaseChar rechar)
        {
            Type = type;
            Transform = transform;
            Brush = Clone(basebrush);
            Points = Clone(point);
            ReChar = rechar;
        }
        public REOperator(DrawType type, Drawing.REMatrix transform,
            List<RELength> point, BaseImage image)
        {
            Type = type;
            Transform = transform;
            Image = image;
            Points = Clone(point);

        }
        public REOperator(DrawType type, Drawing.REMatrix transform, List<RELength> points,
            BaseBrush basebrush, Drawing.REString reString)
        {
            Type = type;
            Transform = transform;
            Points = Clone(points);
            Brush = Clone(basebrush);
            ReString = reString;
        }
        public REOperator(DrawType type, Drawing.REMatrix transform, List<RELength> points,
            Drawing.REPen pen, BaseBrush basebrush)
        {
            Type = type;
            Transform = transform;
            Points = Clone(points);
            Pen = Clone(pen);
            Brush = Clone(basebrush);
        }
        public REOperator(DrawType type, Drawing.REMatrix transform, Drawing.REPath path)
        {
            Type = type;
            Transform = transform;
            Path = path;
        }
        public REOperator(DrawType type, Drawing.REMatrix transform, List<Drawing.REPath> path)
        {
            Type = type;
            Transform = transform;
            ClippingPath = Clone(path);
        }

        public REOperator(DrawType type, Drawing.REMatrix transform, Drawing.REPath path, Drawing.REPen pen, BaseBrush basebrush)
        {
            Type = type;
            Transform = transform;
            Path = path;
            Pen = Clone(pen);
            Brush = Clone(basebrush);
        }

        /// <summary>
        /// Returns its argument unchanged, so constructors share the caller's pen; the same holds
        /// for the brush and point-list overloads below.
        /// </summary>
        private Drawing.REPen Clone(Drawing.REPen pen)
        {
            return pen;
        }
        private BaseBrush Clone(BaseBrush brush)
        {
            return brush;
        }
        private List<Drawing.REPath> Clone(List<Drawing.REPath> path)
        {
            List<Drawing.REPath> pathT = new List<Drawing.REPath>();

            // A null list throws NullReferenceException here, so the clipping-path constructor
            // needs a non-null list; each path is copied with its own Clone.
            foreach (Drawing.REPath p in path)
                pathT.Add(p.Clone());

            return pathT;
        }
        private List<RELength> Clone(List<RELength> Points)
        {
            return Points;
        }

        public override BaseOperator Clone()
        {
            REOperator op = new REOperator();
            if (Image != null)
                op.Image = Image.Clone();
            if (Brush != null)
                op.Brush = Brush.Clone();
            if (ClippingPath != null)
                op.ClippingPath = Clone(ClippingPath);
            if (OpItem != null)
                op.OpItem = OpItem.Clone();
            if (Path != null)
                op.Path = Path.Clone();
            if (Pen != null)
                op.Pen = Pen.Clone();
            // Uses the private helper, so the clone shares the same Points list object with this
            // operator and its elements are not copied.
            if (Points != null)
                op.Points = Clone(Points);
            if (ReChar != null)
                op.ReChar = ReChar.Clone();
            if (ReString != null)
                op.ReString = ReString.Clone();
            if (Transform != null)
                op.Transform = Transform.Clone();

            op.Type = this.Type;
            return op;
        }
        public override BaseOperator ConvertToSpecifiedUnit(Units unit, float resolution)
        {
            // Works on a clone so this operator is left as it was.
            REOperator op = (REOperator)this.Clone();
            // A fresh list is filled rather than editing op.Points in place, because the clone
            // shares that list with this operator. Example: a point of 1 IN at resolution 96
            // becomes 96 PX.
            List<RELength> points = new List<RELength>();
            if (op.Points != null)
            {
                foreach (RELength point in op.Points)
                {
                    // Throws when resolution is zero or below; with Points null no check happens
                    // and the clone is returned unchanged.
                    points.Add(point.ConvertToSpecifiedUnits(unit, resolution));
                }
                op.Points = points;
            }
            return op;
        }

        /// <summary>
        /// No location is tracked here; the method always returns null.
        /// </summary>
        public override REPoint GetCharLocation()
        {
            return null;
        }
        public override BaseChar GetCharValue()
        {
            return ReChar;
        }

        /// <summary>
        /// Returns a new zero-size rectangle at the origin on every call.
        /// </summary>
        public override RERectangle GetCharRectangle()
        {
            return new RERectangle(0, 0, 0, 0);
        }
    }
}
