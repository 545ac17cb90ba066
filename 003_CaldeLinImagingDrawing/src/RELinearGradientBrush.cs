/*
 * Describes a linear gradient fill in the library's own types and turns it into a System.Drawing
 * LinearGradientBrush, or into a pair of start and end points. A brush is defined in one of three
 * ways: a rectangle with a preset mode, two points, or a rectangle with an angle. The constructor
 * used decides which fields are set, and ToNetBrush, Clone and GetLinearStartEndPoint each pick a
 * branch by testing which of those fields are non-null. Wrap mode, interpolation colors and
 * transform are optional extras applied after the base brush is built, and Equals compares every
 * field, including the blend colors one by one.
 */
using System;
using System.Collections.Generic;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;
using Support;

namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Class for the Linear Gradient Brush
    /// </summary>
    public class RELinearGradientBrush : BaseBrush
    {
        #region Private variables

        /// <summary>
        /// Set only by the point-based constructors or the setters; a non-null start point selects
        /// the two-point branch in Clone, and in ToNetBrush when no preset mode applies.
        /// </summary>
        private REPoint _linearGradientStartPoint;
        private REPoint _linearGradientEndPoint;
        private REColor _linearGradientStartColor;
        private REColor _linearGradientEndColor;
        /// <summary>
        /// None means no preset direction: with a rectangle, ToNetBrush then uses the angle
        /// overload and GetLinearStartEndPoint computes the ends from the angle.
        /// </summary>
        private RELinearGradientMode _linearGradientMode = RELinearGradientMode.None;
        /// <summary>
        /// Degrees, clockwise from the x axis; any value is accepted here and is folded into 0–360
        /// only inside GetLinearStartEndPoint.
        /// </summary>
        private float _angle;
        private bool _isAngleScaleable;
        /// <summary>
        /// Stored by the rectangle constructors even when it fails the positive-size check.
        /// </summary>
        private RERectangle _rectangle;
        private REMatrix _transform;
        /// <summary>
        /// Optional multicolor blend; ToNetBrush passes it to the .NET brush only when set, and
        /// Clone rebuilds it.
        /// </summary>
        private System.Drawing.Drawing2D.ColorBlend _interpolationColors;
        /// <summary>
        /// Tile by default. ToNetBrush treats Clamp as "leave unset", so the .NET brush keeps the
        /// wrap mode it was constructed with.
        /// </summary>
        private System.Drawing.Drawing2D.WrapMode _wrapMode = System.Drawing.Drawing2D.WrapMode.Tile;


        #endregion

        #region Public Properties

        /// <summary>
        /// LinearGradientMode for the Linear Gradient Brush
        /// </summary>
        public RELinearGradientMode Mode
        {
            set
            {
                _linearGradientMode = value;
            }
            get
            {
                return _linearGradientMode;
            }
        }

        /// <summary>
        /// Rectangle to the end/start of the Color of the Linear Gradient Brush
        /// </summary>
        public RERectangle Rectangle
        {
            set
            {
                _rectangle = value;
            }
            get
            {
                return _rectangle;
            }
        }

        /// <summary>
        /// two dimensional transformations
        /// </summary>
        public REMatrix Transform
        {
            get
            {
                return _transform;
            }
            set
            {
                _transform = value;
            }
        }

        /// <summary>
        /// Start point of the Linear Gradient Brush
        /// </summary>
        public REPoint StartPoint
        {
            get
            {
                return _linearGradientStartPoint;
            }
            set
            {
                _linearGradientStartPoint = value;
            }
        }

        /// <summary>
        /// End point of the Linear Gradient Brush
        /// </summary>
        public REPoint EndPoint
        {
            set
            {
                _linearGradientEndPoint = value;
            }
            get
            {
                return _linearGradientEndPoint;
            }
        }

        /// <summary>
        /// Start Color of the Linear Gradient Brush 
        /// </summary>
        public REColor StartColor
        {
            set
            {
                _linearGradientStartColor = value;
            }
            get { return _linearGradientStartColor; }
        }

        /// <summary>
        /// End Color of the Linear Gradient Brush 
        /// </summary>
        public REColor EndColor
        {
            set
            {
                _linearGradientEndColor = value;
            }
            get
            {
                return _linearGradientEndColor;
            }
        }

        /// <summary>
        /// multicolor blends for LinearGradientBrush
        /// </summary>
        public System.Drawing.Drawing2D.ColorBlend InterpolationColors
        {
            get
            {
                return _interpolationColors;
            }
            set
            {
                _interpolationColors = value;
            }
        }


        /// <summary>
        /// indicates that how the linear gradient repeats itself
        /// </summary>
        public System.Drawing.Drawing2D.WrapMode WrapMode
        {
            get
            {
                return _wrapMode;
            }
            set
            {
                _wrapMode = value;
            }
        }

        /// <summary>
        /// The angle of the Linear Gradient
        /// </summary>
        public float Angle
        {
            set
            {
                _angle = value;
            }
            get
            {
                return _angle;
            }
        }

        /// <summary>
        /// For angle conservation.Scale one direction's length when the other length is scaled
        /// </summary>
        public bool IsAngleScaleable
        {
            set
            {
                _isAngleScaleable = value;
            }
            get
            {
                return _isAngleScaleable;
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// default construction
        /// </summary>
        public RELinearGradientBrush()
        {

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rect">the initial rectangle</param>
        /// <param name="startColor">the start color of the gradient</param>
        /// <param name="endColor">the end color of the gradient</param>
        /// <param name="linearGradientMode">the gradient mode classifying vertical or horizontal etc.)</param>
        public RELinearGradientBrush(RERectangle rect, REColor startColor, REColor endColor, RELinearGradientMode linearGradientMode)
        {
            // A missing, zero or negative size is only reported; construction goes on and the
            // rectangle is stored as given.
            if (!IsWidthHeightPositive(rect))
            {
                ErrorReporter.Report("Drawing RELinearGradientBrush() : Intial rectangle width/height must be postive");
            }
            this._rectangle = rect;
            this._linearGradientStartColor = startColor;
            this._linearGradientEndColor = endColor;
            _linearGradientMode = linearGradientMode;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="startPoint">the start point of the gradient</param>
        /// <param name="endPoint">the end point of the gradient</param>
        /// <param name="startColor">the start color of the gradient</param>
        /// <param name="endColor">the end color of the gradient</param>
        public RELinearGradientBrush(REPoint startPoint, REPoint endPoint, REColor startColor, REColor endColor)
        {
            // Leaves the rectangle null and Mode at None, so ToNetBrush takes the two-point
            // branch.
            this._linearGradientStartPoint = startPoint;
            this._linearGradientEndPoint = endPoint;
            this._linearGradientStartColor = startColor;
            this._linearGradientEndColor = endColor;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="startPoint">the start point of the gradient</param>
        /// <param name="endPoint">the end point of the gradient</param>
        /// <param name="startColor">the start color of the gradient</param>
        /// <param name="endColor">the end color of the gradient</param>
        public RELinearGradientBrush(System.Drawing.PointF startPoint, System.Drawing.PointF endPoint, System.Drawing.Color startColor, System.Drawing.Color endColor)
        {
            // Converts the System.Drawing values into REPoint and REColor so the rest of the class
            // only works with the library's types.
            this._linearGradientStartPoint = new REPoint(startPoint.X, startPoint.Y);
            this._linearGradientEndPoint = new REPoint(endPoint.X, endPoint.Y);
            this._linearGradientStartColor = new REColor(startColor);
            this._linearGradientEndColor = new REColor(endColor);
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rect">the initial rectangle</param>
        /// <param name="startColor">the start color of the gradient</param>
        /// <param name="endColor">the end color of the gradient</param>
        /// <param name="angle">angle in degrees measured clockwise from the x-axis to the line parallel to the gradient</param>
        public RELinearGradientBrush(RERectangle rect, REColor startColor, REColor endColor, float angle)
        {
            // Same size check as the mode overload; this overload leaves Mode at None, which
            // steers ToNetBrush to the angle overload.
            if (!IsWidthHeightPositive(rect))
            {
                ErrorReporter.Report("Drawing RELinearGradientBrush() : Intial rectangle width/height must be postive");
            }
            this._rectangle = rect;
            this._angle = angle;
            this._linearGradientStartColor = startColor;
            this._linearGradientEndColor = endColor;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="rect">the initial rectangle</param>
        /// <param name="startColor">the start color of the gradient</param>
        /// <param name="endColor">the end color of the gradient</param>
        /// <param name="angle">angle in degrees measured clockwise from the x-axis to the line parallel to the gradient</param>
        /// <param name="isAngleScaleable">for angle conservation.Scale one direction's length when the other length is scaled</param>
        public RELinearGradientBrush(RERectangle rect, REColor startColor, REColor endColor, float angle, bool isAngleScaleable)
        {
            // Adds the scale flag, which GetLinearStartEndPoint reads through AdjustAngle to
            // rewrite the angle before projecting.
            if (!IsWidthHeightPositive(rect))
            {
                ErrorReporter.Report("Drawing RELinearGradientBrush() : Intial rectangle width/height must be postive");
            }
            this._rectangle = rect;
            this._linearGradientStartColor = startColor;
            this._linearGradientEndColor = endColor;
            this._angle = angle;
            this._isAngleScaleable = isAngleScaleable;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Test the rect width and height if it or is null and the value is 0 or it has a negative value
        /// </summary>
        /// <param name="rect">the rect</param>
        /// <returns>Return True If the rect is OK</returns>
        private bool IsWidthHeightPositive(RERectangle rect)
        {
            // A null rectangle or a null Width or Height counts as not positive, so the
            // constructors report it instead of throwing here.
            if (rect == null || rect.Width == null || rect.Height == null)
            {
                return false;
            }
            else
            {
                // Zero is rejected as well as negatives; a 0 by 50 rectangle returns false.
                if (rect.Width.Value <= 0 || rect.Height.Value <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// convert to Drawing2D.LinearGradientBrush
        /// </summary>
        /// <returns>Drawing2D.LinearGradientBrush</returns>
        public override System.Drawing.Brush ToNetBrush()
        {
            // Any exception while building the .NET brush is caught at the end, reported and
            // turned into a null return, so callers must handle null.
            try
            {
                System.Drawing.Drawing2D.LinearGradientBrush tempBrush = null;
                // Branch order matters: a preset mode with a rectangle wins, then a start point,
                // then a rectangle with an angle. A brush holding both a rectangle and a start
                // point with Mode None uses the points.
                if (Mode != RELinearGradientMode.None && Rectangle != null)
                {
                    tempBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                            Rectangle.ToNetRectangleF(),
                            _linearGradientStartColor.ToNetColor(),
                            _linearGradientEndColor.ToNetColor(),
                            (System.Drawing.Drawing2D.LinearGradientMode)_linearGradientMode);
                }
                else if (StartPoint != null)
                {
                    // EndPoint must be set whenever StartPoint is; only StartPoint is tested, and
                    // an exception from a missing end lands in the catch below and yields null.
                    tempBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    this._linearGradientStartPoint.ToNetPoint(),
                    this._linearGradientEndPoint.ToNetPoint(),
                    _linearGradientStartColor.ToNetColor(),
                    _linearGradientEndColor.ToNetColor());
                }
                else if (Rectangle != null)
                {
                    // Angle and scale flag go straight to the .NET overload; the 0–360 folding
                    // done in GetLinearStartEndPoint is not applied here.
                    tempBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                    this._rectangle.ToNetRectangleF(),
                    _linearGradientStartColor.ToNetColor(),
                    _linearGradientEndColor.ToNetColor(),
                    _angle,
                    _isAngleScaleable);
                }
                // With neither a usable rectangle nor a start point there is nothing to build, so
                // null is returned before any options are applied.
                if (tempBrush == null) return null;
                // Clamp is skipped, so only other wrap modes are written to the .NET brush.
                if (_wrapMode != System.Drawing.Drawing2D.WrapMode.Clamp)
                    tempBrush.WrapMode = _wrapMode;
                if (_interpolationColors != null)
                    tempBrush.InterpolationColors = this.InterpolationColors;
                // The transform is applied last, after wrap mode and blend, converted through
                // ToNetMatrix on each call.
                if (Transform != null)
                    tempBrush.Transform = Transform.ToNetMatrix();
                return tempBrush;
            }
            catch (Exception error)
            {
                ErrorReporter.Report("Drawing : RELinearGradientBrush () " + error.Message);
                return null;
            }
        }

        /// <summary>
        /// Clone a RELinearGradientBrush object
        /// </summary>
        /// <returns>Returns a Clone of the LinearGradientBrush Object</returns>
        public override BaseBrush Clone()
        {
            RELinearGradientBrush clonebrush = null;
            // The start point is checked before the rectangle, matching ToNetBrush. A brush with
            // neither clones without a rectangle too.
            if (this._linearGradientStartPoint != null)
            {
                // Points and colors are cloned rather than shared. This constructor sets no
                // rectangle or angle; Mode, scale flag and wrap mode are copied after the branch.
                clonebrush = new RELinearGradientBrush(this._linearGradientStartPoint.Clone(), this._linearGradientEndPoint.Clone(), this._linearGradientStartColor.Clone(), this._linearGradientEndColor.Clone());
            }
            else if (_rectangle != null)
            {
                clonebrush = new RELinearGradientBrush(this._rectangle.Clone(), this._linearGradientStartColor.Clone(), this._linearGradientEndColor.Clone(), this._angle, this._isAngleScaleable);
            }
            else
            {
                // Passes a null rectangle to the mode overload, which reports it through
                // ErrorReporter but still returns the clone.
                clonebrush = new RELinearGradientBrush(null, this._linearGradientStartColor.Clone(), this._linearGradientEndColor.Clone(), this._linearGradientMode);
            }
            if (_transform != null)
                clonebrush._transform = _transform.Clone();
            // Copied for every branch, because only the null-rectangle overload takes the mode as
            // an argument.
            clonebrush.Mode = _linearGradientMode;
            if (_interpolationColors != null)
            {
                // The blend is rebuilt: colors go into a fresh array, while the positions array
                // read from the source is assigned without copying its elements.
                System.Drawing.Drawing2D.ColorBlend tempBlend = new System.Drawing.Drawing2D.ColorBlend();
                float[] positions = _interpolationColors.Positions;
                List<System.Drawing.Color> colors = new List<System.Drawing.Color>();
                foreach (System.Drawing.Color color in _interpolationColors.Colors)
                {
                    colors.Add(color);
                }
                tempBlend.Colors = colors.ToArray();
                tempBlend.Positions = positions;

                clonebrush._interpolationColors = tempBlend;
            }
            clonebrush._isAngleScaleable = _isAngleScaleable;
            clonebrush._wrapMode = this._wrapMode;
            return clonebrush;
        }

        /// <summary>
        /// get the Linear start and end point
        /// </summary>
        public CaldeLin.Imaging.Basic.Core.REPoint[] GetLinearStartEndPoint()
        {
            // Returns a two-element array, start then end. A rectangle takes precedence over the
            // start and end points.
            RELinearGradientBrush linearGradientBrush = this;
            // x, y hold the start and ex, ey the end; any path that sets nothing leaves both
            // points at (0,0), as with a brush that has no rectangle and no end point.
            float x = 0;
            float y = 0;
            float ex = 0;
            float ey = 0;
            if (linearGradientBrush.Rectangle != null)
            {
                var result = linearGradientBrush.Rectangle.ToNetRectangleF();
                // Preset modes map straight to rectangle corners; BackwardDiagonal on a rectangle
                // at (10,20) sized 100 by 50 runs from (110,20) to (10,70). A mode outside the
                // four cases leaves all four values at zero.
                if (linearGradientBrush.Mode != RELinearGradientMode.None)
                {
                    switch (linearGradientBrush.Mode)
                    {
                        case (RELinearGradientMode.Horizontal):
                            x = result.X;
                            y = result.Y;
                            ex = result.X + result.Width;
                            ey = result.Y;
                            break;
                        case (RELinearGradientMode.Vertical):
                            x = result.X;
                            y = result.Y;
                            ex = result.X;
                            ey = result.Y + result.Height;
                            break;
                        case (RELinearGradientMode.ForwardDiagonal):
                            x = result.X;
                            y = result.Y;
                            ex = result.X + result.Width;
                            ey = result.Y + result.Height;
                            break;
                        case (RELinearGradientMode.BackwardDiagonal):
                            x = result.X + result.Width;
                            y = result.Y;
                            ex = result.X;
                            ey = result.Y + result.Height;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Degrees-to-radians factor used by every trigonometric call below.
                    double unitHudu = Math.PI / 180;
                    float width = result.Width;
                    float height = result.Height;
                    float angle = linearGradientBrush.Angle;
                    // Folds the angle into 0–360 so the quadrant tests below cover every input.
                    angle = AdjustAngle(angle);
                    // if no transform , then we will calculate the x,y,ex,ey manully
                    if (linearGradientBrush.Transform == null)
                    {
                        // Each open quadrant picks the start corner (top-left for 0–90, top-right
                        // for 90–180, bottom-right for 180–270, bottom-left for 270–360) and works
                        // relative to the rectangle's top-left. The end is the foot of the
                        // perpendicular from the opposite corner onto the gradient line. The two
                        // sub-branches are the same projection, split by whether the angle is
                        // steeper than the rectangle's diagonal, and d is the distance from a
                        // corner to that foot. With IsAngleScaleable set, the rewritten angle goes
                        // into the same formulas.
                        if (angle > 0 && angle < 90)
                        {
                            angle = AdjustAngle(linearGradientBrush, unitHudu, width, height, angle);
                            var hudu = angle * unitHudu;
                            x = 0;
                            y = 0;
                            // Example: width 200, height 100, angle 45, no scaling. tan 45 = 1 >
                            // 0.5, d = (200 - 100) * 0.7071 = 70.71, ex = 200 - 70.71 * 0.7071 =
                            // 150, ey = 100 + 50 = 150, which is 212.13 along the 45 degree line
                            // from (0,0).
                            if (Math.Tan(hudu) > height / width)
                            {
                                var d = (width * Math.Tan(hudu) - height) * Math.Cos(hudu);
                                ex = (float)(width - d * Math.Sin(hudu));
                                ey = (float)(height + d * Math.Cos(hudu));
                            }
                            else
                            {
                                // For a square at 45 degrees d is 0 and the end lands on the
                                // opposite corner: 100 / 0.7071 - 200 * 0.7071 = 0, giving
                                // (100,100).
                                var d = height / Math.Cos(hudu) - (width + height * Math.Tan(hudu)) * Math.Sin(hudu);
                                ex = (float)(width + d * Math.Sin(hudu));
                                ey = (float)(height - d * Math.Cos(hudu));
                            }
                        }
                        else if (angle > 90 && angle < 180)
                        {
                            // The angle is mirrored to 180 - angle before scaling, then hudu = 90
                            // - that. Without scaling, hudu is angle - 90, the tilt from the
                            // downward vertical through the top-right start corner.
                            angle = AdjustAngle(linearGradientBrush, unitHudu, width, height, 90 - (angle - 90));
                            var hudu = (90 - angle) * unitHudu;
                            x = width;
                            y = 0;
                            // Example: a 100 by 100 rectangle at 135 degrees gives hudu 45; tan 45
                            // = 1 is not below 1, so the other branch gives d = (100 - 100) * cos
                            // = 0 and the end is (0,100), the bottom-left corner.
                            if (Math.Tan(hudu) < width / height)
                            {
                                var d = (width / Math.Tan(hudu) - height) * Math.Sin(hudu);
                                ex = (float)(d * Math.Cos(hudu));
                                ey = (float)(d * Math.Sin(hudu) + height);
                            }
                            else
                            {
                                var d = (height * Math.Tan(hudu) - width) * Math.Cos(hudu);
                                ex = (float)(-d * Math.Cos(hudu));
                                ey = (float)(height - d * Math.Sin(hudu));
                            }
                        }
                        else if (angle > 180 && angle < 270)
                        {
                            // Same projection as 0–90 with the angle reduced by 180 and the start
                            // at the bottom-right corner; results stay relative to the top-left
                            // and can fall outside the rectangle.
                            angle = AdjustAngle(linearGradientBrush, unitHudu, width, height, angle - 180);
                            var hudu = angle * unitHudu;
                            x = width;
                            y = height;
                            if (Math.Tan(hudu) > height / width)
                            {
                                // Example: width 200, height 100, angle 225: hudu 45, tan 1 > 0.5,
                                // d = 70.71, ex = 50, ey = -50. The end (50,-50) lies above the
                                // rectangle, 212.13 back along the line from (200,100).
                                var d = (width * Math.Tan(hudu) - height) * Math.Cos(hudu);
                                ex = (float)(d * Math.Sin(hudu));
                                ey = (float)(-d * Math.Cos(hudu));
                            }
                            else
                            {
                                var d = (height / Math.Tan(hudu) - width) * Math.Sin(hudu);
                                ex = (float)(-d * Math.Sin(hudu));
                                ey = (float)(d * Math.Cos(hudu));
                            }
                        }
                        else if (angle > 270 && angle < 360)
                        {
                            // Mirrors to 360 - angle before scaling; without scaling, hudu is
                            // angle - 270 and the start is the bottom-left corner.
                            angle = AdjustAngle(linearGradientBrush, unitHudu, width, height, 90 - (angle - 270));
                            var hudu = (90 - angle) * unitHudu;
                            x = 0;
                            y = height;
                            if (Math.Tan(hudu) < width / height)
                            {
                                var d = (width / (Math.Tan(hudu)) - height) * Math.Sin(hudu);
                                ex = (float)(width - d * Math.Cos(hudu));
                                ey = (float)(-d * Math.Sin(hudu));
                            }
                            else
                            {
                                var d = (height / Math.Tan(hudu) + width) * Math.Sin(hudu);
                                ex = (float)(d * Math.Sin(hudu));
                                ey = (float)(height - d * Math.Cos(hudu));
                            }
                        }
                        else if (angle == 0 || angle == 360)
                        {
                            // Exact axis angles skip the trigonometry: 0 or 360 runs along the top
                            // edge left to right, 90 down the left edge, 180 along the top edge
                            // right to left, and 270 up the left edge.
                            ex = width;
                        }
                        else if (angle == 90)
                        {
                            ey = height;
                        }
                        else if (angle == 180)
                        {
                            x = width;
                        }
                        else if (angle == 270)
                        {
                            y = height;
                        }
                        // Shifts the local results by the rectangle's origin; the 45 degree end
                        // (150,150) for a rectangle at (10,20) becomes (160,170).
                        x += result.X;
                        y += result.Y;
                        ex += result.X;
                        ey += result.Y;
                    }
                    else
                    {
                        // With a transform, the start and end are the mapped left and right ends
                        // of the rectangle's top edge, and the angle is ignored. Transfer applies
                        // the translation E and F too.
                        var newPoint = linearGradientBrush.Transform.Transfer(result.X, result.Y);
                        x = newPoint[0];
                        y = newPoint[1];
                        newPoint = linearGradientBrush.Transform.Transfer(result.X + width, result.Y);
                        ex = newPoint[0];
                        ey = newPoint[1];
                    }
                }
            }
            else if (StartPoint != null && EndPoint != null)
            {
                // Point lengths are converted to pixels at 96 dpi, whereas the rectangle path
                // reads ToNetRectangleF directly.
                x = StartPoint.X.ConvertToSpecifiedUnits(Units.Pixels, 96f).Value;
                y = StartPoint.Y.ConvertToSpecifiedUnits(Units.Pixels, 96f).Value;
                ex = EndPoint.X.ConvertToSpecifiedUnits(Units.Pixels, 96f).Value;
                ey = EndPoint.Y.ConvertToSpecifiedUnits(Units.Pixels, 96f).Value;
            }
            REPoint startPoint = new REPoint(x, y), endPoint = new REPoint(ex, ey);
            REPoint[] points = new REPoint[2];
            points[0] = startPoint;
            points[1] = endPoint;
            return points;
        }

        /// <summary>
        ///  Scale one direction's length when the other length is scaled
        /// </summary>
        private float AdjustAngle(RELinearGradientBrush linearGradientBrush, double unitHudu, float width, float height, float angle)
        {
            // Rewrites the angle so that tan(new) = width / height * tan(old). Example: width 200,
            // height 100, 45 degrees becomes atan(2), about 63.43 degrees; a square leaves the
            // angle unchanged. Callers only pass angles strictly between 0 and 90, where the
            // tangent is finite.
            if (linearGradientBrush.IsAngleScaleable)
            {
                angle = (float)(Math.Atan(width / height * Math.Tan(angle * unitHudu)) / unitHudu);
            }
            return angle;
        }

        /// <summary>
        /// clamp angle between 0--360
        /// </summary>
        private float AdjustAngle(float angle)
        {
            // Examples: -90 gives 360 + (-90) = 270, 450 gives 90, -360 gives 360 and 720 gives 0.
            // A NaN fails every test and is returned unchanged.
            if (angle >= 0 && angle <= 360) return angle;
            if (angle < 0) return (360 + (angle % 360));
            if (angle > 360) return angle % 360;
            return angle;
        }

        /// <summary>
        /// Compares this RELinearGradientBrush object to another object
        /// </summary>
        /// <param name="obj">The RELinearGradientBrush  object to comoare</param>
        /// <returns>Return true or false(If the two object are the same then return true) </returns>
        public override bool Equals(System.Object obj)
        {
            if (obj is RELinearGradientBrush)
            {
                RELinearGradientBrush brush = (RELinearGradientBrush)obj;
                // Angle is compared exactly as a float, so 0 and 360 count as different even
                // though GetLinearStartEndPoint draws them alike.
                if (this._angle != brush._angle) return false;
                if (this._isAngleScaleable != brush._isAngleScaleable) return false;
                if (this._linearGradientMode != brush._linearGradientMode) return false;
                if (this._wrapMode != brush._wrapMode) return false;
                if (!BaseContextUtil.IsEqual(this._linearGradientStartColor, brush._linearGradientStartColor)) return false;
                if (!BaseContextUtil.IsEqual(this._linearGradientEndColor, brush._linearGradientEndColor)) return false;
                if (!BaseContextUtil.IsEqual(this._rectangle, brush._rectangle)) return false;
                if (!BaseContextUtil.IsEqual(this._linearGradientEndPoint, brush._linearGradientEndPoint)) return false;
                if (!BaseContextUtil.IsEqual(this._linearGradientStartPoint, brush._linearGradientStartPoint)) return false;
                if (!BaseContextUtil.IsEqual(this._transform, brush._transform)) return false;
                // Blends are compared entry by entry on A, R, G, B and position, so the same
                // colors in another order are unequal; one null and one set blend are also
                // unequal.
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

        #endregion
    }
}
