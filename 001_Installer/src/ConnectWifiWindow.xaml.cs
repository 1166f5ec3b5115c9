/*
 * Runs the Wi-Fi step of the installer as a modal dialog. The user picks a scanned network or
 * types an SSID, chooses a security type and enters a key. The choice is kept in the static fields
 * PStext and WepIndex, and in WifiInfo for a typed SSID, and Result is set to OK, BACK, SKIP or
 * NO. Window_Loaded either restores an earlier manual entry or fills the SSID list from
 * App.WifiDeviceInfo and preselects the network that GetWifiApPasswords reports. RefreshApList
 * starts a worker on GetWifiAp or GetWifiApByIP, which rebuilds App.WifiDeviceInfo through Win32
 * calls and posts UpdateRefresh back to the dispatcher. The close paths share Percentage and
 * IsFindSsidTrue with that worker to stop a search in progress.
 */
using System;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Diagnostics;

namespace Installer
{
    /// <summary>
    /// ConnectWifiWindow.xaml 
    /// </summary>
    public partial class ConnectWifiWindow : System.Windows.Window
    {

        /// <summary>
        /// Extra pixels added to the SSID drop-down height when the list holds MC items or fewer;
        /// see SetHeightForSsidDropPanel.
        /// </summary>
        private const int MH = 30;
        /// <summary>
        /// Largest item count the SSID drop-down sizes itself to fit; longer lists get a fixed
        /// height and scroll inside it.
        /// </summary>
        private const int MC = 12;
        /// <summary>
        /// Set by the SSID text box's key handlers so that the next TextChanged counts as typing.
        /// Text set from code leaves it false and does not switch the form to manual entry.
        /// </summary>
        private bool IsKeyDown = false;
        /// <summary>
        /// False until the first GetWifiApByIP call. After that, later calls skip the ping loop and
        /// make a single list attempt.
        /// </summary>
        private bool bisinit = false;

        /// <summary>
        /// Last key read from the active key box. It is static, so it outlives this window and
        /// Window_Loaded can put it back when a manual entry is reopened.
        /// </summary>
        public static String PStext = null;
        /// <summary>
        /// True while GetDevAccessInfoByThread runs inside GetWifiAp. The close handlers then call
        /// Win32.setEventTrue instead of acting on the thread.
        /// </summary>
        private bool IsFindSsidTrue = false;

        /// <summary>
        /// One-based WEP key index. WepIndexBox item i stores i + 1, and Window_Loaded passes
        /// WepIndex - 1 back as the box index.
        /// </summary>
        public static int WepIndex = 1;
        /// <summary>
        /// Null before any choice. True after a network was picked from the list, false after an
        /// SSID was typed or no list was available. It is static, so Window_Loaded sees the value
        /// left by a previous opening.
        /// </summary>
        public static bool? IsSelected = null;
        /// <summary>
        /// Network typed by hand. setConnectByHand fills it on Next, and Window_Loaded reads it
        /// back when IsSelected is false.
        /// </summary>
        public static DeviceInfo WifiInfo = new DeviceInfo();
        public Installer.States.StateId nextStateId { get; set; }

        /// <summary>
        /// Which button closed the dialog; it is set together with DialogResult.
        /// </summary>
        public ResultType Result;

        /// <summary>
        /// Progress marker written by the worker thread and read by the close handlers. Below 20, a
        /// close sets it to -1 so that GetWifiAp returns at its next check. At 90 or above, the
        /// thread is aborted and joined.
        /// </summary>
        private int Percentage = 0;

        /// <summary>
        /// Inner text box of the SSID combo's template, resolved in Window_Loaded. It is null
        /// before that, which CheckIsInputEmpty tests for.
        /// </summary>
        private TextBox SSidTextBox;
        private System.Windows.Controls.Primitives.ToggleButton SSidToggleButton;
        /// <summary>
        /// Worker started by RefreshApList; the close handlers test IsAlive on it.
        /// </summary>
        private Thread SearchWifihread;

        /// <summary>
        /// constructor: sets flow direction and scaling, and fills the combo boxes
        /// </summary>

        public ConnectWifiWindow()
        {
            // InitializeComponent creates the named controls, so it has to run before the combo
            // boxes are filled.
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }

            // The window size scales by App.gScalingRate: a Width of 400 with a rate of 1.5
            // becomes 600.
            this.Width *= App.gScalingRate;
            this.Height *= App.gScalingRate;
            this.InitCboSecurityType();
            this.InitCboWepIndexBox();
            this.IsKeyDown = false;
        }
        /// <summary>
        /// this method  function ( fill the security type list
        /// </summary>

        private void InitCboSecurityType()
        {
            // Item order is relied on elsewhere: 0 no security, 1 WEP, 2 WPA2-PSK-AES, 3 mixed
            // mode, 4 WPA3-PSK. setConnectByHand, CheckPasswordLength and
            // SetSecurityByAuthMode_EncryptType all use these indices. A sixth prompt item can
            // later be inserted in front, at index 0.
            SecurityType.Items.Clear();
            ComboBoxItem i = null;

            i = new ComboBoxItem();
            i.Content = (string)this.FindResource("ResStr_NoSecurity");
            i.Style = this.FindResource("customComboBoxItem") as Style;
            SecurityType.Items.Add(i);

            i = new ComboBoxItem();
            i.Content = "WEP";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            SecurityType.Items.Add(i);

            i = new ComboBoxItem();
            i.Content = "WPA2-PSK-AES";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            SecurityType.Items.Add(i);

            i = new ComboBoxItem();
            i.Content = (string)this.FindResource("ResStr_MixedModePSK");
            i.Style = this.FindResource("customComboBoxItem") as Style;
            SecurityType.Items.Add(i);

            i = new ComboBoxItem();
            i.Content = "WPA3-PSK";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            SecurityType.Items.Add(i);
        }
        /// <summary>
        /// this method  function ( fill the wep key index list
        /// </summary>
        private void InitCboWepIndexBox()
        {
            // Item i stands for WEP key index i + 1.
            WepIndexBox.Items.Clear();
            ComboBoxItem i = null;

            i = new ComboBoxItem();
            i.Content = "1";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            WepIndexBox.Items.Add(i);


            i = new ComboBoxItem();
            i.Content = "2";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            WepIndexBox.Items.Add(i);


            i = new ComboBoxItem();
            i.Content = "3";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            WepIndexBox.Items.Add(i);


            i = new ComboBoxItem();
            i.Content = "4";
            i.Style = this.FindResource("customComboBoxItem") as Style;
            WepIndexBox.Items.Add(i);
        }
        /// <summary>
        /// this method  function ( loading window in this method  and init some controls
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The title bar and SSID parts come from control templates, which are applied by the
            // time Loaded fires. Pressing on the title bar drags the window.
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            // SSID typing is watched on the combo's inner text box. Key-down marks typing, and
            // TextChanged switches to manual entry when that mark is set.
            SSidTextBox = SSidBox.Template.FindName("TextBoxComboBox", SSidBox) as TextBox;
            SSidTextBox.PreviewKeyDown += OnPreviewKeyDownForSsidTextBox;
            SSidTextBox.TextChanged += TextBox_TextChanged;
            SSidTextBox.PreviewTextInput += OnPreviewTextInput;
            SSidTextBox.GotFocus += SSidTextBox_GotFocus;
            SSidToggleButton = SSidBox.Template.FindName("DropDownToggle", SSidBox) as System.Windows.Controls.Primitives.ToggleButton;
            // Initial keyboard focus goes to the drop-down toggle rather than the text box.
            SSidToggleButton.Focus();

