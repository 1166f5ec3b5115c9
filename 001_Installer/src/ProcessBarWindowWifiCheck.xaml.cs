/*
 * Checks, on a worker thread, which wireless networks the printer sees over USB and whether this
 * computer's current Wi-Fi network is among them, while a timer moves a progress bar.
 * CheckWifiEnvironment resets the shared statics, reads the computer's profile through
 * GetWifiApPasswords, fills App.WifiDeviceInfo through SearchWifiAp, and then matches SSIDs.
 * ConnectingWifiWindow later reads the results from ConnectByHand, WifiIndexConnected and
 * tWlanInfo. CallbackMethod waits for a full bar and then closes the window with true, unless the
 * close button has already stopped the search and closed it with false.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Installer
{
    /// <summary>
    /// String copy of WlanProfileInfo: the Wi-Fi profile this computer is connected with.
    /// </summary>
    public class WlanProfileInfoClass
    {
        /// <summary>
        /// Each field starts as "" and is overwritten only when GetWifiApPasswords reads a profile.
        /// </summary>
        public string strProfileName = "";
        public string strSSIDName = "";
        public string strConnectionType = "";
        public string strConnectionMode = "";
        public string strAuthentication = "";
        public string strEncryption = "";
        public string strKeyType = "";
        /// <summary>
        /// ConnectingWifiWindow passes this key to the printer when its network type is
        /// WIFI_CONNECTBYHANDNO.
        /// </summary>
        public string strKeyMaterial = "";
    }

    /// <summary>
    /// Progress window of the Wi-Fi set-up over USB: reads this computer's Wi-Fi profile and the
    /// networks the printer sees, and looks for this computer's network among them.
    /// </summary>
    public partial class ProcessBarWindowWifiCheck : Window
    {
        /// <summary>
        /// WIFI_CONNECTBYHANDYES(FORWEP) when the printer sees the network this computer is on
        /// (at WifiIndexConnected of App.WifiDeviceInfo), WIFI_CONNECTBYHANDNO otherwise.
        /// </summary>
        public static NetWorkTypeCheck ConnectByHand = NetWorkTypeCheck.WIFI_CONNECTBYHANDNO;
        /// <summary>
        /// Index of the computer's own network in App.WifiDeviceInfo, or -1 when it is not found;
        /// ConnectingWifiWindow checks it against the array bounds before using it.
        /// </summary>
        public static int WifiIndexConnected = -1;
        /// <summary>
        /// Replaced with a fresh instance at each check, so values from an earlier check do not
        /// carry over.
        /// </summary>
        public static WlanProfileInfoClass tWlanInfo = new WlanProfileInfoClass();

        /// <summary>
        /// Set to false by the close button; the worker then skips CallbackMethod, and the
        /// dispatcher action leaves DialogResult alone.
        /// </summary>
        public bool bNormalExit = true;
        /// <summary>
        /// Written by CallbackMethod on the worker thread and read by the timer on the UI thread;
        /// once it is true, the bar may pass 99.
        /// </summary>
        private bool bExecuteFinish = false;
        private bool bModifyTimeSpan = false;
        /// <summary>
        /// True only while GetDevAccessInfoByThread runs, so the close button calls setEventTrue
        /// only when there is a search to stop.
        /// </summary>
        private bool m_bSearching = false;
        private DispatcherTimer m_timer = new DispatcherTimer();
        /// <summary>
        /// Set by the timer at 100 or by the close button; CallbackMethod blocks on it.
        /// </summary>
        private ManualResetEvent exitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Taken by both the close button and CallbackMethod's dispatcher action around their
        /// checks of bNormalExit and DialogResult.
        /// </summary>
        private Mutex m_Mutex = new Mutex();
        // The printer's network search over USB takes up to about a minute.
        private int nEvaluateMillsecond = 60000;

        public ProcessBarWindowWifiCheck()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;

            // Both lines come from App's shared strings, not from constructor arguments.
            txtBlock_Line_1.Text = App.gstrWait;
            txtBlock_Line_2.Text = App.gstrCheckingEnviroment;
        }

        private void ProcessBarWindowWifiCheck_Loaded(object sender, RoutedEventArgs e)
        {
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // One tick per percent of the estimate; the bar holds at 99 until the check is done.
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, nEvaluateMillsecond / 100);
            m_timer.Tick += new EventHandler(TimerHandler);
            m_timer.Start();

            // The check runs off the UI thread, so the timer keeps moving the bar while the USB
            // calls block.
            Thread childThread = new Thread(CheckWifiEnvironment);
            childThread.Start();
        }

        private void TimerHandler(object sender, EventArgs e)
        {
            // Example: with the default 60000 ms the bar gains one step every 600 ms, reaches 99
            // after about 59 s, and waits here if the check is still running.
            if (bExecuteFinish == false && progressBar3.Value >= 99)
                return;

            progressBar3.Value += 1;
            if (progressBar3.Value >= 100)
            {
                // Reaching 100 releases CallbackMethod, which is blocked on this event.
                exitEvent.Set();
            }

            if (bExecuteFinish == true && bModifyTimeSpan == false)
            {
                // After the check ends, each remaining step takes 15 ms; for example, from 40 the
                // last 60 steps take about 0.9 s.
                m_timer.Interval = new TimeSpan(0, 0, 0, 0, 15);
                bModifyTimeSpan = true;
            }
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Runs on the worker thread.
        /// </summary>
        private void CheckWifiEnvironment()
        {
            try
            {
                // Resets all three statics first, so a failed or cancelled check leaves no match
                // from an earlier run.
                ConnectByHand = NetWorkTypeCheck.WIFI_CONNECTBYHANDNO;
                WifiIndexConnected = -1;
                tWlanInfo = new WlanProfileInfoClass();
                bool bHasProfile = GetWifiApPasswords(ref tWlanInfo);

                // Runs whether or not a profile was read, so App.WifiDeviceInfo is refreshed in
                // both cases.
                SearchWifiAp();

                if (bHasProfile && App.WifiDeviceInfo != null)
                {
                    for (int i = 0; i < App.WifiDeviceInfo.Length; i++)
                    {
                        // Exact, case-sensitive comparison of the profile's SSID with the
                        // printer's trimmed SSID; the loop stops at the first match.
                        if (tWlanInfo.strSSIDName.Equals(App.WifiDeviceInfo[i].SSID.Trim()))
                        {
                            WifiIndexConnected = i;
                            // Encrypt type 3 is WEP, as ConnectWifiWindow reads it.
                            ConnectByHand = (3 == App.WifiDeviceInfo[i].EncryptType) ? NetWorkTypeCheck.WIFI_CONNECTBYHANDYESFORWEP : NetWorkTypeCheck.WIFI_CONNECTBYHANDYES;
                            break;
                        }
                    }
                }
                App.WriteMsg("ProcessBarWindowWifiCheck: " + ConnectByHand.ToString());
            }
            catch (Exception ex)
            {
                Trace.output("ProcessBarWindowWifiCheck: --> " + ex.Message);
            }

            // Skipped after the close button, which has already set DialogResult to false.
            if (bNormalExit == true)
            {
                CallbackMethod();
            }
        }

        /// <summary>
        /// Reads the networks the printer sees over USB into App.WifiDeviceInfo (null when the
        /// search fails or is stopped).
        /// </summary>
        private void SearchWifiAp()
        {
            // A negative count stores null. A count of zero goes on and ends with an empty array
            // rather than null.
            int cnt = Win32.GetSSIDCount();
            if (cnt < 0)
            {
                App.WifiDeviceInfo = null;
                return;
            }

            int nSize = Marshal.SizeOf(typeof(DEV_ACCESS_POINT_ENTRY_INFO));
            IntPtr[] buffers = new IntPtr[cnt];
            // One unmanaged buffer per entry, each the size of DEV_ACCESS_POINT_ENTRY_INFO.
            // App.WifiIntPtr holds the same pointers, and buffers keeps them so they can be freed
            // in finally.
            App.WifiIntPtr = new IntPtr[cnt];
            for (int i = 0; i < cnt; i++)
            {
                buffers[i] = Marshal.AllocHGlobal(nSize);
                App.WifiIntPtr[i] = buffers[i];
            }

            try
            {
                m_bSearching = true;
                int ret = Win32.GetDevAccessInfoByThread(App.WifiIntPtr, ref cnt);
                m_bSearching = false;
                // -2: the USB cable was pulled, -1: the search was stopped.
                if (ret < 0)
                {
                    App.WriteMsg("ProcessBarWindowWifiCheck: GetDevAccessInfoByThread " + ret.ToString());
                    App.WifiDeviceInfo = null;
                    return;
                }

                // Limits the count written back by the call to between 0 and the number allocated;
                // for example, a reported 12 with 10 buffers reads 10, and a negative count reads
                // none.
                cnt = Math.Min(Math.Max(cnt, 0), buffers.Length);
                App.WifiDeviceInfo = new DeviceInfo[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    DEV_ACCESS_POINT_ENTRY_INFO info = (DEV_ACCESS_POINT_ENTRY_INFO)Marshal.PtrToStructure(App.WifiIntPtr[i], typeof(DEV_ACCESS_POINT_ENTRY_INFO));
                    // Forces a zero byte at index 33 before decoding, and TrimEnd then strips
                    // trailing zero characters.
                    info.cSSID[33] = 0;
                    App.WifiDeviceInfo[i] = new DeviceInfo();
                    // The same bytes are decoded twice: as UTF-8 for display and matching, and in
                    // the system code page for OriSSID, which ConnectingWifiWindow prefers when it
                    // is non-empty.
                    App.WifiDeviceInfo[i].SSID = System.Text.Encoding.UTF8.GetString(info.cSSID).TrimEnd('\0');
                    App.WifiDeviceInfo[i].OriSSID = System.Text.Encoding.Default.GetString(info.cSSID).TrimEnd('\0');
                    App.WifiDeviceInfo[i].dwIndex = info.dwIndex;
                    App.WifiDeviceInfo[i].AuthMode = info.AuthMode;
                    App.WifiDeviceInfo[i].EncryptType = info.EncryptType;
                    App.WifiDeviceInfo[i].Quality = info.Quality;
                }
                // Called only after a successful search, with the clamped count, and before the
                // buffers are freed.
                Win32.ReleaseAccessInfo(App.WifiIntPtr, cnt);
            }
            finally
            {
                // The buffers are freed on every path, including the early return after a failed
                // search.
                m_bSearching = false;
                foreach (IntPtr buffer in buffers)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        private void CallbackMethod()
        {
            // Lets the timer pass 99 and switch to the fast interval.
            bExecuteFinish = true;
            // Waits until the bar reaches 100 or the close button sets the event.
            exitEvent.WaitOne();
            // Invoke blocks the worker until the UI thread has run the close action.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                m_Mutex.WaitOne();
                // The close button may have run after the event was set; in that case its
                // DialogResult of false stands.
                if (bNormalExit == true)
                {
                    progressBar3.Value = 100;
                    m_timer.Stop();
                    DialogResult = true;
                }
                m_Mutex.ReleaseMutex();
            }));
        }

        /// <summary>
        /// Reads the Wi-Fi profile this computer is connected with, key included.
        /// </summary>
        public static bool GetWifiApPasswords(ref WlanProfileInfoClass wlanInfo)
        {
            // One buffer for a WlanProfileInfo, passed in a one-element array; a return of 0 from
            // GetWifiAp is treated as no profile.
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WlanProfileInfo)));
            IntPtr[] p = new IntPtr[] { buffer };
            try
            {
                if (0 == Win32.GetWifiAp(p))
                {
                    return false;
                }
                WlanProfileInfo info = (WlanProfileInfo)Marshal.PtrToStructure(p[0], typeof(WlanProfileInfo));
                wlanInfo.strProfileName = ToString(info.strProfileName);
                wlanInfo.strSSIDName = ToString(info.strSSIDName);
                wlanInfo.strConnectionType = ToString(info.strConnectionType);
                wlanInfo.strConnectionMode = ToString(info.strConnectionMode);
                wlanInfo.strAuthentication = ToString(info.strAuthentication);
                wlanInfo.strEncryption = ToString(info.strEncryption);
                wlanInfo.strKeyType = ToString(info.strKeyType);
                wlanInfo.strKeyMaterial = ToString(info.strKeyMaterial);
                // Released only after every string has been copied, because each field is read
                // through a pointer.
                Win32.ReleaseGetWifiAp(p);
                return true;
            }
            catch (Exception e)
            {
                Trace.output("GetWifiApPasswords: Exception--> " + e.Message);
                return false;
            }
            finally
            {
                // The struct buffer is freed on every path, including the failure and exception
                // returns.
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static string ToString(IntPtr str)
        {
            // A null pointer gives "" instead of null.
            return IntPtr.Zero == str ? "" : Marshal.PtrToStringAuto(str);
        }

        /// <summary>
        /// netCardExists: a wired network card is present; returns whether it is connected.
        /// </summary>
        public static bool IsLocalAdapterEnable(ref bool netCardExists)
        {
            bool bEnable = false;
            netCardExists = false;
            // Only Ethernet adapters count; for example, a single unplugged card returns false
            // with netCardExists true.
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (NetworkInterfaceType.Ethernet == adapter.NetworkInterfaceType)
                {
                    netCardExists = true;
                    if (OperationalStatus.Up == adapter.OperationalStatus)
                    {
                        bEnable = true;
                    }
                }
            }
            return bEnable;
        }

        public static bool IsWifiConnected()
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Any Wi-Fi adapter that is up counts, whichever network it is on.
                if (NetworkInterfaceType.Wireless80211 == adapter.NetworkInterfaceType && OperationalStatus.Up == adapter.OperationalStatus)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The close button: stops a running search and closes with DialogResult false.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            m_Mutex.WaitOne();
            // Asks the native search to stop; SearchWifiAp then treats a negative return as no
            // list and stores null.
            if (m_bSearching)
            {
                Win32.setEventTrue();
            }
            // Leaves a DialogResult that CallbackMethod has already set untouched.
            if (this.DialogResult == null)
                this.DialogResult = false;
            bNormalExit = false;
            // Wakes a worker blocked in CallbackMethod; with bNormalExit false, its action changes
            // nothing.
            exitEvent.Set();
            m_timer.Stop();
            m_Mutex.ReleaseMutex();
        }
    }
}
