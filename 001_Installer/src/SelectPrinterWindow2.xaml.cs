/*
 * Lists the printers found by the shared printer search (SearchPrinter.Coll_SearchPrinterInfo) as
 * rows with a Connect button, and reports the installer's next state through nextStateId followed
 * by DialogResult. The list is built in the constructor from earlier results. Refresh clears it
 * and reruns the search on a BackgroundWorker, and the completion handler rebuilds the rows on the
 * UI thread, or moves the flow to State_Select_Printer3 when nothing was found. Connect marks one
 * printer as selected, passes every printer's settings to Win32.SetPrinterInfoByIndex by index,
 * and ends the dialog. The current Wi-Fi SSID, read through native Win32 calls, is shown on load
 * and on refresh.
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
using System.Windows.Media.Imaging;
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
    /// SelectPrinterWindow2.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPrinterWindow2 : Window
    {
        private Thread SearchAPhread = null;
        /// <summary>
        /// Guards button_Clicked against re-entry: it is set for the duration of one click and
        /// cleared at the end.
        /// </summary>
        private bool bIsconnect = false;
        /// <summary>
        /// Runs SearchPrinter.SearchPrinterInfo off the UI thread. Its handlers are attached once,
        /// in InitBackgroundWorker, which the constructor calls.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Static, so every instance shares it. GetWifiSSID resets it to an empty string first, and
        /// it stays empty when no profile comes back or an exception occurs.
        /// </summary>
        public static string strSSIDName;

        public SelectPrinterWindow2()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            // Scales the XAML size by the global rate. For example, a width of 600 at rate 1.5
            // becomes 900.
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
            InitBackgroundWorker();
            // Reuses results from a search that ran before this window opened. The finish text is
            // set whether or not any rows were built.
            if (SearchPrinter.Coll_SearchPrinterInfo.Count > 0 )
            {
                InitSearchPrinter();
                txt_search.Text = (string)FindResource("ResStr_Search_Finish");
            }
            txt_search.Text = (string)FindResource("ResStr_Search_Finish");
        }

        /// <summary>
        /// The installer state to move to once the dialog ends. Every exit path sets it before
        /// setting DialogResult.
        /// </summary>
        public Installer.States.StateId nextStateId { get; set; }

        private List<string> ssidlist = new List<string>();
        /// <summary>
        /// Filled in the same order as Coll_SearchPrinterInfo, so row i, button "Connect"+i and
        /// printerInfos[i] all refer to the same printer.
        /// </summary>
        private ObservableCollection<_PrinterSettings> printerInfos = new ObservableCollection<_PrinterSettings>();
        private static String strPreShareName = "";
        private static String strPrePrinterName = "";
        private int oldSelectedIndex = -1;
        /// <summary>
        /// Decodes only the first SSIDLength bytes as ASCII. Bytes above 127 come out as '?'.
        /// </summary>
        private static string GetStringForSSID(Wlan.Dot11Ssid ssid)
        {
            return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
        }

        private void SearchPrinterAp()
        {
        }

        /// <summary>
        /// Clears printerInfos but only appends rows to myStackPanel. RefreshPrinterList empties
        /// the panel before a search, so rows are not duplicated on refresh.
        /// </summary>
        private void InitSearchPrinter()
        {
            this.ssidlist.Clear();
            // A single bitmap is loaded once and shared as the icon of every row.
            var ulr = new Uri("Pic\\SelectPrinter_1.png", UriKind.Relative);
            BitmapImage img_Done = new BitmapImage();
            img_Done.BeginInit();
            img_Done.UriSource = ulr;
            img_Done.EndInit();

            // The row counter. It becomes the suffix of each row's name and button name, which is
            // what ties a button back to its printerInfos entry.
            int i = 0;
            try
            {
                printerInfos.Clear();

                if (SearchPrinter.Coll_SearchPrinterInfo.Count > 0)
                {
                    foreach (_PrinterSettings v in SearchPrinter.Coll_SearchPrinterInfo)
                    {
                        printerInfos.Add(v);

                        StackPanel stackPanel = new StackPanel();
                        stackPanel.Name = "PrinerSSID" + i;
                        stackPanel.Width = 570;
                        stackPanel.Height = 50;
                        stackPanel.Orientation = Orientation.Horizontal;

                        Image image = new Image();
                        image.HorizontalAlignment = HorizontalAlignment.Left;
                        image.Source = img_Done;
                        image.Width = 32;
                        image.Height = 32;
                        image.VerticalAlignment = VerticalAlignment.Center;
                        stackPanel.Children.Add(image);

                        Label txtblk = new Label();
                        txtblk.Width = 380;
                        txtblk.Height = 30;
                        txtblk.Content = v.szPrinterName;
                        txtblk.FontSize = 14;
                        txtblk.Foreground = new SolidColorBrush(Color.FromRgb(0x19, 0x19, 0x19));
                        txtblk.FontFamily = new System.Windows.Media.FontFamily("Microsoft YaHei UI");
                        txtblk.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        txtblk.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        txtblk.Margin = new Thickness(10, 0, 0, 0);
                        stackPanel.Children.Add(txtblk);


                        Button button = new System.Windows.Controls.Button();
                        // The localized connect text is uppercased for the button caption.
                        string strCon = (string)FindResource("ResStr_Search_Connect");
                        strCon = strCon.ToUpper();
                        button.Content = strCon;
                        button.Width = 115;
                        button.Height = 28;
                        // The index is encoded in the name and parsed back in button_Clicked. For
                        // example, the third printer gets "Connect2".
                        button.Name = "Connect" + i;
                        button.Click += new RoutedEventHandler(button_Clicked);
                        button.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                        button.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        Style Btn_Style = this.FindResource("CustomConnectButtonStyle") as Style;
                        button.Style = Btn_Style;
                        button.FontSize = 14;
                        stackPanel.Children.Add(button);
                        myStackPanel.Children.Add(stackPanel);
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception partway through the loop leaves the rows built so far on screen,
                // with printerInfos filled to the same point.
                Win32.OutputDebugString("SearchPrinterAp exception");
                Trace.output("SearchPrinterAp: --> " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the row index from the clicked button's name, marks that printer as the only
        /// selected one, pushes every printer's settings by index, and then ends the dialog in the
        /// connected-install state.
        /// </summary>
        private void button_Clicked(object sender, RoutedEventArgs e)
        {
            if (bIsconnect == true)
            {
                return;
            }
            bIsconnect = true;
            Button btn = sender as Button;
            string strBtnName = btn.Name;
            // "Connect" is 7 characters, so a valid name needs at least one digit after it.
            if (strBtnName.Length > 7)
            {
                //Connect1
                string strSub;
                char[] Sub = { 'C', 'o', 'n', 'e', 'c', 't' };
                // TrimStart removes leading characters found in the set C,o,n,e,c,t, and digits
                // are not in that set. For example, "Connect12" becomes "12", which parses to 12.
                strSub = strBtnName.TrimStart(Sub);
                int nSub = int.Parse(strSub);

                try
                {
                    // Clears every flag first, so exactly one entry has bSelected true after the
                    // next line.
                    for (int i = 0; i < printerInfos.Count; i++)
                    {
                        printerInfos[i].bSelected = false;
                    }
                    printerInfos[nSub].bSelected = true;
                    for (int i = 0; i < printerInfos.Count; i++)
                    {
                        bool bAdd = true;
                        // On Windows Server 2016 the final argument is false for every printer.
                        // Elsewhere it is true.
                        if (App.IsWindowsServer2016())
                        {
                            bAdd = false;
                        }
                        // All printers are sent, not only the selected one. The bSelected argument
                        // tells them apart, and index i matches the row order.
                        Win32.SetPrinterInfoByIndex(i, printerInfos[i].PrinterName, printerInfos[i].PortName, printerInfos[i].IPAddress, printerInfos[i].ShareName, printerInfos[i].bSetDefaultPrinter, printerInfos[i].IsSetSharePrinter, printerInfos[i].bSelected, bAdd);
                    }
                }
                catch (Exception ex)
                {
                    Win32.OutputDebugString("SelectPrinterWindow.xaml.cs:  BtnNext_Click  ==> " + ex.Message);
                }
                // Runs even when the loop above threw and the exception was caught, so the flow
                // still advances to the connected install.
                nextStateId = Installer.States.StateId.State_ProcessBar_Install_Connected;
                this.DialogResult = true;
            }

            bIsconnect = false;
        }

        /// <summary>
        /// Allocates one unmanaged block sized for WlanProfileInfo and passes it to
        /// Win32.GetWifiAp. A nonzero return means the block was filled, so the struct is read
        /// back, its SSID pointer is converted to a string, and ReleaseGetWifiAp is given the same
        /// array.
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
                    // PtrToStringAuto reads a null-terminated string in the platform's default
                    // character set, which is UTF-16 on Windows.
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
            // The TitleBar border comes from the window template, which is applied by the time
            // Loaded fires. Dragging it moves the window.
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(this.title_MouseLeftButtonDown);

            GetWifiSSID();

            // With the SSID "Office", the text is the localized label followed by ":{Office}".
            // With no SSID the braces are empty.
            String strCurrentNetWork = (String)(FindResource("ResStr_CurrentNetwork")) + ":{" + strSSIDName + "}";
            txt_Searchnote.Text = strCurrentNetWork;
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

            // Advances without selecting a printer. SetPrinterInfoByIndex is not called on this
            // path.
            nextStateId = Installer.States.StateId.State_ProcessBar_Install_Connected;
            this.DialogResult = true;
        }

        /// <summary>
        /// APP_AddPrinter mode goes back to State_CatalogsEx3. Every other mode goes to
        /// State_Startup.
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
                // The return value is discarded. The call is made only for its side effects in the
                // native layer.
                Win32.IsSupportWin7();
                nextStateId = Installer.States.StateId.State_CatalogsEx3;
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

        /// <summary>
        /// Focus and select-all are queued at Render priority so they run after pending layout.
        /// SelectAll is also called right away.
        /// </summary>
        private void SetTextBoxFocus(TextBox textBox)
        {
            if (textBox == null)
                return;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(delegate
            {
                textBox.Focus();
                textBox.SelectAll();
            }));
            textBox.SelectAll();
        }

        private void AdjustColumnWidth()
        {
        }

        /// <summary>
        /// Polls Win32.GetAPPCount up to 6 times and sleeps 500 ms after every attempt, including
        /// the successful one, so it blocks for 0.5 to 3 seconds. It then posts
        /// UpdateRefresh(false) through the dispatcher, which lets it run on a non-UI thread.
        /// </summary>
        public void GetAp()
        {
            ssidlist.Clear();
            Boolean bResult = false;
            int nTry = 0;
            try
            {
                while (bResult == false && nTry < 6)
                {
                    nTry++;
                    int nCount = 0;
                    nCount = Win32.GetAPPCount();

                    if (nCount > 0)
                    {
                        bResult = true;
                    }
                    System.Threading.Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
                Win32.OutputDebugString("SearchPrinterAp exception");
                Trace.output("GetAp: --> " + ex.Message);
            }
            RefreshBtn.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<Boolean>(UpdateRefresh), false);
        }


        /// <summary>
        /// Ignored while a search is in progress. Otherwise it starts the background search and
        /// reads the SSID straight away, while the search is still running.
        /// </summary>
        private void RefreshBtnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (RefreshBtn.IsRefresh)
            {
                return;
            }
            RefreshBtn.IsRefresh = true;
            txt_search.Text = (string)FindResource("ResStr_Search_Now");

            Win32.OutputDebugString("RefreshBtnClick  Begin..");
            try
            {
                RefreshPrinterList();
            }
            catch (Exception ex)
            {
                Trace.output(ex.Message);
            }

            GetWifiSSID();
            String strCurrentNetWork = (String)(FindResource("ResStr_CurrentNetwork")) + ":{" + strSSIDName + "}";
            txt_Searchnote.Text = strCurrentNetWork;
            Win32.OutputDebugString("RefreshBtnClick  End..");

        }

        private void UpdateRefresh(Boolean vState)
        {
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
        /// Truncates text so that characters above 127 count as 2 and all others as 1, keeping the
        /// total within nMaxLength. A value of -1 means no limit. Traced example: "ab中" with a
        /// limit of 3 scans all three characters for a cost of 4. That exceeds 3, so the index
        /// steps back one and "ab" is returned.
        /// </summary>
        private string left(string strText, int nMaxLength)
        {
            int ch;
            int nCNCount = 0;
            int newLength = 0;
            int index;

            if (-1 == nMaxLength)
            {
                return strText;
            }

            index = 0;
            // The cost is checked before each character is taken, so the loop stops right after
            // the first character that goes over the limit. Each character adds at most 2.
            for (index = 0; index < strText.Length && (nCNCount * 2 + newLength) <= nMaxLength; index++)
            {
                ch = Convert.ToInt32(strText[index]);
                if (ch > 127)
                {
                    nCNCount++;
                }
                else
                {
                    newLength++;
                }
            }
            // Reached when the text is empty, or when the limit is negative but not -1, because
            // the loop condition then fails at the start.
            if (index == 0)
            {
                return "";
            }

            // Only the last character scanned can have pushed the total over the limit, so
            // dropping that one character is enough.
            if ((nCNCount * 2 + newLength) > nMaxLength)
            {
                index--;
            }

            string substring = strText.Substring(0, index);

            return substring;
        }

        private void InitBackgroundWorker()
        {
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += RunWorkerCompletedEventHandler;
            backgroundWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. The boolean result is discarded, and the completion
        /// handler reads the static collection instead.
        /// </summary>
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

        /// <summary>
        /// Clears the list data and the row panel on the UI thread before starting the worker.
        /// RunWorkerAsync throws if a run is still busy, and the IsRefresh check in RefreshBtnClick
        /// keeps a second run from starting.
        /// </summary>
        private void RefreshPrinterList()
        {
            Win32.OutputDebugString("---- >    RefreshPrinterList  = Begin ..");
            this.ClearPrinterInfo();
            this.myStackPanel.Children.Clear();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 1 ..");
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 2 ..");
            backgroundWorker.RunWorkerAsync();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = End ..");
        }

        private void ClearPrinterInfo()
        {
            // Keeps the refresh control in its busy state until RunWorkerCompletedEventHandler
            // sets it back to false.
            RefreshBtn.IsRefresh = true;
            printerInfos.Clear();
            JudgeBtnNextEnable();
        }

        /// <summary>
        /// Raised on the UI thread because the worker is started from it, so touching controls here
        /// is allowed. It rebuilds the rows and re-enables refresh. If nothing was found, it ends
        /// the dialog with State_Select_Printer3.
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
                    InitSearchPrinter();
                    txt_search.Text = (string)FindResource("ResStr_Search_Finish");
                }
                txt_search.Text = (string)FindResource("ResStr_Search_Finish");
                JudgeBtnNextEnable();
                RefreshBtn.IsRefresh = false;
                if (SearchPrinter.Coll_SearchPrinterInfo.Count == 0)
                {
                    this.nextStateId = Installer.States.StateId.State_Select_Printer3;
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
        /// Prompts only when nextStateId is State_Exit. Answering No cancels the close, and every
        /// other state closes without a prompt.
        /// </summary>
        private void SelectPrinterWindow2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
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
