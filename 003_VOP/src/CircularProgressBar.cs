using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VOP
{
    /// <summary>
    /// Ring that fills clockwise from the top as Value goes from 0 to 100 (FWUpdatePage's spinner and
    /// firmware progress).
    /// </summary>
    public class CircularProgressBar : Control
    {
        /// <summary>
        /// AffectsRender makes every change of Value call OnRender again, so the ring follows
        /// progress without further code.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(CircularProgressBar),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public CircularProgressBar()
        {
            Width = 80;
            Height = 80;
            Foreground = new SolidColorBrush(Color.FromRgb(0x0A, 0x59, 0xF7));
        }

        protected override void OnRender(DrawingContext dc)
        {
            double thickness = 4;
            // The pen is centred on the circle, so taking off its thickness keeps the stroke
            // inside the control: 80 x 80 gives radius 38, and the stroke reaches 40.
            double radius = (Math.Min(ActualWidth, ActualHeight) - thickness) / 2;
            if (radius <= 0)
                return;
            Point center = new Point(ActualWidth / 2, ActualHeight / 2);
            dc.DrawEllipse(null, new Pen(new SolidColorBrush(Color.FromRgb(0xE5, 0xE5, 0xE5)), thickness), center, radius, radius);

            // Values outside 0..100 draw as an empty or a full ring.
            double value = Math.Max(0, Math.Min(100, Value));
            if (value <= 0)
                return;
            Pen pen = new Pen(Foreground, thickness);
            // An arc whose start and end are the same point draws nothing, so a full ring is drawn
            // as an ellipse.
            if (value >= 100)
            {
                dc.DrawEllipse(null, pen, center, radius, radius);
                return;
            }
            // The angle runs clockwise from the top: at 25 it is pi/2, which puts the end at the
            // right edge.
            double angle = value / 100 * 2 * Math.PI;
            Point start = new Point(center.X, center.Y - radius);
            Point end = new Point(center.X + radius * Math.Sin(angle), center.Y - radius * Math.Cos(angle));
            StreamGeometry arc = new StreamGeometry();
            using (StreamGeometryContext ctx = arc.Open())
            {
                ctx.BeginFigure(start, false, false);
                // Past 50 the arc must take the longer way round, so the large-arc flag is set.
                ctx.ArcTo(end, new Size(radius, radius), 0, value > 50, SweepDirection.Clockwise, true, false);
            }
            arc.Freeze();
            dc.DrawGeometry(null, pen, arc);
        }
    }
}
