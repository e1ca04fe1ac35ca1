/*
 * Frames a single child in a white rounded box with a gray outline and a triangular pointer below
 * its bottom edge. Measuring and arranging keep Padding on every side and PointerHeight more
 * below, so the child never covers the pointer strip. OnRender then draws the body and the pointer
 * as one shape over the whole render size.
 */
namespace Note_Carrier.Classes
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// The reminder window's frame: a rounded, filled balloon around the child with a pointer on
    /// its bottom edge, PointerLength from the left.
    /// </summary>
    public class BalloonDecorator : Decorator
    {
        private const double Radius = 8;
        private const double Padding = 6;
        private const double PointerHeight = 12;
        private const double PointerWidth = 20;

        private double pointerLength = 20;

        public double PointerLength
        {
            get { return pointerLength; }
            set
            {
                pointerLength = value;
                // Only the drawing depends on the pointer position, so a redraw is enough and
                // layout is left alone.
                InvalidateVisual();
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (Child == null) return new Size(2 * Padding, 2 * Padding + PointerHeight);
            Child.Measure(new Size(Math.Max(0, constraint.Width - 2 * Padding),
                Math.Max(0, constraint.Height - 2 * Padding - PointerHeight)));
            // With a 100 by 50 child the decorator asks for 112 by 74: 6 on each side, plus 12
            // below for the pointer.
            return new Size(Child.DesiredSize.Width + 2 * Padding, Child.DesiredSize.Height + 2 * Padding + PointerHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Child != null)
                Child.Arrange(new Rect(Padding, Padding, Math.Max(0, arrangeSize.Width - 2 * Padding),
                    Math.Max(0, arrangeSize.Height - 2 * Padding - PointerHeight)));
            return arrangeSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = RenderSize.Width;
            double bottom = Math.Max(0, RenderSize.Height - PointerHeight);
            // The pointer's base stays on the straight part of the bottom edge.
            double left = Math.Max(Radius, Math.Min(PointerLength - PointerWidth / 2, width - Radius - PointerWidth));

            var pointer = new StreamGeometry();
            using (var ctx = pointer.Open())
            {
                ctx.BeginFigure(new Point(left, bottom), true, true);
                // The tip sits on the very bottom, at PointerLength clamped into the width. With
                // the default 20 and a width of at least 38, left = max(8, min(10, width - 28)) =
                // 10, so the base runs from 10 to 30 and the tip is at 20.
                ctx.LineTo(new Point(Math.Max(0, Math.Min(PointerLength, width)), RenderSize.Height), true, false);
                ctx.LineTo(new Point(left + PointerWidth, bottom), true, false);
            }
            var body = new RectangleGeometry(new Rect(0, 0, width, bottom), Radius, Radius);

            // The union leaves no outline across the pointer's base, where the body and the
            // pointer meet.
            dc.DrawGeometry(Brushes.White, new Pen(Brushes.Gray, 1),
                new CombinedGeometry(GeometryCombineMode.Union, body, pointer));
        }
    }
}
