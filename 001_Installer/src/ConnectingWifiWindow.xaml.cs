using System;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Installer
{
    /// <summary>
    /// Hands the network chosen in ConnectWifiWindow to the printer, waits for the address the
    /// printer gets on it, and checks that this computer reaches that address.
    /// </summary>
    public partial class ConnectingWifiWindow : Window
    {
        /// <summary>
        /// The printer's address on the new network, and its model name, for the install that
        /// follows (LinkInstall).
        /// </summary>
        public static StringBuilder PrinterIp = new StringBuilder(128);
        public static StringBuilder PrinterModeName = new StringBuilder(256);

        public WifiSurccess WifiConnecting = WifiSurccess.WifiConnectingt_NO;

        private NetWorkType m_NetWorkType;
        private bool m_bClosed = false;

        public ConnectingWifiWindow(NetWorkType netWorkType)
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
            m_NetWorkType = netWorkType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            Thread connectThread = new Thread(ConnectPrinterToWifi);
            connectThread.Start();
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Runs on the worker thread. No address: WifiConnectingt_NO; an address this computer
        /// cannot ping: WifiConnecting_IPFAIL; else WifiConnecting_OK.
        /// </summary>
        private void ConnectPrinterToWifi()
        {
            WifiSurccess result = WifiSurccess.WifiConnectingt_NO;
            try
            {
                // A network picked from the list was saved by index, a typed one in WifiInfo.
                DeviceInfo info = ConnectWifiWindow.WifiInfo;
                int ssidIndex = -1;
                int nIndex = ProcessBarWindowWifiCheck.WifiIndexConnected;
                if (ConnectWifiWindow.IsSelected == true && App.WifiDeviceInfo != null && nIndex >= 0 && nIndex < App.WifiDeviceInfo.Length)
                {
                    info = App.WifiDeviceInfo[nIndex];
                    ssidIndex = nIndex;
                }
                // Without the user's entry, the key is the one this computer connects with.
                string strKey = (NetWorkType.WIFI_CONNECTBYHANDNO == m_NetWorkType) ? ProcessBarWindowWifiCheck.tWlanInfo.strKeyMaterial : ConnectWifiWindow.PStext;
                string strOriSSID = (info.OriSSID.Length > 0) ? info.OriSSID : info.SSID;

                PrinterIp.Clear();
                int ret = Win32.SetConnectingForPrinter(info.SSID, new StringBuilder(strOriSSID, 128), info.EncryptType, info.AuthMode,
                    new StringBuilder(strKey ?? "", 128), PrinterIp, (byte)ConnectWifiWindow.WepIndex, App.gwifisettingmodel, new StringBuilder(info.SSID, 128), ssidIndex);
                App.WriteMsg("SetConnectingForPrinter: " + ret.ToString() + " ip: " + PrinterIp.ToString());

                if (PrinterIp.Length > 0)
                {
                    result = WifiSurccess.WifiConnecting_IPFAIL;
                    for (int trynum = 0; trynum < 4 && !m_bClosed; trynum++)
                    {
                        if (Win32.PingV4(PrinterIp, 100))
                        {
                            result = WifiSurccess.WifiConnecting_OK;
                            break;
                        }
                        Thread.Sleep(500);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.output("ConnectingWifiWindow: --> " + ex.Message);
            }

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (!m_bClosed)
                {
                    m_bClosed = true;
                    WifiConnecting = result;
                    DialogResult = true;
                }
            }));
        }

        /// <summary>
        /// The close button stops the printer's connecting and closes with DialogResult false.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            if (m_bClosed)
            {
                return;
            }
            m_bClosed = true;
            Win32.setEndConnecting();
            DialogResult = false;
        }
    }
}
