using System.Windows;
using System.Windows.Controls;

namespace VOP
{
    /// <summary>
    /// Content of SettingsWindow: a list of setting items on the left and the chosen view on
    /// the right. Each view reads the printer when it is shown and sends with its own Apply.
    /// </summary>
    public partial class SettingPage : UserControl
    {
        public TcpipViewAlpha tcpipView = new TcpipViewAlpha();
        public SecuritySettingView securitySettingView = new SecuritySettingView();
        public DeviceInfoView deviceInfoView = new DeviceInfoView();
        public ScanPathView scanPathView = new ScanPathView();
        public AboutView aboutView = new AboutView();

        private MainWindow _MainWin;
        public MainWindow m_MainWin
        {
            get
            {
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
                tcpipView.m_MainWin = value;
                deviceInfoView.m_MainWin = value;
                scanPathView.m_MainWin = value;
                aboutView.m_MainWin = value;
            }
        }

        /// <summary>
        /// The window the views show their toasts over.
        /// </summary>
        public Window RootWindow
        {
            set
            {
                tcpipView.ToastRootWindow = value;
                securitySettingView.ToastRootWindow = value;
                deviceInfoView.ToastRootWindow = value;
                scanPathView.ToastRootWindow = value;
            }
        }

        public SettingPage()
        {
            InitializeComponent();
            CheckDefaultButton();
        }

        /// <summary>
        /// Selects the first item, so the window opens on the network view. The window is shown
        /// again and again, so the view is hosted anew and its Loaded reads the printer again.
        /// </summary>
        public void CheckDefaultButton()
        {
            settingView.Child = null;
            btnNetwork.IsChecked = false;
            btnNetwork.IsChecked = true;
        }

        private void OnSettingItemChecked(object sender, RoutedEventArgs e)
        {
            if (sender == btnNetwork)
            {
                settingView.Child = tcpipView;
            }
            else if (sender == btnSecurity)
            {
                settingView.Child = securitySettingView;
            }
            else if (sender == btnDeviceInfo)
            {
                settingView.Child = deviceInfoView;
            }
            else if (sender == btnScanPath)
            {
                settingView.Child = scanPathView;
            }
            else if (sender == btnAbout)
            {
                settingView.Child = aboutView;
            }
        }

        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            tcpipView.PassStatus(st, job, toner);
            securitySettingView.PassStatus(st, job, toner);
            deviceInfoView.PassStatus(st, job, toner);
            scanPathView.PassStatus(st, job, toner);
        }
    }
}
