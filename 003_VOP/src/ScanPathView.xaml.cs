using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Win32;
using VOP;
using VOP.Controls;
using VOP.Common;
using System.Threading;
using System.Web.Script.Serialization;

namespace VOP
{
    /// <summary>
    /// ScanPathView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanPathView : UserControl
    {
        private MainWindow _MainWin = null;
        public MainWindow m_MainWin
        {
            get {
                // With no window assigned, this falls back to the application's main window.
                if (_MainWin == null)
                {
                    return (MainWindow)Application.Current.MainWindow;
                }
                else
                {
                    return _MainWin;
                }                               
            }
            set { _MainWin = value; }
        }

        private string openId = "";
        private long lastTokenTime = 0; 
        private int failTimes = 0;
        private DispatcherTimer timerToken = new DispatcherTimer();
        private EnumStatus m_currentStatus = EnumStatus.Offline;
                  
        public Window ToastRootWindow
        {
            set
            {
                m_NormalToastHelper.RootWindow = value;
            }
        }
        private ToastHelper m_NormalToastHelper = new ToastHelper();

        public ScanPathView()
        {
            InitializeComponent();               
        }

        private void InitFontSize()
        {
            string culture = App.GetCultureStr();
            // The description text is larger for Simplified Chinese and smaller for other
            // cultures.
            if (culture == "zh-CN")
            {
                tbAutoGradeDes.FontSize = 14;
            }
            else
            {
                tbAutoGradeDes.FontSize = 11;           
            }
        }

        hwHilinkDeviceInfo info = new hwHilinkDeviceInfo();
        private void GetDeviceInfo()
        {          
            try
            {
                // Fills the shared info field for the current device ID.
                bool bFlag = dll.GetHilinkDeviceInfoByID(App.g_deviceID, info);
                if (bFlag)
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    Dictionary<string, string> autoUpApplyInfo = serializer.Deserialize<Dictionary<string, string>>(info.autoUpdateJson);
                    if (autoUpApplyInfo != null && autoUpApplyInfo.ContainsKey("autoUpdateOn"))
                    {
                        int autoUpdateOn = 0;
                        // If the value is not a number, TryParse leaves 0, which clears the box.
                        // Values other than 0 and 1 leave it unchanged.
                        Int32.TryParse(autoUpApplyInfo["autoUpdateOn"], out autoUpdateOn);
                        if (autoUpdateOn == 1 && chkAgreement != null)
                        {                            
                            // This runs on a worker thread, so the checkbox is set through its
                            // dispatcher.
                            chkAgreement.Dispatcher.Invoke(DispatcherPriority.Background, new System.Action(() =>
                            {
                                chkAgreement.IsChecked = true;
                            }));
                        }

                        if (autoUpdateOn == 0 && chkAgreement != null)
                        {
                            chkAgreement.Dispatcher.Invoke(DispatcherPriority.Background, new System.Action(() =>
                            {
                                chkAgreement.IsChecked = false;
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            {               
            }
        }

        public void InitUI()
        {            
            #region VOP_HW 环境
            // In HiLink mode, only the auto-update agreement is shown, and USB storage is hidden.
            if (App.gHWExecute)
            {
                borderAgreement.Visibility = Visibility.Visible;
                borderUDisk.Visibility = Visibility.Collapsed;
            }
            #endregion
            #region VOP 环境
            else
            {
                borderAgreement.Visibility = Visibility.Collapsed;

                string devicePath = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;

                // New models never show the USB-storage switch.
                if (common.IsNewModels(devicePath))
                {
                    borderUDisk.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (App.gIsOverseaVer)
                    {
                        borderUDisk.Visibility = Visibility.Visible;
                        UDiskRecord udiskInfo = null;
                        AsyncWorker ascWorker = new AsyncWorker(Window.GetWindow(this));
                        ascWorker.InvokeMethod<UDiskRecord>(devicePath, ref udiskInfo, DllMethodType.GetUDisk,this);
                        // A null result or a nonzero CmdResult leaves the checkbox as it was.
                        if (udiskInfo != null && udiskInfo.CmdResult == 0)
                        {
                            if (udiskInfo.IsEnable == 1)
                            {
                                chkUDisk.IsChecked = true;
                            }
                            else
                            {
                                chkUDisk.IsChecked = false;
                            }
                        }
                    }
					#region VOP 灰卡版打开这个开关
                    else if (common.IsModel_Gray(m_MainWin.winFileSelectionPage.m_selectedPrinter))
                    {
                        borderUDisk.Visibility = Visibility.Visible;
                        UDiskRecord udiskInfo = null;
                        AsyncWorker ascWorker = new AsyncWorker(Window.GetWindow(this));
                        ascWorker.InvokeMethod<UDiskRecord>(devicePath, ref udiskInfo, DllMethodType.GetUDisk, this);
                        if (udiskInfo != null && udiskInfo.CmdResult == 0)
                        {
                            if (udiskInfo.IsEnable == 1)
                            {
                                chkUDisk.IsChecked = true;
                            }
                            else
                            {
                                chkUDisk.IsChecked = false;
                            }
                        }
                    }
					#endregion
                    else if (common.IsModel_XinChuang(m_MainWin.winFileSelectionPage.m_selectedPrinter))
                    {
                        borderUDisk.Visibility = Visibility.Visible;
                        UDiskRecord udiskInfo = null;
                        AsyncWorker ascWorker = new AsyncWorker(Window.GetWindow(this));
                        ascWorker.InvokeMethod<UDiskRecord>(devicePath, ref udiskInfo, DllMethodType.GetUDisk, this);
                        if (udiskInfo != null && udiskInfo.CmdResult == 0)
                        {
                            if (udiskInfo.IsEnable == 1)
                            {
                                chkUDisk.IsChecked = true;
                            }
                            else
                            {
                                chkUDisk.IsChecked = false;
                            }
                        }
                    }
                    else
                    {
                        borderUDisk.Visibility = Visibility.Collapsed;
                    }
                }                
            }
            #endregion
            
            #region 云打印开关仅在HiLink下工作
            // Cloud print and its token refresh exist only for oversea devices in HiLink mode.
            if (App.g_deviceOversea && App.gHWExecute)
            {                
                //使用定时器更新Open ID               
                timerToken.Interval = new TimeSpan(0, 1, 0);
                timerToken.Tick += UpdateOpenId;
                timerToken.Start();
            }
            #endregion

            OnCloudPrintStatusUpdate();

            // With no device ID, auto-update cannot be set, so the box is disabled and no query is
            // made.
            if (App.g_deviceID == "")
            {
                chkAgreement.IsEnabled = false;
            }
            else
            {
                Thread tGetInfo = new Thread(GetDeviceInfo);
                tGetInfo.Start();
            }

            tbPath.Text = m_MainWin.vopSettings.m_scanPath;
        }

        #region event hanlder of page
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitUI();
        }

        #endregion

        #region event handler of ui
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            if (link == null)
                return;

            if (link.Name == "lnkChangePath")
            {
                try
                {
                    System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                    // The dialog opens at the currently saved scan folder.
                    fbd.SelectedPath = m_MainWin.vopSettings.m_scanPath;
                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
						// Paths up to 200 characters are accepted. Longer ones are rejected, and
						// the saved setting is left unchanged.
						if(fbd.SelectedPath.Length <= 200)
						{
							tbPath.Text = fbd.SelectedPath;
							m_MainWin.vopSettings.m_scanPath = tbPath.Text;
						}
						else
						{
							MessageBoxEx.Show(MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_Operation_cannot_be_carried_out_due_to_path_length_out_of_limit_"), (string)this.FindResource("ResStr_Error"));
						}

                    }
                }
                catch (Exception)
                {                    
                }
            }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // The text box is already saved when a folder is picked, so this writes the same value
            // again and confirms it.
            m_MainWin.vopSettings.m_scanPath = tbPath.Text;
            MessageBoxEx.Show(MessageBoxExStyle.Yes, Window.GetWindow(this), (string)this.FindResource("ResStr_Setting_Successfully_"), (string)this.FindResource("ResStr_Warning"));
        }
        #endregion

        //to display machine status
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            // Apply is disabled while the printer is offline.
            btnApply.IsEnabled = !common.IsOffline(st);
        }

        private void btnCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (App.g_deviceID != "")
            {
                bool bFlag = dll.SetAutoUpdateByID(App.g_deviceID, chkAgreement.IsChecked == true ? 1 : 0);
                if (bFlag == false)
                {
                    // The box is flipped back so it shows the device's real state. After the flip,
                    // checked means the user tried to switch it off, so the "close" failure toast
                    // is shown.
                    chkAgreement.IsChecked = !chkAgreement.IsChecked;
                    if (chkAgreement.IsChecked == true)
                    {
                        m_NormalToastHelper.ShowToast(TryFindResource("ResStr_close_fail_toast") as string);
                    }
                    else
                    {
                        m_NormalToastHelper.ShowToast(TryFindResource("ResStr_open_fail_toast") as string);
                    }
                }
            }                        
        }

        private void btnUDiskCheckBox_Click(object sender, RoutedEventArgs e)
        {
            bool bSetOK = false;
            // A checked box sends 1 and an unchecked box sends 0.
            byte isForbiden = 1;
            if (chkUDisk.IsChecked == true)
            {
                isForbiden = 1;
            }
            else
            {
                isForbiden = 0;
            }

            string devicePath = ((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;

            UDiskRecord udiskInfo = new UDiskRecord(devicePath, isForbiden);
            AsyncWorker ascWorker = new AsyncWorker(Window.GetWindow(this)); 
            if (ascWorker.InvokeMethod<UDiskRecord>(devicePath, ref udiskInfo, DllMethodType.SetUDisk, this))
            {
                if (udiskInfo != null && udiskInfo.CmdResult == 0)
                {
                    bSetOK = true;
                }
            }

            if (!bSetOK)
            {
                // If the call fails or the device reports a nonzero CmdResult, the box is flipped
                // back to match the printer.
                chkUDisk.IsChecked = !chkUDisk.IsChecked;
                m_NormalToastHelper.ShowToast(TryFindResource("ResStr_Setting_Apply_Result_Fail") as string);
            }
            else
            {
                // Even on success, the change only takes effect once the printer restarts.
                m_NormalToastHelper.ShowToast(TryFindResource("ResStr_toast_action_need_to_restart_printer") as string);
            }
        }

        private void btnCloudPrintCheckBox_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = chkCloudPrint.IsChecked;
            if (isChecked != null)
            {               
                if ((bool)isChecked)
                {             
                    //去打开授权窗口
                    RemotePrintAllowWindow rpaWin = new RemotePrintAllowWindow();
                    rpaWin.Owner = Window.GetWindow(this);
                    rpaWin.m_MainWin = m_MainWin;
                    bool? bRet = rpaWin.ShowDialog();
                    if (bRet != null && (bool)bRet)
                    {
                        // The openId may still be empty if the fetch fails. In that case no flag
                        // is written, but the checkbox is still refreshed from the registry.
                        if (openId == "")
                        {
                            GetOpenId();
                        }
                        if (openId != "")
                        {
                            SetOpenFlag(openId, (bool)isChecked);
                        }
                        OnCloudPrintStatusUpdate();
                    }
                    //用户点击X
                    else
                    {
                        // Closing the consent window without confirming writes nothing and
                        // unchecks the box again.
                        chkCloudPrint.IsChecked = false;
                    }
                }
                //关闭，不弹窗
                else
                {
                    if (openId == "")
                    {
                        GetOpenId();
                    }
                    if (openId != "")
                    {
                        SetOpenFlag(openId, (bool)isChecked);
                    }
                    OnCloudPrintStatusUpdate();
                }
            }
            
        }

        private void OnCloudPrintStatusUpdate()
        {

            if (App.g_deviceOversea && App.gHWExecute)
            {
                borderCloudPrint.Visibility = Visibility.Visible;      
           
                // The openId fetch and the registry read run off the UI thread. Only the checkbox
                // update is marshalled back.
                Thread tGetOpenFlag = new Thread(() =>
                {
                    if (openId == "")
                    {
                        GetOpenId();
                    }
                    bool isOpen = false;
                    GetOpenFlag(openId, out isOpen);            
                    Application.Current.Dispatcher.Invoke(new System.Action(() => {
                        chkCloudPrint.IsChecked = isOpen;
                    }));
                });
                tGetOpenFlag.Start();
            }
            else
            {
                borderCloudPrint.Visibility = Visibility.Collapsed;
            }

        }
        #region OpenId Update
        private void UpdateOpenId(object sender, EventArgs e)
        {
            GetOpenId();
        }

        private void GetOpenId()
        {
            // After more than 10 failures in a row, the periodic refresh stops. This call still
            // tries, and so do calls from the cloud-print handlers. Only a success resets the
            // count.
            if (failTimes > 10)
            {
                timerToken.Stop();//停止定时器
            }

            DateTime now = DateTime.Now;
            // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds. For example,
            // 36,000,000,000 ticks is 3600 s.
            long thisTime = now.Ticks / 10000000L;//秒级时间戳            
            // The token is fetched again only after 3420 seconds (3600 - 180 - 60). The timer
            // ticks every minute, so most ticks return here. lastTokenTime starts at 0, so the
            // first call always fetches.
            if (thisTime - lastTokenTime < 3420)//3600 - 180 - 60 允许1分钟的通讯延时
            {
                return;
            }

            string out_openId = "";
            bool bRet = VOP.Common.CommonTools.GetOpenId(out out_openId);            
            if (!bRet)
            {
                failTimes++;
                // GetOpenId runs both on the UI thread (timer, checkbox click) and on a worker
                // thread (status refresh), so control changes go through the dispatcher.
                Application.Current.Dispatcher.Invoke(new System.Action(() => {
                    chkCloudPrint.IsEnabled = false;
                }));
                return;
            }
            Application.Current.Dispatcher.Invoke(new System.Action(() => {
                chkCloudPrint.IsEnabled = true;
            }));
            failTimes = 0;//成功清零
            openId = out_openId;
            // The throttle window starts only after a success, so failures are retried on the next
            // tick.
            lastTokenTime = thisTime;//更新上次更新的时间戳
        }
        #endregion
        #region Open Flag Registery Control
        /// <summary>
        /// 本函数自动创建云打印注册表项及子项，并向子项写入键值
        /// </summary>
        /// <param name="openId">string注册表子项名</param>
        /// <param name="isOpen">string注册表子项键值，true为1，false为0</param>
        /// <returns></returns>
        public bool SetOpenFlag(string openId,bool isOpen)
        {
            RegistryKey retkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\PCManager\\VopPrint\\RemotePrint");
            if (retkey == null)
            {
                return false;
            }
            // The flag is kept per account as a DWORD named by the openId under the current user's
            // hive. GetOpenFlag reads it back as the string "1" or "0".
            retkey.SetValue(openId, isOpen ? 1 : 0);
            retkey.Close();
            return true;
        }

        public bool GetOpenFlag(string openId, out bool isOpen)
        {
            RegistryKey retkey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\PCManager\\VopPrint\\RemotePrint");
            if (retkey == null)
            {
                isOpen = false;
                return false;
            }

            // If the value is missing for this account, the flag reads as off and false is
            // returned.
            object objValue = retkey.GetValue(openId);
            retkey.Close();
            string strValue = "";
            if (objValue != null)
            {
                strValue = objValue.ToString();
                if (strValue == "1")
                {
                    isOpen = true;
                }
                else
                {
                    isOpen = false;
                }
                return true;
            }
            else
            {
                isOpen = false;
                return false;
            }                
        }
                  
        #endregion
    }
}
