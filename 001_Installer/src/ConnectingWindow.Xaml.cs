/*
 * Checks that the machine can reach a device at a fixed address and, on success, records the
 * current Wi-Fi network name for the next installer step. The Next handler pings first, then calls
 * GetWifiSSID and copies its static result into App state before choosing nextStateId. Both
 * buttons close the dialog with DialogResult true, so only nextStateId tells the two outcomes
 * apart.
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
    /// ConnectAPWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectAPWindow : System.Windows.Window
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

        public ConnectAPWindow()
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

        /// <summary>
        /// Leaves strSSIDName empty when GetWifiAp returns zero or anything throws. An exception is
        /// only traced, never rethrown.
        /// </summary>
        public static void GetWifiSSID()
        {
            strSSIDName = "";
            try
            {
                // One unmanaged buffer, sized for WlanProfileInfo, is passed to GetWifiAp and read
                // back through p[0].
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
                        // A nonzero return counts as success. Only then is the buffer read, its
                        // SSID pointer turned into a string and ReleaseGetWifiAp called.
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

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Template.FindName needs the applied template, which is in place by Loaded.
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

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
             // State_Startup is the result for every mode except APP_AddPrinter, so the
             // APS_InstallOnly branch changes nothing.
             nextStateId = StateId.State_Startup;

             if (RunAppType.APS_InstallOnly == App.gRunApMode)
             {
                 nextStateId = StateId.State_Startup;
             }
             else if (RunAppType.APP_AddPrinter == App.gRunApMode)
             {
                 Win32.IsSupportWin7();
                 nextStateId = StateId.State_CatalogsEx3;
             }
             this.DialogResult = true;
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            bool bResult = false;
            int trynum = 0;
            // Tries up to four pings and stops at the first success. When App.gIsExistAP is
            // already true the loop never runs, so bResult stays false and the error toast is
            // shown.
            while (  ( false == bResult)  &&  (trynum <   4) && (false == App.gIsExistAP))
            {
                StringBuilder sb = new StringBuilder("192.168.186.1", 100);
                bResult = Win32.PingV4(sb, 100);
                Win32.OutputDebugString("PingV4 result");
                App.WriteMsg(bResult.ToString());
                trynum++;
            }

            if(true == bResult)
            {
                Win32.OutputDebugString("Connect OK");
                // The SSID is read only after a successful ping and is published through
                // App.gstrSSIDName, together with gwifisettingmodel set to 1.
                ConnectAPWindow.GetWifiSSID();
                App.gstrSSIDName = ConnectAPWindow.strSSIDName;
                App.gwifisettingmodel = 1;
                nextStateId = StateId.State_ConnectWifi;

                
                this.DialogResult = true;
            }
            else
            {
                String strErr = (String)FindResource("ResStr_NotConnectedSameNet");

                ToastWindow toast = new ToastWindow(strErr);
                toast.WindowStartupLocation = WindowStartupLocation.Manual;
                // Centres the toast across an 800-unit span from the window's left edge. For
                // example, a 300-wide toast sits 250 to the right. Only the vertical offset is
                // scaled.
                toast.Left = this.Left + (800 - toast.Width) / 2;
                toast.Top = this.Top + 380 * App.gScalingRate;
                toast.ShowDialog();
            }
           
        }
    }
}
