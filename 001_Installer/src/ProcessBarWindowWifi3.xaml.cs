/*
 * Runs one install or network-check task on a worker thread while a timer moves a progress bar,
 * then closes the window with a dialog result. The timer paces the bar at about one percent per
 * hundredth of the estimated duration, holds it at 99 until the worker sets bExecuteFinish, and
 * then runs it quickly to 100. The worker waits on exitEvent, which the timer sets when the bar
 * reaches 100 or the close button sets, and then closes the window on the UI thread. bNormalExit,
 * checked under m_Mutex, stops the worker's close once the user has cancelled.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ServiceProcess;
using Installer.MultiLang;
namespace Installer
{
	/// <summary>
	/// ProcessBarWindow.xaml 的交互逻辑
	/// </summary>
    public partial class ProcessBarWindowWifi3 : Window
    {
        /// <summary>
        /// Set by the worker thread and read by TimerHandler on the UI thread; until it is true the
        /// bar cannot pass 99.
        /// </summary>
        private bool bExecuteFinish = false;
        private DispatcherTimer m_timer = new DispatcherTimer();
        public bool bNormalExit = true;
        Process m_Process;
        /// <summary>
        /// Blocks the worker in CallbackMethod until the bar is full or the window is cancelled; it
        /// starts unsignaled and is never reset.
        /// </summary>
        ManualResetEvent exitEvent = new ManualResetEvent(false);
        Mutex m_Mutex = new Mutex();

        /// <summary>
        /// Starts as true, so Process_None, which matches no case in DoWork, still ends with a true
        /// dialog result.
        /// </summary>
        Boolean bDialogResult = true;

        ProcessBarOptions CurrentInstallOption { get; set; }

        InstallError ErrorStatus { get; set; }

        bool bModifyTimeSpan = false;

        /// <summary>
        /// Estimated total run time in milliseconds; each of the 100 timer ticks gets one hundredth
        /// of it.
        /// </summary>
        private int nEvaluateMillsecond = 60000;
        /// <summary>
        /// 窗体构造函数，对窗体控件的显示内容进行初始化
        /// </summary>
        public ProcessBarWindowWifi3(string strTip_Line1, string strTip_Line2, ProcessBarOptions installOption = ProcessBarOptions.Process_None, int evaluateMillsecond_ = 60000)
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }

            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;

            txtBlock_Line_2.Text = strTip_Line2;
            nEvaluateMillsecond = evaluateMillsecond_;
            CurrentInstallOption = installOption;
            ErrorStatus = InstallError.Error_Success;

            // Clears the "Status" value under Constant.REGKEY in HKLM before work starts; any
            // failure, such as a missing value or denied access, is ignored.
            RegistryHelper regKeyHelper = new RegistryHelper();
            try
            {
                regKeyHelper.DeleteRegist(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "Status");
            }
            catch
            { }
        }

        /// <summary>
        /// 处理窗口的Loaded事件，在组件全部载入后便开始模拟载入进程并将数据显示到控件上
        /// </summary>
        private void ProcessBarWindowWifi3_Loaded(object sender, RoutedEventArgs e)
        {
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // The default 60000 ms gives a 600 ms tick, so the bar reaches 99 after about 59
            // seconds if the work is still running.
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, nEvaluateMillsecond/100);
            m_timer.Tick += new EventHandler(TimerHandler);
            m_timer.Start();      

            // The timer is already running here, so the bar moves while the worker thread runs.
            DoWork();        
        }

        private void TimerHandler(object sender, EventArgs e)
        {
            // Holds the bar at 99 while work is unfinished. For example, a finish at 40 lets ticks
            // continue to 100, and only then is exitEvent set.
            if (bExecuteFinish == false && progressBar3.Value >= 99)
                return;

            progressBar3.Value += 1;
            if (progressBar3.Value >= 100)
            {
                exitEvent.Set();
            }

            // Once the work is done, the interval drops to 15 ms one time, so about 60 remaining
            // steps take roughly 0.9 s.
            if (bExecuteFinish == true && bModifyTimeSpan == false)
            {
                m_timer.Interval = new TimeSpan(0, 0, 0, 0, 15); 
                bModifyTimeSpan = true;
            }
                 
         
        }

        //拖动窗体
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();            

        }

        private void DoWork()
        {
            // The worker sets ErrorStatus and bDialogResult for CallbackMethod to apply; the
            // thread argument is not read.
            ParameterizedThreadStart childStart = new ParameterizedThreadStart(pp => {
                switch (CurrentInstallOption)
                {
                    case ProcessBarOptions.Process_Install_Software:
                    case ProcessBarOptions.Process_Install_USB:
                    case ProcessBarOptions.Process_Install_WiFi:
                    case ProcessBarOptions.Process_Install_Nets:
                        ErrorStatus = InstallSetup(CurrentInstallOption);
                        bDialogResult = (InstallError.Error_Success == ErrorStatus);
                        break;
                    case ProcessBarOptions.Process_CheckNetWorkStatus:
                        CheckNetWorkStatus();

                        break;
                }
                // After a cancel, the worker skips the close, because BtnCloseClick has already
                // set the dialog result.
                if (bNormalExit == true)
                {
                    this.CallbackMethod();
                }

            });

            Thread childThread = new Thread(childStart);
            childThread.Start(this);     
            
        }

        private void CallbackMethod()
        {
            // Lets the timer pass 99; the worker then blocks until the timer or a cancel signals
            // exitEvent.
            bExecuteFinish = true;
            exitEvent.WaitOne();
            // Closing must run on the dispatcher thread, because the window, the bar and
            // DialogResult belong to it.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                m_Mutex.WaitOne();
                // Checked again under the mutex because a cancel may arrive between the worker's
                // check and this invoke.
                if (bNormalExit == true)
                {
                    progressBar3.Value = 100;
                    m_timer.Stop();
                    DialogResult = bDialogResult;                

                    this.Close();

                    Win32.OutputDebugString("ProcessBarWindowWifi3.xaml.cs  ====>   bNormalExit = " + bNormalExit.ToString());

                }
                m_Mutex.ReleaseMutex();
            
            }));
        }

        //检查网卡信息和连接信息
        private void CheckNetWorkStatus()
        {
            try
            {
                bool bIsNetCardExists = false;
                //检测WiFi网卡
                bool localAdapterEnable = ProcessBarWindowWifiCheck.IsLocalAdapterEnable(ref bIsNetCardExists);
                // True only when the adapter is enabled and a card was reported; otherwise the
                // Wi-Fi connection check decides.
                bool isNotConnect = !localAdapterEnable ? false : bIsNetCardExists;
                if(isNotConnect||ProcessBarWindowWifiCheck.IsWifiConnected())
                {
                    // A printer search runs only when the network is usable; its outcome does not
                    // change the true result.
                    SearchPrinter.SearchPrinterInfo();
                bDialogResult = true;
                return;
                }
                bDialogResult = false;
                
            }
            catch (Exception)
            {
                bDialogResult = false;
                return;
            }
        }

        /// <summary>
        /// 职责：根据安装选项，开始安装软件
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        private InstallError InstallSetup(ProcessBarOptions option)
        {
            // In add-printer mode the printer is linked and added by IP, no setup program runs,
            // and success is always returned.
            if (App.gRunApMode == RunAppType.APP_AddPrinter || App.gAddPrinterModel == true)
            {
                Win32.LinkInstall(ConnectingWifiWindow.PrinterIp, ConnectingWifiWindow.PrinterModeName);
                App.WriteMsg("get printer ip : " + ConnectingWifiWindow.PrinterIp + "**************");

                Win32.AddPrinterByIP();
            }
            else
            {

                Win32.LinkInstall(ConnectingWifiWindow.PrinterIp, ConnectingWifiWindow.PrinterModeName);
                App.WriteMsg("get printer ip : " + ConnectingWifiWindow.PrinterIp + "**************");

                // Without the setup program the result is Error_PathNotExist, so bDialogResult
                // becomes false.
                if (File.Exists(Constant.SetupEXEPath) == false)
                {
                    return InstallError.Error_PathNotExist;
                }

                ProcessStartInfo start = new ProcessStartInfo();
                start.FileName = Constant.SetupEXEPath;
                int lcidInstall = MultiLangSetting.CurLCID;
                // LCID 3076 is passed as 1028; all other LCIDs pass through unchanged.
                if (3076 == lcidInstall) { lcidInstall = 1028; }
                // Builds "/l<lcid> [/s] /z\"<tag>\"", leaving out /s on Windows XP. For example,
                // LCID 1033 with a USB install on a later Windows gives /l1033 /s /z"USB".
                switch (CurrentInstallOption)
                {
                    case ProcessBarOptions.Process_Install_USB:
                        start.Arguments = App.IsWinXp() ? string.Format("/l{0} /z\"USB\"", lcidInstall) : string.Format("/l{0} /s /z\"USB\"", lcidInstall);
                        break;
                    case ProcessBarOptions.Process_Install_WiFi:
                        start.Arguments = App.IsWinXp() ? string.Format("/l{0} /z\"WPSPAGE\"", lcidInstall) : string.Format("/l{0} /s /z\"WPSPAGE\"", lcidInstall);
                        break;
                    case ProcessBarOptions.Process_Install_Nets:
                        start.Arguments = App.IsWinXp() ? string.Format("/l{0} /z\"NETS\"", lcidInstall) : string.Format("/l{0} /s /z\"NETS\"", lcidInstall);
                        break;
                    case ProcessBarOptions.Process_Install_Software:
                        start.Arguments = App.IsWinXp() ? string.Format("/l{0} /z\"SW\"", lcidInstall) : string.Format("/l{0} /s /z\"SW\"", lcidInstall);
                        break;
                }
                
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

                // Blocks the worker until setup exits; the exit code is not read, so any completed
                // run counts as success.
                m_Process.WaitForExit();
                m_Process.Dispose();

            }
            return InstallError.Error_Success;
        }

        /// <summary>
        /// 职责：响应关闭按钮的事件处理函数；
        /// 窗口模态状态下：在关闭窗口的前提下，返回对话框模态值为false,此时OnClosing会一并被执行；
        /// 窗口模式状态下：关闭窗口，并执行窗口类的Closing方法
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Image btnMinimize = this.Template.FindName("btnMinimize", this) as Image;

            // Holds the same mutex as CallbackMethod's close block while it marks the window
            // cancelled.
            m_Mutex.WaitOne();
            // Sets a false result only if the worker has not already set one.
            if (this.DialogResult == null)
                this.DialogResult = false;
            App.gIsExistAP = true;
            bNormalExit = false;
            // Releases a worker blocked in CallbackMethod; it then finds bNormalExit false and
            // does not close the window again.
            exitEvent.Set();
            
            m_timer.Stop();

            Win32.OutputDebugString("ProcessBarWindow.xaml.cs  ====>   bNormalExit = " + bNormalExit.ToString());
            m_Mutex.ReleaseMutex();
        }
    }
}
