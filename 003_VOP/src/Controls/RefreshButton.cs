using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace VOP.Controls
{
    /// <summary>
    /// A round refresh button; its Click bubbles as ButtonBase.Click. The arrow turns while IsRefresh is true.
    /// </summary>
    public class RefreshButton : UserControl
    {
        /// <summary>
        /// The callback runs only when the value really changes, so setting true twice does not
        /// restart the turn.
        /// </summary>
        public static readonly DependencyProperty IsRefreshProperty =
            DependencyProperty.Register("IsRefresh", typeof(bool), typeof(RefreshButton),
                new PropertyMetadata(false, (d, e) => ((RefreshButton)d).OnIsRefreshChanged((bool)e.NewValue)));

        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }

        /// <summary>
        /// One transform is kept, so the same object can later be stopped.
        /// </summary>
        private RotateTransform m_rotate = new RotateTransform();

        public RefreshButton()
        {
            TextBlock arrow = new TextBlock();
            arrow.Text = "\u21BB";
            arrow.FontSize = 18;
            // Turns about the arrow's centre rather than its top left corner.
            arrow.RenderTransformOrigin = new Point(0.5, 0.5);
            arrow.RenderTransform = m_rotate;

            // The inner Button raises Click, and it bubbles out through this control.
            Button button = new Button();
            button.Content = arrow;
            button.Background = Brushes.Transparent;
            button.BorderThickness = new Thickness(0);
            button.Cursor = System.Windows.Input.Cursors.Hand;
            Content = button;
        }

        private void OnIsRefreshChanged(bool refresh)
        {
            if (refresh)
            {
                // One turn per second, forever; it starts again from 0 each time IsRefresh becomes
                // true.
                DoubleAnimation turn = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));
                turn.RepeatBehavior = RepeatBehavior.Forever;
                m_rotate.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
            else
            {
                // Removing the animation returns the angle to its base value 0, so the arrow stops
                // upright.
                m_rotate.BeginAnimation(RotateTransform.AngleProperty, null);
            }
        }
    }
}
