namespace CaldeLin.Imaging.Basic
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;
    using System.Drawing;
    using CaldeLin.Imaging.Basic.Drawing;
    using CaldeLin.Imaging.Basic.Core;

    /// <summary>
    /// XMLOperator Class
    /// </summary>
    public class XMLOperator : REOperator
    {
        /// <summary>
        /// Picture of XMLOperator
        /// </summary>
        public Bitmap Picture;

        /// <summary>
        /// Wrap mode.
        /// </summary>
        public WrapMode WrapMode;

        /// <summary>
        /// IndexOfChar
        /// </summary>
        public int IndexOfChar;

        /// <summary>
        /// Operator path
        /// </summary>
        public GraphicsPath OperatorPath;

        /// <summary>
        /// ImageFlag
        /// basically used to see if this operator have pdf image component 
        /// this is used to improve performance mainly for vector drawing and aspose image
        /// </summary>
        public bool ImageFlag;

        /// <summary>
        /// clip path operator
        /// </summary>
        public XMLOperator ClipPathOperator;

        /// <summary>
        /// Blank Construct
        /// </summary>
        public XMLOperator()
        {
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param> 
        public XMLOperator(DrawType drawType)
        {             
            // Only the draw type is set. Transform, pen, brush and path stay null until assigned.
            Type = drawType;                            
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>        
        /// <param name="matrix">Transform matrix</param>
        /// <param name="pen">Base pen</param>
        /// <param name="points">Base points</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, REPen pen, List<RELength> points)
        {
            Type = drawType;            
            Transform = matrix;
            Pen = pen;
            Points = points;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="brush">Base brush</param>
        /// <param name="points">Base points</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, BaseBrush brush, List<RELength> points)
        {
            Type = drawType;
            Transform = matrix;
            Brush = brush;
            Points = points;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>               
        /// <param name="matrix">Transform matrix</param>
        /// <param name="points">Base points</param>
        /// <param name="image">Base image</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, List<RELength> points, BaseImage image)
        {
            Type = drawType;
            Transform = matrix;
            Points = points;
            Image = image;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>             
        /// <param name="matrix">Transform matrix</param>
        /// <param name="points">Base points</param>
        /// <param name="image">Base image</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, List<RELength> points, Bitmap image)
        {
            Type = drawType;
            Transform = matrix;
            Points = points;
            Picture = image;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="basePath">Base path</param>
        /// <param name="basePen">Base pen</param>
        /// <param name="baseBrush">Base brush</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, GraphicsPath basePath, REPen basePen, BaseBrush baseBrush)
        {
            Type = drawType;            
            Transform = matrix;
            OperatorPath = basePath;
            Pen = basePen;
            Brush = baseBrush;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="basePath">Base path</param>
        /// <param name="basePen">Base pen</param>
        /// <param name="baseBrush">Base brush</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, REPath basePath, REPen basePen, BaseBrush baseBrush)
        {
            Type = drawType;            
            Transform = matrix;
            // The path is converted once here. Later changes to the source path are not seen by
            // this operator.
            OperatorPath = basePath.ToNetPath();
            Pen = basePen;
            Brush = baseBrush;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="points">Base points</param>
        /// <param name="brush">Base brush</param>
        /// <param name="basestring">Base string</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, List<RELength> points, BaseBrush brush, REString basestring)
        {
            Type = drawType;            
            Transform = matrix;
            Points = points;
            Brush = brush;
            ReString = basestring;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="points">Base points</param>
        /// <param name="pen">Base pen</param>
        /// <param name="brush">Base brush</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, List<RELength> points, REPen pen, BaseBrush brush)
        {
            Type = drawType;            
            Transform = matrix;
            Points = points;
            Pen = pen;
            Brush = brush;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="drawType">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="brush">Base brush</param>
        /// <param name="points">Base points</param>
        /// <param name="basechar">Base tixt</param>
        public XMLOperator(DrawType drawType, REMatrix matrix, BaseBrush brush, List<RELength> points, BaseChar basechar)
        {
            Type = drawType;            
            Transform = matrix;
            Brush = brush;
            Points = points;
            ReChar = basechar;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="type">Draw type</param>
        /// <param name="matrix">Transform matrix</param>
        /// <param name="item">Base item</param>   
        /// <param name="points">Base points</param>
        public XMLOperator(DrawType type, REMatrix matrix, BaseItem item, List<RELength> points)
        {
            Type = type;
            OpItem = item;
            Points = points;
            Transform = matrix;            
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="type">Draw type</param>
        /// <param name="transform">Transform matrix</param>
        /// <param name="path">Base path</param>
        public XMLOperator(DrawType type, REMatrix transform, REPath path)
        {
            Type = type;
            Transform = transform; 
            // The converted path is what IsSamePath compares.
            OperatorPath = path.ToNetPath();
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="type">Draw type</param>
        /// <param name="transform">Transform matrix</param>
        /// <param name="path">Base path</param>
        public XMLOperator(DrawType type, REMatrix transform, GraphicsPath path)
        {
            Type = type;
            Transform = transform;
            OperatorPath = path;
        }

        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="type">Draw type</param>
        /// <param name="transform">Transform matrix</param>
        /// <param name="path">Base path</param>
        public XMLOperator(DrawType type, REMatrix transform, List<REPath> path)
        {
            Type = type;
            Transform = transform;
            // Stores a list of clip paths instead of OperatorPath, so IsSamePath returns false for
            // such an operator.
            ClippingPath = path;
        }
                
        /// <summary>
        /// IsSameFillPathPathOperator
        /// </summary>
        /// <param name="bOp">The base operator</param>
        /// <returns>Is same operator</returns>
        public bool IsSameFillPathOperator(XMLOperator bOp)
        {
            if (bOp == null)
            {
                return false;
            }

            // Only fill-path operators can match. Both sides must have the same type, transform,
            // brush and path.
            if (Type != DrawType.FillPath)
            {
                return false;
            }

            if (!this.Type.Equals(bOp.Type))
            {
                return false;
            }

            // Transform and Brush are dereferenced directly, so this operator must have both set.
            if (!Transform.Equals(bOp.Transform))
            {
                return false;
            }

            if (!Brush.Equals(bOp.Brush))
            {
                return false;
            }

            if (!IsSamePath(bOp))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsSameDrawPathOperator
        /// </summary>
        /// <param name="bOp">The base operator</param>
        /// <returns>Is same operator</returns>
        public bool IsSameDrawPathOperator(XMLOperator bOp)
        {
            if (bOp == null)
            {
                return false;
            }

            // Only draw-path operators can match. They are compared by type, transform, pen and
            // path instead of brush.
            if (Type != DrawType.DrawPath)
            {
                return false;
            }

            if (!this.Type.Equals(bOp.Type))
            {
                return false;
            }

            if (!Transform.Equals(bOp.Transform))
            {
                return false;
            }

            // The pen is compared instead of the brush, since an outline uses no fill.
            if (!Pen.Equals(bOp.Pen))
            {
                return false;
            }

            if (!IsSamePath(bOp))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsSamePath
        /// </summary>
        /// <param name="bOp">The base operator</param>
        /// <returns>Is same path</returns>
        public bool IsSamePath(XMLOperator bOp)
        {
            if (bOp == null)
            {
                return false;
            }

            // Paths with equal points but different transforms are treated as different.
            if (!Transform.Equals(bOp.Transform))
            {
                return false;
            }  

            // An operator without a path never matches, even another one without a path.
            if (OperatorPath == null || bOp.OperatorPath == null)
            {
                return false;
            }

            // PathData gives copies of the point and type arrays, taken once here rather than on
            // every loop step.
            PathData pd1 = OperatorPath.PathData;
            PathData pd2 = bOp.OperatorPath.PathData;

            if (pd1 == null || pd2 == null)
            {
                return false;
            }

            if (pd1.Points.Length != pd2.Points.Length)
            {
                return false;
            }

            // Exact float equality of every point and matching point type in the same order. The
            // same shape started at a different point does not match.
            for (int i = 0; i < pd1.Points.Length; i++)
            {
                if (pd1.Points[i] != pd2.Points[i])
                {
                    return false;
                }

                if (pd1.Types[i] != pd2.Types[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// GetTransform
        /// </summary>
        /// <returns>Transform</returns>
        public override REMatrix GetTransform()
        {
            return this.Transform;
        }
    }
}
