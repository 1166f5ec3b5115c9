using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Net.Sockets;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Installer;

namespace VOP
{
    /// <summary>
    ///     Interaction logic for TcpipViewAlpha.xaml
    /// </summary>
    public partial class TcpipViewAlpha : UserControl
    {
        #region members

        /// <summary>
        /// False means pbPwd holds only the asterisk placeholder for the stored key, so
        /// GetUIValuesSecure sends wifiSettingSecure.m_pwd unchanged. handler_password_changed sets
        /// it true once the box holds anything other than asterisks, and selecting a different
        /// network also sets it. SetUIValuesSecure and choosing the stored network reset it to
        /// false.
        /// </summary>
        bool m_bPasswordChanged = false;

        //TCP IP
        public bool m_is_init;

        /// <summary>
        /// Last AP list whose CmdResult was 0, kept by cbo_ssid_refresh. GetUIValuesSecure reads
        /// the SSID to send from its SsidList at the position stored in the selected item's
        /// DataContext, so it must stay in step with the items in cboWiFiName.
        /// </summary>
        private ApListRecord g_rec;

        #endregion

        public TcpipViewAlpha()
        {
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Loaded handler of the plain-string Wi-Fi variant. The wired panel is collapsed when
        /// common.HasNoWiredLAN reports none for the selected printer, otherwise shown and filled
        /// by init_config. For Wi-Fi models the network panel is filled by LoadWifiView only when
        /// App.gHWExecute is false, and the Wi-Fi IP panel is always shown and filled. Unlike
        /// OnLoadedTcpipViewSecure it registers no toast elements, does not call OnStatusUpdate and
        /// leaves borderWiFi visibility as it was for non-Wi-Fi models.
        /// </summary>
        private void OnLoadedTcpipView(object sender, RoutedEventArgs e)
        {
            if (common.HasNoWiredLAN(m_MainWin.winFileSelectionPage.m_selectedPrinter))
            {
                borderWired.Visibility = Visibility.Collapsed;
            }
            else
            {
                borderWired.Visibility = Visibility.Visible;
                init_config();
            }

            // m_MainWin falls back to Application.Current.MainWindow when no window was assigned,
            // so this works before the property is set.
            if (m_MainWin.winFileSelectionPage.m_isWiFiModel)
            {
                if (App.gHWExecute)
                {
                    borderWiFi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    borderWiFi.Visibility = Visibility.Visible;
                    LoadWifiView();
                }

                borderWiFiIP.Visibility = Visibility.Visible;
                init_config_wifi();
            }
            else
            {
                borderWiFiIP.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Loaded handler of the secure variant. It makes the same panel choices as
        /// OnLoadedTcpipView, registers the toast elements between the wired and Wi-Fi setup, loads
        /// the network list through LoadWifiViewSecure, collapses both Wi-Fi panels for non-Wi-Fi
        /// models, and ends with OnStatusUpdate so the enabled state matches m_currentStatus, which
        /// starts as EnumStatus.Offline until PassStatus reports something else.
        /// </summary>
        private void OnLoadedTcpipViewSecure(object sender, RoutedEventArgs e)
        {
            if (common.HasNoWiredLAN(m_MainWin.winFileSelectionPage.m_selectedPrinter))
            {
                borderWired.Visibility = Visibility.Collapsed;
            }
            else
            {
                borderWired.Visibility = Visibility.Visible;
                init_config();
            }
            // Runs on every Loaded event, so each time the control is loaded the same controls are
            // passed again to AddObserveElement on both helpers.
            init_toast_helper();

            // Wi-Fi panels are only meaningful for Wi-Fi models; for other printers both are
            // collapsed below and init_config_wifi is never called, so the Wi-Fi validity flags
            // keep their initial true values.
            if (m_MainWin.winFileSelectionPage.m_isWiFiModel)
            {
                if (App.gHWExecute)
                {
                    borderWiFi.Visibility = Visibility.Collapsed;
                }
                else
                {
                    borderWiFi.Visibility = Visibility.Visible;
                    LoadWifiViewSecure();
                }

                borderWiFiIP.Visibility = Visibility.Visible;
                init_config_wifi();
            }
            else
            {
                borderWiFiIP.Visibility = Visibility.Collapsed;
                borderWiFi.Visibility = Visibility.Collapsed;
            }

            // Called after both init methods so the panel and Apply state reflect the current
            // status and the validity flags, which init does not change.
            OnStatusUpdate();
        }

        /// <summary>
        /// Registers the same 24 input controls with two toast helpers, one whose text says actions
        /// are disabled because the printer is offline and one for a printer outside the local
        /// network. OnMouseLeftButtonUp decides which helper receives a click, using the same
        /// conditions OnStatusUpdate uses to disable the panels. TryFindResource yields null when a
        /// resource key is missing, so ToastText can be null.
        /// </summary>
        void init_toast_helper()
        {
            m_OfflineDisabledToastHelper.ToastText = this.TryFindResource("ResStr_toast_action_disabled_due_to_printer_offline") as string;
            m_OfflineDisabledToastHelper.AddObserveElement(cboWiFiName);
            m_OfflineDisabledToastHelper.AddObserveElement(pbPwd);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_ip);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dhcp);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_static);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_mask);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_gate);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dns_auto);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dns_manual);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_dns);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_ip_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dhcp_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_static_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_mask_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_gate_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dns_auto_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(rdbtn_dns_manual_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(tb_dns_wifi);
            m_OfflineDisabledToastHelper.AddObserveElement(btnApply);
            m_OfflineDisabledToastHelper.AddObserveElement(cboEncrytion);
            m_OfflineDisabledToastHelper.AddObserveElement(wepKey0);
            m_OfflineDisabledToastHelper.AddObserveElement(wepKey1);
            m_OfflineDisabledToastHelper.AddObserveElement(wepKey2);
            m_OfflineDisabledToastHelper.AddObserveElement(wepKey3);

            // The second helper gets the same control list; only its text differs.
            m_CloudDisabledToastHelper.ToastText = this.TryFindResource("ResStr_toast_action_disabled_due_to_printer_not_in_local_network") as string;
            m_CloudDisabledToastHelper.AddObserveElement(cboWiFiName);
            m_CloudDisabledToastHelper.AddObserveElement(pbPwd);
            m_CloudDisabledToastHelper.AddObserveElement(tb_ip);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dhcp);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_static);
            m_CloudDisabledToastHelper.AddObserveElement(tb_mask);
            m_CloudDisabledToastHelper.AddObserveElement(tb_gate);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dns_auto);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dns_manual);
            m_CloudDisabledToastHelper.AddObserveElement(tb_dns);
            m_CloudDisabledToastHelper.AddObserveElement(tb_ip_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dhcp_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_static_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(tb_mask_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(tb_gate_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dns_auto_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(rdbtn_dns_manual_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(tb_dns_wifi);
            m_CloudDisabledToastHelper.AddObserveElement(btnApply);
            m_CloudDisabledToastHelper.AddObserveElement(cboEncrytion);
            m_CloudDisabledToastHelper.AddObserveElement(wepKey0);
            m_CloudDisabledToastHelper.AddObserveElement(wepKey1);
            m_CloudDisabledToastHelper.AddObserveElement(wepKey2);
            m_CloudDisabledToastHelper.AddObserveElement(wepKey3);
        }

        public void init_config(bool _bDisplayProgressBar = true)
        {
            // Set true on every call; nothing shown here clears it.
            m_is_init = true;

            // Defaults used when the printer gives no usable record: version 0, address mode 3
            // (which the DHCP radio treats as DHCP) and every octet zero, so the boxes read
            // 0.0.0.0.
            TcpIpSetting.m_mode_ipversion = 0;
            TcpIpSetting.m_mode_ipaddress = 3;
            TcpIpSetting.m_ip0 = 0; TcpIpSetting.m_ip1 = 0; TcpIpSetting.m_ip2 = 0; TcpIpSetting.m_ip3 = 0;
            TcpIpSetting.m_mask0 = 0; TcpIpSetting.m_mask1 = 0; TcpIpSetting.m_mask2 = 0; TcpIpSetting.m_mask3 = 0;
            TcpIpSetting.m_gate0 = 0; TcpIpSetting.m_gate1 = 0; TcpIpSetting.m_gate2 = 0; TcpIpSetting.m_gate3 = 0;

            IpInfoRecord rec = null;
            // The worker is given the hosting window, found with Window.GetWindow, which is null
            // when the control is not yet in a window.
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));

            string printName = ((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            m_printerName = printName;
            if (_bDisplayProgressBar)
            {
                // InvokeMethod fills rec by reference; its bool result is not checked here, so
                // only the null and CmdResult tests below decide whether the record is used.
                asyncWorker.InvokeMethod(printName, ref rec, DllMethodType.GetIpInfoPlus, this);
            }
            else
            {
                // Direct call for callers that refresh without a progress display.
                rec = asyncWorker.GetIpInfoPlus(printName);
            }

            // Only a record with CmdResult 0 updates the cache; any other value keeps the zero
            // defaults and mode 3.
            if (rec != null && 0 == rec.CmdResult)
            {
                Byte[] arrTmp = rec.Ip.GetAddressBytes();
                TcpIpSetting.m_ip0 = arrTmp[0]; TcpIpSetting.m_ip1 = arrTmp[1]; TcpIpSetting.m_ip2 = arrTmp[2]; TcpIpSetting.m_ip3 = arrTmp[3];
                arrTmp = rec.Mask.GetAddressBytes();
                TcpIpSetting.m_mask0 = arrTmp[0]; TcpIpSetting.m_mask1 = arrTmp[1]; TcpIpSetting.m_mask2 = arrTmp[2]; TcpIpSetting.m_mask3 = arrTmp[3];
                arrTmp = rec.Gate.GetAddressBytes();
                TcpIpSetting.m_gate0 = arrTmp[0]; TcpIpSetting.m_gate1 = arrTmp[1]; TcpIpSetting.m_gate2 = arrTmp[2]; TcpIpSetting.m_gate3 = arrTmp[3];

                TcpIpSetting.m_mode_ipversion = rec.IpVersion;
                TcpIpSetting.m_mode_ipaddress = (byte)rec.IpAddressMode;
            }

            string sIP = "";
            string sSubmask = "";
            string sGate = "";

            sIP += TcpIpSetting.m_ip0.ToString(); sIP += "."; sIP += TcpIpSetting.m_ip1.ToString(); sIP += "."; sIP += TcpIpSetting.m_ip2.ToString(); sIP += "."; sIP += TcpIpSetting.m_ip3.ToString();
            sSubmask += TcpIpSetting.m_mask0.ToString(); sSubmask += "."; sSubmask += TcpIpSetting.m_mask1.ToString(); sSubmask += "."; sSubmask += TcpIpSetting.m_mask2.ToString(); sSubmask += "."; sSubmask += TcpIpSetting.m_mask3.ToString();
            sGate += TcpIpSetting.m_gate0.ToString(); sGate += "."; sGate += TcpIpSetting.m_gate1.ToString(); sGate += "."; sGate += TcpIpSetting.m_gate2.ToString(); sGate += "."; sGate += TcpIpSetting.m_gate3.ToString();

            tb_ip.Text = sIP;
            tb_mask.Text = sSubmask;
            tb_gate.Text = sGate;

            // DNS and UseManual are taken from any non-null record, even one whose CmdResult was
            // not 0.
            if (rec != null && rec.DNS != null)
            {
                tb_dns.Text = rec.DNS.ToString();
            }
            else
            {
                tb_dns.Text = "0.0.0.0";
            }
            
            // DHCP is checked exactly when the mode byte is 3; any other value, including 4,
            // selects static. Both comparisons produce a plain bool, so the negation never yields
            // null.
            rdbtn_dhcp.IsChecked = (3 == TcpIpSetting.m_mode_ipaddress);
            rdbtn_static.IsChecked = !rdbtn_dhcp.IsChecked;

            if (rec != null)
            {
                // UseManual 0 means automatic DNS; any other value selects manual DNS.
                rdbtn_dns_auto.IsChecked = (0 == rec.UseManual);
            }
            else
            {
                rdbtn_dns_auto.IsChecked = true;
            }
            
            rdbtn_dns_manual.IsChecked = !rdbtn_dns_auto.IsChecked;



            // Same enabling rule btn_click applies when the user switches radio buttons: DHCP
            // disables IP, gateway and mask, automatic DNS disables the DNS box.
            if (rdbtn_dhcp.IsChecked == true)
            {
                tb_ip.IsEnabled = false;
                tb_gate.IsEnabled = false;
                tb_mask.IsEnabled = false;
            }
            else
            {
                tb_ip.IsEnabled = true;
                tb_gate.IsEnabled = true;
                tb_mask.IsEnabled = true;
            }

            if (rdbtn_dns_auto.IsChecked == true)
            {
                tb_dns.IsEnabled = false;
            }
            else
            {
                tb_dns.IsEnabled = true;
            }
        }

        /// <summary>
        /// Wi-Fi counterpart of init_config, working on TcpIpSetting_wifi, the _wifi text boxes and
        /// radio buttons and the GetIpInfoPlus_wifi call. It follows the same rules for failed or
        /// null records but does not touch m_is_init.
        /// </summary>
        public void init_config_wifi(bool _bDisplayProgressBar = true)
        {
            TcpIpSetting_wifi.m_mode_ipversion = 0;
            TcpIpSetting_wifi.m_mode_ipaddress = 3;
            TcpIpSetting_wifi.m_ip0 = 0; TcpIpSetting_wifi.m_ip1 = 0; TcpIpSetting_wifi.m_ip2 = 0; TcpIpSetting_wifi.m_ip3 = 0;
            TcpIpSetting_wifi.m_mask0 = 0; TcpIpSetting_wifi.m_mask1 = 0; TcpIpSetting_wifi.m_mask2 = 0; TcpIpSetting_wifi.m_mask3 = 0;
            TcpIpSetting_wifi.m_gate0 = 0; TcpIpSetting_wifi.m_gate1 = 0; TcpIpSetting_wifi.m_gate2 = 0; TcpIpSetting_wifi.m_gate3 = 0;

            string printName = ((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
            // Stored before the call so the fetch below can use m_printerName.
            m_printerName = printName;

            IpInfoRecord rec = null;            
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
            if (_bDisplayProgressBar)
            {
                // The bool from InvokeMethod is ignored here too; a null rec leaves the defaults.
                asyncWorker.InvokeMethod(m_printerName, ref rec, DllMethodType.GetIpInfoPlus_wifi, this);
            }
            else
            {
                rec = asyncWorker.GetIpInfoPlus_wifi(m_printerName);
            }

            // As for wired settings, only CmdResult 0 updates the cache.
            if (rec != null && 0 == rec.CmdResult) 
            {
                Byte[] arrTmp = rec.Ip.GetAddressBytes();
                TcpIpSetting_wifi.m_ip0 = arrTmp[0]; TcpIpSetting_wifi.m_ip1 = arrTmp[1]; TcpIpSetting_wifi.m_ip2 = arrTmp[2]; TcpIpSetting_wifi.m_ip3 = arrTmp[3];
                arrTmp = rec.Mask.GetAddressBytes();
                TcpIpSetting_wifi.m_mask0 = arrTmp[0]; TcpIpSetting_wifi.m_mask1 = arrTmp[1]; TcpIpSetting_wifi.m_mask2 = arrTmp[2]; TcpIpSetting_wifi.m_mask3 = arrTmp[3];
                arrTmp = rec.Gate.GetAddressBytes();
                TcpIpSetting_wifi.m_gate0 = arrTmp[0]; TcpIpSetting_wifi.m_gate1 = arrTmp[1]; TcpIpSetting_wifi.m_gate2 = arrTmp[2]; TcpIpSetting_wifi.m_gate3 = arrTmp[3];

                TcpIpSetting_wifi.m_mode_ipversion = rec.IpVersion;
                TcpIpSetting_wifi.m_mode_ipaddress = (byte)rec.IpAddressMode;
            }

            string sIP = "";
            string sSubmask = "";
            string sGate = "";

            sIP += TcpIpSetting_wifi.m_ip0.ToString(); sIP += "."; sIP += TcpIpSetting_wifi.m_ip1.ToString(); sIP += "."; sIP += TcpIpSetting_wifi.m_ip2.ToString(); sIP += "."; sIP += TcpIpSetting_wifi.m_ip3.ToString();
            sSubmask += TcpIpSetting_wifi.m_mask0.ToString(); sSubmask += "."; sSubmask += TcpIpSetting_wifi.m_mask1.ToString(); sSubmask += "."; sSubmask += TcpIpSetting_wifi.m_mask2.ToString(); sSubmask += "."; sSubmask += TcpIpSetting_wifi.m_mask3.ToString();
            sGate += TcpIpSetting_wifi.m_gate0.ToString(); sGate += "."; sGate += TcpIpSetting_wifi.m_gate1.ToString(); sGate += "."; sGate += TcpIpSetting_wifi.m_gate2.ToString(); sGate += "."; sGate += TcpIpSetting_wifi.m_gate3.ToString();

            tb_ip_wifi.Text = sIP;
            tb_mask_wifi.Text = sSubmask;
            tb_gate_wifi.Text = sGate;

            // DNS is shown from any non-null record regardless of CmdResult.
            if (rec != null && rec.DNS != null)
            {
                tb_dns_wifi.Text = rec.DNS.ToString();
            }
            else
            {
                tb_dns_wifi.Text = "0.0.0.0";
            }

            // Mode 3 checks DHCP; every other mode byte checks static.
            rdbtn_dhcp_wifi.IsChecked = (3 == TcpIpSetting_wifi.m_mode_ipaddress);
            rdbtn_static_wifi.IsChecked = !rdbtn_dhcp_wifi.IsChecked;

            // A null record defaults to automatic DNS; otherwise UseManual 0 means automatic.
            if (rec != null)
            {
                rdbtn_dns_auto_wifi.IsChecked = (0 == rec.UseManual);
            }
            else
            {
                rdbtn_dns_auto_wifi.IsChecked = true;
            }

            rdbtn_dns_manual_wifi.IsChecked = !rdbtn_dns_auto_wifi.IsChecked;


            if (rdbtn_dhcp_wifi.IsChecked == true)
            {
                tb_ip_wifi.IsEnabled = false;
                tb_gate_wifi.IsEnabled = false;
                tb_mask_wifi.IsEnabled = false;
            }
            else
            {
                tb_ip_wifi.IsEnabled = true;
                tb_gate_wifi.IsEnabled = true;
                tb_mask_wifi.IsEnabled = true;
            }

            if (rdbtn_dns_auto_wifi.IsChecked == true)
            {
                tb_dns_wifi.IsEnabled = false;
            }
            else
            {
                tb_dns_wifi.IsEnabled = true;
            }
        }

        #region Network Advanced
        private static readonly DependencyProperty IPProperty = DependencyProperty.Register("IP", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string IP
        {
            get
            {
                return (string)GetValue(IPProperty);
            }
            set
            {
                SetValue(IPProperty, value);
            }
        }


        private static readonly DependencyProperty IP_wifiProperty = DependencyProperty.Register("IP_wifi", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string IP_wifi
        {
            get
            {
                return (string)GetValue(IP_wifiProperty);
            }
            set
            {
                SetValue(IP_wifiProperty, value);
            }
        }


        private static readonly DependencyProperty GatewayProperty = DependencyProperty.Register("Gateway", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string Gateway
        {
            get
            {
                return (string)GetValue(GatewayProperty);
            }
            set
            {
                SetValue(GatewayProperty, value);
            }
        }

        private static readonly DependencyProperty Gateway_wifiProperty = DependencyProperty.Register("Gateway_wifi", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string Gateway_wifi
        {
            get
            {
                return (string)GetValue(Gateway_wifiProperty);
            }
            set
            {
                SetValue(Gateway_wifiProperty, value);
            }
        }


        private static readonly DependencyProperty SubmaskProperty = DependencyProperty.Register("Submask", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("255.255.255.0", null));

        public string Submask
        {
            get
            {
                return (string)GetValue(SubmaskProperty);
            }
            set
            {
                SetValue(SubmaskProperty, value);
            }
        }

        private static readonly DependencyProperty Submask_wifiProperty = DependencyProperty.Register("Submask_wifi", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("255.255.255.0", null));

        public string Submask_wifi
        {
            get
            {
                return (string)GetValue(Submask_wifiProperty);
            }
            set
            {
                SetValue(Submask_wifiProperty, value);
            }
        }


        private static readonly DependencyProperty DNSProperty = DependencyProperty.Register("DNS", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string DNS
        {
            get
            {
                return (string)GetValue(DNSProperty);
            }
            set
            {
                SetValue(DNSProperty, value);
            }
        }

        private static readonly DependencyProperty DNS_wifiProperty = DependencyProperty.Register("DNS_wifi", typeof(string), typeof(TcpipViewAlpha), new PropertyMetadata("0.0.0.0", null));

        public string DNS_wifi
        {
            get
            {
                return (string)GetValue(DNS_wifiProperty);
            }
            set
            {
                SetValue(DNS_wifiProperty, value);
            }
        }

        /// <summary>
        /// Write-only: both toast helpers receive the same root window, and there is no getter.
        /// </summary>
        public Window ToastRootWindow
        {
            set
            {
                m_OfflineDisabledToastHelper.RootWindow = value;
                m_CloudDisabledToastHelper.RootWindow = value;
            }
        }

        /// <summary>
        /// Last Wi-Fi settings read or successfully sent on the plain-string path; SetUIValues
        /// copies it into the controls.
        /// </summary>
        private WifiSetting wifiSetting = new WifiSetting();
        /// <summary>
        /// Last Wi-Fi settings read or successfully sent on the secure path. Its key is treated as
        /// shifted by one per character: OnClickDisplayPWD and OncboWiFiNameSelectionChanged decode
        /// it before display, and GetUIValuesSecure sends it as it is when the key is unchanged.
        /// </summary>
        private WifiSettingSecure wifiSettingSecure = new WifiSettingSecure();
        /// <summary>
        /// Wired cache filled by init_config and updated by apply after a successful send; apply
        /// also reads its m_mode_ipversion for the outgoing record.
        /// </summary>
        private TCPIPSetting TcpIpSetting = new TCPIPSetting();
        /// <summary>
        /// Latest printer status from PassStatus; OnStatusUpdate, btn_click, handler_text_changed
        /// and OnMouseLeftButtonUp decide from it whether anything may be applied.
        /// </summary>
        private EnumStatus m_currentStatus = EnumStatus.Offline;
        /// <summary>
        /// Per-field validity flags start true so Apply can be enabled before any edit; each one
        /// changes only when handler_text_changed sees its own text box change.
        /// </summary>
        private bool m_bIPValidate = true;
        private bool m_bSubmaskValidate = true;
        private bool m_bGatewayValidate = true;
        private bool m_bDNSValidate = true;
        /// <summary>
        /// Wi-Fi cache, filled by init_config_wifi and updated by apply_wifi_ip.
        /// </summary>
        private TCPIPSetting TcpIpSetting_wifi = new TCPIPSetting();
        private bool m_bIPValidate_wifi = true;
        private bool m_bSubmaskValidate_wifi = true;
        private bool m_bGatewayValidate_wifi = true;
        private bool m_bDNSValidate_wifi = true;

        /// <summary>
        /// Selected printer name as last read by init_config or init_config_wifi.
        /// </summary>
        private string m_printerName = "";

        /// <summary>
        /// One helper per reason for disabling: offline printer, or a gHWExecute run on the
        /// PT_HWCPort port type.
        /// </summary>
        DisabledToastHelper m_OfflineDisabledToastHelper = new DisabledToastHelper();
        DisabledToastHelper m_CloudDisabledToastHelper = new DisabledToastHelper();

        private bool ParseNetworkMask(string strIP, ref byte ip0, ref byte ip1, ref byte ip2, ref byte ip3)
        {
            bool bRet = true;

            IPAddress addr;
            // TryParse leaves addr null when the text is not an address, which makes the result
            // false below.
            IPAddress.TryParse(strIP, out addr);
            if (addr != null)
            {
                if (addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    int v0 = -1;
                    int v1 = -1;
                    int v2 = -1;
                    int v3 = -1;

                    // The canonical dotted form from ToString is split instead of the raw text, so
                    // shorthand that TryParse accepts is checked in its four-part form.
                    string valSubnet = addr.ToString();

                    if (strIP != null && 0 < valSubnet.Length)
                    {
                        string[] vec = valSubnet.Split('.');
                        try
                        {
                            v0 = Convert.ToInt32(vec[0]);
                            v1 = Convert.ToInt32(vec[1]);
                            v2 = Convert.ToInt32(vec[2]);
                            v3 = Convert.ToInt32(vec[3]);

                            // Octets are stored before validation, so a failed mask still leaves
                            // its bytes in the callers' variables.
                            ip0 = (Byte)v0;
                            ip1 = (Byte)v1;
                            ip2 = (Byte)v2;
                            ip3 = (Byte)v3;


                            if (0 > v0 || 0xff < v0 ||
                                0 > v1 || 0xff < v1 ||
                                0 > v2 || 0xff < v2 ||
                                0 > v3 || 0xff < v3)
                            {
                                bRet = false;
                            }
                            else
                            {
                                UInt32 ipTemp32 = (((UInt32)v3) | (((UInt32)v2) << 8) | (((UInt32)v1) << 16) | (((UInt32)v0) << 24));
                                int i;
                                // Scans from the most significant bit; i ends as the count of
                                // leading ones, 24 for 0xFFFFFF00, or 32 when no zero bit exists.
                                for (i = 0; i < 32; ++i)
                                {
                                    if (0 == (ipTemp32 & (0x80000000 >> i)))
                                    {
                                        break;
                                    }
                                }

                                // All 32 bits set means no host part, so the mask is refused;
                                // otherwise every bit from position i on must be clear.
                                if (i < 32)
                                {
                                    for (int j = 0; j < 32 - i; ++j)
                                    {
                                        if (0 != (ipTemp32 & (0x80000000 >> i + j)))
                                        {
                                            bRet = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    bRet = false;
                                }

                            }

                        }
                        catch
                        {
                            bRet = false;
                        }
                    }
                    else
                    {
                        bRet = false;
                    }
                }
            }
            else
            {
                bRet = false;
            }



            return bRet;
        }

        private bool ParseIP(String strIP, ref Byte ip0, ref Byte ip1, ref Byte ip2, ref Byte ip3)
        {
            bool bRet = false;
            int v0 = -1;
            int v1 = -1;
            int v2 = -1;
            int v3 = -1;

            // Like ParseNetworkMask, the octets are written to the refs before the range checks,
            // so callers get them even on false.
            if (strIP != null)
            {
                IPAddress addr;
                IPAddress.TryParse(strIP, out addr);
                if (addr != null)
                {
                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                    {
                        string valIpV4 = addr.ToString();
                        strIP = valIpV4;
                    }
                }
                else
                {
                    return bRet;
                }
            }

            // Reached only with null, or with text that TryParse accepted.
            if (strIP != null && 0 < strIP.Length)
            {
                string[] vec = strIP.Split('.');

                try
                {
                    v0 = Convert.ToInt32(vec[0]);
                    v1 = Convert.ToInt32(vec[1]);
                    v2 = Convert.ToInt32(vec[2]);
                    v3 = Convert.ToInt32(vec[3]);

                    // Written before the range test, so failure still leaves these bytes in the
                    // caller's variables.
                    ip0 = (Byte)v0;
                    ip1 = (Byte)v1;
                    ip2 = (Byte)v2;
                    ip3 = (Byte)v3;


                    // First octets of 224 and above (the multicast and reserved ranges) and 127
                    // (loopback) are refused for every field checked with this method: IP, gateway
                    // and DNS.
                    if (0 > v0 || 224 <= v0 ||
                        0 > v1 || 0xff < v1 ||
                        0 > v2 || 0xff < v2 ||
                        0 > v3 || 0xff < v3)
                    {
                        bRet = false;
                    }
                    else if (v0 == 127)
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                    }

                }
                catch
                {
                    bRet = false;
                }

            }

            return bRet;
        }

        /// <summary>
        /// Click handler shared by all eight mode radio buttons, dispatched by the sender's Name;
        /// other senders do nothing. Choosing DHCP or automatic DNS disables that group's boxes and
        /// enables Apply unless the printer is offline. Choosing static or manual enables and
        /// focuses the first box, and leaves Apply disabled while any box of that group is empty.
        /// These branches decide from status and empty text only, not from the validity flags.
        /// </summary>
        private void btn_click(object sender, RoutedEventArgs e)
        {
            RadioButton rdbtn = sender as RadioButton;
            if (rdbtn != null)
            {
                if (rdbtn.Name == "rdbtn_dhcp")
                {
                    tb_ip.IsEnabled = false;
                    tb_gate.IsEnabled = false;
                    tb_mask.IsEnabled = false;

                    // Apply state here depends only on m_currentStatus through common.IsOffline.
                    btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                }
                else if (rdbtn.Name == "rdbtn_static")
                {
                    tb_ip.IsEnabled = true;
                    tb_gate.IsEnabled = true;
                    tb_mask.IsEnabled = true;

                    tb_ip.Focus();

                    // For example, switching to static with an empty gateway box keeps Apply
                    // disabled until text is typed and handler_text_changed re-evaluates it.
                    if (tb_ip.Text.Length == 0 || tb_gate.Text.Length == 0 || tb_mask.Text.Length == 0)
                    {
                        btnApply.IsEnabled = false;
                    }
                    else
                    {
                        btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                    }

                }
                else if (rdbtn.Name == "rdbtn_dns_auto")
                {
                    // Automatic DNS disables the box but leaves its text, which apply still
                    // parses.
                    tb_dns.IsEnabled = false;
                    btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                }
                else if (rdbtn.Name == "rdbtn_dns_manual")
                {
                    tb_dns.IsEnabled = true;
                    tb_dns.Focus();

                    if (tb_dns.Text.Length == 0)
                    {
                        btnApply.IsEnabled = false;
                    }
                    else
                    {
                        btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                    }
                }
                else if (rdbtn.Name == "rdbtn_dhcp_wifi")
                {
                    tb_ip_wifi.IsEnabled = false;
                    tb_gate_wifi.IsEnabled = false;
                    tb_mask_wifi.IsEnabled = false;

                    btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                }
                else if (rdbtn.Name == "rdbtn_static_wifi")
                {
                    tb_ip_wifi.IsEnabled = true;
                    tb_gate_wifi.IsEnabled = true;
                    tb_mask_wifi.IsEnabled = true;

                    tb_ip_wifi.Focus();

                    if (tb_ip_wifi.Text.Length == 0 || tb_gate_wifi.Text.Length == 0 || tb_mask_wifi.Text.Length == 0)
                    {
                        btnApply.IsEnabled = false;
                    }
                    else
                    {
                        btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                    }

                }
                else if (rdbtn.Name == "rdbtn_dns_auto_wifi")
                {
                    tb_dns_wifi.IsEnabled = false;
                    btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                }
                else if (rdbtn.Name == "rdbtn_dns_manual_wifi")
                {
                    tb_dns_wifi.IsEnabled = true;
                    tb_dns_wifi.Focus();

                    if (tb_dns_wifi.Text.Length == 0)
                    {
                        btnApply.IsEnabled = false;
                    }
                    else
                    {
                        btnApply.IsEnabled = !common.IsOffline(m_currentStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Shared TextChanged handler: it validates only the box that raised the event, updates
        /// that box's flag and error label, then sets Apply. sender must be a TextBox, since its
        /// Text is read before any check. bEnableApply is true only when the box just edited
        /// passes, so an edit that breaks a field, or an event from an unlisted box, disables
        /// Apply.
        /// </summary>
        public void handler_text_changed(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            String strTemp = tb.Text;


            // TextChanged can be raised while the XAML is still loading, before every named
            // element is assigned; until all nine exist nothing is validated.
            if (
                tb_ip != null &&
                tb_gate != null &&
                tb_mask != null &&
                tb_dns != null &&
                tb_ip_wifi != null &&
                tb_gate_wifi != null &&
                tb_mask_wifi != null &&
                tb_dns_wifi != null &&
                btnApply != null
                )
            {
                // Scratch octets; only the pass or fail result is used here.
                Boolean bEnableApply = false;

                Byte ip0 = 0;
                Byte ip1 = 0;
                Byte ip2 = 0;
                Byte ip3 = 0;
                // IP, gateway and DNS boxes use ParseIP, mask boxes use ParseNetworkMask; the
                // wired and Wi-Fi branches differ only in the flag and error label they update.
                if (tb.Name == "tb_ip")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bIPValidate = true;
                        bEnableApply = true;
                        tb_ip_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bIPValidate = false;
                        tb_ip_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_gate")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bGatewayValidate = true;
                        bEnableApply = true;
                        tb_gate_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bGatewayValidate = false;
                        tb_gate_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_mask")
                {
                    if (ParseNetworkMask(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bSubmaskValidate = true;
                        bEnableApply = true;
                        tb_mask_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bSubmaskValidate = false;
                        tb_mask_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_dns")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bDNSValidate = true;
                        bEnableApply = true;
                        tb_dns_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bDNSValidate = false;
                        tb_dns_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_ip_wifi")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bIPValidate_wifi = true;
                        bEnableApply = true;
                        tb_wifi_ip_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bIPValidate_wifi = false;
                        tb_wifi_ip_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_gate_wifi")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bGatewayValidate_wifi = true;
                        bEnableApply = true;
                        tb_wifi_gate_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bGatewayValidate_wifi = false;
                        tb_wifi_gate_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_mask_wifi")
                {
                    if (ParseNetworkMask(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bSubmaskValidate_wifi = true;
                        bEnableApply = true;
                        tb_wifi_mask_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bSubmaskValidate_wifi = false;
                        tb_wifi_mask_error.Visibility = Visibility.Visible;
                    }
                }
                else if (tb.Name == "tb_dns_wifi")
                {
                    if (ParseIP(strTemp, ref ip0, ref ip1, ref ip2, ref ip3))
                    {
                        m_bDNSValidate_wifi = true;
                        bEnableApply = true;
                        tb_wifi_dns_error.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        m_bDNSValidate_wifi = false;
                        tb_wifi_dns_error.Visibility = Visibility.Visible;
                    }
                }

                // As in OnStatusUpdate, Apply needs all eight validity flags.
                if (common.IsOffline(m_currentStatus))
                {
                    btnApply.IsEnabled = false;
                }
                else
                {
                    // Here the edited box must also pass, unlike in OnStatusUpdate, which looks at
                    // the flags alone.
                    if (bEnableApply && m_bSubmaskValidate && m_bIPValidate && m_bGatewayValidate && m_bDNSValidate &&
                        m_bSubmaskValidate_wifi && m_bIPValidate_wifi && m_bGatewayValidate_wifi && m_bDNSValidate_wifi)
                    {
                        btnApply.IsEnabled = true;
                    }
                    else
                    {
                        btnApply.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sends every visible section in order: the wired settings when the printer has wired LAN,
        /// then for Wi-Fi models the Wi-Fi IP settings and, unless App.gHWExecute is set, the Wi-Fi
        /// network through applyWiFiSecure. A wired validation failure shows its own message,
        /// clears and focuses the bad box and returns false; any other wired failure shows
        /// ResStr_Setting_Fail. The plain-string applyWiFi is not used here.
        /// </summary>
        public bool apply()
        {
            bool bRet = false;

            // Printers reported as having no wired LAN skip straight to the Wi-Fi steps.
            if (!common.HasNoWiredLAN(m_MainWin.winFileSelectionPage.m_selectedPrinter))
            {
                string strIP = tb_ip.Text;
                string strSubnet = tb_mask.Text;
                string strGate = tb_gate.Text;
                string strDNS = tb_dns.Text;

                //Get Mode_IPAddress
                enum_addr_mode nModeIpAddress = enum_addr_mode.Manual;
                // The mode byte is cast from this enum; the checks below treat 4 as manual and 3
                // as DHCP, so neither branch sends for any other value.
                if (rdbtn_dhcp.IsChecked == true)
                {
                    nModeIpAddress = enum_addr_mode.DHCP;
                }
                else
                {
                    nModeIpAddress = enum_addr_mode.Manual;
                }

                // Starts at 3 but is always overwritten from nModeIpAddress before use.
                Byte modeIpAddress = 3;

                Byte ip0 = 0;
                Byte ip1 = 0;
                Byte ip2 = 0;
                Byte ip3 = 0;

                Byte mask0 = 0;
                Byte mask1 = 0;
                Byte mask2 = 0;
                Byte mask3 = 0;

                Byte gate0 = 0;
                Byte gate1 = 0;
                Byte gate2 = 0;
                Byte gate3 = 0;

                // 0 tells the printer to use automatic DNS, 1 manual DNS; init_config reads
                // UseManual with the same meaning.
                byte useManual = (rdbtn_dns_auto.IsChecked == true) ? (byte)0 : (byte)1;

                Byte dns0 = 0;
                Byte dns1 = 0;
                Byte dns2 = 0;
                Byte dns3 = 0;

                modeIpAddress = (Byte)nModeIpAddress;

                // All four fields are parsed in both modes. In DHCP mode only the DNS result
                // matters, but the parsed octets, valid or not, still go into the record sent.
                bool bFlagIP = ParseIP(strIP, ref ip0, ref ip1, ref ip2, ref ip3);
                bool bFlagGate = ParseIP(strGate, ref gate0, ref gate1, ref gate2, ref gate3);
                bool bFlagSub = ParseNetworkMask(strSubnet, ref mask0, ref mask1, ref mask2, ref mask3);
                bool bFlagDNS = ParseIP(strDNS, ref dns0, ref dns1, ref dns2, ref dns3);

                if (modeIpAddress == 4)
                {
                    if (ip0 >= 224 || ip0 == 127)
                    {
                        bFlagIP = false;
                    }

                    // Matches only that exact four-octet address.
                    if (ip0 == 192 && ip1 == 168 && ip2 == 186 && ip3 == 1)
                    {
                        bFlagIP = false;
                    }
                }

                // The gateway first-octet rule is applied in both modes, though only the manual
                // path reads bFlagGate afterwards.
                if (bFlagGate)
                {
                    if (gate0 >= 224 || gate0 == 127)
                    {
                        bFlagGate = false;
                    }
                }

                // Manual mode reports the first failing field in the order IP, gateway, mask.
                // Clearing the box raises TextChanged, which marks that field invalid and disables
                // Apply until it is typed again; the generic failure message is not shown for
                // these cases.
                if (modeIpAddress == 4)
                {
                    if (!bFlagIP)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_The_entered_IP_address__is_wrong__please_confirm_and_enter_again_")),
                            ((string)FindResource("ResStr_Warning")));
                        // Empty text fails ParseIP, so the IP flag becomes false and its error
                        // label appears.
                        tb_ip.Text = "";
                        tb_ip.Focus();
                        return false;
                    }
                    else if (!bFlagGate)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_The_entered_Gateway_is_wrong__please_confirm_and_enter_again_")),
                            ((string)FindResource("ResStr_Warning")));
                        tb_gate.Text = "";
                        tb_gate.Focus();
                        return false;
                    }
                    else if (!bFlagSub)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_The_subnet_mask_input_error__please_input_again_after_confirmation")),
                            ((string)FindResource("ResStr_Warning")));
                        tb_mask.Text = "";
                        tb_mask.Focus();
                        return false;
                    }
                    else
                    { // All is well

                        // The three fields already passed here, so the remaining checks look at
                        // how the IP relates to the mask.
                        if (bFlagIP)
                            if (bFlagSub)
                            {
                                int iIP = (((int)ip3) | (((int)ip2) << 8) | (((int)ip1) << 16) | (((int)ip0) << 24));
                                int iSubNet = (((int)mask3) | (((int)mask2) << 8) | (((int)mask1) << 16) | (((int)mask0) << 24));
                                if (bFlagIP)
                                    if (iIP != 0 && iSubNet != 0)
                                    {
                                        if ((((UInt32)(iSubNet |
                                                        iIP)) & 0xffffffff)
                                                        ==
                                                        0xffffffff
                                                        )
                                        {
                                            bFlagIP = false;
                                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                                                ((string)FindResource("ResStr_The_combination_of_IP_address_and_subnet_mask_is_invalid_All_of_the_bits_in_the_host_address_portion")),
                                                ((string)FindResource("ResStr_Warning"))
                                                );
                                            tb_ip.Focus();
                                            return false;
                                        }
                                        else if ((((~iSubNet) & (iIP))) == 0)//where the host portion is wholly zeros
                                        {
                                            bFlagIP = false;
                                            VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                                                ((string)FindResource("ResStr_The_combination_of_IP_address_and_subnet_mask_is_invalid_All_of_the_bits_in_the_host_address_portion")),
                                                ((string)FindResource("ResStr_Warning")));
                                            tb_ip.Focus();
                                            return false;
                                        }
                                    }
                            }

                    }

                }//dhcp does not need verify ip address/submask/gateway

                // Sends when manual mode passed all three checks, or when the mode is DHCP;
                // anything else falls through to the failure message.
                if ((modeIpAddress == 4 &&
                    bFlagIP != false &&
                    bFlagSub != false &&
                    bFlagGate != false

                    )
                    ||
                    modeIpAddress == 3)
                {
                    if (bFlagDNS || useManual == 0)
                    { // Send Instruction + do conversion on parameters
                        // The outgoing record combines the address mode and octets from the UI
                        // with the IP version held in the cache from init_config.
                        IpInfoRecord ipInfo = new IpInfoRecord();
                        Byte[] arr = new Byte[4];

                        string printName = ((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
                        ipInfo.PrinterName = printName;
                        // If init_config found no valid record this stays 0, its default.
                        ipInfo.IpVersion = TcpIpSetting.m_mode_ipversion;
                        ipInfo.IpAddressMode = (EnumIPType)modeIpAddress;
                        arr[0] = ip0; arr[1] = ip1; arr[2] = ip2; arr[3] = ip3;
                        ipInfo.Ip = new IPAddress(arr);
                        arr[0] = mask0; arr[1] = mask1; arr[2] = mask2; arr[3] = mask3;
                        ipInfo.Mask = new IPAddress(arr);
                        arr[0] = gate0; arr[1] = gate1; arr[2] = gate2; arr[3] = gate3;
                        ipInfo.Gate = new IPAddress(arr);
                        ipInfo.UseManual = useManual;
                        arr[0] =  dns0; arr[1] = dns1; arr[2] = dns2; arr[3] = dns3;
                        ipInfo.DNS = new IPAddress(arr);

                        AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
                        // The record built above is sent, and the reply replaces it, so CmdResult
                        // is read from the reply.
                        if (asyncWorker.InvokeMethod(printName, ref ipInfo, DllMethodType.SetIpInfoPlus, this))
                        {
                            if (ipInfo != null && 0 == ipInfo.CmdResult)
                            {
                                // The cache is updated only when the call succeeded and the
                                // reply's CmdResult is 0; DNS and UseManual are not cached.
                                TcpIpSetting.m_mode_ipaddress = modeIpAddress;
                                TcpIpSetting.m_ip0 = ip0;
                                TcpIpSetting.m_ip1 = ip1;
                                TcpIpSetting.m_ip2 = ip2;
                                TcpIpSetting.m_ip3 = ip3;
                                TcpIpSetting.m_mask0 = mask0;
                                TcpIpSetting.m_mask1 = mask1;
                                TcpIpSetting.m_mask2 = mask2;
                                TcpIpSetting.m_mask3 = mask3;
                                TcpIpSetting.m_gate0 = gate0;
                                TcpIpSetting.m_gate1 = gate1;
                                TcpIpSetting.m_gate2 = gate2;
                                TcpIpSetting.m_gate3 = gate3;

                                IPAddress ipAddress;

                                // Rewrites each box in IPAddress.ToString form. Each assignment
                                // that changes the text raises TextChanged, so the flags and Apply
                                // state are evaluated again.
                                IPAddress.TryParse(strIP, out ipAddress);
                                if (ipAddress != null)
                                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        string valIpV4 = ipAddress.ToString();

                                        tb_ip.Text = valIpV4;
                                    }


                                IPAddress.TryParse(strSubnet, out ipAddress);
                                if (ipAddress != null)
                                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        string valIpV4 = ipAddress.ToString();

                                        tb_mask.Text = valIpV4;
                                    }


                                IPAddress.TryParse(strGate, out ipAddress);
                                if (ipAddress != null)
                                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        string valIpV4 = ipAddress.ToString();

                                        tb_gate.Text = valIpV4;
                                    }

                                IPAddress.TryParse(strDNS, out ipAddress);
                                if (ipAddress != null)
                                    if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        string valIpV4 = ipAddress.ToString();

                                        tb_dns.Text = valIpV4;
                                    }

                                bRet = true;
                            }
                        }

                    }
                }

                // Covers every path that did not send successfully: a bad manual DNS, a mode other
                // than 3 or 4, InvokeMethod returning false, or a non-zero CmdResult in the reply.
                if (false == bRet)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Setting_Fail")),
                        ((string)FindResource("ResStr_Warning")));
                    return false;
                }
            }

            // Reached only after the wired step succeeded or was skipped for a printer without
            // wired LAN.
            if (m_MainWin.winFileSelectionPage.m_isWiFiModel)
            {
                bool bResult = apply_wifi_ip();
                if (!bResult)
                {
                    return false;
                }

                // The network step is skipped under gHWExecute, matching the Loaded handlers,
                // which collapse borderWiFi in that case.
                if (!App.gHWExecute)
                {
                    bool bResult1 = applyWiFiSecure();
                    if (!bResult1)
                    {
                        return false;
                    }
                }
            }


            // Shown whenever no step failed, including when neither the wired nor the Wi-Fi
            // section applied.
            if (App.gHWExecute)
            {
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                    ((string)FindResource("ResStr_Msg_HW_IP_changed")),
                    ((string)FindResource("ResStr_Warning")));
            }
            else
            {
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                    ((string)FindResource("ResStr_Msg_IP_changed")),
                    ((string)FindResource("ResStr_Warning")));
            }

            // Every step tried has succeeded; a failed one returned false above.
            return true;
        }

        /// <summary>
        /// Validates and sends the Wi-Fi IP fields with the same rules and message order as the
        /// wired part of apply, using the _wifi controls, TcpIpSetting_wifi and the
        /// SetIpInfoPlus_wifi call. Validation failures return false without the generic message;
        /// every other failure shows ResStr_Setting_Fail here, and the result is returned for apply
        /// to stop on.
        /// </summary>
        public bool apply_wifi_ip()
        {
            bool bRet = false;

            string strIP = tb_ip_wifi.Text;
            string strSubnet = tb_mask_wifi.Text;
            string strGate = tb_gate_wifi.Text;
            string strDNS = tb_dns_wifi.Text;

            //Get Mode_IPAddress
            enum_addr_mode nModeIpAddress;
            if (rdbtn_dhcp_wifi.IsChecked == true)
            {
                nModeIpAddress = enum_addr_mode.DHCP;
            }
            else
            {
                nModeIpAddress = enum_addr_mode.Manual;
            }

            Byte modeIpAddress = 3;

            Byte ip0 = 0;
            Byte ip1 = 0;
            Byte ip2 = 0;
            Byte ip3 = 0;

            Byte mask0 = 0;
            Byte mask1 = 0;
            Byte mask2 = 0;
            Byte mask3 = 0;

            Byte gate0 = 0;
            Byte gate1 = 0;
            Byte gate2 = 0;
            Byte gate3 = 0;

            byte useManual = (rdbtn_dns_auto_wifi.IsChecked == true) ? (byte)0 : (byte)1;

            Byte dns0 = 0;
            Byte dns1 = 0;
            Byte dns2 = 0;
            Byte dns3 = 0;

            modeIpAddress = (Byte)nModeIpAddress;

            // Parsed in both modes; in DHCP mode only the DNS result decides anything.
            bool bFlagIP = ParseIP(strIP, ref ip0, ref ip1, ref ip2, ref ip3);
            bool bFlagGate = ParseIP(strGate, ref gate0, ref gate1, ref gate2, ref gate3);
            bool bFlagSub = ParseNetworkMask(strSubnet, ref mask0, ref mask1, ref mask2, ref mask3);
            bool bFlagDNS = ParseIP(strDNS, ref dns0, ref dns1, ref dns2, ref dns3);

            // Same manual-mode refusals as the wired path: first octet 224 or higher, 127, and the
            // address 192.168.186.1.
            if (modeIpAddress == 4)
            {
                if (ip0 >= 224 || ip0 == 127)
                {
                    bFlagIP = false;
                }

                if (ip0 == 192 && ip1 == 168 && ip2 == 186 && ip3 == 1)
                {
                    bFlagIP = false;
                }
            }

            if (bFlagGate)
            {
                if (gate0 >= 224 || gate0 == 127)
                {
                    bFlagGate = false;
                }
            }

            // Reports IP, then gateway, then mask, clearing and focusing the first bad box, which
            // makes its flag false through TextChanged.
            if (modeIpAddress == 4)
            {
                if (!bFlagIP)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_The_entered_IP_address__is_wrong__please_confirm_and_enter_again_")),
                        ((string)FindResource("ResStr_Warning")));
                    // Clearing the box leaves m_bIPValidate_wifi false until a valid address is
                    // typed.
                    tb_ip_wifi.Text = "";
                    tb_ip_wifi.Focus();
                    return false;
                }
                else if (!bFlagGate)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_The_entered_Gateway_is_wrong__please_confirm_and_enter_again_")),
                        ((string)FindResource("ResStr_Warning")));
                    tb_gate_wifi.Text = "";
                    tb_gate_wifi.Focus();
                    return false;
                }
                else if (!bFlagSub)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_The_subnet_mask_input_error__please_input_again_after_confirmation")),
                        ((string)FindResource("ResStr_Warning")));
                    tb_mask_wifi.Text = "";
                    tb_mask_wifi.Focus();
                    return false;
                }
                else
                { // All is well

                    if (bFlagIP)
                        if (bFlagSub)
                        {
                            int iIP = (((int)ip3) | (((int)ip2) << 8) | (((int)ip1) << 16) | (((int)ip0) << 24));
                            int iSubNet = (((int)mask3) | (((int)mask2) << 8) | (((int)mask1) << 16) | (((int)mask0) << 24));
                            if (bFlagIP)
                                if (iIP != 0 && iSubNet != 0)
                                {
                                    // All ones after OR means the host bits of the IP are all set.
                                    if ((((UInt32)(iSubNet |
                                                    iIP)) & 0xffffffff)
                                                    ==
                                                    0xffffffff
                                                    )
                                    {
                                        bFlagIP = false;
                                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                                            ((string)FindResource("ResStr_The_combination_of_IP_address_and_subnet_mask_is_invalid_All_of_the_bits_in_the_host_address_portion")),
                                            ((string)FindResource("ResStr_Warning"))
                                            );
                                        tb_ip_wifi.Focus();
                                        return false;
                                    }
                                    else if ((((~iSubNet) & (iIP))) == 0)//where the host portion is wholly zeros
                                    {
                                        bFlagIP = false;
                                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                                            ((string)FindResource("ResStr_The_combination_of_IP_address_and_subnet_mask_is_invalid_All_of_the_bits_in_the_host_address_portion")),
                                            ((string)FindResource("ResStr_Warning")));
                                        tb_ip_wifi.Focus();
                                        return false;
                                    }
                                }
                        }

                }

            }//dhcp does not need verify ip address/submask/gateway

            // Manual mode needs all three flags; DHCP (mode 3) sends regardless of them.
            if ((modeIpAddress == 4 &&
                bFlagIP != false &&
                bFlagSub != false &&
                bFlagGate != false

                )
                ||
                modeIpAddress == 3)
            {
                if (bFlagDNS || useManual == 0)
                { // Send Instruction + do conversion on parameters
                    IpInfoRecord ipInfo = new IpInfoRecord();
                    Byte[] arr = new Byte[4];

                    string printName = ((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter;
                    ipInfo.PrinterName = printName;
                    // The IP version comes from the Wi-Fi cache filled by init_config_wifi, 0 if
                    // that found no valid record.
                    ipInfo.IpVersion = TcpIpSetting_wifi.m_mode_ipversion;
                    ipInfo.IpAddressMode = (EnumIPType)modeIpAddress;
                    arr[0] = ip0; arr[1] = ip1; arr[2] = ip2; arr[3] = ip3;
                    ipInfo.Ip = new IPAddress(arr);
                    arr[0] = mask0; arr[1] = mask1; arr[2] = mask2; arr[3] = mask3;
                    ipInfo.Mask = new IPAddress(arr);
                    arr[0] = gate0; arr[1] = gate1; arr[2] = gate2; arr[3] = gate3;
                    ipInfo.Gate = new IPAddress(arr);
                    ipInfo.UseManual = useManual;
                    arr[0] = dns0; arr[1] = dns1; arr[2] = dns2; arr[3] = dns3;
                    ipInfo.DNS = new IPAddress(arr);

                    AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
                    // The reply replaces ipInfo, so CmdResult below is the printer's answer.
                    if (asyncWorker.InvokeMethod(printName, ref ipInfo, DllMethodType.SetIpInfoPlus_wifi, this))
                    {
                        // Cache is updated and the boxes rewritten in canonical form only on
                        // CmdResult 0.
                        if (ipInfo != null && 0 == ipInfo.CmdResult)
                        {
                            TcpIpSetting_wifi.m_mode_ipaddress = modeIpAddress;
                            TcpIpSetting_wifi.m_ip0 = ip0;
                            TcpIpSetting_wifi.m_ip1 = ip1;
                            TcpIpSetting_wifi.m_ip2 = ip2;
                            TcpIpSetting_wifi.m_ip3 = ip3;
                            TcpIpSetting_wifi.m_mask0 = mask0;
                            TcpIpSetting_wifi.m_mask1 = mask1;
                            TcpIpSetting_wifi.m_mask2 = mask2;
                            TcpIpSetting_wifi.m_mask3 = mask3;
                            TcpIpSetting_wifi.m_gate0 = gate0;
                            TcpIpSetting_wifi.m_gate1 = gate1;
                            TcpIpSetting_wifi.m_gate2 = gate2;
                            TcpIpSetting_wifi.m_gate3 = gate3;

                            IPAddress ipAddress;

                            IPAddress.TryParse(strIP, out ipAddress);
                            if (ipAddress != null)
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    string valIpV4 = ipAddress.ToString();

                                    tb_ip_wifi.Text = valIpV4;
                                }


                            IPAddress.TryParse(strSubnet, out ipAddress);
                            if (ipAddress != null)
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    string valIpV4 = ipAddress.ToString();

                                    tb_mask_wifi.Text = valIpV4;
                                }


                            IPAddress.TryParse(strGate, out ipAddress);
                            if (ipAddress != null)
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    string valIpV4 = ipAddress.ToString();

                                    tb_gate_wifi.Text = valIpV4;
                                }

                            IPAddress.TryParse(strDNS, out ipAddress);
                            if (ipAddress != null)
                                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    string valIpV4 = ipAddress.ToString();

                                    tb_dns_wifi.Text = valIpV4;
                                }

                            bRet = true;
                        }
                    }

                }
            }

            // Unlike apply, this method shows the generic failure message itself and then returns
            // the result.
            if (false == bRet)
            {
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                    ((string)FindResource("ResStr_Setting_Fail")),
                    ((string)FindResource("ResStr_Warning")));
            }

            // True only when the record was sent and the printer answered with CmdResult 0.
            return bRet;
        }

        /// <summary>
        /// The result of apply is not used; apply has already shown a message for every outcome.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            apply();
        }

        /// <summary>
        /// Lets through only digits and '.', judging the first character of each text input: "5"
        /// and "." pass, "a" and "-" are blocked, and empty input is blocked by the else branch.
        /// Char.IsLetterOrDigit also counts non-ASCII decimal digits, which are not letters and so
        /// pass.
        /// </summary>
        private void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string text = e.Text;
            // A letter is blocked; a digit falls through with Handled left false.
            if (text.Length > 0 && Char.IsLetterOrDigit(text, 0))
            {
                if (Char.IsLetter(text, 0))
                {
                    e.Handled = true;
                }
            }
            else if (e.Text != ".")
            {
                // Every other non-alphanumeric input except a single "." is blocked.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Space is stopped at the key level as well as by the text-input filter.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void tb_ip_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string text = tb.Text;
            VOP.Controls.IPAddressValidationRule ipRule = new VOP.Controls.IPAddressValidationRule();
            // The rule is called with a null culture; only IsValid is used.
            ValidationResult validresult = ipRule.Validate(text, null);
            if (validresult.IsValid)
            {
                tb.Text = text;
                return;
            }
            else
            {
                // Replacing rather than keeping the bad text means a box left invalid never stays
                // red after focus moves.
                tb.Text = "0.0.0.0";
                return;
            }
        }

        private void tb_mask_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            string text = tb.Text;
            VOP.Controls.SubmaskValidationRule maskRule = new VOP.Controls.SubmaskValidationRule();
            ValidationResult validresult = maskRule.Validate(text, null);
            if (validresult.IsValid)
            {
                tb.Text = text;
                return;
            }
            else
            {
                // Same value as the Submask properties' default.
                tb.Text = "255.255.255.0";
                return;
            }
        }

        #endregion

        #endregion

        #region PrinterStatusObserver Members

        /// <summary>
        /// Status observer entry point: only the status is kept; job and toner are not used here.
        /// </summary>
        public void PassStatus(EnumStatus st, EnumMachineJob job, byte toner)
        {
            m_currentStatus = st;
            OnStatusUpdate();
        }

        #endregion

        /// <summary>
        /// Disables the three panels and Apply when the printer is offline, or when App.gHWExecute
        /// is set and the port type is PT_HWCPort. Otherwise it enables the panels and enables
        /// Apply only if all eight validity flags are true.
        /// </summary>
        private void OnStatusUpdate()
        {
            // The same two conditions choose the toast in OnMouseLeftButtonUp, offline first.
            if (common.IsOffline(m_currentStatus)||
                (App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort))
            {
                borderWiFi.IsEnabled = false;
                borderWired.IsEnabled = false;
                borderWiFiIP.IsEnabled = false;

                btnApply.IsEnabled = false;
            }
            else
            {
                borderWiFi.IsEnabled = true;
                borderWired.IsEnabled = true;
                borderWiFiIP.IsEnabled = true;

                // Unlike handler_text_changed, no field needs to have just passed; a fresh load
                // with untouched flags enables Apply.
                if (m_bSubmaskValidate && m_bIPValidate && m_bGatewayValidate && m_bDNSValidate && 
                    m_bSubmaskValidate_wifi && m_bIPValidate_wifi && m_bGatewayValidate_wifi && m_bDNSValidate_wifi)
                {
                    btnApply.IsEnabled = true;
                }
                else
                {
                    btnApply.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Returns the text before the first '%', so "fe80::1%12" gives "fe80::1"; text without '%'
        /// is returned unchanged. A null argument throws at Contains.
        /// </summary>
        private string IpRemovePercentMark(string ip)
        {
            if (ip.Contains("%"))
            {
                // Only the first piece is kept, so any text after a second '%' is dropped too.
                string[] split = ip.Split('%');
                return split[0];
            }

            return ip;
        }

        /// <summary>
        /// Plain-string Wi-Fi load: resets the controls, fetches a WiFiInfoRecord and copies it
        /// into wifiSetting only when CmdResult is 0. The Wi-Fi checkbox follows bit 0 of
        /// WifiEnable whenever a record came back, and when it is set the AP list is refreshed.
        /// SetUIValues then fills the controls from wifiSetting, which keeps earlier values if this
        /// fetch failed.
        /// </summary>
        private void LoadWifiView()
        {
            chkWifi.IsChecked = false;
            cboWiFiName.Text = "";
            pbPwd.Password = "";
            cboEncrytion.SelectedIndex = 0;
            wepKey0.IsChecked = true;

            WiFiInfoRecord rec = null;
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
            // The InvokeMethod result is not checked; only rec decides what happens next.
            asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                ref rec, DllMethodType.GetWiFiInfo, this);
            // Cache is updated only on a successful command.
            if (rec != null && 0 == rec.CmdResult)
            {
                wifiSetting.wifiEnable = rec.WifiEnable;
                wifiSetting.m_ssid = rec.SSID;
                wifiSetting.m_pwd = rec.PWD;
                wifiSetting.m_encryption = (byte)rec.Encryption;
                wifiSetting.m_wepKeyId = rec.WepKeyId;
            }
            // Only bit 0 counts: WifiEnable 0x03 checks the box, 0x02 clears it.
            if (rec !=null && 0x01 == (rec.WifiEnable & 0x01))
            {
                chkWifi.IsChecked = true;
                cbo_ssid_refresh();
            }
            else
            {
                chkWifi.IsChecked = false;
            }

            chkDisplayPwd.IsChecked = false;

            // Runs even when the fetch failed, showing whatever wifiSetting already held.
            SetUIValues();
        }

        /// <summary>
        /// Secure counterpart of LoadWifiView: same reset, fetch and checkbox rules, but with
        /// WiFiInfoRecordSecure and wifiSettingSecure. The SSID is taken from unicodeSsid and the
        /// key is kept as the record gives it, in the shifted form the decode helpers expect.
        /// SetUIValuesSecure then shows asterisks in place of the key.
        /// </summary>
        private void LoadWifiViewSecure()
        {
            chkWifi.IsChecked = false;
            cboWiFiName.Text = "";
            pbPwd.Password = "";
            cboEncrytion.SelectedIndex = 0;
            wepKey0.IsChecked = true;

            // Filled by reference through InvokeMethod; stays null if nothing came back.
            WiFiInfoRecordSecure rec = null;
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
            asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                ref rec, DllMethodType.GetWiFiInfoSecure, this);
            if (rec != null && 0 == rec.CmdResult)
            {
                wifiSettingSecure.wifiEnable = rec.WifiEnable;
                // The stored SSID is the Unicode text, the same form cbo_ssid_refresh shows in the
                // list and compares when selecting the stored network.
                wifiSettingSecure.m_ssid = rec.unicodeSsid;
                wifiSettingSecure.m_pwd = rec.PWD;
                wifiSettingSecure.m_encryption = (byte)rec.Encryption;
                wifiSettingSecure.m_wepKeyId = rec.WepKeyId;
            }
            if (rec != null && 0x01 == (rec.WifiEnable & 0x01))
            {
                chkWifi.IsChecked = true;
                cbo_ssid_refresh();
            }
            else
            {
                chkWifi.IsChecked = false;
            }

            chkDisplayPwd.IsChecked = false;

            // Sets m_bPasswordChanged false and fills pbPwd with placeholders, so an untouched key
            // is sent as stored.
            SetUIValuesSecure();
        }

        /// <summary>
        /// Plain-string Wi-Fi apply: reads the controls with GetUIValues and, if is_InputVailible
        /// passes, sends ssid, key, encryption and key ID with status 1 through SetWiFiInfo. On
        /// success wifiSetting takes the sent values. Invalid input gets ResStr_Msg_9 for a bad
        /// SSID length, ResStr_Msg_2 for WEP and ResStr_Msg_3 for other types; a failed send gets
        /// ResStr_Setting_Fail.
        /// </summary>
        public bool applyWiFi()
        {
            bool bRet = false;
            string ssid = "";
            string pwd = "";
            Byte initPrint = 3;
            Byte wepKeyId = 1;
            byte status;

            // initPrint receives the encryption byte from the selected combo item; GetUIValues
            // leaves it 3 when no item with a DataContext is selected.
            GetUIValues(out ssid, out pwd, out initPrint, out wepKeyId);
            status = 1;

            // is_InputVailible reads the controls again itself, so it sees the same values read
            // here.
            if (is_InputVailible())
            {
                // With no security the key is blanked; a WEP key longer than 26 characters is cut
                // to its first 26.
                if (0 == initPrint)
                {
                    pwd = "";
                }
                else if ((1 == initPrint) && (26 < pwd.Length))
                {
                    pwd = pwd.Substring(0, 26);
                }
                Byte currentStatus = 0;
                // Refreshes MainWindow.m_byWifiInitStatus before sending; if the call fails the
                // previous value stays and is what the comparison after sending uses.
                int res = dll.GetWifiChangeStatus(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref currentStatus);
                if (res == 0)
                {
                    MainWindow.m_byWifiInitStatus = currentStatus; //Set wifi radio
                }
                else
                {
                    Win32.OutputDebugString("apply->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + res.ToString());
                }

                // Status 1 is always sent; the third argument is 0 here and 1 in
                // OnClickWifiCheckBox. The key is sent empty when encryption is 0.
                WiFiInfoRecord rec = new WiFiInfoRecord(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                               status, 0, ssid, (0 == initPrint) ? "" : pwd, 
                                               (EnumEncryptType)initPrint, wepKeyId);
                AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
                if (asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                    ref rec, DllMethodType.SetWiFiInfo, this))
                {
                    // wifiSetting changes only when the printer answered with CmdResult 0.
                    if (rec != null && 0 == rec.CmdResult)
                    {
                        wifiSetting.wifiEnable = rec.WifiEnable;
                        wifiSetting.m_ssid = ssid;
                        wifiSetting.m_pwd = pwd;
                        wifiSetting.m_encryption = initPrint;
                        wifiSetting.m_wepKeyId = wepKeyId;

                        bRet = true;
                    }
                }
                // After a successful send, ResStr_Msg_1 appears only when the sent status 1
                // differs from the status read just before, for example when that status was 0.
                if (bRet)
                {
                    if ((status) != MainWindow.m_byWifiInitStatus)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_Msg_1")),
                            ((string)FindResource("ResStr_Warning")));
                    }
                }
                else
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Setting_Fail")),
                        ((string)FindResource("ResStr_Warning")));
                }
            }
            else if (ssid.Length <= 0 || ssid.Length > 32)
            {
                // Reached when validation failed and the SSID is empty or longer than 32
                // characters; SSID problems take precedence over key problems.
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                    ((string)FindResource("ResStr_Msg_9")),
                    ((string)FindResource("ResStr_Warning")));
            }
            else
            {
                // Otherwise the key caused the failure; WEP gets its own message.
                if (1 == initPrint)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Msg_2")),
                        ((string)FindResource("ResStr_Warning")));
                }
                else
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Msg_3")),
                        ((string)FindResource("ResStr_Warning")));
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sends the network, key, encryption and key ID with SetWiFiInfoSecure once
        /// is_InputVailibleSecure passes. With no security the password is sent as null. An SSID
        /// outside 1 to 32 characters gets ResStr_Msg_9, as in applyWiFi.
        /// </summary>
        public bool applyWiFiSecure()
        {
            bool bRet = false;
            string ssid = "";
            SecureString pwd = null;
            Byte initPrint = 3;
            Byte wepKeyId = 1;
            byte status;

            // The key comes back already encoded with each character raised by one, or null when
            // empty or whitespace-only.
            GetUIValuesSecure(out ssid, out pwd, out initPrint, out wepKeyId);
            status = 1;

            // This check runs GetUIValuesSecure again, and because that leaves the SSID empty when
            // no list item is selected, passing also means an item from g_rec is selected.
            if (is_InputVailibleSecure())
            {
                // A null key is what the record receives for no security; the record constructor
                // also receives null in that case.
                if (0 == initPrint)
                {
                    pwd = null;
                }
                // Refreshed so the comparison after sending uses the current radio status; a
                // failed call only logs and keeps the old value.
                Byte currentStatus = 0;
                int res = dll.GetWifiChangeStatus(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref currentStatus);
                if (res == 0)
                {
                    MainWindow.m_byWifiInitStatus = currentStatus; //Set wifi radio
                }
                else
                {
                    Win32.OutputDebugString("apply->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + res.ToString());
                }
                // The network's position in the AP list is passed along with the SSID.
                int _selectedIndex = (cboWiFiName.SelectedIndex >= 0) ? (int)((ComboBoxItem)cboWiFiName.SelectedItem).DataContext : cboWiFiName.SelectedIndex;
                // Same status 1 and third argument 0 as applyWiFi, plus the list position of the
                // selected network.
                WiFiInfoRecordSecure rec = new WiFiInfoRecordSecure(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                               status, 0, ssid, (0 == initPrint) ? null : pwd,
                                               (EnumEncryptType)initPrint, wepKeyId, _selectedIndex);
                AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
                if (asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                    ref rec, DllMethodType.SetWiFiInfoSecure, this))
                {
                    if (rec != null && 0 == rec.CmdResult)
                    {
                        // On success the cache keeps the encoded key object itself, so a later
                        // unchanged key is sent as is.
                        wifiSettingSecure.wifiEnable = rec.WifiEnable;
                        wifiSettingSecure.m_ssid = ssid;
                        wifiSettingSecure.m_pwd = pwd;
                        wifiSettingSecure.m_encryption = initPrint;
                        wifiSettingSecure.m_wepKeyId = wepKeyId;

                        bRet = true;
                    }
                }
                // Same message rule as applyWiFi: ResStr_Msg_1 when the status read before sending
                // was not 1.
                if (bRet)
                {
                    if ((status) != MainWindow.m_byWifiInitStatus)
                    {
                        VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_Msg_1")),
                            ((string)FindResource("ResStr_Warning")));
                    }
                }
                else
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Setting_Fail")),
                        ((string)FindResource("ResStr_Warning")));
                }
            }
            else if (ssid.Length <= 0 || ssid.Length > 32)
            {
                // Also the message when no network is selected, since GetUIValuesSecure then
                // leaves the SSID empty.
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                    ((string)FindResource("ResStr_Msg_9")),
                    ((string)FindResource("ResStr_Warning")));
            }
            else
            {
                // WEP key failures get ResStr_Msg_2, every other type ResStr_Msg_3.
                if (1 == initPrint)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Msg_2")),
                        ((string)FindResource("ResStr_Warning")));
                }
                else
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Msg_3")),
                        ((string)FindResource("ResStr_Warning")));
                }
            }
            return bRet;
        }

        /// <summary>
        /// Copies wifiSetting into the controls. Encryption codes 0, 1, 3, 4 and 5 map to combo
        /// indices 0 to 4, so code 3 selects index 2; code 2 or any other value leaves the index
        /// unchanged. Key IDs 1 to 4 check wepKey0 to wepKey3; any other ID leaves the radio
        /// buttons as they were.
        /// </summary>
        private void SetUIValues()
        {
            cboWiFiName.Text = wifiSetting.m_ssid;
            pbPwd.Password = wifiSetting.m_pwd;
            if (wifiSetting.m_encryption == 0)
            {
                cboEncrytion.SelectedIndex = 0;
            }
            else if (wifiSetting.m_encryption == 1)
            {
                cboEncrytion.SelectedIndex = 1;
            }
            else if (wifiSetting.m_encryption == 3)
            {
                cboEncrytion.SelectedIndex = 2;
            }
            else if (wifiSetting.m_encryption == 4)
            {
                cboEncrytion.SelectedIndex = 3;
            }
            else if (wifiSetting.m_encryption == 5)
            {
                cboEncrytion.SelectedIndex = 4;
            }

            // Key IDs are 1-based while the radio buttons are named from 0.
            if (1 == wifiSetting.m_wepKeyId)
            {
                wepKey0.IsChecked = true;
            }
            else if (2 == wifiSetting.m_wepKeyId)
            {
                wepKey1.IsChecked = true;
            }
            else if (3 == wifiSetting.m_wepKeyId)
            {
                wepKey2.IsChecked = true;
            }
            else if (4 == wifiSetting.m_wepKeyId)
            {
                wepKey3.IsChecked = true;
            }
        }

        /// <summary>
        /// Copies a string into a new SecureString character by character. Null, empty and
        /// whitespace-only text all return null, so a key of only spaces becomes null. The result
        /// is not made read-only.
        /// </summary>
        static SecureString UnsafeStringToSecureString(string sourceString)
        {
            // String.IsNullOrWhiteSpace treats "" and "   " alike.
            if (String.IsNullOrWhiteSpace(sourceString))
                return null;
            else
            {
                SecureString resultSecureString = new SecureString();
                foreach (var c in sourceString.ToCharArray())
                    resultSecureString.AppendChar(c);
                return resultSecureString;
            }
        }

        /// <summary>
        /// Like UnsafeStringToSecureString but adds one to every character code, so "abc" is stored
        /// as "bcd". This is the shifted form the secure path keeps and sends.
        /// </summary>
        static SecureString UnsafeStringToSecureStringWithEncode(string sourceString)
        {
            if (String.IsNullOrWhiteSpace(sourceString))
                return null;
            else
            {
                SecureString resultSecureString = new SecureString();

                foreach (var c in sourceString.ToCharArray())
                {
                    char ch = (char)(c + 1);
                    resultSecureString.AppendChar(ch);
                }
                return resultSecureString;
            }
        }

        /// <summary>
        /// Returns the SecureString as an ordinary managed string, or "" for null. The unmanaged
        /// copy made by SecureStringToCoTaskMemUnicode is zeroed and freed in finally, after the
        /// managed string has been built.
        /// </summary>
        public static string SecureStringToUnsafeString(SecureString value)
        {
            Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeString()");
            if (value == null)
                return "";
            // Allocates a zero-terminated UTF-16 copy in COM task memory that must be released
            // with ZeroFreeCoTaskMemUnicode.
            IntPtr ptr = Marshal.SecureStringToCoTaskMemUnicode(value);
            Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeString()--1");
            try
            {
                // PtrToStringUni without a length reads up to the first zero character.
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeString()--2");
                // Zeroes the copy before freeing it; the finally block runs after the return value
                // has been built.
                Marshal.ZeroFreeCoTaskMemUnicode(ptr);
                Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeString()--3");
            }
        }

        /// <summary>
        /// Returns the SecureString as a managed string with each UTF-16 unit raised by one, for
        /// example "abc" gives "bcd". The shift is done in place in the unmanaged copy, which is
        /// zeroed and freed afterwards. A unit whose value before the shift was 1 ends the loop,
        /// leaving later units unshifted.
        /// </summary>
        public static unsafe string SecureStringToUnsafeStringWithEncode(SecureString value)
        {
            Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeStringWithEncode()");
            if (value == null)
                return "";
            IntPtr ptr = Marshal.SecureStringToCoTaskMemUnicode(value);
            try
            {
                    // Walks the unmanaged copy one UTF-16 unit at a time; the loop is bounded by
                    // value.Length, so the terminating zero is never touched.
                    char* sp = (char*)(ptr.ToPointer());
                    for (int j = 0; j < value.Length; j++)
                    {
                        var s = *sp;
                        *(ushort*)sp = (ushort)(s + 1);
                        // Adding 2 bytes moves to the next char.
                        sp = (char*)((IntPtr)sp + 2);
                        // The test uses the value read before the shift.
                        if ((s == 1))
                        {
                            break;
                        }
                    }
                // A unit that wrapped from 0xFFFF to 0 ends the returned string there, as
                // PtrToStringUni stops at the first zero.
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(ptr);
            }
        }

        /// <summary>
        /// Reverse of the encode helper: each unit is lowered by one, so "bcd" gives "abc". This is
        /// how the stored secure key is turned into readable text for tbPwd.
        /// </summary>
        public static unsafe string SecureStringToUnsafeStringWithDecode(SecureString value)
        {
            Win32.OutputDebugString("TcpipViewAlpha--SecureStringToUnsafeStringWithDecode()");
            if (value == null)
                return "";
            IntPtr ptr = Marshal.SecureStringToCoTaskMemUnicode(value);
            try
            {
                char* sp = (char*)(ptr.ToPointer());
                for (int j = 0; j < value.Length; j++)
                {
                    // The value is read before it is lowered.
                    var s = *sp;
                    *(ushort*)sp = (ushort)(s - 1);
                    sp = (char*)((IntPtr)sp + 2);
                    // A unit that was 1 becomes 0 and ends the loop; since PtrToStringUni stops at
                    // the first zero, the result also ends there.
                    if ((s == 1))
                    {
                        break;
                    }
                }
                // Built before finally zeroes and frees the copy.
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeCoTaskMemUnicode(ptr);
            }
        }

        /// <summary>
        /// Shows the secure cache without revealing the key: pbPwd gets one '*' per stored
        /// character, and the combo index and key radio buttons follow the same mapping as
        /// SetUIValues. A null key leaves the password box as LoadWifiViewSecure cleared it.
        /// </summary>
        private void SetUIValuesSecure()
        {
            cboWiFiName.Text = wifiSettingSecure.m_ssid;
            // Cleared before the placeholders are written, so GetUIValuesSecure sends the stored
            // key unless the user edits the box.
            m_bPasswordChanged = false;
            if (wifiSettingSecure.m_pwd != null)
            {
                int count = wifiSettingSecure.m_pwd.Length;
                string strTempKey = "";
                // Clear raises PasswordChanged with length 0, which handler_password_changed
                // ignores.
                pbPwd.Clear();
                for (int i = 0; i < count; i++)
                {
                    strTempKey += "*";
                }
                // This assignment raises PasswordChanged too, but the box holds only asterisks, so
                // handler_password_changed leaves m_bPasswordChanged false. For a 10-character key
                // the box shows "**********".
                pbPwd.Password = strTempKey;
            }

            // Same code-to-index mapping as SetUIValues: 0, 1, 3, 4, 5 to indices 0 to 4.
            if (wifiSettingSecure.m_encryption == 0)
            {
                cboEncrytion.SelectedIndex = 0;
            }
            else if (wifiSettingSecure.m_encryption == 1)
            {
                cboEncrytion.SelectedIndex = 1;
            }
            else if (wifiSettingSecure.m_encryption == 3)
            {
                cboEncrytion.SelectedIndex = 2;
            }
            else if (wifiSettingSecure.m_encryption == 4)
            {
                cboEncrytion.SelectedIndex = 3;
            }
            else if (wifiSettingSecure.m_encryption == 5)
            {
                cboEncrytion.SelectedIndex = 4;
            }

            if (1 == wifiSettingSecure.m_wepKeyId)
            {
                wepKey0.IsChecked = true;
            }
            else if (2 == wifiSettingSecure.m_wepKeyId)
            {
                wepKey1.IsChecked = true;
            }
            else if (3 == wifiSettingSecure.m_wepKeyId)
            {
                wepKey2.IsChecked = true;
            }
            else if (4 == wifiSettingSecure.m_wepKeyId)
            {
                wepKey3.IsChecked = true;
            }
        }

        /// <summary>
        /// Rebuilds the network list from the printer's AP list. It first refreshes
        /// MainWindow.m_byWifiInitStatus and returns with an empty list when that status is 0. On a
        /// successful fetch it stores the list in g_rec, adds one item per non-empty name and then
        /// selects the stored secure SSID.
        /// </summary>
        public void cbo_ssid_refresh(bool _bDisplayProgressBar = true)
        {
            // Cleared first, so an early return or a failed fetch leaves the list empty.
            cboWiFiName.Items.Clear();
            byte currentStatus = 0;
            int res = dll.GetWifiChangeStatus(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref currentStatus);
            if (res == 0)
            {
                MainWindow.m_byWifiInitStatus = currentStatus; //Set wifi radio
            }
            else
            {
                Win32.OutputDebugString("cbo_ssid_refresh->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + res.ToString());
            }

            // currentStatus starts at 0, so if the status call leaves it untouched on failure the
            // list also stays empty.
            if (0 == currentStatus)
            {
                return;
            }

            ApListRecord rec = null;
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
            // Same progress-display choice as init_config: through InvokeMethod, or GetApList
            // directly.
            if (_bDisplayProgressBar)
            {
                asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                    ref rec, DllMethodType.GetApList, this);
            }
            else
            {
                rec = asyncWorker.GetApList(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter);
            }

            // g_rec is replaced only on success; after a failed fetch it still holds the previous
            // list while the combo is empty.
            if (rec != null && 0 == rec.CmdResult)
            {
                g_rec = null;
                g_rec = rec;
                // SsidList, UnicodessidList, EncryptionList and ConnectedStatusList are all read
                // at the same index, so each must be at least as long as SsidList.
                for (int i = 0; i < rec.SsidList.Count; ++i)
                {
                    var items = new ComboBoxItem();
                    // The Unicode name is displayed, while GetUIValuesSecure sends the SsidList
                    // entry at the same index.
                    string ssidStrTemp = rec.UnicodessidList[i];
                    if (!String.IsNullOrEmpty(ssidStrTemp))
                    {
                        items.Style = this.FindResource("customComboBoxItemWiFi") as Style;
                        items.Content = ssidStrTemp;
                        // Keeps the position in g_rec even when earlier names were skipped: for
                        // names "", "A", "B", item A gets 1 and item B gets 2 although they sit at
                        // combo indices 0 and 1.
                        items.DataContext = i;
                        // Codes 0, 1, 3, 4 and 5 get Tag strings that
                        // OncboWiFiNameSelectionChanged maps to encryption indices 0 to 4, with an
                        // online or offline suffix from the connected flag; other codes leave Tag
                        // unset.
                        if (0 == rec.EncryptionList[i])
                        {
                            if (rec.ConnectedStatusList[i])
                            {
                                items.Tag = "NoSecurity_online";
                            }
                            else
                            {
                                items.Tag = "NoSecurity_offline";
                            }
                        }
                        else if (1 == rec.EncryptionList[i])
                        {
                            if (rec.ConnectedStatusList[i])
                            {
                                items.Tag = "WEP_online";
                            }
                            else
                            {
                                items.Tag = "WEP_offline";
                            }
                        }
                        else if (3 == rec.EncryptionList[i])
                        {
                            if (rec.ConnectedStatusList[i])
                            {
                                items.Tag = "WPA2_PSK_AES_online";
                            }
                            else
                            {
                                items.Tag = "WPA2_PSK_AES_offline";
                            }
                        }
                        else if (4 == rec.EncryptionList[i])
                        {
                            if (rec.ConnectedStatusList[i])
                            {
                                items.Tag = "MixedModePSK_online";
                            }
                            else
                            {
                                items.Tag = "MixedModePSK_offline";
                            }
                        }
                        else if (5 == rec.EncryptionList[i])
                        {
                            if (rec.ConnectedStatusList[i])
                            {
                                items.Tag = "WPA3_online";
                            }
                            else
                            {
                                items.Tag = "WPA3_offline";
                            }
                        }

                        cboWiFiName.Items.Add(items);
                    }
                }

                // Uses the secure cache's SSID for the selection in both the plain and the secure
                // load paths.
                if (wifiSettingSecure.m_ssid != "")
                {
                    cboWiFiName.SelectedValue = wifiSettingSecure.m_ssid;
                }
            }
        }

        /// <summary>
        /// The SSID must be 1 to 32 characters for every type. No security (0) checks nothing else.
        /// WEP (1) needs 10 or 26 hexadecimal digits, or 5 or 13 characters of any kind. Types 3, 4
        /// and 5 need 8 to 63 printable ASCII characters (0x20 to 0x7E), or exactly 64
        /// hexadecimal digits. Any other encryption value fails. For example, WEP "0123456789"
        /// passes, WEP "01234567" fails on length and type 3 "passw0rd" passes.
        /// </summary>
        public bool is_InputVailible()
        {
            // The defaults only matter if GetUIValues is changed; it assigns every out value
            // itself.
            String ssid = ""; ;
            String pwd = ""; ;
            Byte encryption = 3;
            Byte wepKeyId = 1;

            // When no encryption item with a DataContext is selected, GetUIValues returns empty
            // strings and encryption 3, which fails the 8-to-63 length rule.
            GetUIValues(out ssid, out pwd, out encryption, out wepKeyId);

            bool bVaild = true;

            // Length counts UTF-16 units.
            int iLength = pwd.Length;//get length of key

            // With no security only the SSID length is checked and the key is ignored.
            if (encryption == 0)
            {
                return (ssid.Length <= 0 || ssid.Length > 32) ? false : true;
            }
            else if (encryption == 1)
            {
                // Lengths 5 and 13 take any characters; 10 and 26 must be hexadecimal; every other
                // length fails.
                switch (iLength)
                {
                    case 10:
                    case 26://condition for 26 or 10 bytes
                        foreach (char c in pwd)
                        {
                            if (!(('0' <= c) && (c <= '9')) && !(('A' <= c) && (c <= 'F')) && !(('a' <= c) && (c <= 'f')))//if pwd include illegal ch,pwd is invaild
                            {
                                bVaild = false;
                                break;
                            }
                        }
                        break;
                    case 5://condition for 5 or 13 bytes
                    case 13:
                        break;
                    default: //if length is not in condition above,pwd is invaild
                        bVaild = false;
                        break;
                }

                return (ssid.Length <= 0 || ssid.Length > 32) ? false : bVaild;
            }
            else
            {
                switch (encryption)
                {
                    case 3:
                    case 4:
                    case 5:
                        {
                            if (iLength >= 8 && iLength <= 63)
                            {
                                foreach (char c in pwd)
                                {
                                    // bVaild ends false at the first character outside 0x20 to
                                    // 0x7E, and stays true when every character passes.
                                    if ((0x20 <= c) && (c <= 0x7E))//printable ASCII vaild,if exceed this boundary,pwd is invaild
                                    {
                                        bVaild = true;
                                    }
                                    else
                                    {
                                        bVaild = false;
                                        break;
                                    }
                                }
                            }
                            else if (64 == iLength)
                            {
                                // Exactly 64 characters are treated as a hexadecimal key, so
                                // "passw0rd" repeated eight times fails here on 'p'.
                                foreach (char c in pwd)
                                {
                                    if (!(('0' <= c) && (c <= '9')) && !(('A' <= c) && (c <= 'F')) && !(('a' <= c) && (c <= 'f')))//if pwd include illegal ch,pwd is invaild
                                    {
                                        bVaild = false;
                                        break;
                                    }
                                }
                            }
                            else//if length is not in condition above,pwd is also invaild
                            {
                                bVaild = false;
                            }
                        }
                        return (ssid.Length <= 0 || ssid.Length > 32) ? false : bVaild;
                    // Encryption code 2 or any code above 5 always fails.
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same rules as is_InputVailible, applied to the key after the one-step shift
        /// GetUIValuesSecure gives it, so every character range is one higher. Example: type 3 key
        /// "passw0rd" arrives as "qbttx1se", length 8, every character inside 0x21 to 0x7F, and
        /// passes. The key checked is the stored one when m_bPasswordChanged is false and the
        /// display box is off.
        /// </summary>
        public bool is_InputVailibleSecure()
        {
            String ssid = "";
            SecureString pwd = null;
            Byte encryption = 3;
            Byte wepKeyId = 1;

            // The SSID is empty unless an item from g_rec is selected, so an SSID typed only into
            // the combo text fails the length check.
            GetUIValuesSecure(out ssid, out pwd, out encryption, out wepKeyId);
            // A null key, as for no security or an empty box, becomes "", length 0.
            string _pwd = SecureStringToUnsafeString(pwd);
            bool bVaild = true;

            // Length of the shifted text equals the length of the typed key.
            int iLength = _pwd.Length;//get length of key

            // No security needs only a 1-to-32-character SSID.
            if (encryption == 0)
            {
                return (ssid.Length <= 0 || ssid.Length > 32) ? false : true;
            }
            else if (encryption == 1)
            {
                switch (iLength)
                {
                    case 10:
                    case 26://condition for 26 or 10 bytes
                        foreach (char c in _pwd)
                        {
                            // Example: WEP hex key "0123456789" arrives as "123456789:" and
                            // passes.
                            if (!(('1' <= c) && (c <= ':')) && !(('B' <= c) && (c <= 'G')) && !(('b' <= c) && (c <= 'g')))//key is shifted by one: hex digits are '1'..':', 'B'..'G', 'b'..'g'
                            {
                                bVaild = false;
                                break;
                            }
                        }
                        break;
                    case 5://condition for 5 or 13 bytes
                    case 13:
                        break;
                    default: //if length is not in condition above,pwd is invaild
                        bVaild = false;
                        break;
                }

                return (ssid.Length <= 0 || ssid.Length > 32) ? false : bVaild;
            }
            else
            {
                switch (encryption)
                {
                    case 3:
                    case 4:
                    case 5:
                        {
                            if (iLength >= 8 && iLength <= 63)
                            {
                                foreach (char c in _pwd)
                                {
                                    // Example: a space (0x20) arrives as '!' (0x21) and passes,
                                    // while '~' (0x7E) arrives as 0x7F and still passes.
                                    if ((0x21 <= c) && (c <= 0x7F))//key is shifted by one: printable ASCII is 0x21..0x7F
                                    {
                                        bVaild = true;
                                    }
                                    else
                                    {
                                        bVaild = false;
                                        break;
                                    }
                                }
                            }
                            else if (64 == iLength)
                            {
                                foreach (char c in _pwd)
                                {
                                    if (!(('1' <= c) && (c <= ':')) && !(('B' <= c) && (c <= 'G')) && !(('b' <= c) && (c <= 'g')))//key is shifted by one: hex digits are '1'..':', 'B'..'G', 'b'..'g'
                                    {
                                        bVaild = false;
                                        break;
                                    }
                                }
                            }
                            else//if length is not in condition above,pwd is also invaild
                            {
                                bVaild = false;
                            }
                        }
                        return (ssid.Length <= 0 || ssid.Length > 32) ? false : bVaild;
                    default:
                        return false;
                }
            }
        }

        #region WIFI Setting
        /// <summary>
        /// Selecting a type re-reads the controls and sets key lengths and WEP visibility for it.
        /// </summary>
        private void OncboEncrytionSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateControlsStatus();
        }

        // show password when select same wifi
        private void OncboWiFiNameSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can arrive while the XAML is still loading and cboWiFiName is not
            // yet assigned.
            if (cboWiFiName == null)
            {
                return;
            }
            // Selecting the network stored in wifiSettingSecure shows its placeholder again, so
            // the stored key is what gets sent, as after SetUIValuesSecure. Any other network
            // clears both boxes and marks the key as changed, so the stored key is not sent for
            // it. Setting the encryption index then runs UpdateControlsStatus.
            var selection = cboWiFiName.SelectedItem as ComboBoxItem;
            if (selection != null)
            {
                // Compares the displayed Unicode name with the stored secure SSID.
                if ((string)selection.Content == wifiSettingSecure.m_ssid)
                {
                    // Cleared before the placeholders are written; the PasswordChanged raised by
                    // the asterisks leaves it false.
                    m_bPasswordChanged = false;
                    tbPwd.Text = SecureStringToUnsafeStringWithDecode(wifiSettingSecure.m_pwd);
                    // Asterisks, one per stored character, or an empty box for a null key.
                    pbPwd.Password = new string('*', (wifiSettingSecure.m_pwd != null) ? wifiSettingSecure.m_pwd.Length : 0);
                }
                else
                {
                    // Clearing pbPwd raises PasswordChanged with length 0, which is ignored, so
                    // the flag is set explicitly afterwards.
                    tbPwd.Text = "";
                    pbPwd.Password = "";
                    m_bPasswordChanged = true;
                }

                // Tag strings come from cbo_ssid_refresh; an item without a Tag matches no case
                // and leaves the encryption choice as it was.
                switch ((string)selection.Tag)
                {
                    case "NoSecurity_online":
                    case "NoSecurity_offline":
                        {
                            cboEncrytion.SelectedIndex = 0;
                        }
                        break;
                    case "WEP_online":
                    case "WEP_offline":
                        {
                            cboEncrytion.SelectedIndex = 1;
                        }
                        break;
                    case "WPA2_PSK_AES_online":
                    case "WPA2_PSK_AES_offline":
                        {
                            cboEncrytion.SelectedIndex = 2;
                        }
                        break;
                        
                    case "MixedModePSK_online":
                    case "MixedModePSK_offline":
                        {
                            cboEncrytion.SelectedIndex = 3;
                        }
                        break;
                    case "WPA3_online":
                    case "WPA3_offline":
                        {
                            cboEncrytion.SelectedIndex = 4;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the Wi-Fi controls as plain strings. Defaults of empty strings, encryption 3 and
        /// key ID 0 come back when no encryption item with a DataContext is selected. The key is
        /// read from tbPwd while the display checkbox is on, otherwise from pbPwd, and null texts
        /// become "".
        /// </summary>
        private void GetUIValues(out string ssid, out string pwd, out Byte encryption, out Byte wepKeyId)
        {
            ssid = "";
            pwd = "";
            encryption = 3;
            wepKeyId = 0;
            var i = cboEncrytion.SelectedItem as ComboBoxItem;
            // The encryption byte lives in the combo item's DataContext.
            if ((i != null) && (i.DataContext != null))
            {
                // The SSID is the combo's text, so a name typed by hand counts on this path.
                ssid = cboWiFiName.Text;
                // Unboxing needs DataContext to hold a boxed byte; any other type throws
                // InvalidCastException.
                encryption = (byte)(i.DataContext);
                // Casting IsChecked to bool requires each radio button to hold true or false, not
                // null. Key ID stays 0 when none is checked.
                if ((bool)(wepKey0.IsChecked) == true)
                {
                    wepKeyId = 1;
                }
                else if ((bool)(wepKey1.IsChecked) == true)
                {
                    wepKeyId = 2;
                }
                else if ((bool)(wepKey2.IsChecked) == true)
                {
                    wepKeyId = 3;
                }
                else if ((bool)(wepKey3.IsChecked) == true)
                {
                    wepKeyId = 4;
                }

                // The visible box holds the key being edited: tbPwd when the key is shown, pbPwd
                // otherwise.
                if ((chkDisplayPwd != null) &&
                    ((bool)(chkDisplayPwd.IsChecked) == true))
                {
                    pwd = tbPwd.Text;
                }
                else
                {
                    pwd = pbPwd.Password;
                }

                // Normalised so callers can read Length without a null check.
                if (ssid == null)
                {
                    ssid = "";
                }
                if (pwd == null)
                {
                    pwd = "";
                }
            }
        }

        /// <summary>
        /// Secure counterpart of GetUIValues. The key always comes back in the shifted form: from
        /// tbPwd encoded when displayed, from pbPwd encoded when m_bPasswordChanged is set, or the
        /// stored wifiSettingSecure.m_pwd, already in that form, when unchanged. Empty or
        /// whitespace-only keys come back null, and unlike GetUIValues a null key is not turned
        /// into "".
        /// </summary>
        private void GetUIValuesSecure(out string ssid, out SecureString pwd, out Byte encryption, out Byte wepKeyId)
        {
            ssid = "";
            pwd = null;
            encryption = 3;
            wepKeyId = 0;
            var i = cboEncrytion.SelectedItem as ComboBoxItem;
            // Same DataContext rule as GetUIValues; with no encryption item selected every out
            // value keeps its default.
            if ((i != null) && (i.DataContext != null))
            {
                // The SSID sent is the raw SsidList entry of the selected item, not the
                // UnicodessidList text shown in the list; each item keeps its g_rec position in
                // DataContext, as entries with an empty name are skipped. SelectedIndex is
                // non-negative only once cbo_ssid_refresh has added items and set g_rec.
                if (cboWiFiName.SelectedIndex >= 0)
                {
                    ssid = g_rec.SsidList[(int)((ComboBoxItem)cboWiFiName.SelectedItem).DataContext];
                }
                // Unboxing requires a boxed byte in DataContext.
                encryption = (byte)(i.DataContext);
                string _pwd;
                if ((bool)(wepKey0.IsChecked) == true)
                {
                    wepKeyId = 1;
                }
                else if ((bool)(wepKey1.IsChecked) == true)
                {
                    wepKeyId = 2;
                }
                else if ((bool)(wepKey2.IsChecked) == true)
                {
                    wepKeyId = 3;
                }
                else if ((bool)(wepKey3.IsChecked) == true)
                {
                    wepKeyId = 4;
                }

                // While the key is shown, tbPwd holds plain text and is encoded here.
                if ((chkDisplayPwd != null) &&
                    ((bool)(chkDisplayPwd.IsChecked) == true))
                {
                    // Example: "abc" typed in tbPwd is sent as "bcd".
                    pwd = UnsafeStringToSecureStringWithEncode(tbPwd.Text);
                }
                else
                {
                    // Without a change the box holds only asterisks, so the stored key is used
                    // instead.
                    if (m_bPasswordChanged)
                    {
                        // Encodes to a plain string, then wraps it back in a SecureString;
                        // whitespace-only input becomes null at that step.
                        _pwd = SecureStringToUnsafeStringWithEncode(pbPwd.SecurePassword);
                        pwd = UnsafeStringToSecureString(_pwd);
                    }
                    else
                    {                        
                        // The same SecureString object as the cache, which already holds the
                        // shifted key.
                        pwd = wifiSettingSecure.m_pwd;                        
                    }
                }

                // ssid can only be "" or a list entry here; the check keeps callers free of nulls
                // if a list entry is null.
                if (ssid == null)
                {
                    ssid = "";
                }
            }
        }


        /// <summary>
        /// Toggles between the password box and the plain text box. Showing puts readable text in
        /// tbPwd and clears pbPwd; hiding copies tbPwd back into pbPwd.
        /// </summary>
        private void OnClickDisplayPWD(object sender, RoutedEventArgs e)
        {
            if (chkDisplayPwd != null)
            {
                // IsChecked is compared with true, so null counts as unchecked.
                if (chkDisplayPwd.IsChecked == true)
                {
                    pbPwd.Visibility = Visibility.Hidden;
                    tbPwd.Visibility = Visibility.Visible;

                    // A changed key is shown as typed; an unchanged one is the decoded stored key,
                    // since pbPwd holds only asterisks.
                    if (m_bPasswordChanged)
                    {
                        tbPwd.Text = SecureStringToUnsafeString(pbPwd.SecurePassword);
                    }
                    else
                    {
                        // Example: stored "bcd" is shown as "abc".
                        tbPwd.Text = SecureStringToUnsafeStringWithDecode(wifiSettingSecure.m_pwd);
                    }
                    // Clearing raises PasswordChanged with length 0, which leaves
                    // m_bPasswordChanged as it was.
                    pbPwd.Clear();
                }
                else
                {
                    // Hiding again switches GetUIValuesSecure back to reading pbPwd or the stored
                    // key.
                    pbPwd.Visibility = Visibility.Visible;
                    tbPwd.Visibility = Visibility.Hidden;
                    // Copying plain text into pbPwd raises PasswordChanged, which sets
                    // m_bPasswordChanged unless the text is only asterisks. A decoded stored key
                    // copied back is therefore encoded again from pbPwd, giving the same shifted
                    // value that was stored.
                    pbPwd.Password = tbPwd.Text;
                }

            }
        }

        /// <summary>
        /// Sets key box limits and WEP controls from the selected encryption. No security (0)
        /// disables both key boxes and the display checkbox and hides the key-ID controls; WEP (1)
        /// enables them with a 26-character limit and shows the key-ID grid; every other value,
        /// including the default 3 when nothing is selected, allows 64 characters and hides the
        /// grid.
        /// </summary>
        public void UpdateControlsStatus()
        {
            String ssid;
            String pwd;
            Byte encryption;
            Byte wepKeyId;

            {
                // GetUIValues supplies encryption 3 when no item is selected, so that case is
                // handled like WPA.
                GetUIValues(out ssid, out pwd, out encryption, out wepKeyId);
            }

            // The null checks below cover elements that may not be assigned yet when this runs
            // during loading; tbPwd and pbPwd are used without them.
            if (encryption == 0)
            {
                if (chkDisplayPwd != null)
                {
                    chkDisplayPwd.IsEnabled = false;
                }
                // 26 is the longest WEP key is_InputVailible accepts.
                tbPwd.MaxLength = 26;
                tbPwd.IsEnabled = false;
                pbPwd.MaxLength = 26;
                pbPwd.IsEnabled = false;

                if (txtWEPKeyID != null)
                {
                    txtWEPKeyID.Visibility = Visibility.Hidden;
                }
                if (wepGrid != null)
                {
                    wepGrid.Visibility = Visibility.Hidden;
                }
            }
            else if (encryption == 1)
            {
                if (chkDisplayPwd != null)
                {
                    chkDisplayPwd.IsEnabled = true;
                }
                tbPwd.MaxLength = 26;
                tbPwd.IsEnabled = true;
                pbPwd.MaxLength = 26;
                pbPwd.IsEnabled = true;

                if (txtWEPKeyID != null)
                {
                    txtWEPKeyID.Visibility = Visibility.Visible;
                }
                if (wepGrid != null)
                {
                    wepGrid.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (chkDisplayPwd != null)
                {
                    chkDisplayPwd.IsEnabled = true;
                }
                // 64 is the hexadecimal key length is_InputVailible accepts for types 3 to 5.
                tbPwd.MaxLength = 64;
                tbPwd.IsEnabled = true;
                pbPwd.MaxLength = 64;
                pbPwd.IsEnabled = true;
                if (txtWEPKeyID != null)
                {
                    txtWEPKeyID.Visibility = Visibility.Hidden;
                }
                if (wepGrid != null)
                {
                    wepGrid.Visibility = Visibility.Hidden;
                }
            }

            // tbkPwd is enabled for every type except no security.
            if (encryption == 0)
            {
                tbkPwd.IsEnabled = false;
            }
            else
            {
                tbkPwd.IsEnabled = true;
            }
        }

        /// <summary>
        /// Turns the printer's Wi-Fi radio on or off from chkWifi with a record carrying only the
        /// on/off byte: empty SSID and key, EnumEncryptType.AUTO and key ID 0. On failure the
        /// checkbox is flipped back. The AP list is refreshed when the box ends up checked, but
        /// after a failure only when MainWindow.m_strPassword is empty and the radio status read
        /// before sending was 1.
        /// </summary>
        private void OnClickWifiCheckBox(object sender, RoutedEventArgs e)
        {
            Byte onOff = 0;
            bool bIsOK = false;

            if ((bool)(chkWifi.IsChecked) == true)
            {
                onOff = 1;
            }
            byte currentStatus = 0;
            // Status read before sending; the comparison at the end uses it to decide between
            // ResStr_Msg_1 and the success message.
            int res = dll.GetWifiChangeStatus(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter, ref currentStatus);
            if (res == 0)
            {
                MainWindow.m_byWifiInitStatus = currentStatus; //Set wifi radio
            }
            else
            {
                Win32.OutputDebugString("OnClickWifiCheckBox->dll.GetWifiChangeStatus() ---> failed...  ， Result =    " + res.ToString());
            }

            // The third argument is 1 here, while applyWiFi and applyWiFiSecure pass 0.
            WiFiInfoRecord rec = new WiFiInfoRecord(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                              onOff, 1, "", "",
                                              EnumEncryptType.AUTO, 0);
            AsyncWorker asyncWorker = new AsyncWorker(Window.GetWindow(this));
            if (asyncWorker.InvokeMethod(((MainWindow)App.Current.MainWindow).winFileSelectionPage.m_selectedPrinter,
                                                    ref rec, DllMethodType.SetWiFiInfo, this))
            {
                if (rec != null && 0 == rec.CmdResult)
                {
                    bIsOK = true;
                }
            }

            // Success requires both a true InvokeMethod result and CmdResult 0.
            if (!bIsOK)
            {
                // Flipping back restores the state the printer still has; IsChecked is bool?, and
                // negating null stays null.
                chkWifi.IsChecked = !chkWifi.IsChecked;
                //if wifi had been enabled manually,need not to exec refresh
                if (((MainWindow)App.Current.MainWindow).m_strPassword.Length == 0 && 1 == MainWindow.m_byWifiInitStatus)
                {
                    // Refresh after a failure happens only if the reverted box is checked.
                    if ((bool)(chkWifi.IsChecked) == true)
                    {
                        cbo_ssid_refresh();
                    }
                }
            }
            else
            {
                // After a successful switch on, the list is rebuilt; switching off leaves the old
                // items in place.
                if ((bool)(chkWifi.IsChecked) == true)
                {
                    cbo_ssid_refresh();
                }
            }

            // Example: radio status read as 0 and the box checked sends 1, which differs, so
            // ResStr_Msg_1 appears with the ResStr_Prompt title; equal values get
            // ResStr_Setting_Successfully_.
            if (bIsOK)
            {
                // ResStr_Msg_1 and ResStr_Prompt are looked up with TryFindResource, so a missing
                // key gives a null text instead of an exception.
                if ((onOff) != MainWindow.m_byWifiInitStatus)
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)TryFindResource("ResStr_Msg_1")),
                        ((string)TryFindResource("ResStr_Prompt")));
                }
                else
                {
                    VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                            ((string)FindResource("ResStr_Setting_Successfully_")),
                            ((string)FindResource("ResStr_Warning")));
                }
            }
            else
            {
                VOP.Controls.MessageBoxEx.Show(VOP.Controls.MessageBoxExStyle.Yes, Window.GetWindow(this),
                        ((string)FindResource("ResStr_Setting_Fail")),
                        ((string)FindResource("ResStr_Warning")));
            }
        }
        #endregion

        /// <summary>
        /// Falls back to Application.Current.MainWindow until a window is assigned; the Load
        /// handlers and apply read the printer choice through it, while other methods cast
        /// App.Current.MainWindow directly.
        /// </summary>
        public MainWindow m_MainWin
        {
            get
            {
                if (_MainWin == null)
                    return (MainWindow)Application.Current.MainWindow;
                return _MainWin;
            }
            set
            {
                _MainWin = value;
            }
        }
        /// <summary>
        /// Null until the setter runs.
        /// </summary>
        private MainWindow _MainWin = null;

        /// <summary>
        /// Compares two SecureStrings by content: both null are equal, exactly one null is unequal,
        /// otherwise their unmanaged copies are read as strings and compared with ==.
        /// handler_password_changed uses it to tell an all-asterisk placeholder from a typed key.
        /// </summary>
        private bool isSamePassword(SecureString src, SecureString dst)
        {
            bool bResult = true;
            // Early returns avoid allocating unmanaged copies for null arguments.
            if (src == null && dst == null)
            {
                return true;
            }

            if (src == null || dst == null)
            {
                return false;
            }

            // Both copies are freed in finally with FreeCoTaskMem.
            IntPtr ptrSrc = Marshal.SecureStringToCoTaskMemUnicode(src);
            IntPtr ptrDst = Marshal.SecureStringToCoTaskMemUnicode(dst);

            try
            {
                string sSrc = Marshal.PtrToStringUni(ptrSrc);
                string sDst = Marshal.PtrToStringUni(ptrDst);

                // The result is fixed here; the block after it does not change bResult.
                if (sSrc == sDst)
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }

                unsafe
                {
                    char[] srcChar = sSrc.ToCharArray();
                    fixed (char* psrc = sSrc)
                    {
                        for (int i = 0; i < srcChar.Length; i++)
                        {
                            psrc[i] = '\0';
                        }
                    }

                    char[] dstChar = sDst.ToCharArray();
                    fixed (char* pdst = sDst)
                    {
                        for (int i = 0; i < dstChar.Length; i++)
                        {
                            pdst[i] = '\0';
                        }
                    }
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptrSrc);
                Marshal.FreeCoTaskMem(ptrDst);
            }

            return bResult;
        }

        /// <summary>
        /// Decides whether the user has typed a new key. An empty box returns at once. Otherwise a
        /// SecureString of the same length made only of '*' is compared with the box: a match means
        /// the placeholder from SetUIValuesSecure is still there, anything else sets
        /// m_bPasswordChanged. Example: "********" leaves the flag alone, "********x" sets it.
        /// </summary>
        private void handler_password_changed(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            int iCount = pb.SecurePassword.Length;
            // sender must be a PasswordBox; any other type gives a null pb and throws here.
            if (iCount == 0)
            {
                return;
            }

            // Same length as the box, so only content can differ.
            System.Security.SecureString strTemp = new System.Security.SecureString();
            for (int i = 0; i < iCount; i++)
            {
                strTemp.AppendChar('*');
            }

            // Placeholder text leaves m_bPasswordChanged as it is, whether true or false.
            if (isSamePassword(strTemp, pb.SecurePassword))
            {
                return;
            }

            // Once set, only SetUIValuesSecure or choosing the stored network clears it again.
            m_bPasswordChanged = true;
        }

        /// <summary>
        /// Passes a click to the toast helper matching why OnStatusUpdate disabled the panels:
        /// offline first, then a gHWExecute run on PT_HWCPort. When neither holds the click is
        /// ignored here.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (common.IsOffline(m_currentStatus))
            {
                // The helper decides from the event whether the click hit one of its registered
                // controls.
                m_OfflineDisabledToastHelper.OnMouseClickEvent(e);
            }
            else if (App.gHWExecute && MainWindow.currentPortType == EnumPortType.PT_HWCPort)
            {
                m_CloudDisabledToastHelper.OnMouseClickEvent(e);
            }
        }
    }
}