            // Mode 1 shows its own info text and hides Skip, moving Back into its place.
            if (App.gwifisettingmodel == 1)
            {
                string strwifiinfo = (string)this.FindResource("ResStr_Wifi_Info");
                Wifiinfo.Text = strwifiinfo;
                SkipButton.Visibility = Visibility.Hidden;
                btnBack.Margin = new Thickness(192, 0, 0, 0);

            }
            // The security type and WEP index start hidden; the branches below show them as each
            // case needs.
            WepIndexBox.Visibility = Visibility.Hidden;
            WepInexLabel.Visibility = Visibility.Hidden;
            SecurityType.Visibility = Visibility.Hidden;
            SecurityTypeLabel.Visibility = Visibility.Hidden;
            // IsSelected false means the last visit ended with a typed SSID or with no list. That
            // SSID, its key from PStext and its security from WifiInfo are restored, then the list
            // is filled and the method stops.
            if (IsSelected == false)
            {
                    if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
                    {
                        chkNin1.IsChecked = false;
                        PassShowBox.Visibility = Visibility.Hidden;
                        PassHideBox.Visibility = Visibility.Visible;
                        PassHideBox.Password = ConnectWifiWindow.PStext;
                    
                    
                }
                   else
                    {
                        PassHideBox.Password = ConnectWifiWindow.PStext;
                    }
                // IsKeyDown is still false here, so this assignment is not treated as typing.
                SSidTextBox.Text = WifiInfo.SSID;
                    // For non-WEP values SetSecurityByAuthMode_EncryptType hides the type combo,
                    // so it is shown again here at row 7 with the key moved to row 9. For WEP
                    // (EncryptType 3) the combo stays hidden and the saved key index is restored.
                    if (WifiInfo.EncryptType != 3)
                    {
                        SetSecurityByAuthMode_EncryptType(WifiInfo.AuthMode, WifiInfo.EncryptType);
                        SecurityType.Visibility = Visibility.Visible;
                        SecurityTypeLabel.Visibility = Visibility.Visible;
                        Grid.SetRow(SecurityTypeLabel, 7);
                        Grid.SetRow(SecurityType, 7);

                        Grid.SetRow(PassBoxLabel, 9);
                        Grid.SetRow(PassHideBox, 9);
                        Grid.SetRow(PassShowBox, 9);
                        Grid.SetRow(chkNin1, 9);



                    }
                    else
                    {
                        SetSecurityByAuthMode_EncryptType(WifiInfo.AuthMode, WifiInfo.EncryptType, WepIndex-1);

                    }

                    // Items are added in App.WifiDeviceInfo order, so a combo index equals the
                    // array index.
                    if (App.WifiDeviceInfo != null)
                    {
                        for (int i = 0; i < App.WifiDeviceInfo.Length; i++)
                        {
                            ComboBoxItem comboBoxItem = new ComboBoxItem();
                            comboBoxItem.Content = App.WifiDeviceInfo[i].SSID.Trim();
                            SSidBox.Items.Add(comboBoxItem);
                        }

                    }
                    // The drop-down height is recomputed after every change to the item count.
                    SetHeightForSsidDropPanel();

                return;
            }
            // With no scan result the form falls back to manual entry, with the key at row 7 and
            // IsSelected false. In mode 1 a scan starts right away.
            if (App.WifiDeviceInfo == null)
            {
                WepIndexBox.Visibility = Visibility.Hidden;
                WepInexLabel.Visibility = Visibility.Hidden;
                if (PassHideBox != null)
                {
                    Grid.SetRow(PassBoxLabel, 7);
                    Grid.SetRow(PassHideBox, 7);
                    Grid.SetRow(PassShowBox, 7);
                    Grid.SetRow(chkNin1, 7);

                    SecurityType.SelectedIndex = 0;
                    IsSelected = false;
                }
                App.WriteMsg("No ssid can be found when init and null object !");
                SetHeightForSsidDropPanel();
                SelectItemChangedForSecurityType();
                if (App.gwifisettingmodel == 1)
                {
                   RefreshApList();
                }
                return;
            }

            if (App.WifiDeviceInfo != null)
            {
                // An empty scan result also means manual entry, but here the type combo is shown
                // at row 7 with the key at row 9.
                if (App.WifiDeviceInfo.Length == 0)
                {
                    WepIndexBox.Visibility = Visibility.Hidden;
                    WepInexLabel.Visibility = Visibility.Hidden;
                    if (PassHideBox != null)
                    {
                        SecurityType.Visibility = Visibility.Visible;
                        SecurityTypeLabel.Visibility = Visibility.Visible;
                        Grid.SetRow(SecurityTypeLabel, 7);
                        Grid.SetRow(SecurityType, 7);

                        Grid.SetRow(PassBoxLabel, 9);
                        Grid.SetRow(PassHideBox, 9);
                        Grid.SetRow(PassShowBox, 9);
                        Grid.SetRow(chkNin1, 9);


                    }
                    SetHeightForSsidDropPanel();
                    SelectItemChangedForSecurityType();
                    IsSelected = false;
                    return;
                }

                SSidTextBox.Text = SSidBox.Text;
                for (int j = 0; j < App.WifiDeviceInfo.Length; j++)
                {
                    ComboBoxItem comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Content = App.WifiDeviceInfo[j].SSID.Trim();
                    SSidBox.Items.Add(comboBoxItem);
                }
                SetHeightForSsidDropPanel();
            }

