/*
 * Shows search status and reruns the shared printer search from either the Next or the Refresh
 * button, using a BackgroundWorker. While the search runs, txt_search is hidden and txt_search2 is
 * shown. When it finishes, if SearchPrinter.Coll_SearchPrinterInfo has entries the dialog ends
 * with State_Select_Printer. Otherwise a re-search hint appears and the window stays open for
 * another try. Exit maps the run mode to the next state, and closing with State_Exit asks for
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Primitives = System.Windows.Controls.Primitives;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using System.Windows.Threading;
using NativeWifi;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using Installer.Controls;

namespace Installer
{
    /// <summary>
    /// SelectPrinterWindow3.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPrinterWindow3 : Window
    {
        private Thread SearchAPhread = null;
        private bool bIsconnect = false;
        /// <summary>
        /// Carries out the search off the UI thread. Both of its handlers are attached once, from
        /// the constructor.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Static and separate from the field of the same name on SelectPrinterWindow2. GetWifiSSID
        /// resets it to an empty string before each read.
        /// </summary>
        public static string strSSIDName;

        public SelectPrinterWindow3()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            // Scales the XAML size by the global rate, the same way in both dimensions. No list is
            // built here, and a search starts only on a button click.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
            InitBackgroundWorker();
        }

        /// <summary>
        /// Holds the next installer state. It is set before DialogResult ends the dialog.
        /// </summary>
        public Installer.States.StateId nextStateId { get; set; }

        private List<string> ssidlist = new List<string>();
        private ObservableCollection<_PrinterSettings> printerInfos = new ObservableCollection<_PrinterSettings>();

        /// <summary>
        /// Converts only the first SSIDLength bytes as ASCII.
        /// </summary>
        private static string GetStringForSSID(Wlan.Dot11Ssid ssid)
        {
            return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
        }

        private void SearchPrinterAp()
        {
        }

        private void InitSearchPrinter()
        {

        }

        /// <summary>
        /// Fills strSSIDName by passing one unmanaged block sized for WlanProfileInfo to
        /// Win32.GetWifiAp. The block is read back only when the return is nonzero.
        /// </summary>
        public unsafe static void GetWifiSSID()
        {
            strSSIDName = "";
            try
            {
                IntPtr[] pBlock = new IntPtr[1];
                for (int i = 0; i < 1; i++)
                {
                    pBlock[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WlanProfileInfo)));
                }

                int nRet = Win32.GetWifiAp(pBlock);
                if (nRet != 0) //获取到ssid和密码
                {
                    WlanProfileInfo xWlanProfileInfo = (WlanProfileInfo)Marshal.PtrToStructure(pBlock[0], typeof(WlanProfileInfo));
                    strSSIDName = Marshal.PtrToStringAuto(xWlanProfileInfo.strSSIDName).ToString();
                    Win32.ReleaseGetWifiAp(pBlock);
                }
            }
            catch (Exception ex)
            {
                Trace.output("GetWifiApPassword: Exception--> " + ex.Message);
            }
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            // The title bar comes from the applied template and lets the borderless window be
            // dragged.
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(this.title_MouseLeftButtonDown);
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Does not advance by itself. It starts a new search, and the flow moves on only when
        /// RunWorkerCompletedEventHandler finds printers. A search already in progress makes this a
        /// no-op.
        /// </summary>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (RefreshBtn.IsRefresh)
            {
                return;
            }
            RefreshBtn.IsRefresh = true;
            txt_search.Text = (string)FindResource("ResStr_Search_Now");
            // Swaps the status texts so the searching indicator shows until the worker finishes.
            txt_search.Visibility = Visibility.Hidden;
            txt_search2.Visibility = Visibility.Visible;
            Win32.OutputDebugString("RefreshBtnClick  Begin..");
            try
            {
                RefreshPrinterList();
            }
            catch (Exception ex)
            {
                Trace.output(ex.Message);
            }
        }

        /// <summary>
        /// APP_AddPrinter mode returns to State_CatalogsEx3. Every other mode returns to
        /// State_Startup. The result of IsSupportWin7 is discarded.
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            nextStateId = Installer.States.StateId.State_Startup;
            if (App.gRunApMode == RunAppType.APP_NotSet)
            {
                nextStateId = Installer.States.StateId.State_Startup;
            }
            else if (App.gRunApMode == RunAppType.APP_AddPrinter)
            {
                Win32.IsSupportWin7();
                nextStateId = Installer.States.StateId.State_CatalogsEx3;
            }
            this.DialogResult = true;
        }

        /// <summary>
        /// Works the same as BtnNext_Click except that it leaves the txt_search text unchanged.
        /// IsRefresh blocks a second concurrent RunWorkerAsync.
        /// </summary>
        private void RefreshBtnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (RefreshBtn.IsRefresh)
            {
                return;
            }
            RefreshBtn.IsRefresh = true;
            txt_search.Visibility = Visibility.Hidden;
            txt_search2.Visibility = Visibility.Visible;
            Win32.OutputDebugString("RefreshBtnClick  Begin..");
            try
            {
                RefreshPrinterList();
            }
            catch (Exception ex)
            {
                Trace.output(ex.Message);
            }
        }

        private void InitBackgroundWorker()
        {
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompletedEventHandler;
            backgroundWorker.WorkerSupportsCancellation = true;
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            SearchPrinterThread();
        }

        private bool SearchPrinterThread()
        {
            Win32.OutputDebugString("---- >    SearchPrinterThread()  ==> Begin..");
            if (SearchPrinter.SearchPrinterInfo())
            {
                Win32.OutputDebugString("---- >    SearchPrinter.SearchPrinterInfo()  = true..");
            }
            else
            {
                Win32.OutputDebugString("---- >    SearchPrinter.SearchPrinterInfo()  = false..");
                return false;
            }
            return true;
        }

        private void RefreshPrinterList()
        {
            Win32.OutputDebugString("---- >    RefreshPrinterList  = Begin ..");
            this.ClearPrinterInfo();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 1 ..");
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 2 ..");
            // RunWorkerAsync throws if the worker is still busy, which is why both callers check
            // IsRefresh first.
            backgroundWorker.RunWorkerAsync();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = End ..");
        }

        private void ClearPrinterInfo()
        {
            // Marks a search as running. Only RunWorkerCompletedEventHandler clears the flag.
            RefreshBtn.IsRefresh = true;
            printerInfos.Clear();
        }

        /// <summary>
        /// Runs on the UI thread. With results, it ends the dialog in State_Select_Printer. With
        /// none, it restores the status text visibility, shows the re-search hint, and re-enables
        /// the buttons so the user can try again.
        /// </summary>
        public void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   Begin.");
            try
            {
                if (printerInfos == null)
                {
                    return;
                }
                if (SearchPrinter.Coll_SearchPrinterInfo.Count > 0)
                {
                    txt_search.Text = (string)FindResource("ResStr_Search_Finish");
                }
                else 
                {
                    txt_search.Text = (string)FindResource("ResStr_ReSearch_Check");
                    txt_search.Visibility = Visibility.Visible;
                    txt_search2.Visibility = Visibility.Hidden;
                 }
                RefreshBtn.IsRefresh = false;
                if (SearchPrinter.Coll_SearchPrinterInfo.Count > 0)
                {
                    this.nextStateId = Installer.States.StateId.State_Select_Printer;
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                Win32.OutputDebugString("RunWorkerCompletedEventHandler: Exception--> " + ex.Message);
            }
            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   End.");

        }

        /// <summary>
        /// Prompts only when nextStateId is State_Exit. Answering No sets Cancel, which keeps the
        /// window open.
        /// </summary>
        private void SelectPrinterWindow3_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Win32.OutputDebugString("SelectPrinterWindow_Closing  Begin..");
            if (nextStateId == Installer.States.StateId.State_Exit)
            {
                if (MessageBoxExResult.Yes == MessageBoxEx.Show(MessageBoxExStyle.YesNo, this, (string)FindResource("ResStr_Are_you_sure_you_want_to_cancel_the_installation"), (string)FindResource("ResStr_Waring"), null))
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
                Win32.OutputDebugString("SelectPrinterWindow_Closing  end..");
            }
        }
    }
}
