/*
 * When it loads, looks up the address of the legal page for winType and opens a separate page
 * window on it, owned by this window and offset inside it. Without an address the window closes at
 * once. MyMouseButtonEventHandler drags the window, and the control button dismisses it with a
 * false result.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace VOP
{
    /// <summary>
    /// Shows a legal page from its web address, as AgreementWindow does for the pages built
    /// in. winType: 2 user agreement, 3 privacy statement, 4 cloud-print user agreement, 5
    /// cloud-print privacy statement. The addresses come from MainWindow.GetSettingString.
    /// </summary>
    public partial class AgreementOnlineWindow : Window
    {
        public int winType = 2;
        private MainWindow _MainWin;
        public MainWindow m_MainWin
        {
            get
            {
                // Until a window is assigned, the getter falls back to the application's main
                // window.
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }
            }
            set
            {
                _MainWin = value;
            }
        }

        public AgreementOnlineWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            // gScalingRate is below 1 only on small work areas; e.g. a 1280 x 680 area gives
            // min(1.39, 0.958) = 0.958, so the window shrinks to about 96 %.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
        }

        public void LoadedMainWindow(object sender, RoutedEventArgs e)
        {
            // Any winType other than 3, 4 or 5 falls back to the user agreement address.
            string key = "userAgreementUrl";
            if (this.winType == 3)
            {
                key = "privacyUrl";
            }
            else if (this.winType == 4)
            {
                key = "cloudPrintUserAgreementUrl";
            }
            else if (this.winType == 5)
            {
                key = "cloudPrintPrivacyUrl";
            }

            // A malformed address makes new Uri throw; the exception is swallowed and this window
            // stays open without a page.
            try
            {
                string szUrl = MainWindow.GetSettingString(key);
                if (string.IsNullOrEmpty(szUrl))
                {
                    this.Close();
                    return;
                }
                WebWindow wi = new WebWindow();
                wi.Top = this.Top + 57;
                wi.Left = this.Left + 45;
                wi.targetUri = new Uri(szUrl);
                // Owning the page window keeps it above this one and closes it together with this
                // window.
                wi.Owner = this;
                wi.Show();
            }
            catch (Exception)
            { }
        }

        public void MyMouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ControlBtnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog.
            this.DialogResult = false;
        }
    }
}
