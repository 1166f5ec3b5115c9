/*
 * Lets the user view and change the selected printer's Wi-Fi settings. On load it reads the
 * printer's current Wi-Fi record into wifiSetting and copies it into the controls. GetUIValues
 * reads the controls back; is_InputVailible checks them, and apply sends them to the printer,
 * storing them in wifiSetting only if the printer accepts them. cbo_ssid_refresh fills the network
 * list with access points tagged by security type, and picking one sets the encryption combo. Each
 * printer call first refreshes the shared MainWindow.m_byWifiInitStatus, and the result message
 * depends on whether the requested state differs from that earlier value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VOP.Controls;
using Installer;

namespace VOP
{
    /// <summary>
    /// WifiViewAlpha.xaml 的交互逻辑
    /// </summary>
    public partial class WifiViewAlpha : UserControl
    {
        /// <summary>
        /// Last settings the printer confirmed. Filled by a successful read on load or a successful
        /// apply. Read by SetUIValues, by cbo_ssid_refresh to preselect the stored network, and by
        /// the SSID selection handler to restore the stored password.
        /// </summary>
        private WifiSetting wifiSetting = new WifiSetting();
        /// <summary>
        /// Holds the last status handed to PassStatus.
        /// </summary>
        private EnumStatus m_currentStatus = EnumStatus.Offline;

        #region constructor
        public WifiViewAlpha()
        {
            InitializeComponent();
            // Must follow InitializeComponent because it reads and changes the named controls. At
            // this point, whatever the encryption combo already has selected decides which
            // password limits and WEP controls apply.
            UpdateControlsStatus();
        }
        #endregion
        /// <summary>
        /// Load point: load settings and display
        /// </summary>
        private void OnLoadWifiView(object sender, RoutedEventArgs e)
        {

            // default
            this.chkWifi.IsChecked = false;
            // These defaults are overwritten by SetUIValues at the end of the method. A failed
            // read therefore shows whatever wifiSetting held before, not these blanks.
            this.cboWiFiName.Text = "";
            this.pbPwd.Password = "";
            this.cboEncrytion.SelectedIndex = 0;
            this.wepKey0.IsChecked = true;

            // get
            WiFiInfoRecord record = null;
            AsyncWorker aw = new AsyncWorker(System.Windows.Window.GetWindow(this));
            // The record is passed by ref and may still be null afterwards, so both checks below
            // guard against null.
            aw.InvokeMethod<WiFiInfoRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref record, DllMethodType.GetWiFiInfo, this);
            // The stored settings change only when the printer reports CMD_SUCCESS. On any other
            // result the previous contents of wifiSetting stay in place.
            if ((null != record) && (record.CmdResult == (byte)EnumCmdResult.CMD_SUCCESS))
            {
                wifiSetting.wifiEnable = record.WifiEnable;
                wifiSetting.m_ssid = record.SSID;
                wifiSetting.m_pwd = record.PWD;
                wifiSetting.m_encryption = (byte)record.Encryption;
                wifiSetting.m_wepKeyId = record.WepKeyId;
            }
            // Only bit 0 of WifiEnable decides the checkbox, and this test does not look at
            // CmdResult. For example, 0x3 checks the box and loads the network list, while 0x2
            // leaves it unchecked.
            if ((null != record) && (((record.WifiEnable & 0x1) == 1)))
            {
                this.chkWifi.IsChecked = true;
                // The network list is fetched only when Wi-Fi is reported on, and the progress bar
                // is shown while it loads.
                cbo_ssid_refresh();
            }
            else
            {
                this.chkWifi.IsChecked = false;
            }
            this.chkDisplayPwd.IsChecked = false;
            // Runs after the list refresh, so the stored SSID, password, encryption and key id are
            // written last and win over earlier values.
            SetUIValues();
        }
        /// <summary>
        /// Maps the stored encryption byte to combo indexes 0 to 3, in the order NONE, WEP,
        /// WPA2_PSK_AES, MixedModePSK. OncboWiFiNameSelectionChanged uses the same order. An
        /// unknown encryption value leaves the index unchanged. WEP key ids 1 to 4 check radios
        /// wepKey0 to wepKey3; any other id leaves the radios as they were.
        /// </summary>
        private void SetUIValues()
        {
            this.cboWiFiName.Text = wifiSetting.m_ssid;
            this.pbPwd.Password = wifiSetting.m_pwd;
            if (wifiSetting.m_encryption == (byte)EnumEncryptType.NONE)
            {
                this.cboEncrytion.SelectedIndex = 0;
            }
            else if (wifiSetting.m_encryption == (byte)EnumEncryptType.WEP)
            {
                this.cboEncrytion.SelectedIndex = 1;
            }
            else if (wifiSetting.m_encryption == (byte)EnumEncryptType.WPA2_PSK_AES)
            {
                this.cboEncrytion.SelectedIndex = 2;
            }
            else if (wifiSetting.m_encryption == (byte)EnumEncryptType.MixedModePSK)
            {
                this.cboEncrytion.SelectedIndex = 3;
            }
            if (1 == wifiSetting.m_wepKeyId)
            {
                this.wepKey0.IsChecked = true;
            }
            else if (2 == wifiSetting.m_wepKeyId)
            {
                this.wepKey1.IsChecked = true;
            }
            else if (3 == wifiSetting.m_wepKeyId)
            {
                this.wepKey2.IsChecked = true;
            }
            else if (4 == wifiSetting.m_wepKeyId)
            {
                this.wepKey3.IsChecked = true;
            }
        }

        #region isInputValid
        /// <summary>
        /// Checks the current control values. Every type needs an SSID of 1 to 32 characters, and
        /// NONE ignores the password. WEP needs 10 or 26 hex digits, or any 5 or 13 characters.
        /// WPA2_PSK_AES and MixedModePSK need 8 to 63 printable ASCII characters or exactly 64 hex
        /// digits. For example, WEP "12345abcde" passes, while "12345abcdz" fails on its last
        /// character.
        /// </summary>
        public bool is_InputVailible()
        {
            string ssid = "";
            string pwd = "";
            byte encryption = (byte)EnumEncryptType.WPA2_PSK_AES;
            byte wepKeyId = 0;

            // The values set above are only placeholders; GetUIValues always assigns all four out
            // parameters.
            GetUIValues(out ssid, out pwd, out encryption, out wepKeyId);

            bool bOk = true;
            int nLen = pwd.Length;

            // The password is not checked for NONE, so an empty password is fine here.
            if (encryption == (byte)EnumEncryptType.NONE)
            {
                // 1~32
                if ((ssid.Length > 0) && (ssid.Length <= 32))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (encryption == (byte)EnumEncryptType.WEP)
            {
                // 5,13/10,26
                switch (nLen)
                {
                    case 10:
                    case 26:
                        // Accepts 0 to 9, A to F and a to f. The empty statements mark a letter as
                        // accepted, and the first non-hex character sets bOk to false and stops
                        // the loop.
                        foreach (char c in pwd)
                        {
                            if (!((c >= '0') && (c <= '9')))
                            {
                                if ((c >= 'A') && (c <= 'F'))
                                {
                                    ;
                                }
                                else if ((c >= 'a') && (c <= 'f'))
                                {
                                    ;
                                }
                                else
                                {
                                    bOk = false;
                                    break;
                                }

                            }
                        }
                        break;
                    // Keys of length 5 and 13 are not checked for character content, so any
                    // characters pass.
                    case 5:
                        break;
                    case 13:
                        break;
                    default:
                        bOk = false;
                        break;
                }
                // The password result and the SSID length must both pass for WEP to be valid.
                if ((ssid.Length > 0) && (ssid.Length <= 32))
                {
                    return (bOk);
                }
                else
                {
                    return false;
                }
            }
            else if ((encryption == (byte)EnumEncryptType.WPA2_PSK_AES)
                    || (encryption == (byte)EnumEncryptType.MixedModePSK))
            {
                // 8~63/64
                if ((nLen >= 8) && (nLen <= 63))
                {
                    // Example: "pass word" has 9 characters, all in 0x20 to 0x7E, so it passes. A
                    // tab (0x09) or any non-ASCII letter fails.
                    foreach (char c in pwd)
                    {
                        // Only printable ASCII, 0x20 to 0x7E, passes.
                        if ((c < 0x20) || (c > 0x7E))
                        {
                            bOk = false;
                            break;
                        }
                    }
                }
                else if (nLen == 64)
                {
                    foreach (char c in pwd)
                    {
                        if (!((c >= '0') && (c <= '9')))
                        {
                            if ((c >= 'A') && (c <= 'F'))
                            {
                                ;
                            }
                            else if ((c >= 'a') && (c <= 'f'))
                            {
                                ;
                            }
                            else
                            {
                                bOk = false;
                                break;
                            }

                        }
                    }
                }
                else
                {
                    bOk = false;
                }
                if ((ssid.Length > 0) && (ssid.Length <= 32))
                {
                    return (bOk);
                }
                else
                {
                    return false;
                }
            }

            // Reached only for encryption codes outside the four handled types, including any
            // DataContext value that matches none of them.
            return false;
        }

        /// <summary>
        /// Only the button named btnConnect acts. Any other button routed to this handler does
        /// nothing.
        /// </summary>
        private void btn_Click(Object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn.Name == "btnConnect")
            {
                apply();
            }
        }
        #endregion


        #region Apply
        /// <summary>
        /// 将用户设置的配置应用到打印机中
        /// </summary>
        public bool apply()
        {
            // Returns true only when the printer accepted the new settings. Invalid input and
            // rejected commands both return false after showing a message.
            bool bRet = false;
            string ssid = "";
            string pwd = "";
            byte encryption = (byte)EnumEncryptType.WPA2_PSK_AES;
            byte wepKeyId = 1;

            // Sent as the Wi-Fi on flag in the record. It is also compared with the status read
            // before sending, to choose which success message to show.
            byte byDefaultWifiStatus = 1;
            // Values read here are the ones sent. is_InputVailible reads the controls again on its
            // own, so both see the same values.
            GetUIValues(out ssid, out pwd, out encryption, out wepKeyId);

            if (is_InputVailible())
            {
                if (encryption == (byte)EnumEncryptType.NONE)
                {
                    // No password is sent for an open network. The record built below also passes
                    // "" for NONE.
                    pwd = "";
                }
                else if (encryption == (byte)EnumEncryptType.WEP)
                {
                    // The WEP limit is 26, and MaxLength also caps the key at 26, so this cut only
                    // acts if a longer key gets past both.
                    if (pwd.Length > 26)
                    {
                        pwd = pwd.Substring(0, 26);
                    }
                }

                byte bStatus = 0;

                //更新全局MainWindow.m_byWifiInitStatus
                int iRet = dll.GetWifiChangeStatus(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref bStatus);
                if (iRet == (int)dll.WF_SUCCESS)
                    MainWindow.m_byWifiInitStatus = bStatus;
                else
                    Win32.OutputDebugString("apply->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + iRet.ToString());

                // Packs the printer, Wi-Fi on flag 1, SSID, password, encryption type and WEP key
                // id into a single record for SetWiFiInfo.
                WiFiInfoRecord record = new WiFiInfoRecord(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, byDefaultWifiStatus, 0, ssid, ((encryption == (byte)EnumEncryptType.NONE) ? "" : pwd), (EnumEncryptType)encryption, wepKeyId);
                AsyncWorker aw = new AsyncWorker(System.Windows.Window.GetWindow(this));
                // Success needs all three: InvokeMethod returning true, a non-null record, and
                // CMD_SUCCESS.
                if (aw.InvokeMethod<WiFiInfoRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref record, DllMethodType.SetWiFiInfo, this) && (null != record) && record.CmdResult == (byte)EnumCmdResult.CMD_SUCCESS)
                {
                    // Stores the values that were sent, including the trimmed password.
                    // Reselecting this SSID later then refills this password.
                    wifiSetting.wifiEnable = record.WifiEnable;
                    wifiSetting.m_ssid = ssid;
                    wifiSetting.m_pwd = pwd;
                    wifiSetting.m_encryption = encryption;
                    wifiSetting.m_wepKeyId = wepKeyId;
                    bRet = true;
                }
                //ok
                if (bRet)
                {
                    // If the status read before sending was not 1, ResStr_Msg_1 is shown instead
                    // of the plain success message.
                    if (byDefaultWifiStatus != MainWindow.m_byWifiInitStatus)
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Msg_1"), (string)this.FindResource("ResStr_Warning"));
                    }
                    else
                    {
                        MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Setting_Successfully_"), (string)this.FindResource("ResStr_Warning"));
                    }
                }
                else//fail
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Setting_Fail"), (string)this.FindResource("ResStr_Warning"));
                }
            }
            else
            {
                // The message is chosen in order: a bad SSID length comes first, then a WEP key
                // problem, then ResStr_Msg_3 for every other failure. ResStr_Msg_3 also covers an
                // unknown encryption type.
                if ((ssid.Length <= 0) || (ssid.Length > 32))
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Msg_9"), (string)this.FindResource("ResStr_Warning"));
                }
                else if (encryption == (byte)EnumEncryptType.WEP)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Msg_2"), (string)this.FindResource("ResStr_Warning"));
                }
                else
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Msg_3"), (string)this.FindResource("ResStr_Warning"));
                }
            }
            return bRet;
        }
        #endregion
        #region cbo_ssid_refresh
        /// <summary>
        /// Rebuilds the network list. Passing false fetches the list through GetApList directly
        /// instead of through InvokeMethod with GetApList.
        /// </summary>
        public void cbo_ssid_refresh(bool _bDisplayProgressBar = true)
        {
            // Cleared first, so an early return or a failed fetch leaves the list empty, not
            // stale.
            cboWiFiName.Items.Clear();

            byte bStatus = 0;

            //更新全局MainWindow.m_byWifiInitStatus
            int iRet = dll.GetWifiChangeStatus(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref bStatus);
            if (iRet == (int)dll.WF_SUCCESS)
                MainWindow.m_byWifiInitStatus = bStatus;
            else
                Win32.OutputDebugString("cbo_ssid_refresh->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + iRet.ToString());

            // A status of 0 ends the refresh without asking for networks. This includes the
            // initial 0 if the query does not set bStatus.
            if (bStatus == 0)
                return;

            ApListRecord ret = null;
            AsyncWorker aw = new AsyncWorker(System.Windows.Window.GetWindow(this));
            if (_bDisplayProgressBar)
            {
                aw.InvokeMethod<ApListRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref ret, DllMethodType.GetApList, this);
            }
            else
            {
                ret = aw.GetApList(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter);
            }
            if ((null != ret) && (ret.CmdResult == (byte)EnumCmdResult.CMD_SUCCESS))
            {
                // SsidList, EncryptionList and ConnectedStatusList are read at the same index i,
                // so their entries must line up.
                for (int i = 0; i < ret.SsidList.Count; i++)
                {
                    // Names that convert to null or empty are skipped. Because of this, combo item
                    // positions can differ from list indexes.
                    string ss = common.ConvertChinese(ret.SsidList[i]);
                    if (!string.IsNullOrEmpty(ss))
                    {
                        ComboBoxItem cbboxitem = new ComboBoxItem();
                        cbboxitem.Style = this.FindResource("customComboBoxItemWiFi") as Style;
                        cbboxitem.Content = ss;
                        // The Tag combines the security code (0, 1, 3 or 4) with the online or
                        // offline state. Other codes leave Tag null, so the selection handler
                        // leaves the encryption combo unchanged for them. The tag strings must
                        // match the cases in OncboWiFiNameSelectionChanged.
                        if (ret.EncryptionList[i] == 0)
                        {
                            if (ret.ConnectedStatusList[i])
                                cbboxitem.Tag = "NoSecurity_online";
                            else
                                cbboxitem.Tag = "NoSecurity_offline";
                        }
                        else if (ret.EncryptionList[i] == 1)
                        {
                            if (ret.ConnectedStatusList[i])
                                cbboxitem.Tag = "WEP_online";
                            else
                                cbboxitem.Tag = "WEP_offline";
                        }
                        else if (ret.EncryptionList[i] == 3)
                        {
                            if (ret.ConnectedStatusList[i])
                                cbboxitem.Tag = "WPA2_PSK_AES_online";
                            else
                                cbboxitem.Tag = "WPA2_PSK_AES_offline";
                        }
                        else if (ret.EncryptionList[i] == 4)
                        {
                            if (ret.ConnectedStatusList[i])
                                cbboxitem.Tag = "MixedModePSK_online";
                            else
                                cbboxitem.Tag = "MixedModePSK_offline";
                        }

                        this.cboWiFiName.Items.Add(cbboxitem);
                    }
                }

                // Tries to select the stored network only when an SSID was stored.
                if (wifiSetting.m_ssid != "")
                {
                    this.cboWiFiName.SelectedValue = wifiSetting.m_ssid;
                }
            }


        }
        #endregion
        /// <summary>
        /// Refresh
        /// </summary>
        private void RefreshButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            cbo_ssid_refresh();
        }

        #region OncboEncrytionSelectionChanged
        /// <summary>
        /// Encryption type change
        /// </summary>
        private void OncboEncrytionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateControlsStatus();
        }
        #endregion
        #region OncboWiFiNameSelectionChanged
        /// <summary>
        /// When SSID changes
        /// </summary>
        private void OncboWiFiNameSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the event firing before the combo field is assigned, which can happen
            // while XAML loads.
            if (null == cboWiFiName)
                return;
            ComboBoxItem cbboxitem = cboWiFiName.SelectedItem as ComboBoxItem;

            if (null != cbboxitem)
            {
                // The stored password is refilled only for the stored SSID. Any other network
                // starts with an empty password so that password is not reused for it.
                if ((string)cbboxitem.Content == wifiSetting.m_ssid)
                {
                    this.tbPwd.Text = wifiSetting.m_pwd;
                    this.pbPwd.Password = wifiSetting.m_pwd;
                }
                else
                {
                    this.tbPwd.Text = "";
                    this.pbPwd.Password = "";
                }
                // Maps the tag to the same combo indexes SetUIValues uses. A null or unknown tag
                // hits the default case and keeps the current encryption.
                switch ((string)cbboxitem.Tag)
                {
                    case "NoSecurity_online":
                    case "NoSecurity_offline":
                        this.cboEncrytion.SelectedIndex = 0;
                        break;
                    case "WEP_online":
                    case "WEP_offline":
                        this.cboEncrytion.SelectedIndex = 1;
                        break;
                    case "WPA2_PSK_AES_online":
                    case "WPA2_PSK_AES_offline":
                        this.cboEncrytion.SelectedIndex = 2;
                        break;
                    case "MixedModePSK_online":
                    case "MixedModePSK_offline":
                        this.cboEncrytion.SelectedIndex = 3;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        #region GetUIValues
        /// <summary>
        /// If no encryption item is selected, or its DataContext is null, every out value keeps its
        /// default. With an empty SSID, validation then fails.
        /// </summary>
        private void GetUIValues(out string ssid, out string pwd, out byte encryption, out byte wepKeyId)
        {
            ssid = "";
            pwd = "";
            encryption = 3;
            wepKeyId = 0;

            ComboBoxItem cbboxitem = cboEncrytion.SelectedItem as ComboBoxItem;

            if ((null != cbboxitem) && (null != cbboxitem.DataContext))
            {
                ssid = cboWiFiName.Text;
                // DataContext must hold a boxed byte; any other type makes this unboxing cast
                // throw.
                encryption = (byte)cbboxitem.DataContext;
                // The first checked radio wins, giving an id from 1 to 4. If none is checked, the
                // id stays 0.
                if ((bool)wepKey0.IsChecked)
                {
                    wepKeyId = 1;
                }
                else if ((bool)wepKey1.IsChecked)
                {
                    wepKeyId = 2;
                }
                else if ((bool)wepKey2.IsChecked)
                {
                    wepKeyId = 3;
                }
                else if ((bool)wepKey3.IsChecked)
                {
                    wepKeyId = 4;
                }
                // Reads whichever password box is currently shown. The show-password checkbox
                // picks the plain text box over the password box.
                if ((null != chkDisplayPwd) && ((bool)chkDisplayPwd.IsChecked))
                {
                    pwd = tbPwd.Text;
                }
                else
                {
                    pwd = pbPwd.Password;
                }
                // Null values are turned into empty strings so callers can use Length safely.
                if (null == ssid)
                {
                    ssid = "";
                }
                if (null == pwd)
                {
                    pwd = "";
                }
            }


        }
        #endregion

        #region OnClickDisplayPWD
        /// <summary>
        /// Copies the password into the box being shown so the two boxes stay equal. Hidden, unlike
        /// Collapsed, keeps the layout space in place.
        /// </summary>
        private void OnClickDisplayPWD(object sender, RoutedEventArgs e)
        {
            if (null != chkDisplayPwd)
            {
                if ((bool)chkDisplayPwd.IsChecked)
                {
                    pbPwd.Visibility = Visibility.Hidden;
                    tbPwd.Visibility = Visibility.Visible;
                    tbPwd.Text = pbPwd.Password;
                }
                else
                {
                    pbPwd.Visibility = Visibility.Visible;
                    tbPwd.Visibility = Visibility.Hidden;
                    pbPwd.Password = tbPwd.Text;
                }
            }

        }
        #endregion
        #region UpdateControlsStatus
        /// <summary>
        /// Update controls status
        /// </summary>
        public void UpdateControlsStatus()
        {
            string ssid = "";
            string pwd = "";
            byte encryption = 3;
            byte wepKeyId = 0;

            GetUIValues(out ssid, out pwd, out encryption, out wepKeyId);

            // The 26 limit matches the longest WEP key (26 hex digits), and 64 matches a hex WPA
            // key. For NONE the limit does not matter because both boxes are disabled.
            if (encryption == (byte)EnumEncryptType.NONE)
            {
                // These controls may still be null when the encryption combo fires during XAML
                // loading, so each use is guarded.
                if (null != chkDisplayPwd)
                {
                    chkDisplayPwd.IsEnabled = false;
                }
                tbPwd.MaxLength = 26;
                tbPwd.IsEnabled = false;
                pbPwd.MaxLength = 26;
                pbPwd.IsEnabled = false;
                if (null != txtWEPKeyID)
                {
                    txtWEPKeyID.Visibility = Visibility.Hidden;
                }
                if (null != wepGrid)
                {
                    wepGrid.Visibility = Visibility.Hidden;
                }
            }
            else if (encryption == (byte)EnumEncryptType.WEP)
            {
                if (null != chkDisplayPwd)
                {
                    chkDisplayPwd.IsEnabled = true;
                }
                tbPwd.MaxLength = 26;
                tbPwd.IsEnabled = true;
                pbPwd.MaxLength = 26;
                pbPwd.IsEnabled = true;
                if (null != txtWEPKeyID)
                {
                    txtWEPKeyID.Visibility = Visibility.Visible;
                }
                if (null != wepGrid)
                {
                    wepGrid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (null != chkDisplayPwd)
                {
                    chkDisplayPwd.IsEnabled = true;
                }
                tbPwd.MaxLength = 64;
                tbPwd.IsEnabled = true;
                pbPwd.MaxLength = 64;
                pbPwd.IsEnabled = true;
                if (null != txtWEPKeyID)
                {
                    txtWEPKeyID.Visibility = Visibility.Hidden;
                }
                if (null != wepGrid)
                {
                    wepGrid.Visibility = Visibility.Hidden;
                }
            }

            // The password label is dimmed only for open networks.
            if (encryption == (byte)EnumEncryptType.NONE)
                tbkPwd.IsEnabled = false;
            else
                tbkPwd.IsEnabled = true;
        }
        #endregion
        /// <summary>
        /// Wifi checked
        /// </summary>
        private void OnchkWifiChecked(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Wifi unchecked
        /// </summary>
        private void OnchkWifiUnchecked(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Send the Wi-Fi on/off setting when clicking the checkbox
        /// </summary>
        private void OnClickWifiCheckBox(object sender, RoutedEventArgs e)
        {
            // By the time the click handler runs, the checkbox has already toggled, so IsChecked
            // holds the state the user asked for.
            byte isWifi = 0;
            bool ret = false;
            if ((bool)this.chkWifi.IsChecked)
            {
                isWifi = 1;
            }

            byte bStatus = 0;
            //更新全局MainWindow.m_byWifiInitStatus
            int iRet = dll.GetWifiChangeStatus(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref bStatus);
            if (iRet == (int)dll.WF_SUCCESS)
                MainWindow.m_byWifiInitStatus = bStatus;
            else
                Win32.OutputDebugString("OnClickWifiCheckBox->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + iRet.ToString());

            // Carries only the on/off flag; SSID and password are sent empty.
            WiFiInfoRecord record = new WiFiInfoRecord(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, isWifi, 1, "", "", EnumEncryptType.WPA2_PSK_AES, 0);
            AsyncWorker aw = new AsyncWorker(System.Windows.Window.GetWindow(this));
            if (aw.InvokeMethod<WiFiInfoRecord>(((MainWindow)Application.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref record, DllMethodType.SetWiFiInfo, this) && (null != record) && record.CmdResult == (byte)EnumCmdResult.CMD_SUCCESS)
            {
                ret = true;
            }
            //fail
            if (!ret)
            {
                // On failure the checkbox goes back to its previous state, so it keeps matching
                // the printer.
                bool? bvalue = !this.chkWifi.IsChecked;
                this.chkWifi.IsChecked = bvalue;

                if (((MainWindow)Application.Current.MainWindow).m_strPassword.Length == 0 && MainWindow.m_byWifiInitStatus == 1)
                {//防止用户在没获取WIFI列表前，用修改密码的方式激活WiFi模块，最后再取消开启WIFI，而导致的问题，只能这样强制坚刷新一下WIFI列表
                    // Refreshes only when the revert turned the box back on.
                    if ((bool)bvalue)
                        cbo_ssid_refresh();
                }
            }
            else
            {
                // After successfully turning Wi-Fi on, the network list is loaded; turning it off
                // leaves the list as it was.
                if ((bool)this.chkWifi.IsChecked)
                    cbo_ssid_refresh();
            }
            //ok
            if (ret)
            {
                // Compares the requested flag with the status read before sending. If they differ,
                // ResStr_Msg_1 is shown with the prompt title.
                if (isWifi != MainWindow.m_byWifiInitStatus)
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.TryFindResource("ResStr_Msg_1"), (string)this.TryFindResource("ResStr_Prompt"));
                }
                else
                {
                    MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Setting_Successfully_"), (string)this.FindResource("ResStr_Warning"));
                }
            }
            else
            {
                MessageBoxEx.Show(MessageBoxExStyle.Yes, System.Windows.Window.GetWindow(this), (string)this.FindResource("ResStr_Setting_Fail"), (string)this.FindResource("ResStr_Warning"));
            }
        }
        /// <summary>
        /// Stores only the status; the job and toner arguments are not used.
        /// </summary>
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_currentStatus = st;
        }
    }
}
