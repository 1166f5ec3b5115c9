/*
 * Shows the printers found by a printer search in a grid, lets the user rename the selected
 * printer and choose whether to share it, and hands the results to native Win32 calls before the
 * installer moves on. The search results in SearchPrinter.Coll_SearchPrinterInfo are copied into
 * printerInfos, which is bound to the grid. oldSelectedIndex marks the row whose edits are still
 * in the text box. Those edits are checked by ValidatePrinterItem and written back when the
 * selection moves or Next is clicked. Refresh puts blank rows in the list and runs the search on a
 * BackgroundWorker, and the completion handler fills the list again.
 */
namespace Installer
{
    using Installer.Controls;
    using Installer.States;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public partial class SelectPrinterWindow : Window
    {
        /// <summary>
        /// BtnNext_Click sets this to the connected-install state; the Closing handler asks for
        /// confirmation only while it equals State_Exit.
        /// </summary>
        public StateId nextStateId { get; set; }
        /// <summary>
        /// Static, filled by GetWifiSSID; it is reset to empty at the start of each call, so a
        /// failed lookup leaves it empty.
        /// </summary>
        public static string strSSIDName;
        /// <summary>
        /// Runs the printer search off the UI thread; RunWorkerCompleted is raised back on the UI
        /// thread, where the bound list can be changed.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Bound as the grid's ItemsSource, so Add and Clear update the rows directly; the items
        /// are the same objects held by the search collection, so edits made here change those
        /// objects too.
        /// </summary>
        ObservableCollection<_PrinterSettings> printerInfos = new ObservableCollection<_PrinterSettings>();
        /// <summary>
        /// -1 means no row's edits are pending in the text box.
        /// </summary>
        private int oldSelectedIndex = -1;          //befor selected index.

        public SelectPrinterWindow()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)     //RightToLeft
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;

