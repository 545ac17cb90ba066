using System;
using CaldeLin.Imaging.Basic.Core;

namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// This Enum defines the penLineCap lineEnds. 
    /// </summary>
    public enum REPenLineCap
    {
        /// <summary>
        /// specified flat cap.
        /// </summary>
        Flat = 0,
        /// <summary>
        /// specified square cap.
        /// </summary>
        Square = 1,
        /// <summary>
        /// specified circle cap.
        /// </summary>
        Round = 2
    }

    /// <summary>
    /// This Enum defines the penLineJion lineJoins description of the stroked line paths.
    /// </summary>
    public enum REPenLineJoin
    {
        /// <summary>
        /// specifies a mitered join.
        /// </summary>
        Miter = 0,
        /// <summary>
        /// specifies a beveled join.
        /// </summary>
        Bevel = 1,
        /// <summary>
        /// specifies a circular join.
        /// </summary>
        Round = 2
    }

    /// <summary>
    /// This Enum defines Align type of the pen.
    /// </summary>
    public enum REPenAlignment
    {
        /// <summary>
        /// specifies centered on path.
        /// </summary>
        Center = 0,
        /// <summary>
        /// inset to shpae defined by path.
        /// </summary>
        Inset = 1,
        /// <summary>
        /// outset  to shpae defined by path.
        /// </summary>
        Outset = 2,
        /// <summary>
        /// left to shape.
        /// </summary>
        Left = 3,
        /// <summary>
        /// right to shape.
        /// </summary>
        Right = 4
    }

    /// <summary>
    /// This Enum defines dash cap for REPen.
    /// </summary>
    public enum REDashCap
    {
        /// <summary>
        /// specifies a flat dash cap
        /// </summary>
        Flat = 0,
        /// <summary>
        /// specifies a round dash cap
        /// </summary>
        Round = 2,
        /// <summary>
        /// specifies a triangle dash cap
        /// </summary>
        Triangle = 3
    }
    
    /// <summary>
    /// This Enum defines the pen dash style for REPen.
    /// </summary>
    public enum REPenDashStyle : ushort
    {
        /// <summary>
        /// specifies a solid line.
        /// </summary>
        Solid = 0,
        /// <summary>
        /// specifies a dashed line.
        /// </summary>
        Dash = 1,
        /// <summary>
        /// specifies a dotted line.
        /// </summary>
        Dot = 2,
        /// <summary>
        /// specifies a line that includes dots and dashes.
        /// </summary>
        DashDot = 3,
        /// <summary>
        /// specifies a line that includes a repeating pattern of one dash followed by two dots.
        /// </summary>
        DashDotDot = 4,
        /// <summary>
        /// specifies a user-defined custom dash style.
        /// </summary>
        Custom = 5
    }

    /// <summary>
    /// This Enum specifies the type of REPen's fill style.
    /// </summary>
    public enum REPenType
    {
        /// <summary>
        /// Specifies how the fill region of an object is painted with a solid color.
        /// </summary>
        SolidColor,
        /// <summary>
        /// Specifies how the fill region of an object is painted with a hatch pattern.
        /// </summary>
        HatchFill,
        /// <summary>
        /// Specifies how a graphic object is painted with an image pattern.
        /// </summary>
        TextureFill,
        /// <summary>
        /// Specifies how the fill region of an object is painted with a gradient.
        /// </summary>
        PathGradient,
        /// <summary>
        /// Specifies how the fill region of an object is painted with a linear gradient.
        /// </summary>
        LinearGradient
    }

    /// <summary>
    /// Specifies 8 type of cap of the pen.
    /// </summary>
    public enum RECustomLineCapType
    {
        /// <summary>
        /// Nothing
        /// </summary>
        None,
        /// <summary>
        /// An arrow-shaped anchor cap.
        /// </summary>
        Arrow,
        /// <summary>
        /// A diamond anchor cap.
        /// </summary>
        Diamond,
        /// <summary>
        /// A round anchor cap.
        /// </summary>
        Oval,
        /// <summary>
        /// A stealth anchor cap.
        /// </summary>
        Stealth,
        /// <summary>
        /// A triangular anchor cap.
        /// </summary>
        Triangle,
        /// <summary>
        /// A round start cap and a round end cap.
        /// </summary>
        Round,
        /// <summary>
        /// A square start cap and a square end cap.
        /// </summary>
        Square
    }

}
