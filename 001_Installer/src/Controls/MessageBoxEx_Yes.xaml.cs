/*
 * A modal message window with a caption and text, scaled by App.gScalingRate and mirrored for
 * right-to-left languages. MessageBoxEx.Show sets up its buttons before showing it and reads
 * messageBoxExResult once ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Installer.Controls
{
    public partial class MessageBoxEx_Yes : Window
    {
        /// <summary>
        /// MessageBoxEx.Show reads this after ShowDialog returns, and Click is the only code that
        /// writes it.
        /// </summary>
        public MessageBoxExResult messageBoxExResult;

        public MessageBoxEx_Yes(string messageBoxText = "", string caption = "")
        {
            this.InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            messageBoxTextBlock.Text = messageBoxText;
            this.Title = caption;

            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border title = this.Template.FindName("TitleBar", this) as Border;
            // Dragging the title bar moves the window, and Activate brings the box to the front as
            // it opens.
            title.MouseLeftButtonDown += (s, args) => DragMove();
            this.Activate();
        }

        /// <summary>
        /// Only btn_Yes sets a result (Yes); any other way out leaves None.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            Control btn = sender as Control;
            if (btn != null && "btn_Yes" == btn.Name)
            {
                messageBoxExResult = MessageBoxExResult.Yes;
            }

            this.Close();
        }
    }
}
