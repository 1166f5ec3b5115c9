/*
 * Shows a short message in a window that sizes itself to the text and, when built with the caption
 * constructor, closes itself after a set number of seconds through a DispatcherTimer. Both
 * constructors switch the window to right-to-left layout when App.bFlowDirection_RightToLeft is
 * set.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace VOP
{
    /// <summary>
    /// ToastWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ToastWindow : Window
    {
        /// <summary>
        /// Created for every instance but only wired and started by the caption constructor, so a
        /// window from the parameterless constructor stays open until closed some other way.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// 构造函数（不自动关闭窗体）
        /// </summary>
        public ToastWindow()
        {
            InitializeComponent();

            // msg表示 message 消息字符串是否从右向左显示。EN表示从左向右显示
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

        }

        /// <summary>
        /// 构造函数 （定时自动关闭窗体）
        /// </summary>
        /// <param name="caption">提示文字</param>
        /// <param name="time">显示秒数</param>
        public ToastWindow(string caption = "", int time = 5)
        {
            // A bare new ToastWindow() call binds to the parameterless constructor rather than
            // this one with its defaults, so it starts no timer.
            InitializeComponent();

            // msg表示 message 消息字符串是否从右向左显示。EN表示从左向右显示
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }


            dispatcherTimer.Tick += dispatcherTimer_Tick;
            // time is in whole seconds: the default 5 gives a five-second interval.
            dispatcherTimer.Interval = new TimeSpan(0, 0, time);

            // 开始
            dispatcherTimer.Start();

            myContentPresenter.Text = caption;

            // Measures the caption in the presenter's font; the direction is fixed to LeftToRight
            // since only the resulting width is used.
            var formatedText = new System.Windows.Media.FormattedText(
                            caption,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            new System.Windows.Media.Typeface(myContentPresenter.FontFamily, myContentPresenter.FontStyle, myContentPresenter.FontWeight, myContentPresenter.FontStretch),myContentPresenter.FontSize,
                            System.Windows.Media.Brushes.Black);

            // Adds a fixed 32 to the measured text width; a caption measuring 200 gives a window
            // 232 wide.
            Width = formatedText.Width + 32;
        }

        /// <summary>
        /// 窗口自动关闭
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // 停止
            dispatcherTimer.Stop();
            // Stopping the timer first means the tick runs at most once.
            Close();
        }

    }
}
