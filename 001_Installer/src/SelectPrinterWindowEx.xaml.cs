/*
 * Lists the Wi-Fi access points reported by the native Win32 layer, lets the user connect to one,
 * and returns the chosen next installer state as the dialog result. Loading or refreshing starts a
 * thread running GetAp, which polls Win32.GetAPPCount and then queues UpdateRefresh on the UI
 * thread. UpdateRefresh calls SearchPrinterAp to build one row per SSID, with a Connect button
 * whose name suffix is the row's index into ssidlist. A click maps that index back to an SSID and
 * calls Win32.ConnectAP. On success it sets nextStateId and DialogResult, which ends the dialog.
 * RefreshBtn.IsRefresh is the shared busy flag: set when a search starts, cleared once results are
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Installer;
using Installer.Controls;
using Installer.States;
using System.Security.Principal;
using System.Text;
using NativeWifi;
using System.Diagnostics;


namespace Installer
{
    /// <summary>
    /// Interaction logic for SelectPrinterWindowEx.xaml
    /// </summary>
    public partial class SelectPrinterWindowEx : Window
    {
        #region	Members

        static public string strSSIDName;
        /// <summary>
        /// Runs SearchPrinter.SearchPrinterInfo off the UI thread. Its handlers are attached once
        /// in InitBackgroundWorker, and RefreshPrinterList starts it.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        private static string strPreShareName = "";
        private static string strPrePrinterName = "";

        /// <summary>
        /// Read after the dialog closes to pick the next state. Each handler here that sets
        /// DialogResult sets this first, and the Closing handler prompts only when it equals
        /// State_Exit.
        /// </summary>
        public States.StateId nextStateId{ get; set; }

        /// <summary>
        /// SSIDs in the order their rows were built, so a row's position here equals the number
        /// suffix on its Connect button.
        /// </summary>
        private List<string> ssidlist = new List<string>();

        /// <summary>
        /// Thread running GetAp. It is replaced on each search, and BtnExit_Click aborts it if it
        /// is still alive.
        /// </summary>
        private Thread SearchAPhread;
        /// <summary>
        /// Re-entry flag for button_Clicked, so a click during a connect attempt is ignored.
        /// </summary>
        private bool bIsconnect = false;
        /// <summary>
        /// Copy of the printers found earlier, filled in the constructor and emptied by
        /// ClearPrinterInfo.
        /// </summary>
        ObservableCollection<_PrinterSettings> printerInfos = new ObservableCollection<_PrinterSettings>();

        int oldSelectedIndex = -1;
        #endregion
        #region Public Methods

        public SelectPrinterWindowEx()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            
            //Change All Controls Position According to Control Scale
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            // The worker's handlers must be attached before any RunWorkerAsync call.
            InitBackgroundWorker();
            
            // Copies the already searched printers into this window's own collection. Items added
            // to SearchPrinter.Coll_SearchPrinterInfo later do not show up here.
            foreach (_PrinterSettings info in SearchPrinter.Coll_SearchPrinterInfo)
            {
                printerInfos.Add(info);

            }
        }

        #region WLAN SSID Convert To String

        private static string GetStringForSSID(Wlan.Dot11Ssid ssid)
        {
            // Only the first SSIDLength bytes of the fixed SSID buffer hold the name. Bytes
            // outside 0 to 127 decode as '?' under ASCII.
            return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
        }


        #endregion
        /// <summary>
        /// Search Printer Ap Information
        /// </summary>
        private void SearchPrinterAp()
        {
            string newssid = "SWQA1";
            // The list and the rows are rebuilt together from scratch, so indexes in ssidlist and
            // button names stay aligned.
            ssidlist.Clear();
            myStackPanel.Children.Clear();


            // One bitmap is loaded here and shared as the icon of every row.
            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri("Pic\\SelectPrinter_1.png", UriKind.Relative);
            logo.EndInit();

            string[] ssidarray = null;

            try
            {
                Win32.OutputDebugString("SearchPrinterAp  begin");
                // The native call fills ssidarray. If it stays null, no rows are added and the
                // panel stays empty.
                Win32.GetAPPNames(out ssidarray);
                Win32.OutputDebugString("SearchPrinterAp  end");

                if (null != ssidarray)
                {
                    for (int i = 0; i < ssidarray.Length; i++)
                    {
                        newssid = ssidarray[i];
                        ssidlist.Add(ssidarray[i]);
                        StackPanel ssidstackpanel = new StackPanel();
                        // Row i's controls carry i in their names, and button_Clicked parses that
                        // number back out.
                        ssidstackpanel.Name = "PrinerSSID" + i;
                        ssidstackpanel.Width = 570;
                        ssidstackpanel.Height = 50;
                        ssidstackpanel.Orientation = Orientation.Horizontal;
                        Image ico = new Image();
                        ico.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        ico.Source = logo;
                        ico.Width = 32;
                        ico.Height = 32;
                        ico.VerticalAlignment = VerticalAlignment.Center;
                        ssidstackpanel.Children.Add(ico);
                        Label txt = new Label();
                        txt.Width = 380;
                        txt.Height = 30;
                        txt.Content = newssid;
                        txt.FontSize = 14;
                        txt.Foreground = new SolidColorBrush(Color.FromRgb(25, 25, 25));
                        txt.FontFamily = new FontFamily("Microsoft YaHei UI");
                        txt.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        txt.VerticalAlignment = VerticalAlignment.Center;
                        txt.Margin = new Thickness(10, 0, 0, 0);
                        ssidstackpanel.Children.Add(txt);
                        Button btn = new Button();
                        // The caption is a resource reference, so it follows the localized string
                        // if that resource changes.
                        btn.SetResourceReference(Button.ContentProperty, "ResStr_Search_Connect");//"Connect";
                        btn.Width = 73;
                        btn.Height = 28;
                        // The name "Connect" + i is the only link from a click to its SSID.
                        // button_Clicked strips the prefix and uses the number as an index into
                        // ssidlist.
                        btn.Name = "Connect" + i;
                        btn.Click += button_Clicked;
                        btn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        btn.VerticalAlignment = VerticalAlignment.Center;
                        Style normalcorlortheme = this.FindResource("CustomConnectButtonStyle") as Style;
                        btn.Style = normalcorlortheme;
                        ssidstackpanel.Children.Add(btn);
                        myStackPanel.Children.Add(ssidstackpanel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and rows added before the exception stay in the panel.
                Win32.OutputDebugString("SearchPrinterAp exception");
                Trace.output("SearchPrinterAp: --> " + ex.Message);
            }
        }

        void button_Clicked(object sender, RoutedEventArgs e)
        {
            // Ignore clicks while an earlier click is still being handled.
            if (bIsconnect)
            {
                return;
            }
            bIsconnect = true;//防止连续点击。
            int iRet = 0;
            Button btn = sender as Button;
            string btnname = btn.Name;
            // "Connect" is 7 characters, so a longer name has a number suffix. For example,
            // "Connect3" trims to "3" and selects ssidlist[3], since digits are not in the trim
            // set.
            if (btnname.Length > 7)
            {
                string indexString = btnname.TrimStart('C', 'o', 'n', 'e', 'c', 't');
                int btnindex = int.Parse(indexString);
                string strssidname = "";

                // Walks the list to the index. If the index is past the end, strssidname stays
                // empty and is still passed to ConnectAP.
                int m = 0;
                foreach (string ssid in ssidlist)
                {
                    if (m == btnindex)
                    {
                        strssidname = ssid;
                        break;
                    }
                    m++;
                }

                try
                {
                    // Stored before the attempt, so it is set even when the connect fails.
                    App.gstrSSIDName = strssidname;       //For Wifi is the Same as SSID Name
												
                    // Only a return of 1 counts as success. Any other value leaves the dialog
                    // open, so another row can be tried.
                    iRet = Win32.ConnectAP(new StringBuilder(strssidname), 0, 0, new StringBuilder(""), new StringBuilder(""), 1, 0, true);

                    if (1 == iRet)
                    {
                        Win32.OutputDebugString("Connect OK");
											
                        App.gwifisettingmodel = 1;  //第一次连接 模式

                        this.nextStateId = States.StateId.State_ConnectWifi;
                        // Setting DialogResult closes the modal window and hands nextStateId to
                        // the caller.
                        this.DialogResult = true;
                    }
                }
                catch (ArgumentNullException ex)
                {
                    bIsconnect = false;
                    Installer.Trace.output("OnPreviewKeyDownSecurityComBox: --> " + ex.Message);
                }
            }
            // The re-entry flag is cleared once the handler finishes, whether or not the connect
            // succeeded.
            bIsconnect = false;

        }

        public static void GetWifiSSID()
        {
        }
        #endregion




        #region Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
            //Title Bar 位置需要动态变化
            var titleBar = this.Template.FindName("TitleBar", this) as Border;
            // The title bar lives in the window template, so it can only be found once the
            // template is applied at load.
            titleBar.MouseLeftButtonDown += title_MouseLeftButtonDown;

            // Marks a search in progress, so RefreshBtnClick will not start a second thread.
            RefreshBtn.IsRefresh = true;
            myStackPanel.Children.Clear();
            // GetAp runs off the UI thread, so its polling sleeps do not freeze the window.
            this.SearchAPhread = new Thread(this.GetAp);
            this.SearchAPhread.Start();
            JudgeBtnNextEnable();
        }
        private void gridProducts_Loaded(object sender, RoutedEventArgs e)
        {

            AdjustColumnWidth();
        }
        private void JudgeBtnNextEnable()
        {
        }
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // Moves on to the connected-install progress state without connecting to any listed
            // SSID.
            this.nextStateId = States.StateId.State_ProcessBar_Install_Connected;
            this.DialogResult = true;
        }

        /// <summary>
        /// 点击转到Catelog 页面
        /// </summary>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            if (null != SearchAPhread)
            {
                if (SearchAPhread.IsAlive)
                {
                    // Join waits until the aborted polling thread has actually ended before the
                    // next state is chosen.
                    SearchAPhread.Abort();
                    SearchAPhread.Join();
                }
            }
            // Default target. AddPrinter mode overrides it below, and installer mode keeps it.
            this.nextStateId = States.StateId.State_Startup;
            if (RunAppType.APP_PRINTERINSTALL == App.gRunApMode)
            {
                this.nextStateId = States.StateId.State_Startup;
            }
            else if (RunAppType.APP_AddPrinter == App.gRunApMode)
            {
                Win32.IsSupportWin7();
                this.nextStateId = States.StateId.State_CatalogsEx3;
            }
            this.DialogResult = true;
        }
        private void lv_SelectionChanged(object sender, RoutedEventArgs e)
        {

        }
        private bool ValidatePrinterItem()
        {
            return true;
        }

        //Private Methods
        #region Sets focus to a TextBox

        /// <summary>
        /// Sets focus to a TextBox
        /// </summary>
        /// <param name="textBox">an instance of System.Windows.Controls.TextBox</param>

        private void SetTextBoxFocus(TextBox textBox)
        {
            if (null == textBox) return;
            // Focus is queued at Render priority, so it runs after pending layout. The SelectAll
            // below also runs at once, before focus moves.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(delegate
            {
                textBox.Focus();
                textBox.SelectAll();
            }) //delegate
            ); //Dispatcher.BeginInvoke

            textBox.SelectAll();
        }
        #endregion
        private void AdjustColumnWidth()
        {
        }
        public void GetAp()
        {
            this.ssidlist.Clear();
            bool isFind = false;
            int count = 0;

            try
            {
                // Polls at most 6 times, 500 ms apart, about 3 seconds in all. The sleep also
                // follows a successful poll, so even a first-try find takes 500 ms.
                while (!isFind && count < 6)
                {
                    count++;
                    int num = 0;

                    // Only the count is checked here. The names are fetched later by
                    // SearchPrinterAp on the UI thread.
                    num = Win32.GetAPPCount();

                    if (num > 0)
                    {
                        isFind = true;
                    }
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Win32.OutputDebugString("SearchPrinterAp exception");
                Trace.output("GetAp: --> " + ex.Message);
            }
            // Queued after the loop even when nothing was found or an exception was logged.
            // SystemIdle lets pending UI work run first, and UpdateRefresh ignores the false
            // argument.
            RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action<bool>(UpdateRefresh), false);

        }

        private void RefreshBtnClick(object sender, RoutedEventArgs e)
        {
            // Ignore the click while a search is already running.
            if (RefreshBtn.IsRefresh)
            {
                return;
            }
            RefreshBtn.IsRefresh = true;

            this.txt_search.Text = (string)this.FindResource("ResStr_Search_Now");
            Win32.OutputDebugString("RefreshBtnClick  Begin..");
            Win32.OutputDebugString("RefreshBtnClick  End..");


            // Old rows go at once. New ones appear when GetAp's queued UpdateRefresh runs.
            myStackPanel.Children.Clear();
            this.SearchAPhread = new Thread(this.GetAp);
            this.SearchAPhread.Start();
        }

        private void UpdateRefresh(bool vState)
        {
            // Runs on the UI thread, so rows can be built here, and the busy flag is cleared only
            // after they exist.
            SearchPrinterAp();
            RefreshBtn.IsRefresh = false;

        }

        private void checkBox_SharePrinter_Click(object sender, RoutedEventArgs e)
        {
            Win32.OutputDebugString("checkBox_SharePrinter_Click  Begin..");
            Win32.OutputDebugString("checkBox_SharePrinter_Click  End..");
        }

        private void checkBox_DefaultPrinter_Click(object sender, RoutedEventArgs e)
        {
            Win32.OutputDebugString("checkBox_DefaultPrinter_Click  Begin..");
            Win32.OutputDebugString("checkBox_DefaultPrinter_Click  end..");
        }

        private void textBox_ShareName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void textBox_PrinterName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Cuts strText to a display width of nMaxLength, counting chars above 127 as two units and
        /// others as one; -1 returns the text whole. For example, "ab中c" with a limit of 3 counts
        /// a, b and 中 (width 4), stops, drops the last char since 4 &gt; 3, and gives "ab".
        /// </summary>
        private string left(string strText, int nMaxLength)
        {
            int nAsc = 0;
            int nBelow = 0;
            int nTotal = 0;
            int i = 0;

            // The width is checked before each char is counted, so the loop can overshoot by one
            // char, which the step below undoes.
            for (i = 0; i < strText.Length && nBelow * 2 + nTotal <= nMaxLength; i++)
            {
                nAsc = (int)strText[i];

                if (nAsc > 127)
                    nBelow += 1;

                else
                    nTotal += 1;
            }

            // Empty text, or a negative limit other than -1, gives an empty result.
            if (i == 0 && -1 != nMaxLength)
                return "";
            else
            {
                if (-1 == nMaxLength)
                    return strText;

                if (nBelow * 2 + nTotal > nMaxLength)
                    i--;

                return strText.Substring(0, i);
            }

        }

        private void InitBackgroundWorker()
        {
            this.backgroundWorker.DoWork += backgroundWorker_DoWork;
            // RunWorkerCompleted fires on the thread that called RunWorkerAsync, so when started
            // from the UI thread the handler may touch RefreshBtn.
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.RunWorkerCompletedEventHandler);
            this.backgroundWorker.WorkerSupportsCancellation = true;
        }
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The bool result is dropped. The end of the search is reported only through
            // RunWorkerCompleted.
            this.SearchPrinterThread();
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

            // Empties the list and sets the busy flag before the worker starts. RunWorkerAsync
            // throws if the worker is still busy.
            ClearPrinterInfo();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 1 ..");

            Win32.OutputDebugString("---- >    RefreshPrinterList  = 2 ..");

            this.backgroundWorker.RunWorkerAsync();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = End ..");
        }
        /// <summary>
        /// Clear all printerinfo in collection.
        /// </summary>
        private void ClearPrinterInfo()
        {
            RefreshBtn.IsRefresh = true;

            this.printerInfos.Clear();
            JudgeBtnNextEnable();
        }
        /// <summary>
        ///  logic of backgroundWorker is Complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e)//After Searching Printer is Completed
        {
            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   Begin.");
            try
            {
                JudgeBtnNextEnable();

                // Clears the busy flag once the printer search ends, whatever its outcome.
                RefreshBtn.IsRefresh = false;
            }
            catch (Exception ex)
            {
                Win32.OutputDebugString("RunWorkerCompletedEventHandler: Exception--> " + ex.Message);

            }
            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   End.");

        }
        
		private void SelectPrinterWindowEx_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Win32.OutputDebugString("SelectPrinterWindow_Closing  Begin..");
            // Asks for confirmation only when no next state was chosen (State_Exit). Any other close
            // goes ahead.
            if (StateId.State_Exit == nextStateId)
            {
                if (MessageBoxExResult.Yes == MessageBoxEx.Show(MessageBoxExStyle.YesNo, this, (string)this.FindResource("ResStr_Are_you_sure_you_want_to_cancel_the_installation"), (string)this.FindResource("ResStr_Waring"), null))
                {
                    e.Cancel = false;  //点击是，将关闭
                }
                else
                {
                    e.Cancel = true; //点击否，将取消关闭
                }
                Win32.OutputDebugString("SelectPrinterWindow_Closing  end..");
            }
        }
        #endregion
    }
}
