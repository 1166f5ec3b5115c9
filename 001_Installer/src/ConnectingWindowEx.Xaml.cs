/*
 * Checks that the printer address held in ConnectingWifiWindow.PrinterIp answers a ping, and
 * offers a Back button. Next and Back both close the dialog with DialogResult true, so the public
 * Result field (NEXT or BACK) and nextStateId tell the caller which was pressed. A successful ping
 * moves to State_ProcessBar_Install_WiFi and Back returns to State_ConnectWifi. A failed ping
 * leaves the dialog open and shows a toast. GetWifiSSID and strSSIDName behave as in
 * ConnectAPWindow, and this window's handlers do not call them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Installer.States;

namespace Installer
{
    /// <summary>
    /// ConnectAPWindowEx.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectAPWindowEx : System.Windows.Window
    {
        public CatalogOptions CurrentChoice
        {
            get;
            set;
        }

        public StateId nextStateId
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to NEXT, so a dialog closed any way other than Back reports NEXT.
        /// </summary>
        public ConnectResultType Result = ConnectResultType.NEXT;

        public ConnectAPWindowEx()
        {
            InitializeComponent();
            if (true == App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            CurrentChoice = CatalogOptions.Catalog_None;
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border b = this.Template.FindName("TitleBar", this) as Border;
            b.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            InitControls();
        }

        void InitControls()
        {
            btnNext.IsEnabled = true;
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public static string strSSIDName;
        /// <summary>
        /// Returns an empty name when GetWifiAp returns zero or throws. The static field is shared
        /// by every instance.
        /// </summary>
        public static void GetWifiSSID()
        {
            strSSIDName = "";
            try
            {
                IntPtr[] p = new IntPtr[1];
                {
                    for (int i = 0; i < 1; i++)
                        unsafe
                        {
                            // we only allocate buffer
                            // kernel gives them buffers
                            // just cross check dont take their pointers directly
                            p[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WlanProfileInfo)));
                        }

                    unsafe
                    {
                        int err = 0;
                        err = Win32.GetWifiAp(p);
                        if (err != 0)
                        {
                            WlanProfileInfo wlanProfileInfo = (WlanProfileInfo)Marshal.PtrToStructure(p[0], typeof(WlanProfileInfo));
                            strSSIDName = Marshal.PtrToStringAuto(wlanProfileInfo.strSSIDName).ToString();
                            Win32.ReleaseGetWifiAp(p);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                Trace.output("GetWifiApPassword: Exception--> " + e.Message);
            }
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            bool bResult = false;
            int trynum = 0;
            // Runs the same four-try loop. It is skipped entirely when App.gIsExistAP is true,
            // which leads straight to the toast.
            while ((false == bResult) && (trynum < 4) && (false == App.gIsExistAP))
            {
                // Reads ConnectingWifiWindow.PrinterIp on every try, so that address has to be set
                // before Next is pressed.
                StringBuilder sb = ConnectingWifiWindow.PrinterIp; 
                bResult = Win32.PingV4(sb, 100);
                Win32.OutputDebugString("PingV4 result");
                App.WriteMsg(bResult.ToString());
                trynum++;
            }

            if (true == bResult)
            {
                Win32.OutputDebugString("Connect OK");
                nextStateId = StateId.State_ProcessBar_Install_WiFi;

                this.DialogResult = true;
                Result = ConnectResultType.NEXT;
            }
            else
            {
                String strErr = (String)FindResource("ResStr_NotConnectedSameNet");

                ToastWindow toast = new ToastWindow(strErr);
                toast.WindowStartupLocation = WindowStartupLocation.Manual;
                // Same placement as the other connect window: centred across 800 units
                // horizontally, with the top offset scaled by App.gScalingRate.
                toast.Left = this.Left + (800 - toast.Width) / 2;
                toast.Top = this.Top + 380 * App.gScalingRate;
                toast.ShowDialog();
            }
        }
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Back is reported only through Result and nextStateId, because DialogResult is true
            // for Next as well.
            nextStateId = StateId.State_ConnectWifi;
            Win32.OutputDebugString("Connect BAck");
            this.DialogResult = true;
            Result = ConnectResultType.BACK;
        }
    }

}
