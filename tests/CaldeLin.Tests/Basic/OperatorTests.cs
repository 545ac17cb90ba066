/*
 * Tests REItem and the operators it carries. Clone must copy the unit, location, transparency and
 * operators. An item made from a bitmap must keep that bitmap. ConvertToSpecifiedUnit must return
 * converted copies and leave the source as it was. XMLOperator's comparisons must take the path,
 * the brush, the pen and the matrix into account.
 */
using System.Collections.Generic;
using System.Drawing;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Basic.Core;
using CaldeLin.Imaging.Basic.Drawing;
using Xunit;

namespace CaldeLin.Tests.Basic
{
    public class OperatorTests
    {
        [Fact]
        public void ItemsCloneWithTheirSizePlaceAndOperators()
        {
            // This is a 72 x 36 point item; the clone must report the same unit.
            REItem item = new REItem(72, 36, Units.PT);
            item.SetLocation(new REPoint(5, 7));
            item.SetTransparency(0.5f);
            item.ListOperator.Add(new REOperator(DrawType.DrawLine, new REMatrix(), new List<RELength> { new RELength(72, Units.PT) }, new REPen(Color.Red, 2), null));

            REItem clone = (REItem)item.Clone();
            Assert.Equal(Units.PT, clone.GetUnit());
            Assert.Equal(5f, clone.GetLocation().X.Value);
            Assert.Equal(7f, clone.GetLocation().Y.Value);
            Assert.Equal(0.5f, clone.Transparency);
            // A freshly made pen equals the cloned one, so REPen equality compares colour and
            // width rather than identity.
            Assert.Equal(new REPen(Color.Red, 2), ((REOperator)clone.GetOperators()[0]).Pen);
            // 0.5 is accepted as a transparency, while 2 is refused with ArgumentException.
            Assert.Throws<System.ArgumentException>(() => item.SetTransparency(2));

            Bitmap bitmap = new Bitmap(4, 3);
            // After cloning, the item made from the 4x3 bitmap reports location Y 4, height 3 and
            // pixel units. Assert.Same below shows that ToBitmap returns the very bitmap object
            // passed in.
            REItem fromBitmap = (REItem)new REItem(bitmap, 3, 4).Clone();
            Assert.Equal(4f, fromBitmap.GetLocation().Y.Value);
            Assert.Equal(Units.PX, fromBitmap.GetUnit());
            Assert.Equal(3f, fromBitmap.Height.Value);
            Assert.Same(bitmap, fromBitmap.ToBitmap());
            Assert.Equal(4, fromBitmap.ToImage().GetWidth());
        }

        [Fact]
        public void OperatorsConvertTheirPoints()
        {
            // 72 pt and 1 in are both one inch, so at 96 dpi each becomes 96 px.
            REOperator op = new REOperator(DrawType.DrawLine, new REMatrix(), new List<RELength> { new RELength(72, Units.PT), new RELength(1, Units.IN) }, new REPen(Color.Blue, 1), null);
            REOperator px = (REOperator)op.ConvertToSpecifiedUnit(Units.PX, 96);
            Assert.Equal(new[] { 96f, 96f }, new[] { px.Points[0].Value, px.Points[1].Value });
            Assert.Equal(Units.PX, px.Points[0].Unit);
            // The source operator still holds points: the conversion returned a new operator.
            Assert.Equal(Units.PT, op.Points[0].Unit);

            REItem item = new REItem(1, 1, Units.IN);
            item.ListOperator.Add(op);
            // Converting an item converts its operators too: the 1 in point becomes 96 px.
            REItem converted = (REItem)item.ConvertToSpecifiedUnit(Units.PX, 96);
            Assert.Equal(96f, ((REOperator)converted.GetOperators()[0]).Points[1].Value);
        }

        [Fact]
        public void XmlOperatorsCompareTheirPaths()
        {
            // Two joined lines, then a close. The second path clones this one and adds a line, so
            // its points differ.
            REPath path = new REPath();
            path.AddLine(0, 0, 10, 0);
            path.AddLine(10, 0, 10, 10);
            path.CloseCurrentPath();
            REPath other = path.Clone();
            other.AddLine(10, 10, 0, 10);

            BaseBrush brush = new TestBrush();
            XMLOperator fill = new XMLOperator(DrawType.FillPath, new REMatrix(), path, null, brush);
            // A path clone with the same brush instance counts as the same. A different path does
            // not, and neither does a second TestBrush, even though it behaves alike.
            Assert.True(fill.IsSameFillPathOperator(new XMLOperator(DrawType.FillPath, new REMatrix(), path.Clone(), null, brush)));
            Assert.False(fill.IsSameFillPathOperator(new XMLOperator(DrawType.FillPath, new REMatrix(), other, null, brush)));
            Assert.False(fill.IsSameFillPathOperator(new XMLOperator(DrawType.FillPath, new REMatrix(), path, null, new TestBrush())));
            // The paths are identical, but a matrix scaling by 2 makes them differ, so the matrix
            // takes part in IsSamePath.
            Assert.False(fill.IsSamePath(new XMLOperator(DrawType.FillPath, new REMatrix(2, 0, 0, 2, 0, 0), path)));

            XMLOperator draw = new XMLOperator(DrawType.DrawPath, new REMatrix(), path, new REPen(Color.Red, 1), null);
            // Pens compare by value: two new red pens of width 1 match, while widths 1 and 3 do
            // not.
            Assert.True(draw.IsSameDrawPathOperator(new XMLOperator(DrawType.DrawPath, new REMatrix(), path, new REPen(Color.Red, 1), null)));
            Assert.False(draw.IsSameDrawPathOperator(new XMLOperator(DrawType.DrawPath, new REMatrix(), path, new REPen(Color.Red, 3), null)));
            // A DrawPath operator is not the same fill-path operator, even when compared with
            // itself.
            Assert.False(draw.IsSameFillPathOperator(draw));
        }

        /// <summary>
        /// A minimal BaseBrush: each Clone returns a distinct instance, and ToNetBrush always
        /// returns black.
        /// </summary>
        private class TestBrush : BaseBrush
        {
            public override Brush ToNetBrush()
            {
                return Brushes.Black;
            }

            public override BaseBrush Clone()
            {
                return new TestBrush();
            }
        }
    }
}
