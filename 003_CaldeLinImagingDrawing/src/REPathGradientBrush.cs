/*
 * Wraps a path gradient fill (a path, center color and point, per-point surround colors, and an
 * optional blend, transform and wrap mode) and converts it into a System.Drawing
 * PathGradientBrush. ToNetBrush builds the .NET brush from the path first and then copies each
 * optional setting onto it. Clone deep-copies the same settings, and Equals compares them all.
 */
using System.Collections.Generic;
using CaldeLin.Imaging.Basic.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Drawing
{
    public class REPathGradientBrush : BaseBrush
    {
        #region property

        /// <summary>
        /// The outline the gradient fills. The parameterless constructor starts with an empty
        /// REPath, while the path constructor stores whatever it is given, null included.
        /// </summary>
        REPath _path;

        /// <summary>
        /// Represents CenterColor
        /// </summary>
        REColor _centerColor;

        /// <summary>
        ///  Represents SurroundColors
        /// </summary>
        REColor[] _surroundColors;

        /// <summary>
        /// Represents Center Point
        /// </summary>
        REPoint _centerPoint;

        /// <summary>
        /// Represents how a pattern is tiled..Data type is WrapMode
        /// </summary>

        public WrapMode BrushWrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }
        /// <summary>
        /// SurroundColors Property ,represent REColor[]
        /// </summary>
        public REColor[] SurroundColors
        {
            get { return _surroundColors; }
            set { _surroundColors = value; }
        }

        /// <summary>
        /// Transform Property, represent REMatrix
        /// </summary>
        public REMatrix Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        /// <summary>
        ///  CenterColor Property ,represent REColor
        /// </summary>
        public REColor CenterColor
        {
            get { return _centerColor; }
            set { _centerColor = value; }
        }

        public REPoint CenterPoint
        {
            get { return _centerPoint; }
            set { _centerPoint = value; }
        }

        public System.Drawing.Drawing2D.ColorBlend InterpolationColors
        {
            get { return _interpolationColors; }
            set { _interpolationColors = value; }
        }


        /// <summary>
        /// Path Property, represent REPath
        /// </summary>
        public REPath Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Clamp by default, unlike the linear brush's Tile; ToNetBrush writes it to the .NET brush
        /// unconditionally.
        /// </summary>
        WrapMode _wrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
        REMatrix _transform;
        System.Drawing.Drawing2D.ColorBlend _interpolationColors;
        #endregion

        #region constructor

        public REPathGradientBrush()
        {
            _path = new REPath();
        }
        public REPathGradientBrush(REPath path)
        {
            _path = path;
        }

        #endregion

        public override System.Drawing.Brush ToNetBrush()
        {
            // No try block here, so failures from the path conversion or the .NET constructor
            // reach the caller instead of becoming a null return.
            System.Drawing.Drawing2D.GraphicsPath gPath = _path.ToNetPath();
            System.Drawing.Drawing2D.PathGradientBrush result = new System.Drawing.Drawing2D.PathGradientBrush(gPath);
            if (_centerColor != null)
            {
                result.CenterColor = _centerColor.ToNetColor();
            }
            if (_surroundColors != null)
            {
                // Surround colors are converted one by one into a new array, keeping their order.
                System.Drawing.Color[] colors = new System.Drawing.Color[_surroundColors.Length];
                for (int i = 0; i < _surroundColors.Length; i++)
                {
                    colors[i] = _surroundColors[i].ToNetColor();
                }
                result.SurroundColors = colors;
            }
            if (_centerPoint != null)
            {
                // Set only when given; otherwise the .NET brush keeps the center point it had
                // after construction.
                result.CenterPoint = _centerPoint.ToNetPointF();
            }
            result.WrapMode = this._wrapMode;
            if (_interpolationColors != null)
                result.InterpolationColors = _interpolationColors;
            if (_transform != null)
                result.Transform = _transform.ToNetMatrix();
            return result;
        }


        /// <summary>
        /// clone the REPathGradientBrush
        /// </summary>
        public override BaseBrush Clone()
        {
            // A brush without a path clones without one.
            REPathGradientBrush cloneBrush = new REPathGradientBrush(null);
            // The path is cloned only when present, replacing the null-path brush made above.
            if (_path != null)
            {
                cloneBrush = new REPathGradientBrush(_path.Clone());
            }
            if (_centerColor != null)
            {
                cloneBrush.CenterColor = _centerColor.Clone();
            }
            if (_centerPoint != null)
            {
                cloneBrush.CenterPoint = _centerPoint.Clone();
            }
            if (_transform != null)
            {
                cloneBrush.Transform = _transform.Clone();
            }
            cloneBrush.BrushWrapMode = this._wrapMode;
            if (_interpolationColors != null)
            {
                // The blend is rebuilt: colors go into a fresh array, while the source positions
                // array is assigned without copying its elements.
                ColorBlend colorBlend = new ColorBlend();
                float[] positions = _interpolationColors.Positions;
                List<Color> colors = new List<Color>();
                foreach (Color color in _interpolationColors.Colors)
                {
                    colors.Add(color);
                }
                colorBlend.Colors = colors.ToArray();
                colorBlend.Positions = positions;
                cloneBrush._interpolationColors = colorBlend;
            }
            if (_surroundColors != null)
            {
                // Each surround color is cloned into a new array of the same length.
                cloneBrush.SurroundColors = new REColor[_surroundColors.Length];
                for (int i = 0; i < _surroundColors.Length; i++)
                {
                    cloneBrush.SurroundColors[i] = _surroundColors[i].Clone();
                }
            }
            return cloneBrush;
        }

        /// <summary>
        /// test whether the brushes are equal to this 
        /// </summary>
        /// <param name="obj">the object to test</param>
        public override bool Equals(object obj)
        {
            if (obj is REPathGradientBrush)
            {
                REPathGradientBrush brush = (REPathGradientBrush)obj;
                if (this._wrapMode != brush._wrapMode) return false;
                // Surround colors, center color, center point, transform and path go through
                // BaseContextUtil.IsEqual; the blend is compared entry by entry as in the linear
                // brush.
                if (!BaseContextUtil.IsEqual(this._surroundColors, brush._surroundColors)) return false;
                if (!BaseContextUtil.IsEqual(this._centerColor, brush._centerColor)) return false;
                if (!BaseContextUtil.IsEqual(this._centerPoint, brush._centerPoint)) return false;
                if (!BaseContextUtil.IsEqual(this._transform, brush._transform)) return false;
                if (!BaseContextUtil.IsEqual(this._path, brush._path)) return false;
                if (this._interpolationColors != null && brush._interpolationColors != null)
                {
                    if (this._interpolationColors.Colors.Length != brush._interpolationColors.Colors.Length) return false;
                    for (int i = 0; i < this._interpolationColors.Colors.Length; i++)
                    {
                        if (this._interpolationColors.Colors[i].A != brush._interpolationColors.Colors[i].A ||
                            this._interpolationColors.Colors[i].R != brush._interpolationColors.Colors[i].R ||
                            this._interpolationColors.Colors[i].G != brush._interpolationColors.Colors[i].G ||
                            this._interpolationColors.Colors[i].B != brush._interpolationColors.Colors[i].B ||
                            this._interpolationColors.Positions[i] != brush._interpolationColors.Positions[i]
                            )
                            return false;
                    }
                }
                else if (this._interpolationColors != null || brush._interpolationColors != null) return false;
                return true;
            }

            return false;
        }
    }
}
