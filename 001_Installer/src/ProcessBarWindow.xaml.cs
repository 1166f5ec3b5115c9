using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Installer.MultiLang;

namespace Installer
{
    /// <summary>
    /// Progress window that runs one step on a worker thread: the setup program for the USB,
    /// software and network installs (update mode runs the USB install), or the network check and
    /// printer search. The bar moves over the estimated time, holds at 99 until the step ends, and
    /// the close button cancels (bNormalExit false). Twin of ProcessBarWindowWifi3.
    /// </summary>
    public partial class ProcessBarWindow : Window
    {
        private bool bExecuteFinish = false;
        private DispatcherTimer m_timer = new DispatcherTimer();
        public bool bNormalExit = true;
        Process m_Process;
        ManualResetEvent exitEvent = new ManualResetEvent(false);
        Mutex m_Mutex = new Mutex();

        Boolean bDialogResult = true;

        ProcessBarOptions CurrentInstallOption { get; set; }

        bool bModifyTimeSpan = false;

        private int nEvaluateMillsecond = 60000;

        public ProcessBarWindow(string strTip_Line1, string strTip_Line2, ProcessBarOptions installOption = ProcessBarOptions.Process_None, int evaluateMillsecond_ = 60000)
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;

            txtBlock_Line_1.Text = strTip_Line1;
            // The install states pass the same text twice; it is shown once.
            txtBlock_Line_2.Text = strTip_Line2 == strTip_Line1 ? "" : strTip_Line2;

            nEvaluateMillsecond = evaluateMillsecond_;
            CurrentInstallOption = installOption;

            RegistryHelper regKeyHelper = new RegistryHelper();
            // Clears the previous "Status" value; a missing value or key is ignored.
            try
            {
                regKeyHelper.DeleteRegist(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "Status");
            }
            catch
            { }
        }

        private void ProcessBarWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // One tick per percent of the estimated time.
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, nEvaluateMillsecond / 100);
            m_timer.Tick += new EventHandler(TimerHandler);
            m_timer.Start();

            DoWork();
        }

        private void TimerHandler(object sender, EventArgs e)
        {
            // Holds at 99 until the worker has finished.
            if (bExecuteFinish == false && progressBar3.Value >= 99)
                return;

            progressBar3.Value += 1;
            if (progressBar3.Value >= 100)
            {
                exitEvent.Set();
            }

            // Once the work is done the bar runs to the end quickly.
            if (bExecuteFinish == true && bModifyTimeSpan == false)
            {
                m_timer.Interval = new TimeSpan(0, 0, 0, 0, 15);
                bModifyTimeSpan = true;
            }
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void DoWork()
        {
            Thread childThread = new Thread(() =>
            {
                switch (CurrentInstallOption)
                {
                    case ProcessBarOptions.Process_Install_Software:
                    case ProcessBarOptions.Process_Install_USB:
                    case ProcessBarOptions.Process_Install_Nets:
                        bDialogResult = InstallSetup() == InstallError.Error_Success;
                        break;
                    case ProcessBarOptions.Process_CheckNetWorkStatus:
                        CheckNetWorkStatus();
                        break;
                }
                if (bNormalExit == true)
                {
                    this.CallbackMethod();
                }
            });
            childThread.Start();
        }

        private void CallbackMethod()
        {
            bExecuteFinish = true;
            // Waits until the bar is full or the close button sets the event.
            exitEvent.WaitOne();
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                m_Mutex.WaitOne();
                if (bNormalExit == true)
                {
                    progressBar3.Value = 100;
                    m_timer.Stop();
                    DialogResult = bDialogResult;
                    this.Close();
                }
                m_Mutex.ReleaseMutex();
            }));
        }

        /// <summary>
        /// Searches the network for printers when the PC has a working adapter or Wi-Fi link;
        /// the result lands in SearchPrinter.Coll_SearchPrinterInfo.
        /// </summary>
        private void CheckNetWorkStatus()
        {
            bDialogResult = false;
            try
            {
                bool bIsNetCardExists = false;
                bool localAdapterEnable = ProcessBarWindowWifiCheck.IsLocalAdapterEnable(ref bIsNetCardExists);
                if ((localAdapterEnable && bIsNetCardExists) || ProcessBarWindowWifiCheck.IsWifiConnected())
                {
                    SearchPrinter.SearchPrinterInfo();
                    bDialogResult = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the setup program silently (with its window on XP) for the chosen install, e.g.
        /// LCID 1033 over USB gives /l1033 /s /z"USB", and waits for it.
        /// </summary>
        private InstallError InstallSetup()
        {
            // As in ProcessBarWindowWifi3, add-printer mode adds a network printer (chosen and
            // stored by the select-printer window) without the setup program.
            if (CurrentInstallOption == ProcessBarOptions.Process_Install_Nets && (App.gRunApMode == RunAppType.APP_AddPrinter || App.gAddPrinterModel == true))
            {
                return Win32.AddPrinterByIP() ? InstallError.Error_Success : InstallError.Error_PathNotExist;
            }

            if (File.Exists(Constant.SetupEXEPath) == false)
            {
                return InstallError.Error_PathNotExist;
            }

            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = Constant.SetupEXEPath;
            int lcidInstall = MultiLangSetting.CurLCID;
            // LCID 3076 is passed to setup as 1028.
            if (3076 == lcidInstall) { lcidInstall = 1028; }
            string strType = "USB";
            if (CurrentInstallOption == ProcessBarOptions.Process_Install_Nets)
                strType = "NETS";
            else if (CurrentInstallOption == ProcessBarOptions.Process_Install_Software)
                strType = "SW";
            start.Arguments = App.IsWinXp() ? string.Format("/l{0} /z\"{1}\"", lcidInstall, strType) : string.Format("/l{0} /s /z\"{1}\"", lcidInstall, strType);

            start.CreateNoWindow = true;
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.UseShellExecute = false;

            try
            {
                m_Process = Process.Start(start);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return InstallError.Error_PathNotExist;
            }

            m_Process.WaitForExit();
            m_Process.Dispose();
            return InstallError.Error_Success;
        }

        /// <summary>
        /// Cancels: the dialog returns false and bNormalExit turns false, so the state goes to
        /// the cancel step.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            m_Mutex.WaitOne();
            if (this.DialogResult == null)
                this.DialogResult = false;
            bNormalExit = false;
            exitEvent.Set();
            m_timer.Stop();
            m_Mutex.ReleaseMutex();
        }
    }
}
