/*
 * Shows one of three localized failure messages, chosen by the ConnectFailedType given to the
 * constructor. The user's answer comes back two ways: through DialogResult, and through the public
 * nextStateId, which the calling state reads after ShowDialog returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Installer.States;

namespace Installer
{
    /// <summary>
    /// Tells why the connection failed; the state goes on to nextStateId: Retry goes back to the
    /// Wi-Fi settings (or, when the PC failed, to its check of the printer), Exit ends the wizard.
    /// </summary>
    public partial class ConnectFailWindow : Window
    {
        /// <summary>
        /// Starts at State_Exit, so closing the window any way other than Retry still leads the
        /// state to the exit step.
        /// </summary>
        public StateId nextStateId = StateId.State_Exit;

        private ConnectFailedType m_failedType;

        public ConnectFailWindow(ConnectFailedType failedType)
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            // Kept so that BtnRetry_Click can choose its target state after the constructor has
            // set the message.
            m_failedType = failedType;
            // ConnectFailed_Wifi is the fallback here: any value other than PC or Wifi2 shows the
            // plain Wi-Fi message.
            if (ConnectFailedType.ConnectFailed_PC == failedType)
                txtMessage.Text = (string)FindResource("ResStr_ConnectFailed_PC");
            else if (ConnectFailedType.ConnectFailed_Wifi2 == failedType)
                txtMessage.Text = (string)FindResource("ResStr_ConnectFailed_Wifi2");
            else
                txtMessage.Text = (string)FindResource("ResStr_ConnectFailed_Wifi");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border title = this.Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            // Example: ConnectFailed_PC gives State_Select_PrinterBySSIDEx, while
            // ConnectFailed_Wifi or ConnectFailed_Wifi2 gives State_ConnectWifi.
            nextStateId = (ConnectFailedType.ConnectFailed_PC == m_failedType) ? StateId.State_Select_PrinterBySSIDEx : StateId.State_ConnectWifi;
            DialogResult = true;
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            nextStateId = StateId.State_Exit;
            DialogResult = false;
        }
    }
}
