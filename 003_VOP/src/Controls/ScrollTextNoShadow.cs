using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VOP.Controls
{
    /// <summary>
    /// One line of text that scrolls back and forth when it is wider than the control.
    /// </summary>
    public class ScrollTextNoShadow : UserControl
    {
        public static readonly DependencyProperty ScrollTextProperty =
            DependencyProperty.Register("ScrollText", typeof(string), typeof(ScrollTextNoShadow),
                new PropertyMetadata("", (d, e) => ((ScrollTextNoShadow)d).UpdateText()));

        public string ScrollText
        {
            get { return (string)GetValue(ScrollTextProperty); }
            set { SetValue(ScrollTextProperty, value); }
        }

        private Canvas m_canvas = new Canvas();
        private TextBlock m_text = new TextBlock();

        public ScrollTextNoShadow()
        {
            // Hides the part of the text that has scrolled outside the control.
            m_canvas.ClipToBounds = true;
            m_canvas.Children.Add(m_text);
            Content = m_canvas;
            // Overflow depends on ActualWidth, so a resize has to lay out the text again.
            SizeChanged += (s, e) => UpdateText();
        }

        private void UpdateText()
        {
            m_text.Text = ScrollText;
            // A running animation would hide the Canvas.Left set below, so it is removed first.
            m_text.BeginAnimation(Canvas.LeftProperty, null);
            // An infinite width gives the full width of the text on one line.
            m_text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double overflow = m_text.DesiredSize.Width - ActualWidth;
            Canvas.SetTop(m_text, Math.Max(0, (ActualHeight - m_text.DesiredSize.Height) / 2));
            if (overflow > 0)
            {
                // About 20 pixels a second plus one second: 100 pixels of overflow take 6 seconds
                // each way.
                DoubleAnimation scroll = new DoubleAnimation(0, -overflow, new Duration(TimeSpan.FromSeconds(overflow / 20 + 1)));
                scroll.AutoReverse = true;
                scroll.RepeatBehavior = RepeatBehavior.Forever;
                m_text.BeginAnimation(Canvas.LeftProperty, scroll);
            }
            else
            {
                // Centres short text: text 40 pixels narrower than the control starts at 20.
                Canvas.SetLeft(m_text, Math.Max(0, -overflow / 2));
            }
        }
    }
}