            InitBackgroundWorker();
            // Bound before filling, so each Add below appears as a row at once.
            gridProducts.ItemsSource = printerInfos;
            gridProducts.FontSize = 12;
            // Starts from whatever the search collection already holds when the window is built.
            foreach (_PrinterSettings item in SearchPrinter.Coll_SearchPrinterInfo)
            {
                printerInfos.Add(item);
            }
        }

        /// <summary>
        /// Gets the SSID through native code into one unmanaged buffer sized for WlanProfileInfo. A
        /// nonzero return means the native side filled the buffer.
        /// </summary>
        public static unsafe void GetWifiSSID()
        {
            strSSIDName = "";
            try
            {
                IntPtr[] pInfo = new IntPtr[1];
                for (int i = 0; i < 1; i++)
                {
                    pInfo[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WlanProfileInfo)));
                }
                int nRet = Win32.GetWifiAp(pInfo);

                if (nRet != 0)
                {
                    // The struct's strSSIDName is a native string pointer, so it is read out with
                    // PtrToStringAuto before ReleaseGetWifiAp is called.
                    WlanProfileInfo wlanInfo = (WlanProfileInfo)(Marshal.PtrToStructure(pInfo[0], typeof(WlanProfileInfo)));
                    IntPtr ptr = wlanInfo.strSSIDName;
                    strSSIDName = Marshal.PtrToStringAuto(ptr).ToString();
                    Win32.ReleaseGetWifiAp(pInfo);
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and strSSIDName stays empty.
                Trace.output("GetWifiApPassword: Exception--> " + ex.Message);
            }
        }

        #region Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The title bar belongs to the window template, so it can only be found once the
            // template is applied, which is why this runs in Loaded.
            Border title = Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            GetWifiSSID();
            txt_SSID.Text = strSSIDName;
            JudgeBtnNextEnable();
        }

        private void gridProducts_Loaded(object sender, RoutedEventArgs e)
        {
            AdjustColumnWidth();
        }
      
        private void JudgeBtnNextEnable()
        {
            // An empty list, or a first row with an empty szPrinterName, counts as no printers.
            // The grid, label, Next button and share checkbox are then disabled, and sharing and
            // the name field are cleared.
            if (0 == printerInfos.Count || "" == printerInfos[0].szPrinterName)
            {
                this.gridProducts.IsEnabled = this.tag_PrinterName.IsEnabled = this.btnNext.IsEnabled = this.checkBox_SharePrinter.IsEnabled = false;
                tag_PrinterName.Opacity = 0.4;
                checkBox_SharePrinter.IsChecked = false;
                textBox_PrinterName.Text = "";
            }
            else
            {
                tag_PrinterName.Opacity = 1;
                // With printers present, the name text box is enabled along with the other
                // controls.
                this.gridProducts.IsEnabled = this.tag_PrinterName.IsEnabled = this.btnNext.IsEnabled = this.checkBox_SharePrinter.IsEnabled = this.textBox_PrinterName.IsEnabled = true;
                
            }
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // -1 means no row is selected; the name and selection updates are then skipped,
                // but all rows are still sent below.
                int nIndex = gridProducts.SelectedIndex;
                if (-1 != nIndex)
                {
                    // Checks the text still pending for oldSelectedIndex; on failure the window
                    // stays open so the user can correct it.
                    if (false == ValidatePrinterItem())
                    {
                        return;
                    }
                    _PrinterSettings pItem = gridProducts.Items[nIndex] as _PrinterSettings;
                    // The single text box supplies both the share name and the printer name.
                    pItem.ShareName = textBox_PrinterName.Text;
                    pItem.PrinterName = textBox_PrinterName.Text;
                    // Clears every flag first so exactly one row leaves with bSelected true.
                    for (int i = 0; i < printerInfos.Count; i++)
                    {
                        printerInfos[i].bSelected = false;
                    }
                    printerInfos[nIndex].bSelected = true;
                }

                // Every row is sent by index, selected or not, and only then does
                // StoreInstallInfoEx store the install info.
                for (int i = 0; i < printerInfos.Count; i++)
                {
                    // The driver flag is false only on Windows Server 2016.
                    bool bSupportGetPrinterDriver2 = !App.IsWindowsServer2016();
                    Win32.SetPrinterInfoByIndex(i, printerInfos[i].PrinterName, printerInfos[i].PortName,printerInfos[i].IPAddress, printerInfos[i].ShareName, 
                                                  printerInfos[i].bSetDefaultPrinter, printerInfos[i].IsSetSharePrinter, printerInfos[i].bSelected, bSupportGetPrinterDriver2);
                }

                Win32.StoreInstallInfoEx();
            }
            catch (System.Exception ex)
            {
                Win32.OutputDebugString("SelectPrinterWindow.xaml.cs:  BtnNext_Click  ==> " + ex.Message);
            }

            // Reached even after an exception above, so the dialog still closes with true.
            nextStateId = States.StateId.State_ProcessBar_Install_Connected;
            DialogResult = true;
            

        }

        private void lv_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // A selected placeholder row with an empty name resets oldSelectedIndex, so no
                // pending edits are tied to a row.
                if (null == printerInfos || 0 == printerInfos.Count || (-1 != gridProducts.SelectedIndex && "" == printerInfos[gridProducts.SelectedIndex].szPrinterName))
                {
                    oldSelectedIndex = -1;
                    return;
                }

                if (-1 != oldSelectedIndex)
                {
                    // Example: editing row 0 to an invalid name and clicking row 2 fails
                    // validation and sets SelectedIndex back to 0. The event raised by that revert
                    // arrives with SelectedIndex equal to oldSelectedIndex and returns here
                    // without saving again.
                    if ((oldSelectedIndex == gridProducts.SelectedIndex) || (false == ValidatePrinterItem()))
                    {
                        gridProducts.SelectedIndex = oldSelectedIndex;
                        return;
                    }

                    if (-1 != oldSelectedIndex)
                    {
                        // Saves the previous row's edits to the item and at once to native code,
                        // before the text box is loaded with the new row's values.
                        _PrinterSettings pItem = gridProducts.Items[oldSelectedIndex] as _PrinterSettings;
                        pItem.ShareName = textBox_PrinterName.Text;
                        pItem.PrinterName = textBox_PrinterName.Text;
                        bool bSupportGetPrinterDriver2 = !App.IsWindowsServer2016();
                        Win32.SetPrinterInfoByIndex(oldSelectedIndex, pItem.PrinterName, pItem.PortName, pItem.IPAddress, pItem.ShareName, pItem.bSetDefaultPrinter, pItem.IsSetSharePrinter, pItem.bSelected, bSupportGetPrinterDriver2);
                    }
                }

                // A deselection is undone, so the previous row stays selected.
                if (-1 == gridProducts.SelectedIndex)
                {
                    gridProducts.SelectedIndex = oldSelectedIndex;
                }

                // Recorded before the text box is filled, so later edits belong to the new row.
                oldSelectedIndex = gridProducts.SelectedIndex;

                _PrinterSettings item = gridProducts.Items[gridProducts.SelectedIndex] as _PrinterSettings;

                if (null != item)
                {
                    textBox_PrinterName.Text = item.PrinterName;
                    checkBox_SharePrinter.IsChecked = item.IsSetSharePrinter;
                }

                // Column widths are re-fixed after each selection change.
                AdjustColumnWidth();
            }
            catch (System.Exception ex)
            {
                Win32.OutputDebugString("SelectPrinterWindow.xaml.cs:  SelectionChanged  ==> " + ex.Message);
            }
        }

        //Verify that the printer name  and the shared name meet the requirements.
        private bool ValidatePrinterItem()
        {
            // With no previous row there is nothing to check.
            if (-1 == oldSelectedIndex)
            {
                return true;
            }
            _PrinterSettings pItem = gridProducts.Items[oldSelectedIndex] as _PrinterSettings;
            // The text box value is checked as both printer name and share name for
            // oldSelectedIndex, the row the text belongs to rather than the newly clicked one.
            int nResult = Win32.ApplySettings(oldSelectedIndex, textBox_PrinterName.Text, textBox_PrinterName.Text, checkBox_SharePrinter.IsChecked.Value);
            switch (nResult)
            {
                case 1:    //点击次区域是否包括不合法的字符
                    // For an invalid name, the text box is reset to the stored name after the
                    // message, so the bad value is dropped.
                    MessageBoxEx.Show(MessageBoxExStyle.Simple, this, (string)this.FindResource("ResStr_Incorrect_Printer_Name"), (string)this.FindResource("ResStr_InputError"));
                    SetTextBoxFocus(textBox_PrinterName);
                    this.textBox_PrinterName.Text = pItem.PrinterName;
                    return false;
                case 2:    //点击该按键时，改打印机端口被占用，会亮出port被占用
                    // Code 2 rejects without a message here.
                    return false;
                case 3:    //点击该an jian时，该打印机名字是否名字被占用
                    MessageBoxEx.Show(MessageBoxExStyle.Simple, this, (string)this.FindResource("ResStr_The_Printer_Name_is_repeated"), (string)this.FindResource("ResStr_InputError"));
                    SetTextBoxFocus(textBox_PrinterName);
                    this.textBox_PrinterName.Text = pItem.PrinterName;
                    return false;
                case 4:      //点击该按键时，该打印机共享名已被占用
                    MessageBoxEx.Show(MessageBoxExStyle.Simple, this, (string)this.FindResource("ResStr_The_Shared_Name_is_repeated"), (string)this.FindResource("ResStr_InputError"));
                    // For a duplicate share name, the typed text is kept and focus is not moved.
                    return false;
                default:
                    // Any other code, 0 included, accepts the input.
                    break;
            }
            return true;
        }


        //SelectPrinterWindow::SetTextBoxFocus
        private void SetTextBoxFocus(TextBox textBox)
        {
            if (null == textBox)
            {
                return;
            }

            // Focus is queued at Render priority so it runs after the current handler, including
            // the message box, has finished; the SelectAll after the queued call also runs at
            // once.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                textBox.Focus();
                textBox.SelectAll();
            }));
            textBox.SelectAll();
        }


        //Update column width
        private void AdjustColumnWidth()
        {
            // Assumes the grid's View is a GridView.
            GridView gv = gridProducts.View as GridView;

            foreach (var item in gv.Columns)
            {
                // Fixes each column at its current rendered width.
                item.Width = item.ActualWidth;
            }
            //Refresh ListView Layout.
            gridProducts.UpdateLayout();
        }

        //Implement Refresh button click event ....
        private void RefreshBtnClick(object sender, RoutedEventArgs e)
        {
            // IsRefresh is true while a search runs, so a second click cannot start the worker
            // while it is busy; RunWorkerAsync throws if the worker is already running.
            if (RefreshBtn.IsRefresh)
            {
                return;
            }

            Win32.OutputDebugString("RefreshBtnClick  Begin..");

            try
            {
                // Returns as soon as the worker starts; the list is filled later by
                // RunWorkerCompletedEventHandler.
                RefreshPrinterList();
            }
            catch (Exception ex)
            {
                Trace.output(ex.Message);
            }
            
            // The SSID is read again right away, without waiting for the search.
            GetWifiSSID();
            txt_SSID.Text = strSSIDName;
            Win32.OutputDebugString("RefreshBtnClick  End..");
        }

        //Share the printer
        private void checkBox_SharePrinter_Click(object sender, RoutedEventArgs e)
        {
            Win32.OutputDebugString("checkBox_SharePrinter_Click  Begin..");
            try
            {
                if ((null == printerInfos) || 0 == printerInfos.Count)
                {
                    return;
                }

                // Stores the checkbox state on the selected row, so the Next and selection
                // handlers send it with that row.
                _PrinterSettings pSetting = gridProducts.Items[gridProducts.SelectedIndex] as _PrinterSettings;
                if (null != pSetting)
                {
                    // IsChecked is a nullable bool; null leaves the stored flag unchanged.
                    if (null != checkBox_SharePrinter.IsChecked)
                    {
                        pSetting.IsSetSharePrinter = checkBox_SharePrinter.IsChecked.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Win32.OutputDebugString("checkBox_SharePrinter_Click: --> " + ex.Message);
            }

            Win32.OutputDebugString("checkBox_SharePrinter_Click  End..");
        }
        #endregion

        private void textBox_PrinterName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        #region BackgroundWorker
        //SelectPrinterWindow::InitBackgroundWorker
        private void InitBackgroundWorker()
        {
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompletedEventHandler);
            // Cancellation is allowed, but DoWork does not check for it.
            backgroundWorker.WorkerSupportsCancellation = true;
        }

        //SelectPrinterWindow::backgroundWorker_DoWork
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The bool result is discarded; the completion handler reads the search collection
            // directly.
            SearchPrinterThread();
        }

        //SelectPrinterWindow::SearchPrinterThread
        private bool SearchPrinterThread()
        {
            Win32.OutputDebugString("---- >    SearchPrinterThread()  ==> Begin..");
            // Runs on the worker thread; results are picked up from
            // SearchPrinter.Coll_SearchPrinterInfo on completion.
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

        //SelectPrinterWindow::RefreshPrinterList
        private void RefreshPrinterList()
        {
            Win32.OutputDebugString("---- >    RefreshPrinterList  = Begin ..");
            ClearPrinterInfo();
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 1 ..");
            Win32.OutputDebugString("---- >    RefreshPrinterList  = 2 ..");
            backgroundWorker.RunWorkerAsync();

            Win32.OutputDebugString("---- >    RefreshPrinterList  = End ..");
        }

        //SelectPrinterWindow::ClearPrinterInfo
        private void ClearPrinterInfo()
        {
	       
            // Set here and cleared only by the completion handler, so it guards the whole search.
            RefreshBtn.IsRefresh = true;
            printerInfos.Clear();
            // Three rows with empty names stand in for results while the search runs.
            for (int i = 0; i < 3; i++)
            {
                _PrinterSettings pInfo = new _PrinterSettings();
                pInfo.PrinterName = "";
                pInfo.PortName = "";
                pInfo.IPAddress = "";
                pInfo.ShareName = "";
                printerInfos.Add(pInfo);
          
            }
            // Updates the enabled state for the placeholder list.
            JudgeBtnNextEnable();
        }

        //SelectPrinterWindow::RunWorkerCompletedEventHandler
        public void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e)
        {
            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   Begin.");

            try
            {
                if (null == printerInfos)
                {
                    return;
                }

                // If the search found nothing, the placeholder rows stay and the controls keep the
                // state JudgeBtnNextEnable gives them.
                if (0 != SearchPrinter.Coll_SearchPrinterInfo.Count)
                {
                    printerInfos.Clear();
                    foreach (_PrinterSettings item in SearchPrinter.Coll_SearchPrinterInfo)
                    {
                        printerInfos.Add(item);
                    }
                    // Selecting row 0 raises the selection handler, which loads that row into the
                    // text box and checkbox.
                    gridProducts.SelectedIndex = 0;
                } 
                JudgeBtnNextEnable();
                // Lets the Refresh button start another search.
                RefreshBtn.IsRefresh = false;
            }
            catch (System.Exception ex)
            {
                Win32.OutputDebugString("RunWorkerCompletedEventHandler: Exception--> " + ex.Message);
            }

            Win32.OutputDebugString("RunWorkerCompletedEventHandler:   End.");
        }
        #endregion

        private void SelectPrinterWindow_Closing(object sender, CancelEventArgs e)
        {
            Win32.OutputDebugString("SelectPrinterWindow_Closing  Begin..");
            // BtnNext_Click changes nextStateId before setting DialogResult, which closes the
            // window, so closing through Next skips this prompt.
            if (StateId.State_Exit == nextStateId)
            {
                if (MessageBoxExResult.Yes == MessageBoxEx.Show(MessageBoxExStyle.YesNo, this, (string)this.FindResource("ResStr_Are_you_sure_you_want_to_cancel_the_installation"), (string)this.FindResource("ResStr_Waring")))
                {
                    // Yes lets the window close; No cancels the close and keeps the window open.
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
