/*
 * Offers a retry choice: Recheck ends ShowDialog with true, while Close, Cancel and Detail end it
 * with false. Before closing, Detail builds a support page address from two settings, the current
 * culture and a fixed page ID, and opens it through the shell. m_MainWin returns an explicitly set
 * MainWindow or, failing that, the application's main window.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Windows.Interop;

using System.Windows.Automation.Peers;

namespace VOP
{
    /// <summary>
    /// CheckIP_Retry_Window.xaml 的交互逻辑
    /// </summary>
    public partial class CheckIP_Retry_Window : Window
    {
        private MainWindow _MainWin = null;
        public CheckIP_Retry_Window()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }                   
        }
        /// <summary>
        /// DragMove needs the left button to be down; the Border check keeps clicks on buttons from
        /// starting a drag.
        /// </summary>
        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // Begin dragging the window
                if (e.OriginalSource is System.Windows.Controls.Border) DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnRecheck_Click(object sender, RoutedEventArgs e)
        {
               // Recheck is the only button that returns true.
               this.DialogResult = true;

        }

        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
                    try
                    {
                        string strURL = "";
                        string base_url = MainWindow.GetSettingString("support_content");
                        string right_url = MainWindow.GetSettingString("support_content_detail");
                        string HdID = "15898389";
                        string LangID = "en-us";
                        string LangID_Short = "en";

                        App.GetSupportCultureStr(out LangID, out LangID_Short);

                        string url_left_part = base_url + LangID_Short+ right_url;
                       
                        // Address layout: base_url + short language + right_url + lower-case full
                        // language + page ID + "/"; for example, a full language of "en-US"
                        // appears as "en-us".
                        strURL = url_left_part + LangID.ToLower() + HdID + "/";

                        // Process.Start hands the address to the shell, which opens it in the
                        // default browser; any failure here or while reading the settings is
                        // swallowed.
                        System.Diagnostics.Process.Start(strURL);
                    }
                    catch (Exception)
                    {
                    }

                    // Runs even when opening the page failed, so Detail closes the dialog with
                    // false either way.
                    this.DialogResult = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        public MainWindow m_MainWin
        {
            get
            {
                // A null backing field, whether at start or after null is assigned, falls back to
                // Application.Current.MainWindow cast to MainWindow.
                if (null == _MainWin)
                    return (MainWindow)Application.Current.MainWindow;
                else
                    return _MainWin;
            }
            set
            {
                _MainWin = value;
            }
        }

    }
}
