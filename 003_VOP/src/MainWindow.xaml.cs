using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Installer;

namespace VOP
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: holds every page, shows one of them in subPageView and
    /// feeds them the selected printer's status.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Statics
        /// <summary>
        /// How the device host reaches the device (App.ReadCommandLine); USB for the installed printers.
        /// </summary>
        public static EnumPortType currentPortType = EnumPortType.PT_USB;

        /// <summary>
        /// Posted by the device host; wParam points at JSON text ("progress", "version", "introduction").
        /// </summary>
        public static uint WM_DEVICEINFO_CHANGE = Win32.RegisterWindowMessage("VOP_DeviceInfoChange");

        /// <summary>
        /// Set after a refresh or a reboot so the status poller reads at once instead of waiting.
        /// </summary>
        public static bool isFirstGetPrinterStatus = true;

        /// <summary>
        /// The printer's Wi-Fi radio state as last read (1 = on).
        /// </summary>
        public static byte m_byWifiInitStatus = 0;

        private static Dictionary<string, string> m_settingStrings = null;
        #endregion

        #region Pages
        public FileSelectionPage winFileSelectionPage;
        public CopyPage_plus_D winCopyPage_plus_D;
        public CopyConfirmAlpha winCopyConfirm;
        public ScanPageAlpha winScanPage;
        public ScanPreviewAlpha winScanPreviewPage;
        public ScanPreviewEditorPage winScanPreviewEditorPage;
        public PrintPage winPrintPage;
        public FWUpdatePage winFWUpdatePage;
        public SettingsWindow winSettingsWindow;
        #endregion

        public VopSettings vopSettings = VopSettings.Load();
        public string m_strPassword = "";

        /// <summary>
        /// Stops the status poller (no printer, or the window closes).
        /// </summary>
        public bool bExitUpdater = false;

        private Thread m_statusUpdater = null;

        public MainWindow()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            if (App.gScalingRate < 1.0)
            {
                rootGrid.LayoutTransform = new ScaleTransform(App.gScalingRate, App.gScalingRate);
            }

            // Pages are made here, after Window's constructor has made this the application's main
            // window, since several of them fall back to Application.Current.MainWindow.
            winFileSelectionPage = new FileSelectionPage();
            winFileSelectionPage.m_MainWin = this;
            winFileSelectionPage.eventPrinterSwitch += OnPrinterSwitch;

            winCopyPage_plus_D = new CopyPage_plus_D();
            winCopyPage_plus_D.m_MainWin = this;
            winCopyConfirm = new CopyConfirmAlpha();
            winCopyConfirm.m_MainWin = this;
            winCopyConfirm.m_copyPage = winCopyPage_plus_D;

            winScanPage = new ScanPageAlpha();
            winScanPage.m_MainWin = this;
            winScanPreviewPage = new ScanPreviewAlpha();
            winScanPreviewPage.m_MainWin = this;
            winScanPreviewPage.m_scanPage = winScanPage;
            winScanPreviewEditorPage = new ScanPreviewEditorPage();
            winScanPreviewEditorPage.m_MainWin = this;

            winPrintPage = new PrintPage();
            winPrintPage.m_MainWin = this;

            winFWUpdatePage = new FWUpdatePage();
            winFWUpdatePage.m_MainWin = this;

            winSettingsWindow = new SettingsWindow();
            winSettingsWindow.m_MainWin = this;

            subPageView.Child = winFileSelectionPage;
            SourceInitialized += (s, e) => ((HwndSource)PresentationSource.FromVisual(this)).AddHook(WndProc);
            // SizeToContent leaves Width/Height NaN; the pages centre their toasts on m_MainWin.Width.
            Loaded += (s, e) => { Width = ActualWidth; Height = ActualHeight; };
        }

        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVNODES_CHANGED = 0x0007;

        /// <summary>
        /// A printer plugged in or removed refreshes the printer list, except while the installer
        /// started by "add printer" is running.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE && wParam.ToInt32() == DBT_DEVNODES_CHANGED && !FileSelectionPage.isAddingPrinter)
            {
                winFileSelectionPage.RefreshPrinterList();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads a link from VopSettings.ini beside the program; "" for a key it does not hold.
        /// </summary>
        public static string GetSettingString(string key)
        {
            if (m_settingStrings == null)
            {
                Dictionary<string, string> settings = new Dictionary<string, string>();
                try
                {
                    foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VopSettings.ini")))
                    {
                        int pos = line.IndexOf('=');
                        if (!line.StartsWith("#") && pos > 0)
                        {
                            settings[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                        }
                    }
                }
                catch (Exception)
                {
                }
                m_settingStrings = settings;
            }
            string value;
            return m_settingStrings.TryGetValue(key, out value) ? value : "";
        }

        public void CboSettings_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            cboSettings.IsDropDownOpen = false;
            winFileSelectionPage.ClosePopupInfo();
            winSettingsWindow.Owner = this;
            winSettingsWindow.CheckDefaultButton();
            // SettingsWindow hides itself on close, so the same instance is shown each time.
            winSettingsWindow.ShowDialog();
        }

        /// <summary>
        /// A printer was selected: (re)start the status poller for it.
        /// </summary>
        private void OnPrinterSwitch()
        {
            isFirstGetPrinterStatus = true;
            if (m_statusUpdater == null || !m_statusUpdater.IsAlive)
            {
                bExitUpdater = false;
                m_statusUpdater = new Thread(StatusUpdater);
                m_statusUpdater.IsBackground = true;
                m_statusUpdater.Start();
            }
        }

        /// <summary>
        /// Reads the selected printer's status every 3 seconds through the device layer and hands it
        /// to the home page and to every page that shows it.
        /// </summary>
        private void StatusUpdater()
        {
            while (!bExitUpdater)
            {
                isFirstGetPrinterStatus = false;
                string printer = "";
                Dispatcher.Invoke(new Action(() => { printer = winFileSelectionPage.m_selectedPrinter; }));

                if (printer != "")
                {
                    EnumStatus status = EnumStatus.Offline;
                    EnumMachineJob job = EnumMachineJob.UnknowJob;
                    byte toner = 0;
                    try
                    {
                        ReadPrinterStatus(printer, ref status, ref job, ref toner);
                    }
                    catch (Exception)
                    {
                        // No answer from the device layer reads as Offline.
                        status = EnumStatus.Offline;
                    }

                    if (bExitUpdater)
                    {
                        break;
                    }
                    Dispatcher.Invoke(new Action(() => PassStatus(status, job, toner)));
                }

                for (int i = 0; i < 30 && !bExitUpdater && !isFirstGetPrinterStatus; i++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private void ReadPrinterStatus(string printer, ref EnumStatus status, ref EnumMachineJob job, ref byte toner)
        {
            if (App.gHWExecute && currentPortType == EnumPortType.PT_HWCPort)
            {
                // Through the device host: the same JSON the home page reads at start-up.
                hwHilinkDeviceInfo info = new hwHilinkDeviceInfo();
                if (App.g_deviceID != "" && dll.GetHilinkDeviceInfoByID(App.g_deviceID, info) && info.status == "online")
                {
                    status = EnumStatus.Ready;
                    JavaScriptSerializer json = new JavaScriptSerializer();
                    byte value = 0;
                    Dictionary<string, string> error = info.errorCodeJson == null ? null : json.Deserialize<Dictionary<string, string>>(info.errorCodeJson);
                    if (error != null && error.ContainsKey("errorCode") && byte.TryParse(error["errorCode"], out value))
                    {
                        status = (EnumStatus)value;
                    }
                    Dictionary<string, string> tonerInfo = info.tonerJson == null ? null : json.Deserialize<Dictionary<string, string>>(info.tonerJson);
                    string key = common.IsTonerStatusModels(printer) ? "tonerStatus" : "status";
                    if (tonerInfo != null && tonerInfo.ContainsKey(key) && byte.TryParse(tonerInfo[key], out value))
                    {
                        toner = value;
                    }
                }
                return;
            }

            byte st = (byte)EnumStatus.Offline;
            byte tonerLevel = 0;
            byte jobId = (byte)EnumMachineJob.UnknowJob;
            if (dll.GetPrinterStatus(printer, ref st, ref tonerLevel, ref jobId) == 0)
            {
                status = (EnumStatus)st;
                toner = tonerLevel;
                job = (EnumMachineJob)jobId;
            }
        }

        private void PassStatus(EnumStatus status, EnumMachineJob job, byte toner)
        {
            winFileSelectionPage.UpdateStatusPanel(status, job, toner);
            winCopyPage_plus_D.PassStatus(status, job, toner);
            winCopyConfirm.PassStatus(status, job, toner);
            winScanPage.PassStatus(status, job, toner);
            winPrintPage.PassStatus(status, job, toner);
            winSettingsWindow.winSettingPage.PassStatus(status, job, toner);
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bExitUpdater = true;
            vopSettings.Save();
        }
    }
}
