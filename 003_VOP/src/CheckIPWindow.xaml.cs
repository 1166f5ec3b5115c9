/*
 * Lets the user correct the IP address of the printer selected on the main window's file-selection
 * page. On load, dll.CheckPortAPI2 reads the port's current address, which is shown as prompt text
 * inside the text box. Keystroke filters allow only digits and dots. Every edit is run through
 * ParseIP, which enables Apply only for an acceptable IPv4 address. Apply checks reachability with
 * App.CheckPing and either writes the address through dll.SetPortIP or offers a retry dialog.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VOP {
    /// <summary>
    /// CheckIPWindow.xaml 的交互逻辑
    #region ip地址校验
    /// </summary>
    public partial class CheckIPWindow : Window {
        private MainWindow _MainWin = null;
        private bool m_bIPValidate = true;
        private string currentIP = "";
        /// <summary>
        /// Falls back to the application's main window when no owner window was assigned, so
        /// callers need not set it.
        /// </summary>
        public MainWindow m_MainWin {
            set { _MainWin = value; }
            get {
                if (_MainWin == null) {
                    return (MainWindow)Application.Current.MainWindow;
                }
                return _MainWin;
            }
        }

        public CheckIPWindow() {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft) {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }
       private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (e.ButtonState == MouseButtonState.Pressed) {
                if (e.OriginalSource is Border)
                    DragMove();
                else
                    return;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
            this.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Capacity 100 is the buffer CheckPortAPI2 fills with the current address text.
            StringBuilder sb = new StringBuilder(100);
            string port = m_MainWin.winFileSelectionPage.m_selectedPrinter;
            dll.CheckPortAPI2(port, sb);
            currentIP = sb.ToString();
            // The text box starts with the prompt plus the current IP; the focus handlers treat
            // that text as a placeholder.
            tbCheckIP.Text = (string)this.FindResource("ResStr_IP_Address_Repair_IP_Now") + currentIP;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)//按钮单击事件
        {
            // Success writes the typed address to the selected printer's port and closes with
            // true.
            bool isPing = App.CheckPing(tbCheckIP.Text, 500, 1);
            if (isPing)
            {
                dll.SetPortIP(m_MainWin.winFileSelectionPage.m_selectedPrinter, this.tbCheckIP.Text);
                DialogResult = true;
            }
            else
            {
                CheckIP_Retry_Window window = new CheckIP_Retry_Window();
                window.Owner = Window.GetWindow(this);
                window.m_MainWin = m_MainWin;
                bool? result = window.ShowDialog();

                // A true result from the retry dialog keeps this dialog open for another attempt;
                // any other result closes it with false.
                if (result == true)
                    return;
                else
                    DialogResult = false;
            }
        }

        private void tbCheckIP_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the box only while it still holds the prompt text, so an address the user
            // typed is kept on refocus.
            if (tbCheckIP.Text.Contains((string)this.FindResource("ResStr_IP_Address_Repair_IP_Now")))
                tbCheckIP.Text = "";
        }

        private void tbCheckIP_LostFocus(object sender, RoutedEventArgs e)
        {
            // Restores the prompt and the current IP when the user leaves the box empty.
            if(tbCheckIP.Text.Length==0)
                tbCheckIP.Text = (string)this.FindResource("ResStr_IP_Address_Repair_IP_Now") + currentIP;
        }

        private void tbCheckIP_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string str = e.Text;
            // for digit
            if (str.Length > 0 && char.IsLetterOrDigit(str, 0))
            {
                // Digits pass through; letters are rejected.
                if (char.IsLetter(str, 0))
                {
                    e.Handled = true;
                }
            }
            else
            {
                // Apart from letters and digits, only a dot is accepted, so punctuation, symbols
                // and whitespace never reach the text.
                if (e.Text != ".")
                {
                    e.Handled = true;
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is rejected at the key level as well.
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        public void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbChanged = sender as TextBox;
            string strIP = tbChanged.Text;

            // Skips events raised before both named elements exist.
            if (tbCheckIP != null && btnApply != null)
            {
                bool bEnableCheck = false;
                byte ip0 = new byte();
                byte ip1 = new byte();
                byte ip2 = new byte();
                byte ip3 = new byte();

                if (tbChanged.Name == "tbCheckIP") {
                    if (ParseIP(strIP, ref ip0, ref ip1, ref ip2, ref ip3)) {
                        m_bIPValidate = true;
                        bEnableCheck = true;
                    }
                    else {
                        m_bIPValidate = false;
                    }
                }

                // Apply is enabled only while the current text parses as an acceptable address.
                if (bEnableCheck )
                    btnApply.IsEnabled = true;
                else
                    btnApply.IsEnabled = false;
            }
        }

        //check_ip_address

        private bool ParseIP(string strIP, ref byte ip0, ref byte ip1, ref byte ip2, ref byte ip3)
        {
            bool bRet = false;
            int ipSeg0 = -1;
            int ipSeg1 = -1;
            int ipSeg2 = -1;
            int ipSeg3 = -1;

            if (strIP != null)
            {
                IPAddress ip;
                IPAddress.TryParse(strIP, out ip);//此处ip如果不是ip则返回null
                if (ip != null && ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    strIP = ip.ToString();
                }
            }

            if (strIP != null && strIP.Length > 0)
            {
                try
                {
                    // Fewer than four segments makes the indexing throw, and a non-numeric segment
                    // makes Convert.ToInt32 throw; the catch turns both into false.
                    string[] seg = strIP.Split('.');

                    ipSeg0 = Convert.ToInt32(seg[0]);
                    ipSeg1 = Convert.ToInt32(seg[1]);
                    ipSeg2 = Convert.ToInt32(seg[2]);
                    ipSeg3 = Convert.ToInt32(seg[3]);
                    // The byte casts come before the range check, so out-of-range values wrap in
                    // the ref outputs, but the method then returns false.
                    ip0 = (byte)ipSeg0;
                    ip1 = (byte)ipSeg1;
                    ip2 = (byte)ipSeg2;
                    ip3 = (byte)ipSeg3;

                    if (ipSeg0 < 0 || ipSeg0 >= 224 || ipSeg1 < 0 || ipSeg1 > 255 || ipSeg2 < 0 || ipSeg2 > 255 || ipSeg3 < 0 || ipSeg3 > 255)
                    {
                        bRet = false;
                    }
                    else
                    {
                        //other policy 
                        if (ipSeg0 == 127)
                            bRet = false;
                        else
                            bRet = true;
                    }
                }
                catch
                {
                    //IP地址格式不正确，继续操作
                    bRet = false;
                }
            }

            return bRet;
        }
        #endregion
    }
}