            // When ConnectByHand matches WIFI_CONNECTBYHANDYESFORWEP, the index and key kept by
            // ProcessBarWindowWifiCheck are restored. Otherwise the stored profile from
            // GetWifiApPasswords picks the network.
            if (NetWorkTypeCheck.WIFI_CONNECTBYHANDYESFORWEP == ProcessBarWindowWifiCheck.ConnectByHand)
            {
                SSidBox.SelectedIndex = ProcessBarWindowWifiCheck.WifiIndexConnected;
                if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
                {
                    PassShowBox.Text = ProcessBarWindowWifiCheck.tWlanInfo.strKeyMaterial;
                }
                else
                {
                    PassHideBox.Password = ProcessBarWindowWifiCheck.tWlanInfo.strKeyMaterial;
                }
                App.WriteMsg("Get wifi password when init and only wifi  !");
            }
            else
            {
                WlanProfileInfoClass tWlanInfo = new WlanProfileInfoClass();
                if (ProcessBarWindowWifiCheck.GetWifiApPasswords(ref tWlanInfo))
                {
                    if (App.WifiDeviceInfo != null)
                    {
                        // The entry whose SSID equals the profile's name is selected and its
                        // security applied. Index 0 is selected only after the last entry fails to
                        // match.
                        for (int i = 0; i < App.WifiDeviceInfo.Length; i++)
                        {
                            if (tWlanInfo.strSSIDName.Equals(App.WifiDeviceInfo[i].SSID.Trim()))
                            {
                                SSidBox.SelectedIndex = i;
                                SetSecurityTypeForSelectedSsidSecond(i);
                                App.WriteMsg("Get wifi password when init and not only wifi !");
                                break;
                            }
                            else
                            {
                                if(i== App.WifiDeviceInfo.Length-1)
                                {
                                    SSidBox.SelectedIndex = 0;
                                    App.WriteMsg("get ssid is not the same as the connnected ssid when init and not only wifi !");

                                }
                            }
                            
                        }
                    }
                }
                else
                {
                    // Without a stored profile, the first entry is selected.
                    SSidBox.SelectedIndex = 0;
                    App.WriteMsg(" no password when init but exists ssid  !");
                }


            }
            // Runs once at the end so that the key boxes and Next match the final selection.
            SelectItemChangedForSecurityType();
        }
        /// <summary>
        /// this method  function ( Set set wifiname list height 
        /// </summary>
        private void SetHeightForSsidDropPanel()
        {
            // Each row is taken as FontSize + 5. With FontSize 12 and 5 items the height is 17 * 5
            // + 30 = 115. With 20 items it is 17 * 12 + 10 = 214.
            double tDisplayHeight = SSidBox.FontSize + 5;
            if (SSidBox.Items.Count <= MC)
            {
                SSidBox.MaxDropDownHeight = tDisplayHeight * SSidBox.Items.Count + MH;
            }
            else
            {
                SSidBox.MaxDropDownHeight = tDisplayHeight * 12 + 10; ;
            }
        }
        /// <summary>
        /// this method  function ( swallow key presses on the security type box
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewKeyDownSecurityComBox(object sender, KeyEventArgs e)
        {
            try
            {
                // Every key is marked handled, so keys do not reach the security type combo.
                e.Handled = true;
            }
            catch (ArgumentNullException ex)
            {
                Trace.output("OnPreviewKeyDownSecurityComBox: --> " + ex.Message);
            }
        }
        private void OnPreviewKeyDownForSsidTextBox(object sender, KeyEventArgs e)
        {
            try
            {
                // Only records that a key went down; TextBox_TextChanged reads the flag and resets
                // it.
                IsKeyDown = true;
            }
            catch (ArgumentNullException ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Space is swallowed, and every key, space included, is recorded as typing.
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
                IsKeyDown = true;
            }
            catch (ArgumentNullException ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// this method  function (drag the window by its title bar
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only typed changes switch modes. Text set from code, such as a list selection or
                // a restore, skips this block.
                if (IsKeyDown)
                {
                    // Editing a name that came from the list drops its key and puts the prompt
                    // item in front of the security types. The key boxes stay locked until a type
                    // is picked.
                    if (IsSelected == true)
                    {
                        ClearPassBox();

                        ComboBoxItem tItem = null;
                        // Fewer than 6 items means the prompt is not there yet, so it is inserted
                        // at most once.
                        if (SecurityType.Items.Count < 6)
                        {
                            tItem = new ComboBoxItem();
                            tItem.Content = (string)this.FindResource("ResStr_Choose_an_option");
                            tItem.Style = this.FindResource("customComboBoxItem") as Style;
                            SecurityType.Items.Insert(0, tItem);
                        }

                        SecurityType.SelectedIndex = 0;
                        SetSecurityTypeForByHand();
                    }

                    // From here the SSID counts as typed, so Next stores it through
                    // setConnectByHand.
                    IsSelected = false;
                    IsKeyDown = false;
                }
                // Runs for every change, typed or not, so that Next follows the current text.
                CheckIsInputEmpty();
            }
            catch (ArgumentNullException ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// this method  function (enable the next button when the ssid and the password are filled in
        /// </summary>
        private void CheckIsInputEmpty()
        {
            if (SSidTextBox == null)
            {
                return;
            }
            if (SSidTextBox.Text.Length == 0)
            {
                OKButton.IsEnabled = false;
                return;
            }

            // When SecurityType holds 6 items (the prompt inserted), index 1 is taken as the no-security entry here.
            // Otherwise index 0 is. Next is enabled for a non-empty SSID when that entry is
            // selected and shown. Otherwise it needs a non-empty key. As a side effect, PStext is
            // copied from whichever key box is active.
            int mIndex = 0;
            if (6 == SecurityType.Items.Count)
            {
                mIndex++;
            }
            if (SecurityType.Visibility == Visibility.Visible && mIndex == SecurityType.SelectedIndex)
            {
                OKButton.IsEnabled = true;
                return;
            }

            if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
            {
                ConnectWifiWindow.PStext = PassShowBox.Text;
            }
            else
            {
                ConnectWifiWindow.PStext = PassHideBox.Password;
            }
            if (ConnectWifiWindow.PStext.Length == 0)
            {
                OKButton.IsEnabled = false;
            }
            else
            {
                OKButton.IsEnabled = true;
            }
        }
        /// <summary>
        /// this method  function (Judge wireless ssid is empty at the same time SecurityType.SelectedIndex!=0&ppasted !=0 the next button is pressed 
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // A blank or all-space SSID returns without closing.
            if (SSidTextBox.Text.Trim().Length == 0)
            {
                return;
            }

            // Any type other than index 0 needs a non-empty key from the visible box, so PStext is
            // reset and read again here. With index 0, CheckPasswordLength accepts whatever PStext
            // holds.
            if (SecurityType.SelectedIndex != 0)
            {
                ConnectWifiWindow.PStext = "";
                if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
                {
                    ConnectWifiWindow.PStext = PassShowBox.Text;
                }
                else
                {
                    ConnectWifiWindow.PStext = PassHideBox.Password;
                }
                if (ConnectWifiWindow.PStext.Length == 0)
                {
                    return;
                }
            }

            // A length or format failure shows a message owned by this window and keeps the dialog
            // open.
            if (!CheckPasswordLength(ConnectWifiWindow.PStext))
            {
                Controls.MessageBoxEx_Yes IpMsg = new Controls.MessageBoxEx_Yes((string)this.TryFindResource("ResStr_Incorrectpassword"), (string)this.FindResource("ResStr_PrinterInstallation"));
                IpMsg.Owner = this;
                IpMsg.ShowDialog();
                return;
            }
            // Only a typed SSID is written to WifiInfo.
            if (IsSelected == false)
            {
                setConnectByHand();
            }
            // Setting DialogResult closes the modal window. Window_Closing then sees true and does
            // not ask for confirmation.
            DialogResult = true;
            Result = ResultType.OK;
        }
        /// <summary>
        /// Checks the key against the selected type index. Index 0 accepts anything. Index 1 (WEP)
        /// takes 5 or 13 characters of any kind, or 10 or 26 hex digits. Every other index takes 8
        /// to 63 characters, or exactly 64 hex digits. For example, 'abcde' passes for WEP, a
        /// 10-character WEP key containing 'g' fails, and 'password' (8 characters) passes for
        /// WPA2.
        /// </summary>
        public Boolean CheckPasswordLength(String vPassword)
        {
            if (SecurityType.SelectedIndex == 0)
            {
                return true;
            }
            if (vPassword.Length == 0)
            {
                return false;
            }
            int vlen = vPassword.Length;
            bool XX = false;
            if (1 == SecurityType.SelectedIndex)
            {

                switch (vlen)
                {
                    case 5: XX = true;
                        break;

                    case 13: XX = true; break;

                    case 10: XX = true;
                        for (int i = 0; i < vlen; i++)
                        {
                            char vkey = vPassword.ElementAt(i);
                            if (!Char.IsDigit(vkey))
                            {
                                if ('a' <= vkey && vkey <= 'f')
                                {
                                    /* pass */
                                }
                                else if ('A' <= vkey && vkey <= 'F')
                                {
                                    /* pass */
                                }
                                else
                                {
                                    XX = false;
                                    break;
                                }
                            }
                        }
                        break;

                    case 26:
                        XX = true;

                        for (int i = 0; i < vlen; i++)
                        {
                            char vkey = vPassword.ElementAt(i);
                            if (!Char.IsDigit(vkey))
                            {
                                if ('a' <= vkey && vkey <= 'f')
                                {
                                    /* pass */
                                }
                                else if ('A' <= vkey && vkey <= 'F')
                                {
                                    /* pass */
                                }
                                else
                                {
                                    XX = false;
                                    break;
                                }
                            }
                        }
                        break;
                    default: XX = false; break;
                }
            }
            else
            {
                // The passphrase range is 8 to 64 characters, and 64 characters are accepted only
                // as hex.
                if (vlen < 8 || vlen > 64)
                {
                    return false;
                }
                if (vlen == 64)
                {

                    if (IsHexCode(vPassword))
                    {
                        XX = true;
                    }
                    else
                    {
                        XX = false;
                    }
                }
                else
                {
                    XX = true;
                }
            }
            return XX;
        }
        /// <summary>
        /// True only for a non-empty string made of digits and the letters a-f or A-F: '0aF9'
        /// passes, while 'xyz' and '' fail.
        /// </summary>
        public Boolean IsHexCode(String vKey)
        {
            if (vKey.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < vKey.Length; i++)
            {
                char vCh = vKey.ElementAt(i);
                if (!Char.IsDigit(vCh))
                {
                    if ('a' <= vCh && vCh <= 'f')
                    {
                        /* pass */
                    }
                    else if ('A' <= vCh && vCh <= 'F')
                    {
                        /* pass */
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public void setConnectByHand()
        {
            WifiInfo.SSID = SSidTextBox.Text.Trim();
            // Maps the security index to the values SetSecurityByAuthMode_EncryptType reads back
            // in Window_Loaded. 0 gives 0/0, 1 gives EncryptType 3 with AuthMode 1, 2 gives 8/8, 3
            // gives 12/12 and 4 gives 16/16. Any other index leaves the old values in place.
            int selectIndex = SecurityType.SelectedIndex;
            if (selectIndex == 0)
            {
                WifiInfo.EncryptType = 0;
                WifiInfo.AuthMode = 0;
            }
            else if (1 == selectIndex)
            {
                WifiInfo.EncryptType = 3;//wep
                WifiInfo.AuthMode = 1;
            }
            else if (2 == selectIndex)
            {
                WifiInfo.EncryptType = 8;
                WifiInfo.AuthMode = 8;
            }
            else if (3 == selectIndex)
            {
                WifiInfo.EncryptType = 12;//mixed mode
                WifiInfo.AuthMode = 12;
            }
            else if (4 == selectIndex)
            {
                WifiInfo.EncryptType = 16;//WPA3
                WifiInfo.AuthMode = 16;
            }
        }
        /// <summary>
        /// this method  function (Display password when click show
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickDisplayPWD(object sender, RoutedEventArgs e)
        {
            // The two boxes swap visibility and the key is copied across, so the visible box holds
            // the current key.
            if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
            {
                PassShowBox.Visibility = Visibility.Visible;
                PassHideBox.Visibility = Visibility.Hidden;
                PassShowBox.Text = PassHideBox.Password;
            }
            else
            {
                PassShowBox.Visibility = Visibility.Hidden;
                PassHideBox.Visibility = Visibility.Visible;
                PassHideBox.Password = PassShowBox.Text;
            }
        }
        /// <summary>
        /// this method stores the selected wep key index
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectItemChangedForWepIndex(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stored one-based: box index 0 becomes WepIndex 1.
            ConnectWifiWindow.WepIndex = WepIndexBox.SelectedIndex + 1;
        }
        /// <summary>
        /// this method  function (the safetytype combobox item is changed  set securitybox hide or show
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectItemChangedForSecurityType(object sender, System.Windows.RoutedEventArgs e)
        {
            SelectItemChangedForSecurityType();
        }
        private void SelectItemChangedForSecurityType()
        {
            // While the type combo is hidden this does nothing, leaving the key boxes as the last
            // caller set them.
            if (SecurityType.Visibility != Visibility.Visible)
            {
                return;
            }
            int mSel = SecurityType.SelectedIndex;
            // With 6 items, WEP is taken to be at index 2 and no security at index 1. Otherwise
            // they are at 1 and 0. mSel is read before any item is removed below.
            int mIndex = (6 == SecurityType.Items.Count) ? 2 : 1;
            int mIndex2 = 0;
            if (6 == SecurityType.Items.Count)
            {
                mIndex2++;
                // The prompt is dropped once anything else is selected, which returns the list to
                // its five types.
                ComboBoxItem selectItem = (ComboBoxItem)SecurityType.Items.GetItemAt((int)SecurityType.SelectedIndex);
                if (6 == SecurityType.Items.Count && selectItem.Content.Equals((string)this.FindResource("ResStr_Choose_an_option")) == false)
                {
                    SecurityType.Items.RemoveAt(0);
                }
            }
            if (mIndex == mSel)
            {
                // WEP puts the key index box at row 9 and the key at row 11. The key length is
                // capped at 26, the longest WEP key CheckPasswordLength accepts.
                if (WepIndexBox != null)
                {
                    WepIndexBox.Visibility = Visibility.Visible;
                    WepInexLabel.Visibility = Visibility.Visible;
                    Grid.SetRow(WepIndexBox, 9);
                    Grid.SetRow(WepInexLabel, 9);
                    WepIndexBox.SelectedIndex = 0;
                }
                if (PassHideBox != null)
                {
                    Grid.SetRow(PassBoxLabel, 11);
                    Grid.SetRow(PassHideBox, 11);
                    Grid.SetRow(PassShowBox, 11);
                    Grid.SetRow(chkNin1, 11);
                    PassBoxLabel.Text = (string)this.FindResource("ResStr_WEPkey");

                    PassHideBox.IsEnabled = true;
                    PassShowBox.IsEnabled = true;
                    chkNin1.IsEnabled = true;

                    PassHideBox.MaxLength = 26;
                    PassShowBox.MaxLength = 26;
                }
            }
            else
            {
                if (WepIndexBox != null)
                {
                    WepIndexBox.Visibility = Visibility.Hidden;
                    WepInexLabel.Visibility = Visibility.Hidden;
                }
                if (PassHideBox != null)
                {
                    Grid.SetRow(PassBoxLabel, 9);
                    Grid.SetRow(PassHideBox, 9);
                    Grid.SetRow(PassShowBox, 9);
                    Grid.SetRow(chkNin1, 9);
                    // mIndex2 is the no-security index, 1 with the prompt present and 0 without.
                    // Choosing it clears and locks the key boxes.
                    if (mIndex2 == mSel)
                    {
                        PassHideBox.IsEnabled = false;
                        PassShowBox.IsEnabled = false;
                        chkNin1.IsEnabled = false;
                        PassHideBox.Password = "";
                        PassShowBox.Text = "";
                    }
                    else
                    {
                        PassHideBox.IsEnabled = true;
                        PassShowBox.IsEnabled = true;
                        chkNin1.IsEnabled = true;

                    }
                    PassBoxLabel.Text = (string)this.FindResource("ResStr_Passphrase");

                    // 64 is the longest passphrase CheckPasswordLength accepts.
                    PassHideBox.MaxLength = 64;
                    PassShowBox.MaxLength = 64;
                }
            }
            // Next is checked again for the new type.
            CheckIsInputEmpty();
        }

        /// <summary>
        /// this method is use to change passwordbox is eanble  when selected select by hand
        /// </summary>
        private void SetSecurityTypeForByHand()
        {
            // Manual-entry layout: the type combo is shown at row 7 with the key at row 9, the
            // first item is selected and the key boxes are locked. When called from
            // TextBox_TextChanged or UpdateRefresh, that first item is the prompt.
            WepIndexBox.Visibility = Visibility.Hidden;
            WepInexLabel.Visibility = Visibility.Hidden;
            SecurityTypeLabel.Visibility = Visibility.Visible;
            SecurityType.Visibility = Visibility.Visible;
            SecurityType.IsEnabled = true;
            SecurityType.SelectedIndex = 0;
            Grid.SetRow(SecurityTypeLabel, 7);
            Grid.SetRow(SecurityType, 7);

            Grid.SetRow(PassBoxLabel, 9);
            Grid.SetRow(PassHideBox, 9);
            Grid.SetRow(PassShowBox, 9);
            Grid.SetRow(chkNin1, 9);
            PassHideBox.IsEnabled = false;
            PassShowBox.IsEnabled = false;
            chkNin1.IsEnabled = false;
        }
        /// <summary>
        /// this method  function (  clear password input box
        /// </summary>
        private void ClearPassBox()
        {
            // Reads the key from whichever box is active, then empties that box if it held text.
            ConnectWifiWindow.PStext = "";
            if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
            {
                ConnectWifiWindow.PStext = PassShowBox.Text;
            }
            else
            {
                ConnectWifiWindow.PStext = PassHideBox.Password;
            }
            if (ConnectWifiWindow.PStext.Length != 0)
            {
                if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
                {
                    PassShowBox.Text = "";
                }
                else
                {
                    PassHideBox.Password = "";
                }
            }
        }
        /// <summary>
        /// this method  function (  Set the safetytype combobox is selected when selecting a wireless network is selected
        /// </summary> 
        private void SetSecurityTypeForSelectedSsid(int vIndex)
        {
            try
            {
                // The index must lie inside App.WifiDeviceInfo; otherwise the method returns and
                // nothing changes.
                if (App.WifiDeviceInfo == null)
                {
                    return;
                }
                if (vIndex < 0 || vIndex >= App.WifiDeviceInfo.Length)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
            // EncryptType 3 selects the WEP item and locks the type combo, with the key index at
            // row 9 and the key at row 11. Any other value hides the type and moves the key up to
            // row 7.
            if (3 == App.WifiDeviceInfo[vIndex].EncryptType)
            {
                SecurityType.SelectedIndex = 1;
                WepIndexBox.Visibility = Visibility.Visible;
                WepInexLabel.Visibility = Visibility.Visible;
                Grid.SetRow(WepIndexBox, 9);
                Grid.SetRow(WepInexLabel, 9);


                SecurityTypeLabel.Visibility = Visibility.Visible;
                SecurityType.Visibility = Visibility.Visible;
                SecurityType.IsEnabled = false;
                Grid.SetRow(SecurityTypeLabel, 7);
                Grid.SetRow(SecurityType, 7);

                Grid.SetRow(PassBoxLabel, 11);
                Grid.SetRow(PassHideBox, 11);
                Grid.SetRow(PassShowBox, 11);
                Grid.SetRow(chkNin1, 11);
            }
            else
            {
                WepIndexBox.Visibility = Visibility.Hidden;
                WepInexLabel.Visibility = Visibility.Hidden;
                SecurityTypeLabel.Visibility = Visibility.Hidden;
                SecurityType.Visibility = Visibility.Hidden;
                Grid.SetRow(PassBoxLabel, 7);
                Grid.SetRow(PassHideBox, 7);
                Grid.SetRow(PassShowBox, 7);
                Grid.SetRow(chkNin1, 7);
            }
        }
        /// <summary>
        /// this method  function (  Set the safetytype combobox is selected when selecting a wireless network is selected
        /// </summary> 
        /// <param name="vIndex"></param>
        private void SetSecurityTypeForSelectedSsidSecond(int vIndex)
        {
            try
            {
                if (App.WifiDeviceInfo == null)
                {
                    return;
                }
                if (vIndex < 0 || vIndex >= App.WifiDeviceInfo.Length)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
            // The chosen entry's AuthMode and EncryptType are passed on; an index outside the list
            // changes nothing.
            int vAuthMode = App.WifiDeviceInfo[vIndex].AuthMode;
            int vEncryptType = App.WifiDeviceInfo[vIndex].EncryptType;
            SetSecurityByAuthMode_EncryptType(vAuthMode, vEncryptType);
        }
        /// <summary>
        /// this method  function (  Set the safetytype combobox is selected  by authmode and encrypttype
        /// </summary> 
        /// <param name="vAuthMode"></param>
        private void SetSecurityByAuthMode_EncryptType(int vAuthMode, int vEncryptType, int vIndex = 0)
        {
            // Negative values leave the form unchanged. EncryptType 3 with AuthMode 0 or 1 is WEP,
            // and 0/0 is open. 8/8 selects index 2, 12/12 or any mix of 4 and 8 selects index 3,
            // and 16/16 selects index 4. Other pairs keep the passphrase layout but leave the
            // selected index as it was.
            if (vAuthMode < 0)
            {
                return;
            }
            if (vEncryptType < 0)
            {
                return;
            }
            int mAuthMode = vAuthMode;
            int mEncryptType = vEncryptType;
            // For WEP the type stays hidden with index 1 behind it, and vIndex picks the key
            // index. Window_Loaded passes WepIndex - 1; other callers get 0. Grid rows are not
            // moved here.
            if ((3 == mEncryptType && 0 == mAuthMode) ||
                (3 == mEncryptType && 1 == mAuthMode))
            {
                WepIndexBox.Visibility = Visibility.Hidden;
                WepInexLabel.Visibility = Visibility.Hidden;
                SecurityTypeLabel.Visibility = Visibility.Hidden;
                SecurityType.Visibility = Visibility.Hidden;
                SecurityType.SelectedIndex = 1;
                WepIndexBox.SelectedIndex = vIndex;
                PassBoxLabel.Text = (string)this.FindResource("ResStr_WEPkey");

                PassHideBox.IsEnabled = true;
                PassShowBox.IsEnabled = true;
                chkNin1.IsEnabled = true;

                PassHideBox.MaxLength = 26;
                PassShowBox.MaxLength = 26;

                return;
            }
            //：Open系统方式就是0
            else if (0 == mEncryptType && 0 == mAuthMode)
            {
                //无安全性
                WepIndexBox.Visibility = Visibility.Hidden;
                WepInexLabel.Visibility = Visibility.Hidden;
                SecurityTypeLabel.Visibility = Visibility.Hidden;
                SecurityType.Visibility = Visibility.Hidden;
                Grid.SetRow(PassBoxLabel, 7);
                Grid.SetRow(PassHideBox, 7);
                Grid.SetRow(PassShowBox, 7);
                Grid.SetRow(chkNin1, 7);
                // Open networks lock the key boxes and move the key to row 7. SelectedIndex 0 is
                // what CheckPasswordLength and setConnectByHand read as no security.
                SecurityType.SelectedIndex = 0;

                PassHideBox.IsEnabled = false;
                PassShowBox.IsEnabled = false;
                chkNin1.IsEnabled = false;
                PassBoxLabel.Text = (string)this.FindResource("ResStr_Passphrase");
                SecurityType.IsEnabled = true;

                return;
            }

            // Every remaining pair uses the passphrase layout at row 7 with up to 64 characters.
            WepIndexBox.Visibility = Visibility.Hidden;
            WepInexLabel.Visibility = Visibility.Hidden;
            SecurityTypeLabel.Visibility = Visibility.Hidden;
            SecurityType.Visibility = Visibility.Hidden;
            Grid.SetRow(PassBoxLabel, 7);
            Grid.SetRow(PassHideBox, 7);
            Grid.SetRow(PassShowBox, 7);
            Grid.SetRow(chkNin1, 7);

            PassHideBox.IsEnabled = true;
            PassShowBox.IsEnabled = true;
            chkNin1.IsEnabled = true;

            PassBoxLabel.Text = (string)this.FindResource("ResStr_Passphrase");

            PassHideBox.MaxLength = 64;
            PassShowBox.MaxLength = 64;

            if (8 == mEncryptType && 8 == mAuthMode)
            {
                //WPA-PSK, WPA2-PSK
                SecurityType.SelectedIndex = 2;
            }
            else if ((mEncryptType == 12 && mAuthMode == 12) || (4 == mEncryptType && 4 == mAuthMode) || (4 == mEncryptType && 8 == mAuthMode) || (8 == mEncryptType && 4 == mAuthMode))
            {
                //Mixed Mode PSK
                SecurityType.SelectedIndex = 3;
            }
            // This check is separate from the chain above. 16/16 matches none of that chain's
            // pairs, so index 4 is set only here.
            if (mEncryptType == 16 && mAuthMode == 16)
            {
                SecurityType.SelectedIndex = 4;
            }
        }

        /// <summary>
        /// this method  function (key down handler of the password boxes
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewKeyDownPassWord(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// this method  function (text input handler of the ssid text box
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            String PsK = e.Text;
        }
        /// <summary>
        /// this method  function (text input handler of the password boxes
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInputForPassword(object sender, TextCompositionEventArgs e)
        {
        }
        /// <summary>
        /// this method  function (password is lostfocus 
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PassHideBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// this method  function (Check whether the characters entered in the password password box are correct
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PassHideBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Non-ASCII input is undone by writing PStext back. Setting Password raises this event
            // again with that value, which then passes. For example, if PStext is 'abc' and 'é' is
            // typed, the box returns to 'abc'.
            PasswordBox PassHideBox_Str = sender as PasswordBox;
            if (PassHideBox_Str == null)
            {
                return;
            }

            String PassHideBox_Pwd = PassHideBox_Str.Password;
            bool bFlag = IsAsciiLetter(PassHideBox_Pwd);
            if (!bFlag)
            {
                PassHideBox_Str.Password = ConnectWifiWindow.PStext;
            }
            else
            {
                ConnectWifiWindow.PStext = PassHideBox_Str.Password;
            }
            CheckIsInputEmpty();
        }
        /// <summary>
        /// this method  function (Check whether the characters entered in the password password box are correct
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PassShowBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs the same ASCII check for the visible box, but PStext is not stored here.
            // CheckIsInputEmpty copies it from this box when it gets past its early returns.
            TextBox PassShowBox_Str = sender as TextBox;
            if (PassShowBox_Str == null)
            {
                return;
            }

            String PassShowBox_Pwd = PassShowBox_Str.Text;
            bool bFlag = IsAsciiLetter(PassShowBox_Pwd);
            if (!bFlag)
            {
                PassShowBox_Str.Text = ConnectWifiWindow.PStext;
            }
            CheckIsInputEmpty();
        }
        /// <summary>
        /// Worker-thread scan used in mode 1. It pings the device, asks it for up to ten access
        /// points through Win32.GetApList and rebuilds App.WifiDeviceInfo with exactly ten entries,
        /// unless App.gIsExistAP is set. In every case it then posts UpdateRefresh.
        /// </summary>
        public unsafe void GetWifiApByIP()
        {
            try
            {
                // Percentage reaches 20 before the ping loop and stays there through it. A close
                // during the pings therefore finds 20, which neither aborts the thread nor sets
                // -1.
                Percentage = 10;
                if (Percentage < 0)
                {
                    return;
                }
                int cnt = 10;
                Percentage = 20;

                int ret = 0;
                bool pingstatus=false;
                int retrytime = 0;

                // After the first call, ret is 1 and the device is taken as reachable. On the
                // first call, up to 4 pings run 500 ms apart until one succeeds or App.gIsExistAP
                // turns true, and ret allows 6 list attempts.
                if (bisinit==true)
                {
                    ret = 1;
                    pingstatus = true;
                }
                else
                {
                    ret = 6;
                    while ((pingstatus == false) && (retrytime < 4)&&(App.gIsExistAP==false))
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder("192.168.186.1", 100);
                        pingstatus = Win32.PingV4(sb, 200);
                        Win32.OutputDebugString("PingV4 result");
                        App.WriteMsg(pingstatus.ToString());
                        Thread.Sleep(500);
                        retrytime++;
                    }
                }

                // If no ping succeeded, one attempt is made and GetApList is skipped, so every
                // entry comes out with an empty name. If the ping answers on the second try, up to
                // 6 attempts follow, each with a 1.5 s sleep, ending early once entry 0 has a
                // name.
                if (pingstatus == false)
                {
                    ret = 1;
                }
                retrytime = 0;
                bisinit = true;
                String ssid = "";
                // With App.gIsExistAP set, the list is left as it is and UpdateRefresh only
                // refreshes the form.
                if (App.gIsExistAP)
                {
                    RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);
                    return;
                }
                // Retries until entry 0 has a name, the attempt count reaches ret, or
                // App.gIsExistAP turns true.
                while (ssid.Length <= 0 && retrytime < ret && App.gIsExistAP == false)
                {
                    System.Text.StringBuilder sSid= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid1= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid2= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid3= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid4= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid5= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid6= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid7= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid8= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder sSid9= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid1= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid2= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid3= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid4= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid5= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid6= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid7= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid8= new System.Text.StringBuilder(128);
                    System.Text.StringBuilder SSid9= new System.Text.StringBuilder(128);
                    byte destine_EncryptType0=0;
                    byte destine_EncryptType1=0;
                    byte destine_EncryptType2=0;
                    byte destine_EncryptType3=0;
                    byte destine_EncryptType4=0;
                    byte destine_EncryptType5=0;
                    byte destine_EncryptType6=0;
                    byte destine_EncryptType7=0;
                    byte destine_EncryptType8=0;
                    byte destine_EncryptType9=0;
                    byte destine_authmode0 = 0;
                    byte destine_authmode1 = 0;
                    byte destine_authmode2 = 0;
                    byte destine_authmode3 = 0;
                    byte destine_authmode4 = 0;
                    byte destine_authmode5 = 0;
                    byte destine_authmode6 = 0;
                    byte destine_authmode7 = 0;
                    byte destine_authmode8 = 0;
                    byte destine_authmode9 = 0;
                    // The ten StringBuilder pairs and byte pairs are output slots for the entries
                    // GetApList fills. They start empty and zero, so a skipped call leaves empty
                    // names.
                    if (pingstatus==true)
                    {
                        Win32.GetApList("192.168.186.1",sSid, SSid, ref destine_EncryptType0, ref destine_authmode0,
                           sSid1, SSid1, ref destine_EncryptType1, ref destine_authmode1,
                           sSid2, SSid2, ref destine_EncryptType2, ref destine_authmode2,
                           sSid3, SSid3, ref destine_EncryptType3, ref destine_authmode3,
                           sSid4, SSid4, ref destine_EncryptType4, ref destine_authmode4,
                           sSid5, SSid5, ref destine_EncryptType5, ref destine_authmode5,
                           sSid6, SSid6, ref destine_EncryptType6, ref destine_authmode6,
                           sSid7, SSid7, ref destine_EncryptType7, ref destine_authmode7,
                           sSid8, SSid8, ref destine_EncryptType8, ref destine_authmode8,
                           sSid9, SSid9, ref destine_EncryptType9, ref destine_authmode9);
                    }
                    // Both arrays are replaced on each attempt, so readers on the UI thread see
                    // the newest arrays.
                    App.WifiIntPtr = new IntPtr[cnt];
                    App.WifiDeviceInfo = new DeviceInfo[cnt];

                    // App.WifiIntPtr gets native buffers, as in GetWifiAp, which the GC does not
                    // move. The list is rebuilt with exactly cnt entries, 10 here, whatever the
                    // device reports.
                    for (int i = 0; i < cnt; i++)
                    {
                        App.WifiIntPtr[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DEV_ACCESS_POINT_ENTRY_INFO)));
                        App.WifiDeviceInfo[i] = new DeviceInfo();
                    }

                    Percentage = 88;
                    Percentage = 90;

                        // Entry k takes the k-th output slots: SSid* becomes SSID and sSid*
                        // becomes OriSSID, and dwIndex is 0 for every entry.
                        App.WifiDeviceInfo[0].SSID = SSid.ToString();
                        App.WifiDeviceInfo[1].SSID = SSid1.ToString();
                        App.WifiDeviceInfo[2].SSID = SSid2.ToString();
                        App.WifiDeviceInfo[3].SSID = SSid3.ToString();
                        App.WifiDeviceInfo[4].SSID = SSid4.ToString();
                        App.WifiDeviceInfo[5].SSID = SSid5.ToString();
                        App.WifiDeviceInfo[6].SSID = SSid6.ToString();
                        App.WifiDeviceInfo[7].SSID = SSid7.ToString();
                        App.WifiDeviceInfo[8].SSID = SSid8.ToString();
                        App.WifiDeviceInfo[9].SSID = SSid9.ToString();

                        App.WifiDeviceInfo[0].OriSSID = sSid.ToString();
                        App.WifiDeviceInfo[1].OriSSID = sSid1.ToString();
                        App.WifiDeviceInfo[2].OriSSID = sSid2.ToString();
                        App.WifiDeviceInfo[3].OriSSID = sSid3.ToString();
                        App.WifiDeviceInfo[4].OriSSID = sSid4.ToString();
                        App.WifiDeviceInfo[5].OriSSID = sSid5.ToString();
                        App.WifiDeviceInfo[6].OriSSID = sSid6.ToString();
                        App.WifiDeviceInfo[7].OriSSID = sSid7.ToString();
                        App.WifiDeviceInfo[8].OriSSID = sSid8.ToString();
                        App.WifiDeviceInfo[9].OriSSID = sSid9.ToString();

                        App.WifiDeviceInfo[0].EncryptType = destine_EncryptType0;
                        App.WifiDeviceInfo[1].EncryptType = destine_EncryptType1;
                        App.WifiDeviceInfo[2].EncryptType = destine_EncryptType2;
                        App.WifiDeviceInfo[3].EncryptType = destine_EncryptType3;
                        App.WifiDeviceInfo[4].EncryptType = destine_EncryptType4;
                        App.WifiDeviceInfo[5].EncryptType = destine_EncryptType5;
                        App.WifiDeviceInfo[6].EncryptType = destine_EncryptType6;
                        App.WifiDeviceInfo[7].EncryptType = destine_EncryptType7;
                        App.WifiDeviceInfo[8].EncryptType = destine_EncryptType8;
                        App.WifiDeviceInfo[9].EncryptType = destine_EncryptType9;

                        App.WifiDeviceInfo[0].AuthMode = destine_EncryptType0;
                        App.WifiDeviceInfo[1].AuthMode = destine_EncryptType1;
                        App.WifiDeviceInfo[2].AuthMode = destine_EncryptType2;
                        App.WifiDeviceInfo[3].AuthMode = destine_EncryptType3;
                        App.WifiDeviceInfo[4].AuthMode = destine_EncryptType4;
                        App.WifiDeviceInfo[5].AuthMode = destine_EncryptType5;
                        App.WifiDeviceInfo[6].AuthMode = destine_EncryptType6;
                        App.WifiDeviceInfo[7].AuthMode = destine_EncryptType7;
                        App.WifiDeviceInfo[8].AuthMode = destine_EncryptType8;
                        App.WifiDeviceInfo[9].AuthMode = destine_EncryptType9;

                        App.WifiDeviceInfo[0].dwIndex = 0;
                        App.WifiDeviceInfo[1].dwIndex = 0;
                        App.WifiDeviceInfo[2].dwIndex = 0;
                        App.WifiDeviceInfo[3].dwIndex = 0;
                        App.WifiDeviceInfo[4].dwIndex = 0;
                        App.WifiDeviceInfo[5].dwIndex = 0;
                        App.WifiDeviceInfo[6].dwIndex = 0;
                        App.WifiDeviceInfo[7].dwIndex = 0;
                        App.WifiDeviceInfo[8].dwIndex = 0;
                        App.WifiDeviceInfo[9].dwIndex = 0;
                        Thread.Sleep(1500);
                        ssid = App.WifiDeviceInfo[0].SSID;
                        retrytime++;
                        Win32.OutputDebugString("get AP info");
                        App.WriteMsg(ret.ToString());
                        App.WriteMsg(retrytime.ToString());
                    }
               
                // UpdateRefresh is queued on the window's dispatcher at SystemIdle, after pending
                // UI work, because this method runs on SearchWifihread.
                RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);
            }
            catch (Exception ex)
            {
                Trace.output("GetWifiAp: --> " + ex.Message);
            }
        }
        /// <summary>
        /// this method  function (search wifiap  and get all the list information and save in DEV_ACCESS_POINT_ENTRY_INFO
        /// </summary> 
        public unsafe void GetWifiAp()
        {
            // Mode 1 scans through GetWifiApByIP instead.
            if (App.gwifisettingmodel == 1)
            {
                GetWifiApByIP();
                return;
            }
            try
            {
                Percentage = 10;
                if (Percentage < 0)
                {
                    return;
                }

                // A negative count clears the list, and UpdateRefresh then switches the form to
                // manual entry.
                int cnt = Win32.GetSSIDCount();

                if (cnt < 0)
                {
                    App.WifiDeviceInfo = null;

                    RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);
                    return;
                }
                
                // Catches a close that set Percentage to -1 while GetSSIDCount ran.
                if (Percentage < 0)
                {
                    return;
                }
                Percentage = 20;
                
                // One native buffer per counted network for GetDevAccessInfoByThread to fill.
                // ReleaseAccessInfo is given the same array afterwards.
                App.WifiIntPtr = new IntPtr[cnt];
                App.WifiDeviceInfo = new DeviceInfo[cnt];

                for (int i = 0; i < cnt; i++)
                {
                    App.WifiIntPtr[i] = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DEV_ACCESS_POINT_ENTRY_INFO)));
                    App.WifiDeviceInfo[i] = new DeviceInfo();
                }

                Percentage = 88;
                // While this is true, the close handlers signal Win32.setEventTrue rather than
                // touching the thread. The log text ties -1 to that stop and -2 to the device
                // being unplugged. Both results clear the list and still post UpdateRefresh.
                IsFindSsidTrue = true;
                int ret =  Win32.GetDevAccessInfoByThread(App.WifiIntPtr, ref cnt);
                if (-2 == ret)
                {
                    App.WriteMsg(" ------connectwifi window.xaml.cs ----- No usb for pulling usb out! when  finding ssid  ");
                    App.WifiDeviceInfo = null;

                    RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);

                    return;
                }
                else if (-1 == ret)
                {
                    App.WriteMsg("Thread of getwifiAp fail for stop finding ssid when close window! ");
                    App.WifiDeviceInfo = null;

                    RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);

                    return;
                }
				
                Percentage = 90;
                IsFindSsidTrue = false;
                // cnt is passed by ref and may be changed by the call, so entries are read for the
                // returned count.
                if (cnt != -1)
                {
                    for (int i = 0; i < cnt; i++)
                    {
                        DEV_ACCESS_POINT_ENTRY_INFO info = (DEV_ACCESS_POINT_ENTRY_INFO)Marshal.PtrToStructure(App.WifiIntPtr[i], typeof(DEV_ACCESS_POINT_ENTRY_INFO));
                        // The byte at index 33 is zeroed before decoding, and trailing zero bytes
                        // are trimmed from both strings.
                        info.cSSID[33] = 0;

                        // The same bytes are decoded twice: as UTF-8 for the SSID shown in the
                        // list, and with Encoding.Default for OriSSID.
                        String ssid1 = System.Text.Encoding.Default.GetString(info.cSSID);
                        String ssid2 = System.Text.Encoding.UTF8.GetString(info.cSSID);
                        App.WifiDeviceInfo[i].SSID = ssid2.TrimEnd('\0');
                        App.WifiDeviceInfo[i].OriSSID = ssid1.TrimEnd('\0');
                        App.WifiDeviceInfo[i].dwIndex = info.dwIndex;
                        App.WifiDeviceInfo[i].AuthMode = info.AuthMode;
                        App.WifiDeviceInfo[i].EncryptType = info.EncryptType;
                        App.WifiDeviceInfo[i].Quality = info.Quality;
                    }
                }
                Win32.ReleaseAccessInfo(App.WifiIntPtr, cnt);
                RefreshBtn.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, (System.Action<Boolean>)(UpdateRefresh), false);
            }
            catch (Exception e)
            {
                Trace.output("GetWifiAp: --> " + e.Message);
            }
        }
        /// <summary>
        /// this method  function (Is selected to the wifiap of ssidbox
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectItemChangedForSSidBox(object sender, SelectionChangedEventArgs e)
        {
            // The handler can fire before Window_Loaded resolves SSidTextBox; it then does
            // nothing.
            if (SSidBox == null || SSidTextBox == null)
            {
                return;
            }
            // Index -1 comes from clearing the selection further down and is swallowed here.
            if (SSidBox.SelectedIndex < 0)
            {
                e.Handled = true;
                return;
            }
            // Coming from a typed SSID, the key is dropped, the prompt type removed and the list
            // name copied in. Coming from another listed network, the key is kept only if the name
            // is unchanged, and the name is copied only if it is longer than one character.
            if (IsSelected == false)
            {
                ClearPassBox();
                if (6 == SecurityType.Items.Count)
                {
                    SecurityType.Items.RemoveAt(0);
                }
                if (App.WifiDeviceInfo!=null)
                    SSidTextBox.Text = App.WifiDeviceInfo[SSidBox.SelectedIndex].SSID;
            }
            else if (App.WifiDeviceInfo!=null)
            {
                if (SSidTextBox.Text.Equals(App.WifiDeviceInfo[SSidBox.SelectedIndex].SSID) == false)
                {
                    ClearPassBox();
                }
                if(App.WifiDeviceInfo[SSidBox.SelectedIndex].SSID.Length > 1)
                    SSidTextBox.Text = App.WifiDeviceInfo[SSidBox.SelectedIndex].SSID;
            }
            // Marked as a listed network after the name is written.
            IsSelected = true;
            SetSecurityTypeForSelectedSsidSecond(SSidBox.SelectedIndex);
            CheckIsInputEmpty();
            try
            {
                if (App.WifiDeviceInfo == null)
                {
                    return;
                }
                if (SSidBox.SelectedIndex < 0 || SSidBox.SelectedIndex >= App.WifiDeviceInfo.Length)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
            int mFlag = App.WifiDeviceInfo[SSidBox.SelectedIndex].AuthMode;
            int mFlag2 = App.WifiDeviceInfo[SSidBox.SelectedIndex].EncryptType;
            // Open networks, with both values 0, need no key, so Next is enabled directly.
            if (0 == mFlag && 0 == mFlag2)
            {
                OKButton.IsEnabled = true;
            }

            // The index is handed to ProcessBarWindowWifiCheck, then the selection is cleared. WPF
            // raises no change when the selected item is picked again, so clearing lets a repeated
            // pick run this handler. The re-entry with -1 returns at the check above.
            ProcessBarWindowWifiCheck.WifiIndexConnected = SSidBox.SelectedIndex;
            SSidBox.SelectedItem = null;

            WlanProfileInfoClass tWlanInfo = new WlanProfileInfoClass();
            // A saved key is filled in only when the stored profile names this same SSID.
            if (ProcessBarWindowWifiCheck.GetWifiApPasswords(ref tWlanInfo))
            {
                if (SSidTextBox.Text.Equals(tWlanInfo.strSSIDName))
                {
                    if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
                    {
                        PassShowBox.Text = tWlanInfo.strKeyMaterial;
                    }
                    else
                    {
                        PassHideBox.Password = tWlanInfo.strKeyMaterial;
                    }
                }
            }
        }
        /// <summary>
        /// this method  function ( RefreshBtnClick method 
        /// </summary>
        private void RefreshBtnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshApList();
            }
            catch (Exception ex)
            {
                Trace.output("ConnectWifiWindow.xaml.cs:  RefreshBtnClick --> " + ex.Message);
            }
        }
        /// <summary>
        /// this method  function (refresh the wifiapwifilist
        /// </summary>
        void RefreshApList()
        {
            // IsRefresh blocks a second scan while one runs; UpdateRefresh clears it.
            if (RefreshBtn.IsRefresh)
            {
                return;
            }
            RefreshBtn.IsRefresh = true;
            // Inputs and navigation stay locked until UpdateRefresh. It re-enables the list, type,
            // WEP index, Skip and Back, while the key boxes and Next come back through the
            // selection handlers and CheckIsInputEmpty.
            SSidBox.IsEnabled = false;
            PassHideBox.IsEnabled = false;
            PassShowBox.IsEnabled = false;
            chkNin1.IsEnabled = false;
            WepIndexBox.IsEnabled = false;
            SecurityType.IsEnabled = false;
            SkipButton.IsEnabled = false;
            btnBack.IsEnabled = false;
            if (OKButton.IsEnabled)
            {
                OKButton.IsEnabled = false;
            }
            // The scan runs on a new thread, which reaches the controls only through UpdateRefresh
            // posted to the dispatcher.
            SearchWifihread = new Thread(new ThreadStart(GetWifiAp));
            SearchWifihread.Start();
        }
        /// <summary>
        /// this method  function ( Update refresh method 
        /// </summary>
        private void UpdateRefresh(Boolean vState)
        {
            // The key box is returned to hidden mode first, carrying the visible text over.
            if (chkNin1.IsChecked == true && (bool)chkNin1.IsChecked)
            {
                chkNin1.IsChecked = false;
                PassShowBox.Visibility = Visibility.Hidden;
                PassHideBox.Visibility = Visibility.Visible;
                PassHideBox.Password = PassShowBox.Text;
            }
            RefreshBtn.IsRefresh = false;
            SSidBox.IsEnabled = true;
            WepIndexBox.IsEnabled = true;
            SecurityType.IsEnabled = true;
            SkipButton.IsEnabled = true;
            btnBack.IsEnabled = true;
            if (SSidBox.Items.Count != 0)
            {
                SSidBox.Items.Clear();
            }
            // Entries with an empty SSID get a hidden combo item, so item indices stay those of
            // App.WifiDeviceInfo.
            if (App.WifiDeviceInfo != null)
            {
                for (int i = 0; i < App.WifiDeviceInfo.Length; i++)
                {
                    ComboBoxItem comboBoxItem = new ComboBoxItem();
                    if (App.WifiDeviceInfo[i].SSID.Length > 0)
                    {
                        comboBoxItem.Content = App.WifiDeviceInfo[i].SSID.Trim();
                        comboBoxItem.Width = SSidBox.Width;
                    }
                    else
                    {
                        comboBoxItem.Visibility = Visibility.Collapsed;
                    }
                    SSidBox.Items.Add(comboBoxItem);
                }
                SetHeightForSsidDropPanel();
            }
            else
            {
                // With no list, the SSID and key are cleared and manual entry is set up with the
                // prompt first, inserted at most once.
                SSidTextBox.Text = "";
                SetHeightForSsidDropPanel();
                ClearPassBox();
                ComboBoxItem tItem = null;
                if (SecurityType.Items.Count < 6)
                {
                    tItem = new ComboBoxItem();
                    tItem.Content = (string)this.FindResource("ResStr_Choose_an_option");
                    
                    SecurityType.Items.Insert(0, tItem);
                }

                SecurityType.SelectedIndex = 0;
                SetSecurityTypeForByHand();
            }

            // Mode 1 selects the entry named App.gstrSSIDName and falls back to index 0. Otherwise
            // the entry matching the stored profile is selected: index 0 if there is no profile,
            // and nothing if a profile matches no entry, since clearing the items reset the
            // selection.
            if (App.gwifisettingmodel == 1)
            {
                SSidBox.SelectedIndex = 0;
                for (int i = 0; App.WifiDeviceInfo != null && i < App.WifiDeviceInfo.Length; i++)
                {
                    if(App.gstrSSIDName.Equals(App.WifiDeviceInfo[i].SSID.Trim()))
                    {
                        SSidBox.SelectedIndex = i;
                        App.WriteMsg(App.WifiDeviceInfo[i].SSID.Trim());
                        break;
                    }
                }

            }
            else
            {
                WlanProfileInfoClass tWlanInfo = new WlanProfileInfoClass();
                if (ProcessBarWindowWifiCheck.GetWifiApPasswords(ref tWlanInfo))
                {
                    if (App.WifiDeviceInfo != null)
                    {
                        for (int i = 0; i < App.WifiDeviceInfo.Length; i++)
                        {
                            if (tWlanInfo.strSSIDName.Equals(App.WifiDeviceInfo[i].SSID.Trim()))
                            {
                                SSidBox.SelectedIndex = i;

                                App.WriteMsg(App.WifiDeviceInfo[i].SSID.Trim());
                                break;
                            }
                        }
                    }
                }
                else
                {
                    SSidBox.SelectedIndex = 0;
                }
            }

            // Next is checked again only if it is still off, because a selection handler may
            // already have enabled it.
            if (OKButton.IsEnabled == false)
            {
                CheckIsInputEmpty();
            }
        }

        /// <summary>
        /// this method  function ( close device ,close flow and exit windows function 
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Stops a running scan before closing. During the native search the wait is signalled.
            // Otherwise a thread at 90 or above is aborted and joined, and one below 20 gets
            // Percentage -1 so that GetWifiAp returns at its next check. Between those marks the
            // thread is left to finish.
            if (IsFindSsidTrue == true)
            {
                Win32.setEventTrue();
            }
            else if (SearchWifihread != null && SearchWifihread.IsAlive)
            {
                if (Percentage >= 90)
                {
                    SearchWifihread.Abort();
                    SearchWifihread.Join();
                }
                if (Percentage < 20)
                {
                    Percentage = -1;
                }
            }
            // Result NO; setting DialogResult closes the window without the cancel question.
            Result = ResultType.NO;
            DialogResult = true;
        }
        /// <summary>
        /// this method  function ( close device ,close flow and back the prist page
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Same scan stop as ExitButton_Click, followed by Result BACK.
            if (IsFindSsidTrue == true)
            {
                Win32.setEventTrue();
            }
            else if (SearchWifihread != null && SearchWifihread.IsAlive)
            {
                if (Percentage >= 90)
                {
                    SearchWifihread.Abort();
                    SearchWifihread.Join();
                }
                if (Percentage < 20)
                {
                    Percentage = -1;
                }
            }
            Result = ResultType.BACK;
            Win32.OutputDebugString(" BAck");
            DialogResult = true;
        }
        /// <summary>
        /// this method  function ( close device ,close flow and skip the next page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkipButton_Click(object sender, RoutedEventArgs e)
        {
            // The scan is stopped even if the user then declines the confirmation below.
            if (IsFindSsidTrue == true)
            {
                Win32.setEventTrue();
            }
            else if (SearchWifihread != null && SearchWifihread.IsAlive)
            {
                if (Percentage >= 90)
                {
                    SearchWifihread.Abort();
                    SearchWifihread.Join();
                }
                if (Percentage < 20)
                {
                    Percentage = -1;
                }
            }
            // Only Yes closes with Result SKIP; otherwise the dialog stays open.
            if (Controls.MessageBoxExResult.Yes == Controls.MessageBoxEx.Show(Controls.MessageBoxExStyle.OKCancel, this, (string)this.FindResource("ResStr_WifiInstallUSB"), (string)this.FindResource("ResStr_PrinterInstallation")))
            {
                Result = ResultType.SKIP;
                DialogResult = true;
            }
            
        }

        /// <summary>
        /// this method  function ( stop the search for networks when the window is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Repeats the scan stop, so a search is also stopped when the window closes by any
            // other path.
            if (IsFindSsidTrue == true)
            {
                Win32.setEventTrue();
            }
            else if (SearchWifihread != null && SearchWifihread.IsAlive)
            {
                if (Percentage >= 90)
                {
                    SearchWifihread.Abort();
                    SearchWifihread.Join();
                }
                if (Percentage < 20)
                {
                    Percentage = -1;
                }
            }
        }
        /// <summary>
        /// this method closes the ssid drop down when the ssid text box gets the focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SSidTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the text box closes an open drop-down.
            if (SSidBox.IsDropDownOpen)
            {
                SSidBox.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// this method  function ( ask for confirmation when the window is closed without a result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after a button set it. Any other close leaves it false or
            // null and asks first, and No cancels the close.
            if (this.DialogResult == false || this.DialogResult == null)
            {
                if (Installer.Controls.MessageBoxExResult.Yes == Installer.Controls.MessageBoxEx.Show(Installer.Controls.MessageBoxExStyle.YesNo, this, (string)this.FindResource("ResStr_Are_you_sure_you_want_to_cancel_the_installation"), (string)this.FindResource("ResStr_Waring")))
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// method is use to check that the text holds only ascii characters
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static bool IsAsciiLetter(string strText)
        {
            // Both key boxes use this check to reject non-ASCII input.
            bool isLetter = true;

            foreach (char ch in strText)
            {
                // Characters up to U+007F pass, and anything from U+0080 up fails. An empty
                // string returns true.
                if (ch > 127)
                {
                    isLetter = false;
                    break;
                }
            }
            return isLetter;
        }
    }
}
