/*
 * Displays a single-button message dialog. The constructor fills in the text and caption, mirrors
 * the layout for right-to-left cultures, scales the size by App's rate and picks a font size by
 * culture. Once loaded, the window brings itself to the front, and a click on btn_Yes records Yes
 * before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VOP.Controls
{
    public partial class MessageBoxEx_Yes : Window
    {
        public MessageBoxExResult messageBoxExResult;

        public MessageBoxEx_Yes(string messageBoxText = "", string caption = "")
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

            string culture = App.GetCultureStr();
            // Only th-TH gets a message font size of 12, and every other culture gets 16.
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
            }

            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // activate window
            this.Activate();
            // Turning Topmost on and then straight off raises the window above the others once,
            // without leaving it pinned on top.
            this.Topmost = true;
            this.Topmost = false;
            this.Focus();
        }
    }
}
