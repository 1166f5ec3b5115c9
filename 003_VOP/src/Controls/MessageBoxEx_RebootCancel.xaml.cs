/*
 * A reboot/cancel message box takes its text and caption in the constructor and scales its size by
 * the app-wide rate. It closes on any button routed to Click. The caller reads the chosen button
 * from messageBoxExResult after the window closes.
 */
namespace VOP.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// MessageBoxEx_RebootCancel.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxEx_RebootCancel
    {
        /// <summary>
        /// Keeps its default value unless btn_Yes or btn_No was clicked, so closing from any other
        /// control leaves it unchanged.
        /// </summary>
        public MessageBoxExResult messageBoxExResult;

        public MessageBoxEx_RebootCancel(string messageBoxText = "", string caption = "")
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            messageBoxTextBlock.Text = messageBoxText;
            captionTextBlock.Text = caption;
            // Scaling happens after InitializeComponent, so the markup's sizes are multiplied. A
            // rate of 1.5 turns 400x200 into 600x300.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            var _sender = sender as Control;
            if (_sender != null)
            {
                if ("btn_Yes" == _sender.Name)
                {
                    messageBoxExResult = MessageBoxExResult.Yes;
                }
                else if ("btn_No" == _sender.Name)
                {
                    messageBoxExResult = MessageBoxExResult.No;
                }
            }
            // Close is used instead of DialogResult, so ShowDialog's return value does not carry
            // the choice.
            Close();
        }
    }
}
