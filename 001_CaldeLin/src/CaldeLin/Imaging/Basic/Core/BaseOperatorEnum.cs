namespace CaldeLin.Imaging.Basic.Core
{
    /// <summary>
    /// This enumeration specifies the type of drawing
    /// </summary>
    public enum DrawType : ushort
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        /// <summary>
        /// draw a curve or an imagethat is fitted inside the specified rectangle 
        /// or connects the specified ellipse using a pen of the specified color. 
        /// </summary>
        DrawEllipse,

        /// <summary>
        /// draw a closed curve or an image fitted inside the specified rectangle 
        /// or inscribed in the specified ellipse using a brush of the specified color. 
        /// </summary>
        FillEllipse,

        /// <summary>
        /// draw a rectangle using a pen
        /// </summary>
        DrawRectangle,

        /// <summary>
        /// fill the interior of a rectangle with the specified color using a brush. 
        /// </summary>
        FillRectangle,

        /// <summary>
        /// use a pen of teh specified color to draw a REPath. 
        /// </summary>
        DrawPath,

        /// <summary>
        /// the interior of a REPath using a brush of the specified color. 
        /// </summary>
        FillPath,

        /// <summary>
        /// set the clip region to the portion of specified rectangle that intersects the current clip region. And it is needed to save current clip region.
        /// </summary>
        SetClip,

        /// <summary>
        /// reset the clip region to the current clip region.
        /// </summary>
        ReSetClip,

        /// <summary>
        /// uupdate the clip region to the portion of specified rectangle that intersects the current clip region.
        /// </summary>
        IntersectClip,

        /// <summary>
        /// draws the specified image at the location specified by a coordinate pair.
        /// </summary>
        DrawImage,

        /// <summary>
        /// get the current clip region.
        /// </summary>
        GetClipRegion,

        /// <summary>
        /// draw the character and the left-baseline is origin（x,y）
        /// </summary>
        DrawChar,
        /// <summary>
        /// draws the specified image at the location specified by a rectangle. And the height and width of image may be scaled.
        /// </summary>
        DrawImageInRectangle,

        /// <summary>
        /// draw the specified line segment with the specified pen.The order of the line which start origin located is invariable.
        /// </summary>
        DrawLine = 15,
        /// <summary>
        /// draw the string at the origin （x，y），the origin of string is left-top.
        /// </summary>
        DrawString,
        /// <summary>
        /// draw the specified text string in the specified rectangle. If the size of font is not appropriate, its height and width would be reset.
        /// </summary>
        DrawStringInRectangle,
        /// <summary>
        /// this is a draw pairfoirm, which include a REFormXObject
        /// </summary>
        DrawItem,
        /// <summary>
        /// fill the clip.
        /// </summary>
        FillClip
    }
}

namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// This interface defines the basic operation on path.
    /// </summary>
    public interface IPathOperator
    {
        /// <summary>
        /// Sets the current point to the specified point.
        /// </summary>
        /// <param name="x">The new location of x.</param>
        /// <param name="y">The new location of y.</param>
        void MoveTo(float x, float y);
        /// <summary>
        /// add a single line with the startpoint and the end point.
        /// </summary>
        /// <param name="x0">x-coordinate of the starting point of an impled clockwise.</param>
        /// <param name="y0">y-coordinate of the starting point of an impled clockwise.</param>
        /// <param name="x1">x-coordinate of the ending point of an impled clockwise.</param>
        /// <param name="y1">y-coordinate of the ending point of an impled clockwise.</param>
        void AddLine(float x0, float y0, float x1, float y1);
        /// <summary>
        /// Adds a Bezier curve defined by four control points.
        /// </summary>
        /// <param name="x0">The first control point.</param>
        /// <param name="y0">The first control point.</param>
        /// <param name="x1">The second control point.</param>
        /// <param name="y1">The second control point.</param>
        /// <param name="x2">The third control point.</param>
        /// <param name="y2">The third control point.</param>
        /// <param name="x3">The fourth control point.</param>
        /// <param name="y3">The fourth control point.</param>
        void AddBezier(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3);
        /// <summary>
        /// Closes the current path.
        /// </summary>
        void CloseCurrentPath();
    }
}
