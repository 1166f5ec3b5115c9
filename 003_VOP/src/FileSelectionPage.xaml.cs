/*
 * Acts as the home screen: it finds the installed printers, shows the selected printer's status
 * and toner level, and sends Print, Copy, Scan and firmware-update clicks to other pages of
 * MainWindow. Loading starts GetPrinters on a worker thread, which fills shared lists and device
 * info and then posts a registered window message. The WndProc hook receives that message on the
 * UI thread, fills the printer combo or label, and applies the device info. Status changes arrive
 * through UpdateStatusPanel and the m_currentStatus and m_toner setters, which recolor and enable
 * buttons and may open toner-end dialogs. Many flags are static or live on App, so they are shared
 * with other pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using VOP.Common;
using VOP.Controls;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using System.Web;
using System.Web.Script.Serialization;
using System.Net.Sockets;
using Installer;

namespace VOP
{
    /// <summary>
    /// Interaction logic for FileSelectionPage.xaml
    /// </summary>
    public partial class FileSelectionPage : UserControl
    {

        #region "Event"
        /// <summary>
        /// Raised after the selected printer changes, both from the startup message in
        /// single-printer mode and from the combo selection handler, so listeners can reload
        /// per-printer features.
        /// </summary>
        public event HandlerPrinterSwitch eventPrinterSwitch;
        public event HandlerErrorMarkerClick eventErrorMarkerClick;
        #endregion

        #region Constants and Enums

        public delegate void HandlerPrinterSwitch();
        public delegate void HandlerErrorMarkerClick();

        private enum FileSelectionState
        {
            SelectWindow = 0,               // Display file select window
            OpenFile = 1,                   // Open sending file
            EditWindow = 2,                 // Edit slides split parameter
            GoPrint = 3,                    // Go to the print page
            Exit = 4                        // Client will exit
        }

        #endregion Constants and Enums

        #region Field
        private FileSelectionState currentState = FileSelectionState.SelectWindow;
        public static int imageFileCount = 0;
        /// <summary>
        /// Set to true whenever the selected printer, its driver data or the chosen print files
        /// change; this page never sets it back to false.
        /// </summary>
        public static bool IsInitPrintSettingPage = true;
        /// <summary>
        /// Static, so the one-time setup in InitMainUI (layout changes, printer discovery, token
        /// timer) runs once per process, even if Loaded fires again or another instance of the page
        /// is created.
        /// </summary>
        public static bool IsPageLoaded = false;
        /// <summary>
        /// Name of the printer that every device call here acts on; empty when no printer was
        /// found. In single-printer mode it is taken from the first discovered printer, otherwise
        /// from the selected combo item.
        /// </summary>
        public string m_selectedPrinter = "";
        /// <summary>
        /// Backing field for m_currentStatus; TimerHandler and the reboot flow also write it
        /// directly, which skips the UI refresh in the setter.
        /// </summary>
        private EnumStatus _currentStatus = EnumStatus.Offline;
        /// <summary>
        /// Compared in the m_currentStatus setter to decide when a pinned error message gives way
        /// to the normal status text.
        /// </summary>
        private EnumStatus m_preStatus = EnumStatus.Offline;
        /// <summary>
        /// When non-empty, the status text is held as is until a status different from m_preStatus
        /// arrives; TimerHandler clears it.
        /// </summary>
        private string m_errorMsg = "";
        /// <summary>
        /// On each tick, TimerHandler stops the timer, clears m_errorMsg and reassigns the current
        /// status so the normal message comes back.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_showTimeCnter = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// ShowTryAgainwineWin and ShowTonerReplaceWin set it to two minutes when
        /// App.g_CheckTonerRecovery is set; UpdateStatusPanel stops it once a full cartridge (100)
        /// is seen, otherwise dispatcherTimer_Tick runs.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();// 调色粉重新装进去后两分钟未检测到变化，弹出"请重试"弹窗

        /// <summary>
        /// Backing field for m_toner. It starts at 0, which the Print and Copy handlers treat as an
        /// empty cartridge until a level has been stored.
        /// </summary>
        private byte _toner=0;
        /// <summary>
        /// RegisterWindowMessage returns the same id for the same string in every process, so this
        /// id names the message that GetPrinters posts when discovery ends and that WndProc
        /// handles.
        /// </summary>
        public static uint WM_VOP_STARTUP_COMPLETED = Win32.RegisterWindowMessage("HW_VOP_StartUpCompleted");
        private EnumMachineJob _currentJob = EnumMachineJob.UnknowJob;
        /// <summary>
        /// Combo index reused when no printer in a fresh list is online.
        /// </summary>
        private int lastSelectedIndex = 0;
        /// <summary>
        /// Time of the last successful open-id fetch, in whole seconds (DateTime ticks divided by
        /// 10,000,000); 0 means no fetch has succeeded yet, so the first call is never throttled.
        /// </summary>
        private long lastTokenTime = 0;
        /// <summary>
        /// Consecutive failed open-id fetches; reset to 0 on success.
        /// </summary>
        private int failTimes = 0;

        /// <summary>
        /// True while the setup process started by btnAddPrinter_Click is running.
        /// </summary>
        public static bool isAddingPrinter = false;

        /// <summary>
        /// Keeps the WndProc hook from being added twice, since Loaded fires again each time the
        /// page re-enters the visual tree.
        /// </summary>
        private bool m_bHooked = false;

        /// <summary>
        /// Set by UpdatePrinterProperty from the driver name; cleared when the driver name can't be
        /// read.
        /// </summary>
        public  bool m_isSFP = false;

        /// <summary>
        /// Set by UpdatePrinterProperty from the driver name; cleared when the driver name can't be
        /// read.
        /// </summary>
        public  bool m_isWiFiModel = false;

        /// <summary>
        /// Account token used on the remote-port print path; stays empty until GetOpenId succeeds.
        /// </summary>
        private string openId = "";

        /// <summary>
        /// Ticks every minute in oversea HW mode to refresh openId; GetOpenId decides whether a
        /// real fetch happens.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timerToken = new System.Windows.Threading.DispatcherTimer();

        public static bool hasTonerConfirmShow = false;

        /// <summary>
        /// Lets TCPClient start at most once for the selected printer while it is offline; cleared
        /// when the combo selection changes.
        /// </summary>
        public static bool hasSetPortRun = false;

        /// <summary>
        /// Limits the reboot prompt to one showing while the printer stays in Restart; cleared when
        /// a Ready status is displayed.
        /// </summary>
        public static bool hasDialogShow = false;

        /// <summary>
        /// Outcome of the reboot prompt. While it is OK, every status set is shown as firmware
        /// update, until a Ready status resets it to NoAction.
        /// </summary>
        public static FWRebootMsgType isRebootOK= FWRebootMsgType.NoAction;

        /// <summary>
        /// Guards printerItems, which GetPrinters fills on a worker thread and WndProc copies on
        /// the UI thread.
        /// </summary>
        private object printersLock = new object();

        private List<PrinterListItem> printerItems = new List<PrinterListItem>();

        /// <summary>
        /// Printer names for single-printer mode; only the first entry is ever selected.
        /// </summary>
        private List<string> printers = new List<string>();

        /// <summary>
        /// Device status and JSON strings filled by dll calls in GetPrinters on the worker thread,
        /// then read on the UI thread in WndProc and in the status setter.
        /// </summary>
        private hwHilinkDeviceInfo info = new hwHilinkDeviceInfo();

        #endregion Field
        #region "Thread"
        /// <summary>
        /// Holds the most recent GetPrinters thread; each InitPrinterCbo call replaces it with a
        /// new one.
        /// </summary>
        public Thread statusUpdater = null;
        /// <summary>
        /// Holds the last wake-up thread started after discovery in single-printer mode.
        /// </summary>
        public Thread wakeUpThread = null;

        /// <summary>
        /// True while firmware progress messages report a value from just above 0 up to 95, and it
        /// stays so through values between 95 and 100; while it is true, status updates don't
        /// re-enable the main UI.
        /// </summary>
        private bool isFwUpdating = false;
        #endregion

        #region  TCP

        /// <summary>
        /// Connection to a local service on port 13000, opened by TCPClient; the method closes it
        /// together with stream in every case.
        /// </summary>
        public TcpClient client;

        public NetworkStream stream;

        public Thread tcpThread = null;
        #endregion
        #region "Property"
        public MainWindow m_MainWin
        {
            get;
            set;
        }

        private string _wifiLevel = "";

        /// <summary>
        /// The setter writes to wifiLevelText, so it has to run on the UI thread.
        /// </summary>
        public string m_wifiLevel
        {
            get { return _wifiLevel; }
            set { _wifiLevel = value; this.wifiLevelText.Text = value; }
        }

        #endregion
        #region "Constructor"
        public FileSelectionPage()
        {
            this.InitializeComponent();
        }
        #endregion

        #region "Mouse operation"

        private void FileSelectionPageOnLoaded(object sender, RoutedEventArgs e)
        {
            // Adding the hook twice would make WndProc run twice per message, so the flag is
            // checked first.
            if (!m_bHooked)
            {
                // The hook sees messages delivered to the window that hosts this control, which is
                // how WM_VOP_STARTUP_COMPLETED and WM_DEVICEINFO_CHANGE reach WndProc.
                HwndSource source = (HwndSource)PresentationSource.FromVisual(this);
                source.AddHook(new HwndSourceHook(WndProc));
                m_bHooked = true;
            }

            InitMainUI();
        }

        /// <summary>
        /// Uses size 12 for the my-MM culture on the three recommendation texts; every other
        /// culture gets 14.
        /// </summary>
        private void InitFontSize()
        {
            string sCultureStr = App.GetCultureStr();
            if(sCultureStr == "my-MM")
            {
                tbAccessories.FontSize = 12;
                tbGuidelines.FontSize = 12;
                tbGuidelinesSingle.FontSize = 12;
            }
            else
            {
                tbAccessories.FontSize = 14;
                tbGuidelines.FontSize = 14;
                tbGuidelinesSingle.FontSize = 14;
            }
        }

        /// <summary>
        /// Runs on every Loaded: font size is reapplied each time, but layout, discovery and the
        /// token timer only on the first load of the process.
        /// </summary>
        private void InitMainUI()
        {
            InitFontSize();

            if (!IsPageLoaded)
            {
                // Single-printer mode shows a fixed printer label instead of the combo and the add
                // button.
                if(App.gHWExecute)
                {
                    this.currentPrinter.Visibility = Visibility.Visible;
                    this.cboPrinters.Visibility = Visibility.Hidden;
                    this.btnAddPrinter.Visibility = Visibility.Hidden;
                    this.btnAddPrinter.IsEnabled = false;
                    this.statusPanel.Margin = new Thickness(0, 10, 0, 0);
                }
                else
                {
                    // Multi-printer mode starts with the combo, add button, Print and FWUpdate
                    // hidden and moves Copy, Scan and the recommendation grids into the freed
                    // space; UpdatePrinterProperty shows the combo and add button again once a
                    // printer is chosen.
                    this.currentPrinter.Visibility = Visibility.Hidden;
                    this.cboPrinters.Visibility = Visibility.Hidden;
                    this.btnAddPrinter.Visibility = Visibility.Hidden;
                    this.btnAddPrinter.IsEnabled = false;
                    this.Print.Visibility = Visibility.Hidden;
                    this.FWUpdate.Visibility = Visibility.Hidden;
                    this.statusPanel.Margin = new Thickness(0, 55, 0, 0);

                    this.Copy.Margin = new Thickness(-182, 0, 182, 0);
                    this.Scan.Margin = new Thickness(182, -76, -182, 76);
                    this.gridRecommend.Margin = new Thickness(0, -59, 0, 0);
                    this.gridRecommendSingle.Margin = new Thickness(0, -59, 0, 0);
                    this.gridRecommendSingle.Height = 209;
                }

                // Returns at once; the combo or label is filled later, when
                // WM_VOP_STARTUP_COMPLETED arrives on the UI thread.
                InitPrinterCbo();

                IsPageLoaded = true;

                // The timer only ticks after a minute, so the first fetch happens on that tick or
                // when Print needs an id, not here.
                if (App.g_deviceOversea &&  App.gHWExecute)
                {
                    timerToken.Interval = new TimeSpan(0, 1, 0);
                    timerToken.Tick += UpdateOpenId;
                    timerToken.Start();
                }
            }
        }
        private void UpdateOpenId(object sender, EventArgs e)
        {
            GetOpenId();
        }

        /// <summary>
        /// Fetches a new openId at most once per 3420 seconds (57 minutes) after the last success.
        /// Example: with a last success at second 1,000,000, a call at 1,003,000 returns at once
        /// because the gap is 3,000, while a call at 1,003,420 fetches. lastTokenTime moves only on
        /// success, so after a failure each later call tries again.
        /// </summary>
        private void GetOpenId()
        {
            // After more than 10 failures in a row the timer stops, but this call still makes its
            // own attempt.
            if (failTimes > 10)
            {
                timerToken.Stop();
            }
            DateTime dd = DateTime.Now;
            long curTime5Minutes = dd.Ticks / 10000000;
            if (curTime5Minutes - lastTokenTime < 3420)
            {
                return;
            }

            string str = "";
            if (!CommonTools.GetOpenId(out str))
            {
                failTimes += 1;
                return;
            }
            failTimes = 0;
            openId = str;
            lastTokenTime = curTime5Minutes;
        }

        /// <summary>
        /// Switches between the loading panel, with every action disabled, and the ready panel,
        /// with every action enabled; each label's text color follows its button's enabled state.
        /// </summary>
        private void EnableMainUI(bool enable)
        {
            if (enable)
            {
                this.statusPanelLoading.Visibility = Visibility.Hidden;
                this.statusPanelReady.Visibility = Visibility.Visible;
                this.Print.IsEnabled = true;
                this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                this.Copy.IsEnabled = true;
                this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                this.Scan.IsEnabled = true;
                this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                this.FWUpdate.IsEnabled = true;
                this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));

                this.btnAccessories.IsEnabled = true;
                this.btnGuidelines.IsEnabled = true;
                this.btnGuidelinesSingle.IsEnabled = true;
                this.borderRecommend.Background = null;
                this.borderRecommendSingle.Background = null;

                // On an HWCPort connection in HW mode, Copy and Scan stay disabled even when the
                // UI is enabled.
                if (App.gHWExecute)
                {
                    if (MainWindow.currentPortType == EnumPortType.PT_HWCPort)
                    {
                        this.Copy.IsEnabled = false;
                        this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        this.Scan.IsEnabled = false;
                        this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                    }
                }
            }
            else
            {
                this.statusPanelLoading.Visibility = Visibility.Visible;
                this.statusPanelReady.Visibility = Visibility.Hidden;
                this.Print.IsEnabled = false;
                this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                this.Copy.IsEnabled = false;
                this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                this.Scan.IsEnabled = false;
                this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                this.FWUpdate.IsEnabled = false;
                this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));

                this.btnAccessories.IsEnabled = false;
                this.btnGuidelines.IsEnabled = false;
                this.btnGuidelinesSingle.IsEnabled = false;

                this.borderRecommend.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF1F3F5"));
                this.borderRecommend.Opacity = 0.6;
                this.borderRecommendSingle.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF1F3F5"));
                this.borderRecommendSingle.Opacity = 0.6;
            }
        }

        /// <summary>
        /// Runs on the worker thread started by InitPrinterCbo, so it touches no controls. It only
        /// fills fields and App flags, then posts WM_VOP_STARTUP_COMPLETED so the UI work goes on
        /// in WndProc on the UI thread.
        /// </summary>
        public void GetPrinters()
        {
            if (App.gHWExecute)
            {
                // Single-printer mode: fills printers and, when a device id is known, loads that
                // device's info into the info field; port types other than USB and TCP/IP first
                // refresh network info.
                common.GetSupportPrintersByDevice(printers);
                // Get Printer country code 
                if (MainWindow.currentPortType == EnumPortType.PT_USB)
                {
                    if (App.g_deviceID != "")
                    {
                        dll.GetHilinkDeviceInfoByID(App.g_deviceID, info);
                    }
                }
                else if (MainWindow.currentPortType == EnumPortType.PT_TCPIP)
                {
                    if (App.g_deviceID != "")
                    {
                        dll.GetHilinkDeviceInfoByID(App.g_deviceID, info);
                    }
                }
                else
                {
                    if (App.g_deviceID != "")
                    {
                        dll.GetNetInfoByID(App.g_deviceID);
                        dll.GetHilinkDeviceInfoByID(App.g_deviceID, info);
                    }
                }
                // The country code sets the oversea flag: "CN" means domestic, any other non-empty
                // code means oversea, and an empty code falls back to dll.IsCountryChina.
                StringBuilder strbld = new StringBuilder(200);
                dll.HilinkGetPrinterCountryCode(strbld);
                if (strbld.ToString() != "")
                {
                    if (strbld.ToString() == "CN")
                    {
                        App.gIsOverseaVer = false;
                    }
                    else
                    {
                        App.gIsOverseaVer = true;
                    }
                }
                else
                {
                    if (dll.IsCountryChina())
                    {
                        App.gIsOverseaVer = false;
                    }
                    else
                    {
                        App.gIsOverseaVer = true;
                    }
                }
                // Hilink mode
            }
            else
            {
                // Locked because WndProc copies printerItems on the UI thread.
                lock(printersLock)
                {
                    common.GetSupportPrintersEx(printerItems);
                }
                if (dll.IsCountryChina())
                {
                    App.gIsOverseaVer = false;
                }
                else
                {
                    App.gIsOverseaVer = true;
                }
            }
            // The handle 0xFFFF is the Win32 broadcast handle, so every top-level window,
            // including the one hosting this page, receives the message.
            Win32.PostMessage((IntPtr)0xFFFF, WM_VOP_STARTUP_COMPLETED, IntPtr.Zero, IntPtr.Zero);
        }
        /// <summary>
        /// Disables the UI before discovery starts; a later status update or firmware progress
        /// message enables it again.
        /// </summary>
        private void InitPrinterCbo()
        {
            EnableMainUI(false);
            statusUpdater = new Thread(GetPrinters);
            statusUpdater.Start();
        }



        //Adjust height of the drop-down box of printer list
        private void UpdatePrinterListHeight()
        {
            // If the template has no PART_Popup, nothing changes. Example: 5 printers give 5*48+32
            // = 272; 9 printers give 464, which is capped at 420.
            Popup popup = cboPrinters.Template.FindName("PART_Popup", cboPrinters) as Popup;
        
            if (popup != null)
            {
                //The height of each item is 48, and the height of the drop-down box is item height * the number of printer +32
                // When the printer is over 8, the height should be fixed, otherwise it will exceeds the height of the main window
                int height = cboPrinters.Items.Count * 48 + 32;
                if (height <= 420)
                {
                    popup.Height = height;
                }
                else
                {
                    popup.Height = 420;
                }
            }
        }

        /// <summary>
        /// Handles two registered messages: firmware progress from WM_DEVICEINFO_CHANGE and the end
        /// of discovery from WM_VOP_STARTUP_COMPLETED. All other messages pass through with handled
        /// left false, and the return value is always zero.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if ((MainWindow.WM_DEVICEINFO_CHANGE == (uint)msg)) 
            {
                try
                {
                    // wParam carries a pointer to a JSON object whose values are strings; a null
                    // or malformed payload throws, the empty catch absorbs it, and handled stays
                    // false.
                    string jsonString = Marshal.PtrToStringAuto(wParam);
                    var jsonResult = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(jsonString);

                    if (jsonResult.ContainsKey("progress"))
                    {
                        // Progress that can't be parsed stays 0, which counts as finished.
                        double value = 0;
                        double.TryParse(jsonResult["progress"], out value);

                        // Example: 40 sets isFwUpdating, 97 keeps whatever it was, and 0, 100 or
                        // 150 clear it and re-enable the UI. A negative value falls through to the
                        // last branch and sets the flag.
                        if (value == 100)
                        {
                            isFwUpdating = false;

                            EnableMainUI(true);
                        }
                        else if ((value > 100) || (value == 0))
                        {
                            isFwUpdating = false;

                            EnableMainUI(true);
                        }
                        else if (value > 95)
                        {
                            isFwUpdating = isFwUpdating;
                        }
                        else
                        {
                            isFwUpdating = true;
                        }

                        // Copied to App so other pages see the update state.
                        App.gIsFWUpdating = isFwUpdating;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (WM_VOP_STARTUP_COMPLETED == (uint)msg)
            {
                try
                {
                    string sCultureStr = App.GetCultureStr();
                    if (App.gHWExecute)
                    {
                        // Single-printer mode: the first discovered printer becomes the selected
                        // one, the label is shown, and listeners are told about the switch before
                        // the wake-up starts.
                        if (printers.Count > 0)
                        {
                            
                            // Right-to-left cultures still show the printer name left to right.
                            if (sCultureStr == "ar-SA" || sCultureStr == "fa-AF")
                            {
                                tbPrinters.FlowDirection = FlowDirection.LeftToRight;
                            }

                            tbPrinters.ScrollText = printers[0];

                            m_selectedPrinter = printers[0];
                            //VOP UI will not be displayed immediately at the startup. Only after receiving the message which indicates the completion of the startup
                            //can display normal UI or the error box that printer does not exist
                            this.currentPrinter.Visibility = Visibility.Visible;

                            //Update the corresponding printer characteristics according to different printer selection
                            eventPrinterSwitch();

                            // Wakes the printer off the UI thread. For TCP/IP the port's IP is
                            // looked up and WakeUp is sent only if App.CheckPing succeeds; other
                            // ports are woken directly. Because IsBackground is false, a pending
                            // wake-up keeps the process alive until it returns.
                            wakeUpThread = new Thread(() =>
                            {
                                if (MainWindow.currentPortType == EnumPortType.PT_TCPIP)
                                {
                                    System.Text.StringBuilder ip = new System.Text.StringBuilder(100);
                                    dll.CheckPortAPI2(m_selectedPrinter, ip);

                                    bool bRet1 = App.CheckPing(ip.ToString(), 500, 5);
                                    if (bRet1)
                                    {
                                        dll.WakeUp(m_selectedPrinter);
                                    }
                                }
                                else
                                {
                                    dll.WakeUp(m_selectedPrinter);
                                }

                                return;
                            }
                            );
                            wakeUpThread.SetApartmentState(ApartmentState.STA);
                            wakeUpThread.IsBackground = false;
                            wakeUpThread.Start();
                        }
                        else
                        {
                            // No printer found: the main window's updater is told to stop, the
                            // label is hidden and Offline is shown.
                            m_MainWin.bExitUpdater = true;
                            m_selectedPrinter = "";
                            this.currentPrinter.Visibility = Visibility.Hidden;
                            UpdateStatusPanel(EnumStatus.Offline, EnumMachineJob.UnknowJob, 0);
                        }
                    }
                    else
                    {
                        // Copied under the lock so the worker thread can't change the list while
                        // the combo is rebuilt.
                        List<PrinterListItem> items;
                        lock (printersLock)
                        {
                            items = new List<PrinterListItem>(printerItems);
                        }
                        // The combo is rebuilt from scratch on every discovery, one item per
                        // printer in list order.
                        this.cboPrinters.Items.Clear();
                        foreach (var printer in items)
                        {
                            ComboBoxItem item = new ComboBoxItem();

                            item.Content = printer.m_name;

                            //set rtl style if need
                            if (sCultureStr == "ar-SA" || sCultureStr == "fa-AF")
                            {
                                // RTL cultures get their own item style but keep the printer name
                                // left to right.
                                item.FlowDirection = FlowDirection.LeftToRight;
                                item.Style = this.FindResource("printerListComboBoxItemRTL") as System.Windows.Style;
                            }
                            else
                            {
                                item.Style = this.FindResource("printerListComboBoxItem") as System.Windows.Style;
                            }

                            // Offline printers stay in the list but are tagged "Unusable".
                            int index = this.cboPrinters.Items.Add(item);
                            if(!printer.m_online)
                            {
                                ComboBoxItem notOnlineItem = (ComboBoxItem)this.cboPrinters.Items.GetItemAt(index);
                                notOnlineItem.Tag = "Unusable";
                            }
                        }

                        if (this.cboPrinters.Items.Count > 0)
                        {
                            //Displayed in the order of online printer -> offline printer
                            var printer = items.FirstOrDefault(p => p.m_online);
                            // FirstOrDefault returns null when no printer is online, so IndexOf
                            // gives -1 and the previous index is reused. Setting SelectedIndex
                            // raises cboPrinters_SelectionChanged when the selection changes, and
                            // that handler is where m_selectedPrinter gets its value in this mode.
                            var removeIndex = items.IndexOf(printer);
                            if(removeIndex == -1)
                            {
                                this.cboPrinters.SelectedIndex = this.lastSelectedIndex;
                            }
                            else
                            {
                                this.cboPrinters.SelectedIndex = removeIndex;
                            }

                            this.lastSelectedIndex = this.cboPrinters.SelectedIndex;
                            UpdatePrinterListHeight();
                        }
                        else
                        {
                            // Empty list: the main window's updater is told to stop and Offline is
                            // shown with no printer.
                            m_MainWin.bExitUpdater = true;
                            m_selectedPrinter = "";
                            UpdateStatusPanel(EnumStatus.Offline, EnumMachineJob.UnknowJob, 0);
                        }
                    }

                    //Update the corresponding printer characteristics according to different printer selection
                    UpdatePrinterProperty();

                    // HW mode: USB and TCP/IP show a fixed connection label, while other port
                    // types read status and toner from the info JSON.
                    if (App.gHWExecute)
                    {
                        if (MainWindow.currentPortType == EnumPortType.PT_USB)
                        {
                            this.wifiLevelText.Text = (string)FindResource("ResStr_usb_connection");
                        }
                        else if (MainWindow.currentPortType == EnumPortType.PT_TCPIP)
                        {
                            this.wifiLevelText.Text = (string)FindResource("ResStr_local_connection");
                        }
                        else
                        {
                            // An online device starts as Ready, and the errorCode, parsed as a
                            // byte, replaces that when present; the number is cast directly to
                            // EnumStatus. If errorCodeJson fails to parse, the exception goes to
                            // the outer catch and the toner and auto-update steps are skipped.
                            if (info.status == "online")
                            {
                                m_currentStatus = EnumStatus.Ready;
                                var infoJson = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(info.errorCodeJson);

                                if (infoJson.ContainsKey("errorCode"))
                                {
                                    byte btrunStatus = 0;
                                    byte.TryParse(infoJson["errorCode"], out btrunStatus);
                                    m_currentStatus = (EnumStatus)btrunStatus;
                                }
                            }
                            else
                            {
                                m_currentStatus = EnumStatus.Offline;
                            }

                            try
                            {
                                var jsoTonernResult = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(info.tonerJson);

                                // Toner-status models report the level under "tonerStatus", others
                                // under "status". The parsed byte goes through m_toner, so values
                                // above 100 are ignored.
                                if (common.IsTonerStatusModels(m_selectedPrinter))
                                {
                                    if (jsoTonernResult != null)
                                    {
                                        if (jsoTonernResult.ContainsKey("tonerStatus"))
                                        {
                                            byte btrunStatus = 0;
                                            byte.TryParse(jsoTonernResult["tonerStatus"], out btrunStatus);

                                            m_toner = btrunStatus;
                                        }
                                    }
                                }
                                else
                                {
                                    if (jsoTonernResult != null)
                                    {
                                        if (jsoTonernResult.ContainsKey("status"))
                                        {
                                            byte btrunStatus = 0;
                                            byte.TryParse(jsoTonernResult["status"], out btrunStatus);

                                            m_toner = btrunStatus;
                                        }
                                    }
                                }
                                
                            }
                            catch (Exception e2)
                            {

                            }
                        }

                        // Oversea devices with auto update off (0, or a missing or unparsable
                        // autoUpdateOn) get the agreement dialog unless the user chose not to be
                        // asked again; accepting turns auto update on for the current device id.
                        if (App.gIsOverseaVer)
                        {
                            int bTrunAutoUpdate = 0;
                            var infoJson = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(info.autoUpdateJson);
                            if (infoJson != null)
                            {
                                if (infoJson.ContainsKey("autoUpdateOn"))
                                {
                                    int.TryParse(infoJson["autoUpdateOn"], out bTrunAutoUpdate);
                                }
                            }

                            if ((!m_MainWin.vopSettings.m_noNoticeAgain) && (bTrunAutoUpdate == 0))
                            {
                                var fwUpdateAgreeWindow = new FWUpdateAgreeWindow();
                                fwUpdateAgreeWindow.Owner = Window.GetWindow(this);
                                fwUpdateAgreeWindow.m_MainWin = m_MainWin;
                                var result = fwUpdateAgreeWindow.ShowDialog();
                                if ((result == true) && (App.g_deviceID != ""))
                                {
                                    dll.SetAutoUpdateByID(App.g_deviceID, 1);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }

                // Marked handled even when an exception was swallowed above.
                handled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// add new printer from file selected page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddPrinter_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Starts the setup program with ADDPRINTER, minimizes the main window and blocks the
            // UI thread in WaitForExit until setup ends, then restores the window. Any exception
            // is swallowed.
            ClosePopupInfo();
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.WindowStyle = ProcessWindowStyle.Normal;
                info.FileName = App.vopSetupExe;
                info.Arguments = "ADDPRINTER";
                Process p = Process.Start(info);

                isAddingPrinter = true;

                m_MainWin.WindowState = WindowState.Minimized;
                p.WaitForExit();
                m_MainWin.WindowState = WindowState.Normal;

                isAddingPrinter = false;
            }
            catch (Exception err)
            {

            }
        }

        /// <summary>
        /// Stores job, status and toner through their properties, which refresh the UI, and then
        /// decides whether to open a toner dialog. The dialogs only run when toner is at most 10,
        /// this page is the visible sub-page, the port isn't HWCPort and the status is not one of
        /// the offline, busy or update states listed below.
        /// </summary>
        public void UpdateStatusPanel(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_job = job;
            m_currentStatus = st;
            m_toner = toner;

            if((m_toner <= 10) &&
                (m_MainWin.subPageView.Child == m_MainWin.winFileSelectionPage) &&
                (m_currentStatus != EnumStatus.Offline) &&
                (m_currentStatus != EnumStatus.PowerOff) &&
                (m_currentStatus != EnumStatus.Unknown) &&
                (m_currentStatus != EnumStatus.WarmingUp) &&
                (m_currentStatus != EnumStatus.Printing) &&
                (m_currentStatus != EnumStatus.PrintCanceling) &&
                (m_currentStatus != EnumStatus.Processing) &&
                (m_currentStatus != EnumStatus.Restart) &&
                (m_currentStatus != EnumStatus.CopyScanning) &&
                (m_currentStatus != EnumStatus.CopyScanNextPage) &&
                (m_currentStatus != EnumStatus.CopyPrinting) &&
                (m_currentStatus != EnumStatus.CopyCanceling) &&
                (m_currentStatus != EnumStatus.IDCardMode) &&
                (m_currentStatus != EnumStatus.DuplexCopyMode) &&
                (m_currentStatus != EnumStatus.ScanScanning) &&
                (m_currentStatus != EnumStatus.ScanSending) &&
                (m_currentStatus != EnumStatus.ScanCanceling) &&
                (m_currentStatus != EnumStatus.ScannerBusy) && 
                (m_currentStatus != EnumStatus.ManualFeedRequired) && 
                (m_currentStatus != EnumStatus.FWUpdate)&&
                (MainWindow.currentPortType != EnumPortType.PT_HWCPort))
            {
                // The try-again flow comes first; dispatcherTimer_Tick sets it when a replacement
                // was not detected in time. g_GetTotalCount is false while the dialog is open.
                if (App.g_ShowTryAgainwin)
                {
                    App.g_GetTotalCount = false;
                    App.g_ShowTryAgainwin = false;
                    ShowTryAgainwineWin();
                    App.g_GetTotalCount = true;
                }
                else if (App.g_GetTotalCount && !App.g_ShowTonerEndWin && !App.g_CheckTonerRecovery)
                {
                    string viewModelName = ((MainWindow)(Application.Current.MainWindow)).winFileSelectionPage.m_selectedPrinter;
                    App.g_showTonerChangeTimes = new string[] { "0", "0", "0", "0", "0", "0" };
                    int num = 0;
                    // Loads this printer's six band flags from the xml file, one flag per toner
                    // band.
                    StatusXmlHelper.GetShowTonerChangeTimes(m_selectedPrinter, out App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile);
                    App.gIsTonerEnd = false;
                    // Band example: toner 7 gives num 1, toner 2 gives num 4, and toner 0 gives
                    // num 5 and marks toner end. A band's dialog is shown only while its flag is
                    // "0", and showing it sets the flag to "1" in memory.
                    if (m_toner > 8 && m_toner <= 10)
                    {
                        num = 0;
                    }
                    else if (m_toner > 6 && m_toner <= 8)
                    {
                        num = 1;
                    }
                    else if (m_toner > 4 && m_toner <= 6)
                    {
                        num = 2;
                    }
                    else if (m_toner > 2 && m_toner <= 4)
                    {
                        num = 3;
                    }
                    else if (m_toner > 0 && m_toner <= 2)
                    {
                        num = 4;
                    }
                    else if (m_toner == 0)
                    {
                        // toner end if toner 0
                        App.gIsTonerEnd = true;
                        num = 5;
                    }

                    if (App.g_showTonerChangeTimes[num] == "0")
                    {
                        App.g_GetTotalCount = false;
                        App.g_ShowTonerEndWin = true;
                        App.g_showTonerChangeTimes[num] = "1";
                    }
                    else
                    {
                        App.g_ShowTonerEndWin = false;
                        App.g_GetTotalCount = true;
                    }
                }

                // Shows the replacement dialog chosen above and sets g_GetTotalCount back to true
                // afterwards.
                if (App.g_ShowTonerEndWin)
                {
                    App.g_ShowTonerEndWin = false;
                    ShowTonerReplaceWin();
                    App.g_GetTotalCount = true;
                }
                
            }
            else if (m_toner == 100 && App.g_CheckTonerRecovery)
            {
                // A full cartridge (100) while recovery is watched ends the check: the two-minute
                // timer stops, a success toast appears, and all six band flags are reset to "0"
                // and saved, so warnings start over.
                dispatcherTimer.Stop();
                App.g_CheckTonerRecovery = false;
                string text2 = (string)FindResource("ResStr_Replace_Cartridge_Success_Notice");
                ToastWindow toastWindow = new ToastWindow(text2, 5);
                toastWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                // Centers the toast horizontally over the main window and places it 380 units
                // down, scaled by App.gScalingRate.
                toastWindow.Left = m_MainWin.Left + (m_MainWin.Width - toastWindow.Width) / 2.0;
                toastWindow.Top = m_MainWin.Top + 380.0 * App.gScalingRate;
                toastWindow.ShowDialog();
                App.g_showTonerChangeTimes = new string[] { "0", "0", "0", "0", "0", "0" };
                

                if (!StatusXmlHelper.SetShowTonerChangeTimes(m_selectedPrinter, App.g_showTonerChangeTimes, App.pathShowTonerChangeTimesFile))
                {
                    MessageBox.Show("Save xml Document Failed..  ");
                }
            }
        }

        //when get total print count and toner value is 0, toner end page display like:
        //first  "Replace the toner. If the machine was turned off, turn the device back on to update the cartridge information."
        //second "TRY AGAIN" "REPLACE TONER"
        //third "Update success Toast"
        private void ShowTryAgainwineWin()
        {
            // Sets g_TonerEndPage to 1 before TonerEndWindow opens. The replacement dialog follows
            // only when App.g_ShowTonerReplaceWin is set after that window closes, and the
            // two-minute timer starts only when App.g_CheckTonerRecovery is set after the
            // replacement dialog.
            App.g_TonerEndPage = 1;
            TonerEndWindow win = new TonerEndWindow();
            win.Owner = Window.GetWindow(this);
            win.m_MainWin = m_MainWin;
            win.ShowDialog();

            if (App.g_ShowTonerReplaceWin)
            {
                TonerReplaceWindow win2 = new TonerReplaceWindow();
                win2.Owner = Window.GetWindow(this);
                win2.winPage = 1;
                win2.m_MainWin = m_MainWin;
                win2.ShowDialog();

                if (App.g_CheckTonerRecovery)
                {
                    // Each pass adds another Tick handler to the same timer; dispatcherTimer_Tick
                    // only stops the timer and sets flags, so running it several times gives the
                    // same result.
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Interval = new TimeSpan(0, 2, 0);
                    dispatcherTimer.Start();
                }
            }
        }

        /// <summary>
        /// Domestic builds with a non-gray model show the buy dialog; oversea builds and gray
        /// models show TonerEndWindow on page 0. Either way, the replacement dialog and the
        /// two-minute timer follow under the same flags as in ShowTryAgainwineWin.
        /// </summary>
        private void ShowTonerReplaceWin()
        {
            if (!App.gIsOverseaVer &&
                !(common.IsModel_Gray(m_selectedPrinter)))
            {
                TonerEndBuyWindow win = new TonerEndBuyWindow();
                win.Owner = Window.GetWindow(this);
                win.m_MainWin = m_MainWin;
                win.ShowDialog();
            }
            else
            {
                App.g_TonerEndPage = 0;
                TonerEndWindow win = new TonerEndWindow();
                win.Owner = Window.GetWindow(this);
                win.m_MainWin = m_MainWin;
                win.ShowDialog();

            }
            if (App.g_ShowTonerReplaceWin)
            {
                TonerReplaceWindow win2 = new TonerReplaceWindow();
                win2.Owner = Window.GetWindow(this);
                win2.m_MainWin = m_MainWin;
                win2.winPage = 1;
                win2.ShowDialog();
                if (App.g_CheckTonerRecovery)
                {
                    dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                    dispatcherTimer.Interval = new TimeSpan(0, 2, 0);
                    dispatcherTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs after two minutes with no full cartridge seen: it stops the timer, ends the
        /// recovery watch and queues the try-again dialog for the next qualifying UpdateStatusPanel
        /// call.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            dispatcherTimer.Stop();
            App.g_CheckTonerRecovery = false;
            App.g_ShowTryAgainwin = true;
        }

        /// <summary>
        /// Rebuilds the main window's settings combo with one device-settings item, whose left
        /// mouse-down goes to the main window's handler.
        /// </summary>
        private void InitCboSettingsXinChuang()
        {
            this.m_MainWin.cboSettings.Items.Clear();
            ComboBoxItem item = null;

            item = new ComboBoxItem();
            item.Name = "itemSettings";
            item.Content = (string)FindResource("ResStr_device_settings");
            item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(m_MainWin.CboSettings_PreviewMouseLeftButtonDown);

            item.Style = this.FindResource("NewCustomComboBoxItem") as System.Windows.Style;
            this.m_MainWin.cboSettings.Items.Add(item);
        }

        /// <summary>
        /// Sets the main image and recommendation grid by model and region, positions the combo in
        /// multi-printer mode, then reads the driver name to set m_isSFP and m_isWiFiModel.
        /// </summary>
        public void UpdatePrinterProperty()
        {
            // Gray models get the dark image and the single recommendation grid; other models get
            // the light image and the double grid, except in oversea builds, which also use the
            // single grid.
            if (common.IsModel_Gray(m_selectedPrinter))
            {
                this.imgMainPage.Source = new BitmapImage(new Uri("Images\\Dark_392.png", UriKind.RelativeOrAbsolute));
                this.imgMainPage.Visibility = Visibility.Visible;
                this.gridRecommendSingle.Visibility = Visibility.Visible;
                this.gridRecommend.Visibility = Visibility.Collapsed;
                
            }
            else
            {
                this.imgMainPage.Source = new BitmapImage(new Uri("Images\\Light_392.png", UriKind.RelativeOrAbsolute));
                this.imgMainPage.Visibility = Visibility.Visible;
                this.gridRecommendSingle.Visibility = Visibility.Collapsed;
                this.gridRecommend.Visibility = Visibility.Visible;

                if (App.gIsOverseaVer)
                {
                    this.gridRecommendSingle.Visibility = Visibility.Visible;
                    this.gridRecommend.Visibility = Visibility.Collapsed;
                }
            }

            if (App.gHWExecute)
            {
                int len = m_selectedPrinter.Length;
            }
            else
            {
                //Adjust the position and width of the printer drop-down box according to the length of the printer model, 
                //preventing the printer name from being blocked or displayed unevenly.
                double panelMargin = 196.0 - ((double)m_selectedPrinter.Length) * 8.5;
                // Example: a 10-character name gives 196-85 = 111, capped at 60; 17 characters
                // give 51.5, used as is; 20 characters give 26, raised to 40. So the left margin
                // always lies between 40 and 60.
                if (panelMargin > 60.0)
                {
                    panelMargin = 60.0;
                }

                this.cboPrinters.Margin = new Thickness(panelMargin < 40.0 ? 40.0 : panelMargin, 48, 40, 0);
                this.cboPrinters.Visibility = Visibility.Visible;
                this.btnAddPrinter.Visibility = Visibility.Visible;
                this.btnAddPrinter.IsEnabled = true;
            }

            string drvName = "";
            // When the driver name can't be read, both flags are cleared and the method stops
            // here.
            if(!common.GetPrinterDrvName(m_selectedPrinter, ref drvName))
            {
                m_isSFP = false;
                m_isWiFiModel = false;
                return;
            }
         
            m_isSFP = common.IsSFPPrinter(drvName);
            m_isWiFiModel = common.IsSupportWifi(drvName);
        }

        // Switching printer
        private void cboPrinters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Closes the toner popup, then moves all per-printer state to the chosen item. Does
            // nothing when the selection becomes empty, such as when WndProc clears the items.
            ClosePopupInfo();
            if (cboPrinters.SelectedItem != null)
            {
                string sCultureStr = App.GetCultureStr();
                if(sCultureStr == "ar-SA" || sCultureStr == "fa-AF")
                {
                    ScrollTextNoShadow scrollText = cboPrinters.Template.FindName("scrollText", cboPrinters) as ScrollTextNoShadow;
                    if (scrollText != null)
                    {
                        scrollText.FlowDirection = FlowDirection.LeftToRight;
                    }
                }
                ComboBoxItem cmbItem = cboPrinters.SelectedItem as ComboBoxItem;
                // Content is always a string here, because WndProc builds every item with the
                // printer name as its content.
                m_selectedPrinter = (string)cmbItem.Content;

                // Clears the toner-end and recovery flags, so UpdateStatusPanel starts the new
                // printer with no dialog queued and no recovery watch.
                App.g_ShowTonerEndWin = false;
                App.g_CheckTonerRecovery = false;
                UpdatePrinterProperty();
                // Lets TCPClient run again for the new printer if it turns out to be offline.
                hasSetPortRun = false;

                tbCheckNow.Visibility = Visibility.Hidden;
                tbCheckNow.IsEnabled = false;
                tbCheckNowLink.IsEnabled = false;

                if (eventPrinterSwitch != null)
                {
                    eventPrinterSwitch();
                }

                dll.InitPrinterData(m_selectedPrinter);

                IsInitPrintSettingPage = true;
            }
        }

        // Refresh Click
        private void RefreshBtnClick(object sender, RoutedEventArgs e)
        {
            //Start the animation of refresh button
            this.RefreshBtn.IsRefresh = true;
            // InitPrinterCbo only starts discovery and returns, so the refresh animation is
            // switched on and off within this call; the combo is rebuilt later, when
            // WM_VOP_STARTUP_COMPLETED arrives.
            InitPrinterCbo();
            dll.RecoverDevModeData();

            IsInitPrintSettingPage = true;
            this.RefreshBtn.IsRefresh = false;
        }

        /// <summary>
        /// Accepts only the listed extensions and then builds a BitmapImage from the file; an
        /// unlisted extension, or any exception while the image is set up, gives false.
        /// </summary>
        private bool IsValidImage(string fileName)
        {
            try
            {
                string ext = System.IO.Path.GetExtension(fileName).ToLower();
                if (ext == ".bmp"
                    || ext == ".ico"
                    || ext == ".gif"
                    ||
                    ext == ".jpg"
                    || ext == ".jpeg"
                    || ext == ".jpe"
                    || ext == ".exif"
                    ||
                    ext == ".png"
                    ||
                    ext == ".tif"
                    || ext == ".tiff"
                    ||
                    ext == ".wmf" || ext == ".emf"
                    )
                {
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(fileName, UriKind.RelativeOrAbsolute);
                    image.EndInit();
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                return false;
            }
            return true;
        }

        // Open file button
        private void OnClickFilePrint(object sender, RoutedEventArgs e)
        {
            // Blocked on an empty cartridge (m_toner 0, which is also its starting value): the
            // replacement dialog opens instead of the file dialog.
            if (m_toner == 0)
            {
                ShowTonerReplaceWin();
                return;
            }
            
            ClosePopupInfo();

            // Remote oversea printing needs a per-account allow flag: openId is fetched if
            // missing, the flag is read, and if it isn't set the user must accept
            // RemotePrintAllowWindow, which stores the flag when an id exists. Declining ends the
            // click.
            if((MainWindow.currentPortType == EnumPortType.PT_HWCPort)&&
                (App.g_deviceOversea && App.gHWExecute))
            {
                bool bFlag = false;
                if (openId == "")
                {
                    GetOpenId();
                }
                // With no openId the flag isn't read and stays false, so the allow dialog is
                // shown.
                if (openId != "")
                {
                    m_MainWin.winSettingsWindow.winSettingPage.scanPathView.GetOpenFlag(openId, out bFlag);
                }

                if (!bFlag)
                {
                    var remotePrintAllowWindow = new RemotePrintAllowWindow();
                    remotePrintAllowWindow.Owner = Window.GetWindow(this);
                    remotePrintAllowWindow.m_MainWin = m_MainWin;
                    var allowResult = remotePrintAllowWindow.ShowDialog();
                    if (allowResult == true)
                    {
                        if (openId != "")
                        {
                            m_MainWin.winSettingsWindow.winSettingPage.scanPathView.SetOpenFlag(openId, true);
                        }
                    }
                    else
                    { 
                        return; 
                    }
                }
            }

            // A sleeping printer is woken on a foreground thread while the file dialog opens, so
            // the wake-up runs while the user chooses files.
            if (m_currentStatus == EnumStatus.PowerSaving)
            {
                Thread wakeThread = new Thread(() =>
                {
                    dll.WakeUp(m_selectedPrinter);

                    return;
                }
                );
                wakeThread.SetApartmentState(ApartmentState.STA);
                wakeThread.IsBackground = false;
                wakeThread.Start();
            }

            OpenFileDialog openFileDialog = null;
            System.Nullable<System.Boolean> result = null;

            openFileDialog = new OpenFileDialog();

            // The filter lists all files first, then the image groups; each pair is display text
            // followed by pattern.
            string allFiles = this.FindResource("ResStr_all_files") as string + "|*.*";
            string imgFiles = this.FindResource("ResStr_all_images") as string + "|*.jpg;*.bmp;*.png;*.tif;*.tiff|JPG|*.jpg;*.jpeg;*.jpe;*.jfif|BMP|*.bmp|PNG|*.png|TIFF|*.tif;*.tiff";
            openFileDialog.Filter = allFiles + "|" + imgFiles;
            openFileDialog.Multiselect = true;

            IsInitPrintSettingPage = true;
            result = openFileDialog.ShowDialog();

            if (result == true)
            {
                try
                {
                    // With several files, GIFs are dropped first. A single remaining file is
                    // sorted by extension into a print type, several files must all be valid
                    // images, and more than 20 are refused. Each refusal shows a warning and
                    // raises a Click on Print before returning. Example: a.gif, b.jpg and c.png
                    // become b.jpg and c.png, both validated, with print type PrintImages; a.pdf
                    // plus b.jpg has one failure and gets the mixed-files warning.
                    List<string> paths = new List<string>(openFileDialog.FileNames);
                    if (openFileDialog.FileNames.Length > 1)
                    {
                        //If multiple files are selected, the "gif" files are removed from the file list and the rest of the files are printed as single pages
                        List<string> removeList = (from x in paths where System.IO.Path.GetExtension(x).ToLower() == ".gif" select x).ToList();

                        foreach (var file in removeList)
                            paths.Remove(file);

                        // Every selected file was a GIF.
                        if (paths.Count == 0)
                        {
                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_"), (string)this.FindResource("ResStr_Warning"));
                            this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            return;
                        }
                    }


                    if (paths.Count == 1)
                    {
                        // Media files and a single GIF are refused, and image files must also
                        // decode; text, PDF and PowerPoint files get their own types, and anything
                        // else is sent as a generic file.
                        string ext = System.IO.Path.GetExtension(paths[0]).ToLower();
                        if(ext == ".mp3"
                            || ext == ".mp4"
                            || ext == ".avi"
                            || ext == ".mov"
                            || ext == ".flv"
                            || ext == ".wmv"
                            || ext == ".asf"
                            || ext == ".ra"
                            || ext == ".rm"
                            || ext == ".mpg"
                            || ext == ".mpeg"
                            ||ext == ".gif"
                            )
                        {                            
                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_"), (string)this.FindResource("ResStr_Warning"));
                            this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            return;
                        }
                        else if (ext == ".bmp"
                        || ext == ".ico"
                        || ext == ".gif"
                        ||
                        ext == ".jpg"
                        || ext == ".jpeg"
                        || ext == ".jpe"
                        || ext == ".exif"
                        ||
                        ext == ".png"
                        ||
                        ext == ".tif"
                        || ext == ".tiff"
                        ||
                        ext == ".wmf" || ext == ".emf"
                        )
                        {
                            if (!IsValidImage(paths[0]))
                            {
                                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_"), (string)this.FindResource("ResStr_Warning"));
                                this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                                return;
                            }
                            // A single image reaches PrintImages only after it decodes; the
                            // several-file path sets the type before validation.
                            m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintImages;
                        }
                        else if (ext == ".txt")
                        {
                            m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintFile_Txt;
                        }
                        else if (ext == ".pdf")
                        {
                            m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintFile_Pdf;
                        }
                        else if (ext == ".ppt" || ext == ".pptx")
                        {
                            m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintFile_PPT;
                        }
                        else
                        {
                            m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintFile;
                        }
                    }
                    else if (paths.Count > 1)
                    {
                        // nError counts files that fail IsValidImage. All failing and some failing
                        // get different warnings, and in both cases nothing is printed.
                        int nError = 0;
                        m_MainWin.winPrintPage.CurrentPrintType = PrintPage.PrintType.PrintImages;
                        for (int i = 0; i < paths.Count; i++)
                        {
                            if (!IsValidImage(paths[i]))
                            {
                                nError++;
                            }
                        }
                        if (nError == paths.Count)
                        {
                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_2"), (string)this.FindResource("ResStr_Warning"));
                            this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            return;
                        }
                        else if (nError != 0)
                        {
                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_3"), (string)this.FindResource("ResStr_Warning"));
                            this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            return;
                        }
                    }


                    // Checked after type detection, so more than 20 valid images are still
                    // refused.
                    if (paths.Count > 20)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_This_file_is_not_supported__please_select_another_one_4"), (string)this.FindResource("ResStr_Warning"));
                        this.Print.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        return;
                    }

                    // Hands a copy of the list to the print page and makes it the visible
                    // sub-page.
                    m_MainWin.winPrintPage.FilePaths = new List<string>(paths);
                    m_MainWin.subPageView.Child = m_MainWin.winPrintPage;
                }
                catch (OutOfMemoryException ex)
                {
                    // Both failure paths log a print report with a different code and show a
                    // message; the page is not switched.
                    DataReport.VopReport(VOPMode.PRINT, 1, "");
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, m_MainWin, (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_insufficient_memory_or_hard_disk_space_Please_try_again_after_freeing_memory_or_hard_disk_space_"), (string)this.FindResource("ResStr_Error"));
                }
                catch (Exception ex)
                {
                    DataReport.VopReport(VOPMode.PRINT, 2, "");
                    VOP.Controls.MessageBoxEx_Yes win = new VOP.Controls.MessageBoxEx_Yes((string)TryFindResource("ResStr_This_file_is_not_supported__please_select_another_one_"), (string)this.FindResource("ResStr_Warning"));
                    win.Owner = Application.Current.MainWindow;
                    win.ShowDialog();
                }
            }
        }

        // Copy button
        private void OnClickCopy(object sender, RoutedEventArgs e)
        {

            // Same empty-cartridge check as Print, before the copy page opens.
            if (m_toner == 0)
            {
                ShowTonerReplaceWin();
                return;
            }
            
            ClosePopupInfo();
            m_MainWin.subPageView.Child = m_MainWin.winCopyPage_plus_D;
        }


        // Scan button
        private void OnClickScan(object sender, RoutedEventArgs e)
        {
            // Scan has no toner check.
            ClosePopupInfo();
            m_MainWin.subPageView.Child = m_MainWin.winScanPage;
        }
		
		// FWUpdate button
        private void OnClickFWUpdate(object sender, RoutedEventArgs e)
        {
            // Like every navigation handler here, closes the toner popup before switching pages.
            ClosePopupInfo();
            m_MainWin.subPageView.Child = m_MainWin.winFWUpdatePage;
        }

        // Openning material link
        private void OnClickAccessories(object sender, RoutedEventArgs e)
        {
            // Opens the cn_vmall setting as a link in every culture; launch errors are ignored.
            ClosePopupInfo();
            try
            {
                string sCultureStr = App.GetCultureStr();
                if (sCultureStr == "zh-CN")
                {
                    System.Diagnostics.Process.Start(MainWindow.GetSettingString("cn_vmall"));
                }
                else
                {
                    System.Diagnostics.Process.Start(MainWindow.GetSettingString("cn_vmall"));
                }
            }
            catch (Exception ex)
            {

            }
        }

        // Openning user guidelines link 
        private void OnClickGuidelines(object sender, RoutedEventArgs e)
        {
            // The link is support start + language code + detail. Model families are checked in
            // order: IsNewModels, then IsModel_Gray, then all others. Oversea builds always use
            // "en"; domestic builds use "cn" for zh-CN and "en" otherwise. Example: a domestic
            // gray model under zh-CN opens support_b5 + "cn" + support_b5_detail. Launch errors
            // are ignored.
            ClosePopupInfo();
            try
            {
                string sCultureStr = App.GetCultureStr();
                if (App.gIsOverseaVer)
                {
                    if (common.IsNewModels(m_selectedPrinter))
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_x1");
                        string strUrl_end = MainWindow.GetSettingString("support_bisheng_x1_detail");

                        string strUrl = strUrl_start + "en" + strUrl_end;
                        System.Diagnostics.Process.Start(strUrl);
                    }
                    else if (common.IsModel_Gray(m_selectedPrinter))
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_b5");
                        string strUrl_end = MainWindow.GetSettingString("support_b5_detail");

                        string strUrl = strUrl_start + "en" + strUrl_end;
                        System.Diagnostics.Process.Start(strUrl);
                    }
                    else
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_x1");
                        string strUrl_end = MainWindow.GetSettingString("support_x1_detail");

                        string strUrl = strUrl_start + "en" + strUrl_end;
                        System.Diagnostics.Process.Start(strUrl);
                    }
                }
                else
                {
                    if (common.IsNewModels(m_selectedPrinter))
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_x1");
                        string strUrl_end = MainWindow.GetSettingString("support_bisheng_x1_detail");

                        if (sCultureStr == "zh-CN")
                        {
                            string strUrl = strUrl_start + "cn" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                        else
                        {
                            string strUrl = strUrl_start + "en" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                    }
                    else if (common.IsModel_Gray(m_selectedPrinter))
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_b5");
                        string strUrl_end = MainWindow.GetSettingString("support_b5_detail");

                        if (sCultureStr == "zh-CN")
                        {
                            string strUrl = strUrl_start + "cn" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                        else
                        {
                            string strUrl = strUrl_start + "en" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                    }
                    else
                    {
                        string strUrl_start = MainWindow.GetSettingString("support_x1");
                        string strUrl_end = MainWindow.GetSettingString("support_x1_detail");

                        if (sCultureStr == "zh-CN")
                        {
                            string strUrl = strUrl_start + "cn" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                        else
                        {
                            string strUrl = strUrl_start + "en" + strUrl_end;
                            System.Diagnostics.Process.Start(strUrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only multi-printer mode runs discovery again, after setting
        /// MainWindow.isFirstGetPrinterStatus.
        /// </summary>
        public void RefreshPrinterList()
        {
            if (!App.gHWExecute)
            {
                MainWindow.isFirstGetPrinterStatus = true;
                InitPrinterCbo();
            }
        }

        public void ShowMessage(string s, System.Windows.Media.Brush brForeground = null)
        {

        }

        /// <summary>
        /// Ends a timed error message; reassigning the status through the setter rebuilds the
        /// status text from the current status.
        /// </summary>
        private void TimerHandler(object sender, EventArgs e)
        {
            m_showTimeCnter.Stop();
            m_errorMsg = "";
            m_currentStatus = _currentStatus;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClosePopupInfo();
        }

        /// <summary>
        /// Closes the toner info popup if its template part exists and the popup is open; called at
        /// the start of most click handlers.
        /// </summary>
        public void ClosePopupInfo()
        {
            if (btnTonerInfo != null)
            {
                Popup popup = btnTonerInfo.Template.FindName("PART_Popup", btnTonerInfo) as Popup;
                if (popup != null)
                {
                    if (popup.IsOpen)
                    {
                        popup.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// The setter is the main UI refresh. It picks the status caption, applies the reboot
        /// override, shows the reboot prompt when needed, updates the status control and message,
        /// handles the offline case, and finally sets each action button by display type. That
        /// final switch runs last and overrides enable states chosen earlier.
        /// </summary>
        public EnumStatus m_currentStatus
        {
            get { return _currentStatus; }

            set
            {
                _currentStatus = value;

                // Skipped while the named controls don't exist yet, so only the field is updated.
                if ((StatusText != null) && (tonerValue != null))
                {
                    string strJob = "";
                    switch (common.GetStatusTypeForUI(value))
                    {
                        // A Ready display clears both reboot flags, so a later Restart can prompt
                        // again.
                        case StatusDisplayType.Ready:
                            hasDialogShow = false;
                            isRebootOK = FWRebootMsgType.NoAction;
                            strJob = (string)FindResource("ResStr_Ready");
                            break;
                        case StatusDisplayType.Ready_Info:
                            strJob = (string)FindResource("ResStr_Ready");
                            break;
                        case StatusDisplayType.Ready_Info_Show:
                            strJob = (string)FindResource("ResStr_Ready");
                            break;
                        case StatusDisplayType.Sleep:
                            strJob = (string)FindResource("ResStr_Sleep");
                            break;
                        case StatusDisplayType.Offline:
                            strJob = (string)FindResource("ResStr_Offline");
                            break;
                        case StatusDisplayType.Warning:
                            strJob = (string)FindResource("ResStr_Warning");
                            break;
                        case StatusDisplayType.Busy:
                            strJob = (string)FindResource("ResStr_Busy");
                            break;
                        case StatusDisplayType.Busy_Scaning:
                            strJob = (string)FindResource("ResStr_Scanning");
                            break;
                        case StatusDisplayType.Busy_Copying:
                            strJob = (string)FindResource("ResStr_Copying");
                            break;
                        case StatusDisplayType.Busy_Copying_Info:
                            strJob = (string)FindResource("ResStr_Copying");
                            break;
                        case StatusDisplayType.Busy_Printing:
                            strJob = (string)FindResource("ResStr_Printing");
                            break;
						case StatusDisplayType.Busy_FWUpdate:
                            strJob = (string)FindResource("ResStr_Busy_FWUpdate");
                            break;
                        case StatusDisplayType.Error:
                            strJob = (string)FindResource("ResStr_Error");
                            break;
                        default:
                            strJob = (string)FindResource("ResStr_Offline");
                            break;
                    }

                    // After an accepted reboot, every status is shown as firmware update; value is
                    // changed too, so the rest of this setter works with FWUpdate.
                    if (isRebootOK == FWRebootMsgType.OK)
                    {
                        strJob = (string)FindResource("ResStr_Busy_FWUpdate");
                        value = EnumStatus.FWUpdate;
                        _currentStatus = EnumStatus.FWUpdate;
                    }

                    StatusText.Text = strJob;

                    // Here the UI disabled during discovery is enabled again, unless a firmware
                    // update is in progress.
                    if (isFwUpdating == false)
                    {
                        EnableMainUI(true);
                    }

                    if (App.gHWExecute)
                    {
                        if ((MainWindow.currentPortType == EnumPortType.PT_USB) || (MainWindow.currentPortType == EnumPortType.PT_TCPIP))
                        {
                            // On USB or TCP/IP, Restart asks once whether to reboot. Yes runs
                            // ApplyReboot through AsyncWorker: a result of 0 marks the reboot OK
                            // and the status as firmware update, while any other result, or
                            // declining, marks it failed. The prompt doesn't show again until a
                            // Ready status clears hasDialogShow.
                            if (value == EnumStatus.Restart)
                            {
                                if (!hasDialogShow)
                                {
                                    hasDialogShow = true;

                                    if (VOP.Controls.MessageBoxExResult.Yes == VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.RebootCancel, Window.GetWindow(this), (string)TryFindResource("ResStr_restart_printer_to_update"), (string)TryFindResource("ResStr_Prompt")))
                                    {
                                        var worker = new AsyncWorker(Window.GetWindow(this));
                                        var ret = worker.InvokeDoWorkMethod(ApplyReboot);
                                        if (ret == 0)
                                        {
                                            MainWindow.isFirstGetPrinterStatus = true;

                                            // value stays Restart for the rest of this call; the
                                            // override at the top applies from the next status on.
                                            _currentStatus = EnumStatus.FWUpdate;

                                            isRebootOK = FWRebootMsgType.OK;
                                        }
                                        else
                                        {
                                            isRebootOK = FWRebootMsgType.Fail;
                                        }
                                    }
                                    else
                                    {
                                        isRebootOK = FWRebootMsgType.Fail;
                                    }
                                }
                                
                            }
                        }
                    }

                    // The status control gets the value, possibly overridden above, and its
                    // display type.
                    this.status.CurrentStatus = value;
                    this.status.TypeId = common.GetStatusTypeForUI(value);

                    // With no pinned message the text follows the status; a pinned message is
                    // replaced only when the status differs from m_preStatus.
                    if ("" == m_errorMsg)
                    {
                        this.status.Text = common.GetErrorMsg(value, m_job, this, EnumABCModels._abc);
                    }
                    else
                    {
                        if (value != m_preStatus)
                        {
                            m_showTimeCnter.Stop();
                            this.status.Text = common.GetErrorMsg(value, m_job, this, EnumABCModels._abc);
                            m_errorMsg = "";
                        }
                    }

                    // Offline: actions are disabled and connection and toner info hidden. If the
                    // printer's port check returns 1, TCPClient starts once to query the local
                    // port service; otherwise the check-now link stays hidden.
                    if (common.IsOffline(value))
                    {
                        this.Print.IsEnabled = false;
                        this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        this.Copy.IsEnabled = false;
                        this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        this.Scan.IsEnabled = false;
                        this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        this.FWUpdate.IsEnabled = false;
                        this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        this.wifiLevelText.Visibility = Visibility.Hidden;
                        this.tonerValue.Visibility = Visibility.Hidden;
                        this.btnTonerInfo.Visibility = Visibility.Hidden;
                        this.tonerText.Visibility = Visibility.Hidden;

                        if (m_selectedPrinter != "" && 1 == dll.CheckPortAPI(m_selectedPrinter))
                        {
                            if (!hasSetPortRun)
                            {
                                hasSetPortRun = true;
                                tcpThread = new Thread(TCPClient);
                                tcpThread.Start();
                            }
                        }
                        else
                        {
                            tbCheckNow.Visibility = Visibility.Hidden;
                            tbCheckNow.IsEnabled = false;
                            tbCheckNowLink.IsEnabled = false;
                        }

                        if (App.gHWExecute)
                        {
                            if ((MainWindow.currentPortType == EnumPortType.PT_USB) || (MainWindow.currentPortType == EnumPortType.PT_TCPIP))
                            {
                                // hw connect
                                if (info.status == "online")
                                {
                                    // In HW mode on USB or TCP/IP, FWUpdate follows info.status
                                    // even while offline.
                                    this.FWUpdate.IsEnabled = true;
                                    this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                                }
                                else
                                {
                                    this.FWUpdate.IsEnabled = false;
                                    this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        // Online: actions are enabled and info shown; toner info is then hidden
                        // during firmware update, and Copy and Scan are disabled on HWCPort.
                        this.Print.IsEnabled = true;
                        this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                        this.Copy.IsEnabled = true;
                        this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                        this.Scan.IsEnabled = true;
                        this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                        this.FWUpdate.IsEnabled = true;
                        this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                        this.wifiLevelText.Visibility = Visibility.Visible;
                        this.tonerValue.Visibility = Visibility.Visible;
                        this.btnTonerInfo.Visibility = Visibility.Visible;
                        this.tonerText.Visibility = Visibility.Visible;

                        this.tbCheckNow.Visibility = Visibility.Hidden;
                        this.tbCheckNow.IsEnabled = false;
                        this.tbCheckNowLink.IsEnabled = false;
                        if (_currentStatus == EnumStatus.FWUpdate)
                        {
                            this.tonerValue.Visibility = Visibility.Hidden;
                            this.btnTonerInfo.Visibility = Visibility.Hidden;
                            this.tonerText.Visibility = Visibility.Hidden;
                        }
						if ((MainWindow.currentPortType == EnumPortType.PT_HWCPort))
                        {
                            this.Copy.IsEnabled = false;
                            this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.Scan.IsEnabled = false;
                            this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                        }

                        if (App.gHWExecute)
                        {
                            if ((MainWindow.currentPortType == EnumPortType.PT_USB) || (MainWindow.currentPortType == EnumPortType.PT_TCPIP))
                            {
                                // hw connect
                                if (info.status == "online")
                                {
                                    this.FWUpdate.IsEnabled = true;
                                    this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                                }
                                else
                                {
                                    this.FWUpdate.IsEnabled = false;
                                    this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                }
                            }
                        }
                    }


                    // Final pass by display type. Ready and Sleep enable Print, Copy and Scan;
                    // busy types disable all four; the listed paper, jam, toner and heat faults
                    // leave only Scan enabled; other warnings, errors and unknown types disable
                    // all four. The Ready/Sleep case leaves FWUpdate as set above.
                    switch (common.GetStatusTypeForUI(value))
                    {
                        case StatusDisplayType.Ready:
                        case StatusDisplayType.Ready_Info:
                        case StatusDisplayType.Ready_Info_Show:
                        case StatusDisplayType.Sleep:
                            {
                                this.Print.IsEnabled = true;
                                this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                                this.Copy.IsEnabled = true;
                                this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                                this.Scan.IsEnabled = true;
                                this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));

                                if (MainWindow.currentPortType == EnumPortType.PT_HWCPort)
                                {
                                    this.Copy.IsEnabled = false;
                                    this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                    this.Scan.IsEnabled = false;
                                    this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                }
                            }
                            break;

                        case StatusDisplayType.Busy:
                        case StatusDisplayType.Busy_Scaning:
                        case StatusDisplayType.Busy_Printing:
                        case StatusDisplayType.Busy_Copying:
                        case StatusDisplayType.Busy_Copying_Info:
						case StatusDisplayType.Busy_FWUpdate:
                            this.Print.IsEnabled = false;
                            this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.Copy.IsEnabled = false;
                            this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.Scan.IsEnabled = false;
                            this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.FWUpdate.IsEnabled = false;
                            this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            break;

                        case StatusDisplayType.Warning:
                        case StatusDisplayType.Error:
                            // Example: NoPaper keeps Scan usable, while a warning not in this list
                            // disables it too.
                            if (
                                (value == EnumStatus.OPCEnd) ||
                                (value == EnumStatus.PaperNotReachDuplexEntrySensor) ||
                                (value == EnumStatus.DuplexTrayNoFeedJam) ||
                                (value == EnumStatus.InitializeJam) ||
                                (value == EnumStatus.NofeedJam) ||
                                (value == EnumStatus.JamAtRegistStayOn) ||
                                (value == EnumStatus.JamAtExitNotReach) ||
                                (value == EnumStatus.JamAtExitStayOn) ||
                                (value == EnumStatus.NoTonerCartridge) ||
                                (value == EnumStatus.NoPaper) ||
                                (value == EnumStatus.PaperNotReachDuplexEntrySensor) ||
                                (value == EnumStatus.DuplexTrayNoFeedJam) ||
                                (value == EnumStatus.DuplexTrayNoFeedJam) ||
                                (value == EnumStatus.TonerEnd1) ||
                                (value == EnumStatus.TonerEnd2) ||
                                (value == EnumStatus.OverHeat)
                                )
                            {
                                this.Print.IsEnabled = false;
                                this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                this.Copy.IsEnabled = false;
                                this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                this.Scan.IsEnabled = true;
                                this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5000000"));
                                this.FWUpdate.IsEnabled = false;
                                this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));

                                if (MainWindow.currentPortType == EnumPortType.PT_HWCPort)
                                {
                                    this.Copy.IsEnabled = false;
                                    this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                    this.Scan.IsEnabled = false;
                                    this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                }

                            }
                            else
                            {
                                this.Print.IsEnabled = false;
                                this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                this.Copy.IsEnabled = false;
                                this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                this.Scan.IsEnabled = false;
                                this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                                this.FWUpdate.IsEnabled = false;
                                this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            }
                            break;

                        default:
                            this.Print.IsEnabled = false;
                            this.txtPrint.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.Copy.IsEnabled = false;
                            this.txtCopy.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.Scan.IsEnabled = false;
                            this.txtScan.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            this.FWUpdate.IsEnabled = false;
                            this.txtFWUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#65000000"));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets text and color by band: 0-10 very low, 11-40 low, 41-70 medium, 71-100 high.
        /// Example: 35 shows low. A value above 100 is ignored, so the stored level and text stay
        /// as they were.
        /// </summary>
        private byte m_toner
        {
            get { return _toner; }
            set
            {
                if ((value >= 0) && (value <= 10))
                {
                    _toner = value;
                    this.tonerValue.Text = (string)FindResource("ResStr_Remaining_Toner_Very_Low");
                    this.tonerValue.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FA2A2D"));
                }
                else if ((value >= 11) && (value <= 40))
                {
                    _toner = value;
                    this.tonerValue.Text = (string)FindResource("ResStr_Remaining_Toner_Low");
                    this.tonerValue.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF7500"));
                }
                else if ((value >= 41) && (value <= 70))
                {
                    _toner = value;
                    this.tonerValue.Text = (string)FindResource("ResStr_Remaining_Toner_Medium");
                    this.tonerValue.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFBF00"));
                }
                else if ((value >= 71) && (value <= 100))
                {
                    _toner = value;
                    this.tonerValue.Text = (string)FindResource("ResStr_Remaining_Toner_High");
                    this.tonerValue.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#47CC47"));
                }
            }
        }

        public EnumMachineJob m_job
        {
            get { return _currentJob; }
            set { _currentJob = value; }
        }

        /// <summary>
        /// Opens the toner popup centered on the ready panel. The horizontal offset is the panel
        /// width minus the text width and 40, halved; for example, a 400-wide panel and 200-wide
        /// text give (400-200-40)/2 = 80. The vertical offset is the panel height minus 20.
        /// </summary>
        private void OnClickTonerInfo(object sender, RoutedEventArgs e)
        {
            Popup popup = btnTonerInfo.Template.FindName("PART_Popup", btnTonerInfo) as Popup;
            if (popup != null)
            {
                TextBlock textBlock = btnTonerInfo.Template.FindName("tbContent", btnTonerInfo) as TextBlock;
                textBlock.Text = (string)FindResource("ResStr_Remaining_Toner_Toast");

                //At the center, two widths of font are left
                FormattedText formattedText = new FormattedText(textBlock.Text, textBlock.Language.GetEquivalentCulture(), textBlock.FlowDirection, new Typeface(textBlock.FontFamily.Source), textBlock.FontSize, Brushes.Black);
                popup.PlacementTarget = statusPanelReady; ;
                popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
                popup.HorizontalOffset = (statusPanelReady.ActualWidth - formattedText.Width - 40) / 2.0;
                popup.VerticalOffset = (statusPanelReady.ActualHeight - 20);

                popup.IsOpen = true;
            }
        }

        #endregion

        #region Component Designer generated code

        #region "Tcp connect printer switch"
        /// <summary>
        /// Opens CheckIPWindow modally as a child of this page's window.
        /// </summary>
        private void tbCheckNow_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            CheckIPWindow checkip = new CheckIPWindow();
            checkip.Owner = Window.GetWindow(this);
            checkip.m_MainWin = m_MainWin;
            var result = checkip.ShowDialog();
        }

        /// <summary>
        /// Runs on its own thread. It sends the selected printer's name as UTF-16 to a service on
        /// localhost port 13000 and reads one reply of up to 256 bytes. If the reply isn't the
        /// expected acknowledgement, it shows the check-now link through the dispatcher, because
        /// the controls belong to the UI thread. Connection or read errors are only traced, and
        /// stream and client are closed in every case.
        /// </summary>
        private void TCPClient()
        {
            try
            {
                client = new TcpClient();
                client.Connect("localhost", 13000);

                stream = client.GetStream();

                Byte[] senddata = System.Text.Encoding.Unicode.GetBytes(m_selectedPrinter);   //data buff
                stream.Write(senddata, 0, senddata.Length);

                Byte[] recdata = new Byte[256];
                Int32 recbytes = stream.Read(recdata, 0, recdata.Length);
                string strrec = System.Text.Encoding.Unicode.GetString(recdata, 0, recbytes);
                if (strrec != "HWSetPortSvcPipe_OK")
                {
                    if (tbCheckNow != null)
                    {
                        tbCheckNow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, 
                            new Action(delegate
                        {
                            tbCheckNow.Visibility = Visibility.Visible;
                            tbCheckNow.IsEnabled = true;
                            tbCheckNowLink.IsEnabled = true;
                        }));
                    }

                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("TCPClient ERROR {0}", e.Message));
            }
            finally
            {
                if (stream != null)
                    stream.Close();
                if (client != null)
                    client.Close();
            }
        }
        #endregion

        /// <summary>
        /// Returns the dll result; the status setter treats 0 as success.
        /// </summary>
        private int ApplyReboot()
        {
            return dll.Reboot(m_selectedPrinter);
        }


        #endregion
    }
}
