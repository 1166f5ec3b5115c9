/*
 * Shows a small notification window that closes itself after three seconds. The caption
 * constructor puts the text into myContentPresenter and measures it with FormattedText in the
 * app's flow direction. The window width is then sized to fit that text. A DispatcherTimer started
 * in the same constructor closes the window on its first tick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Globalization;
using System.Drawing.Text;
using System.Windows.Media;
using System.Windows.Threading;

namespace Installer
{
    /// <summary>
    /// Interaction logic for ToastWindow.xaml
    /// </summary>
    public partial class ToastWindow : Window
    {
        private DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Applies only the layout direction and starts no timer, so a toast built this way stays
        /// open until something else closes it. A call with no arguments binds here rather than to
        /// the overload with the optional caption.
        /// </summary>
        public ToastWindow()
        {
            this.InitializeComponent();
            if (true == App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }

        public ToastWindow(string caption = "")
        {
            this.InitializeComponent();
            if (true == App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
            dispatcherTimer.Start();

            {
                // The text is measured in the flow direction that matches the window, with the
                // presenter's own font settings, so the width follows the rendered caption.
                myContentPresenter.Text = caption;
                if (true == App.bFlowDirection_RightToLeft)
                {
                    FormattedText ft = new FormattedText(
                caption,
                CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.RightToLeft,
                new Typeface(myContentPresenter.FontFamily, myContentPresenter.FontStyle, myContentPresenter.FontWeight, myContentPresenter.FontStretch),
                myContentPresenter.FontSize,
                System.Windows.Media.Brushes.Black);
                    // Sets the width to the measured text width plus 32 units of padding; for
                    // example, text 180 wide gives a 212 wide window. Height is left as set in
                    // XAML.
                    this.Width = ft.Width + 32;

                }
                else
                {
                    FormattedText ft = new FormattedText(
                caption,
                CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(myContentPresenter.FontFamily, myContentPresenter.FontStyle, myContentPresenter.FontWeight, myContentPresenter.FontStretch),
                myContentPresenter.FontSize,
                System.Windows.Media.Brushes.Black);
                    this.Width = ft.Width + 32;
                }
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from ticking again on the closed window.
            dispatcherTimer.Stop();
            Close();
        }

    }
}
