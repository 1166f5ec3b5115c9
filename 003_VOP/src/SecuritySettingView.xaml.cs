/*
 * Backs the security settings panel: it reads the printer's job auto-cancel flag when loaded,
 * writes it back on a checkbox click or Apply, and sends OPC clean and print memory clear
 * commands. Each command goes through an AsyncWorker call on the printer name held by the main
 * window's file selection page, and its outcome is shown by a toast from m_NormalToastHelper,
 * whose window comes from ToastRootWindow. PassStatus stores the latest status, and OnStatusUpdate
 * turns the four controls on or off from it. Clicks on controls that are off are routed by
 * OnMouseLeftButtonUp to one of two disabled-toast helpers, which init_toast_helper fills with
 * text and elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VOP
{
    public partial class SecuritySettingView : UserControl
    {
        #region dp-ToastWindow

        /// <summary>
        /// Write-only; it hands the same window to all three toast helpers, and nothing else in
        /// this class gives them one.
        /// </summary>
        public Window ToastRootWindow
        {
            set
            {
                m_NormalToastHelper.RootWindow = value;

                m_OfflineDisabledToastHelper.RootWindow = value;
                m_CloudDisabledToastHelper.RootWindow = value;
            }
        }

        #endregion

        #region private field

        /// <summary>
        /// Starts as Offline, so the first OnStatusUpdate call from OnLoaded works from this value
        /// until PassStatus delivers a real status.
        /// </summary>
        private EnumStatus m_currentStatus = EnumStatus.Offline;

        /// <summary>
        /// Shows the success and failure toasts of apply and of the two clear handlers.
        /// </summary>
        private ToastHelper m_NormalToastHelper = new ToastHelper();

        // 离线下操作点击时提示消息
        private DisabledToastHelper m_OfflineDisabledToastHelper = new DisabledToastHelper();
        // 非局域网下连接时操作点击时提示消息
        private DisabledToastHelper m_CloudDisabledToastHelper = new DisabledToastHelper();
        #endregion

        public SecuritySettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // init font size
            InitFontSize();

            // 初始化对离线、非局域网下提示Control
            init_toast_helper();

            // Runs before the read below, so the enabled state of the controls is set from
            // m_currentStatus even when the read fails.
            OnStatusUpdate();

            // ar starts null and is filled through ref; the checkbox is only changed when a record
            // comes back with CmdResult 0, so a failed read leaves it as it was.
            JobAutoCancelRecord ar = null;
            AsyncWorker aw = new AsyncWorker(Window.GetWindow(this));
            // The target printer is read from the main window's file selection page on every call
            // rather than kept in this class.
            string selPrinter = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            aw.InvokeMethod<JobAutoCancelRecord>(selPrinter, ref ar, DllMethodType.GetJobAutoCancel, this);
            if (ar != null && ar.CmdResult == 0)
            {
                // Any IsEnable value other than 1, such as 0 or 2, clears the checkbox.
                if (ar.IsEnable == 1)
                {
                    chkJobAutoCancel.IsChecked = true;
                }
                else
                {
                    chkJobAutoCancel.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// init_toast_helper
        /// </summary>
        private void init_toast_helper()
        {
            // TryFindResource returns null for a missing key, and the as cast also gives null for
            // a resource that is not a string.
            m_OfflineDisabledToastHelper.ToastText = this.TryFindResource("ResStr_toast_action_disabled_due_to_printer_offline") as string;
            // Both helpers watch the same four controls that OnStatusUpdate disables; only the
            // message text differs.
            m_OfflineDisabledToastHelper.AddObserveElement(chkJobAutoCancel);
            m_OfflineDisabledToastHelper.AddObserveElement(btnOPCClean);
            m_OfflineDisabledToastHelper.AddObserveElement(btnMemoryClear);
            m_OfflineDisabledToastHelper.AddObserveElement(btnApply);

            m_CloudDisabledToastHelper.ToastText = this.TryFindResource("ResStr_toast_action_disabled_due_to_printer_not_in_local_network") as string;
            m_CloudDisabledToastHelper.AddObserveElement(chkJobAutoCancel);
            m_CloudDisabledToastHelper.AddObserveElement(btnOPCClean);
            m_CloudDisabledToastHelper.AddObserveElement(btnMemoryClear);
            m_CloudDisabledToastHelper.AddObserveElement(btnApply);
        }

        /// <summary>
        /// 初始化子窗口字体
        /// </summary>
        private void InitFontSize()
        {
            int curlangid = App.LangId;
        }




        /// <summary>
        /// 更新数据
        /// </summary>
        public bool apply()
        {
            // True only when InvokeMethod returns true, the record comes back non-null and its
            // CmdResult is 0; for example, a call that returns true with CmdResult 1 still ends in
            // the failure toast and a false result.
            bool result = false;

            // 自动取消工作任务
            byte data = 1;
            // IsChecked is a nullable bool, so an indeterminate (null) box sends 0 just like an
            // unchecked one.
            if (chkJobAutoCancel.IsChecked == true)
            {
                data = 1;
            }
            else
            {
                data = 0;
            }
            string selPrinter = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            // The record carries the printer name and the flag; InvokeMethod takes it by ref, so
            // the variable can come back replaced or null, hence the null check below.
            JobAutoCancelRecord record = new JobAutoCancelRecord(selPrinter, data);

            AsyncWorker aw = new AsyncWorker(Window.GetWindow(this));
            if (aw.InvokeMethod<JobAutoCancelRecord>(selPrinter, ref record, DllMethodType.SetJobAutoCancel, this))
            {
                if (record != null)
                {
                    // set success
                    if (record.CmdResult == 0)
                    {
                        result = true;
                    }
                }
            }

            // 提示用户
            if (result == true)
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Setting_Apply_Result_Success") as string);
            }
            else
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Setting_Apply_Result_Fail") as string);
            }

            // OnClickCheckBox uses this value to undo a toggle that the printer did not accept.
            return result;
        }

        private void OnClickCheckBox(object sender, RoutedEventArgs e)
        {
            // A failed send undoes the toggle the click just made.
            if (!apply())
            {
                chkJobAutoCancel.IsChecked = !chkJobAutoCancel.IsChecked;
            }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // The result is ignored here: the toast already reports it, and the checkbox is not
            // reverted on this path.
            apply();
        }

        /// <summary>
        /// Its signature fits a RequestNavigate handler; it sends the OPC clean command, applies
        /// the same three-part success test as apply, and shows the shared clear result toast.
        /// </summary>
        private void btnOPCClean_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            bool result = false;

            string selPrinter = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            OPCCleanRecord record = new OPCCleanRecord(selPrinter);

            AsyncWorker aw = new AsyncWorker(Window.GetWindow(this));
            if (aw.InvokeMethod<OPCCleanRecord>(selPrinter, ref record, DllMethodType.SetOPCClean, this))
            {
                if (record != null)
                {
                    // set success
                    if (record.CmdResult == 0)
                    {
                        result = true;
                    }
                }
            }

            // 提示用户
            if (result == true)
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Clear_Result_Success") as string);
            }
            else
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Clear_Result_Fail") as string);
            }
        }

        /// <summary>
        /// Same flow as btnOPCClean_Click with a print memory clear record, and it uses the same
        /// success and failure strings, so the toast does not say which clear ran.
        /// </summary>
        private void btnMemoryClear_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            bool result = false;

            string selPrinter = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            PrintMemoryClearRecord record = new PrintMemoryClearRecord(selPrinter);

            AsyncWorker aw = new AsyncWorker(Window.GetWindow(this));
            if (aw.InvokeMethod<PrintMemoryClearRecord>(selPrinter, ref record, DllMethodType.SetPrintMemoryClear, this))
            {
                if (record != null)
                {
                    // set success
                    if (record.CmdResult == 0)
                    {
                        result = true;
                    }
                }
            }

            // 提示用户
            if (result == true)
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Clear_Result_Success") as string);
            }
            else
            {
                m_NormalToastHelper.ShowToast(this.TryFindResource("ResStr_Clear_Result_Fail") as string);
            }
        }

        #region 状态机变更通知

        /// <summary>
        /// Only st is kept; the job and toner arguments have no effect on this view.
        /// </summary>
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_currentStatus = st;

            OnStatusUpdate();
        }

        /// <summary>
        /// Controls are disabled either when the status counts as offline or when gHWExecute is set
        /// with the PT_HWCPort port type; OnMouseLeftButtonUp tests the same two conditions to pick
        /// its toast.
        /// </summary>
        private void OnStatusUpdate()
        {
            // 打印机状态离线
            if (common.IsOffline(m_currentStatus) ||
                (App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort))
            {
                chkJobAutoCancel.IsEnabled = false;
                btnOPCClean.IsEnabled = false;
                btnMemoryClear.IsEnabled = false;
                btnApply.IsEnabled = false;
            }
            // 打印机状态可用
            else
            {
                chkJobAutoCancel.IsEnabled = true;
                btnOPCClean.IsEnabled = true;
                btnMemoryClear.IsEnabled = true;
                btnApply.IsEnabled = true;
            }
        }
        #endregion

        #region 禁用控件点击提示

        /// <summary>
        /// Offline is tested first, so when both conditions hold the offline message is shown; when
        /// neither holds, the click is ignored here.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (common.IsOffline(m_currentStatus))
            {
                m_OfflineDisabledToastHelper.OnMouseClickEvent(e);
            }
            else if (App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort)
            {
                m_CloudDisabledToastHelper.OnMouseClickEvent(e);
            }
        }
        #endregion
    }
}
