/*
 * Shows a dialog asking whether to allow remote printing, scaled by the application's scaling
 * rate. Agree returns true, while Cancel and the close button return false. m_MainWin falls back
 * to the application's main window when unset.
 */
using System.Windows;
using VOP.Cloud;
using System.Windows.Input;
using System.Windows.Controls;
namespace VOP
{
    public partial class RemotePrintAllowWindow : Window
    {
        private MainWindow _MainWin = null;
        public MainWindow m_MainWin
        {
            set { _MainWin = value; }
            get
            {
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                return _MainWin;
            }
        }
        public RemotePrintAllowWindow()
        {
            this.InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            // Runs after InitializeComponent, so the XAML sizes act as the base that
            // App.gScalingRate multiplies, for example 400 × 1.25 = 500.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        public void LoadedMainWindow(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Unlike the other dialogs, this handler drags from any press it receives, without
        /// checking the source element.
        /// </summary>
        public void MyMouseButtonEventHandler(object sender, MouseButtonEventArgs e) {
            DragMove();
        }
        private void ControlBtnClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                // Only the button named btnClose responds; other buttons routed here do nothing.
                if ("btnClose" == button.Name)
                {
                    this.DialogResult = false;
                }
            }
        }
        private void AgreeButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        private void CancelButtonClick(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }
    }
}
