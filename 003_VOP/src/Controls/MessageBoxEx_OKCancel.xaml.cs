/*
 * Builds a dialog showing a message and caption, mirrored for right-to-left cultures and scaled by
 * App's rate, whose confirming button is recognized by the name btn_Yes. Callers read
 * messageBoxExResult once the window has closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VOP;

namespace VOP.Controls
{
    public partial class MessageBoxEx_OKCancel : Window
    {
        public MessageBoxExResult messageBoxExResult;

        public MessageBoxEx_OKCancel(string messageBoxText = "", string caption = "")
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            messageBoxTextBlock.Text = messageBoxText;
            captionTextBlock.Text = caption;

            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
            
        }

        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove requires the left mouse button to be down and throws otherwise.
            DragMove();
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            Control btn = sender as Control;
            if (btn != null)
            {
                // Only btn_Yes sets a result, and every other click closes the window with the
                // field left at its enum default.
                if ("btn_Yes" == btn.Name)
                {
                    messageBoxExResult = MessageBoxExResult.Yes;
                }
            }

            this.Close();
        }
    }
}
