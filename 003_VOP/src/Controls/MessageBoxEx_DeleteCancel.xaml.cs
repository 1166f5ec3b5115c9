/*
 * Shows a dialog with a message and caption, mirrors and resizes it from App-wide settings, and
 * records which of two named buttons closed it. The caller reads messageBoxExResult after the
 * window closes, and the title area lets the user drag it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VOP.Controls
{
    public partial class MessageBoxEx_DeleteCancel : Window
    {
        /// <summary>
        /// Stays at the enum's default value unless btn_Yes or btn_No closed the window, so closing
        /// by any other means leaves it unset.
        /// </summary>
        public MessageBoxExResult messageBoxExResult;

        public MessageBoxEx_DeleteCancel(string messageBoxText = "", string caption = "")
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            messageBoxTextBlock.Text = messageBoxText;

            this.captionTextBlock.Text = caption;
            // Scales the size loaded from the XAML, so it must follow InitializeComponent; for
            // example, a width of 400 at a rate of 1.5 becomes 600.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            string culture = App.GetCultureStr();
            if (culture == "th-TH")
            {
                this.messageBoxTextBlock.FontSize = 12;
            }
            else
            {
                this.messageBoxTextBlock.FontSize = 16;
            }
        }

        public void Title_MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            Control btn = sender as Control;
            if (btn != null)
            {
                if ("btn_Yes" == btn.Name)
                {
                    messageBoxExResult = MessageBoxExResult.Yes;
                }
                else if ("btn_No" == btn.Name)
                {
                    messageBoxExResult = MessageBoxExResult.No;
                }
            }

            // Runs for any sender, so a click from another control closes the dialog without
            // changing the result.
            this.Close();
        }
    }
}
