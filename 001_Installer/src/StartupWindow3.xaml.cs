/*
 * A WPF installer page that gates three connection choices (AP, Wi-Fi, USB) behind a license
 * agreement and shows or lets the user pick the install folder. On load it adapts the layout to
 * App-wide flags, asks Win32.IsRepeatInstall whether a previous install exists (which fixes the
 * path) and tries to start the print spooler. VerifyNextButtonEnable ties the agreement checkbox
 * to the enabled state, icons and text colours of the three choices, and the license window's
 * result feeds that checkbox. Each connection handler records CurrentChoice, may store the path in
 * the registry, and closes the dialog with DialogResult true. State is shared with the rest of the
 * installer through App statics such as g_bBack and g_programPath.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Interop;
using System.ServiceProcess;

using System.IO;


namespace Installer
{
    /// <summary>
    /// StartupWindow3.xaml 的交互逻辑
    /// </summary>
    public partial class StartupWindow3 : Window
    {

        /// <summary>
        /// Set once in Window_Loaded from Win32.IsRepeatInstall; when true the path cannot be
        /// browsed and the connect handlers skip writing InstallPath to the registry.
        /// </summary>
        private bool m_bInstalled;

        /// <summary>
        /// Assigned by a connect handler just before DialogResult is set to true, so the caller
        /// should read it only after ShowDialog returns true.
        /// </summary>
        public CatalogOptions CurrentChoice { get; set; }

        public StartupWindow3()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // TitleBar belongs to the window template, so it is looked up after load and hooked to
            // drag the borderless window.
            Border title = this.Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // Starts unchecked; the add-printer and back-navigation branches below may check it
            // again before InitControls runs.
            agreementCheckBox.IsChecked = false;

          
            // In add-printer mode the agreement and path rows are hidden and the box is
            // pre-checked, so the connection buttons start enabled; the image and install text
            // move up to fill the space.
            if (App.gAddPrinterModel)
            {
                agreementCheckBox.Visibility = Visibility.Hidden;
                agreenment.Visibility = Visibility.Hidden;

               agreementCheckBox.IsChecked = true;

                TitleSelectPath.Visibility = Visibility.Collapsed;
                TitlePath.Visibility = Visibility.Collapsed;

                PrinterImage.Margin = new Thickness(0, -80, 0, 0);
                txtblk_Li.Visibility = Visibility.Hidden;
                Grid.SetRow(txtblk_install, 1);
            }

            // Coming back to this page keeps the agreement accepted, since the user already agreed
            // once.
            if (App.g_bBack)
            {
                agreementCheckBox.IsChecked = true;
            }

            // Runs after the checkbox state is final so the buttons, icons and text colours match
            // it.
            InitControls();


            // When the AP option is hidden, Wi-Fi and USB move to rows 9 and 11 so no gap is left.
            if (!Win32.IsSupportWin7()||!App.gSupportWifi)
            {
                TitleConnetAp.Visibility = Visibility.Hidden;
                ConnectByAp.Visibility = Visibility.Hidden;

                Grid.SetRow(TitleConnetWifi, 9);
                Grid.SetRow(ConnectByWifi, 9);

                Grid.SetRow(TitleConnetUSB, 11);
                Grid.SetRow(ConnectByUSB, 11);
               
            }

            // Called before App.g_deviceOversea is read below.
            App.InitCountry();


            if (!App.g_deviceOversea)
            {
                txtblk_Li.Visibility = Visibility.Hidden;
                Grid.SetRow(txtblk_install, 1);
            }

            String swKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            IntPtr refPtr;

            // The buffer is pinned with fixed so native code can write a null-terminated string
            // into it; the string must be read back inside the fixed block, while the pin still
            // holds.
            byte[] pathBytes = new byte[1024];
            unsafe
            {
                fixed (byte* pArr = pathBytes)
                {
                    refPtr = (IntPtr)pArr;
                    m_bInstalled = Win32.IsRepeatInstall(swKey, refPtr);
                    tbPath.Text = Marshal.PtrToStringAuto(refPtr);
                }
            }
            
        

          
            Win32.OutputDebugString("m_bInstalled = " + m_bInstalled.ToString());
            // With an existing install the path shown is the one IsRepeatInstall wrote, and
            // browsing is turned off.
            if (m_bInstalled)
            {
                btnBrower.Visibility = Visibility.Hidden;
                btnBrower.IsEnabled = false;
                lnkChangePath.FocusVisualStyle = null;
            }
            else
            {
                // The default is the Program Files folder plus "Galvorio", e.g. "C:\Program
                // Files\Galvorio". On coming back, the folder chosen earlier is shown instead.
                String programPath = "";//get the installing path
                programPath = (String)System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);

                programPath = programPath + "\\" + "Galvorio";

                if (App.g_bBack)
                {
                    tbPath.Text = App.g_programPath;
                }
                else
                {
                    tbPath.Text = programPath;
                    App.g_programPath = programPath;
                }

            }
            // to treat the scene of BTWX53-6132
            if (1115 == App.glcid)
            {
                // For this locale the checkbox has no text and the full agreement sentence goes
                // into the separate agreenment1 text block.
                agreementCheckBox.Content = "";
                agreenment.Margin = new Thickness(0, 2, 0, 0);
                agreenment1.Text = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
            }
            else if (1065 == App.glcid)//Farsi
            {
                // Farsi puts a short fixed string in the checkbox and the rest of the sentence in
                // agreenment1.
                agreementCheckBox.Content = "با";
                agreenment.Margin = new Thickness(5, 2, 0, 0);
                agreenment1.Text = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
            }
            else
            {
                // For all other locales the whole sentence is the checkbox content and agreenment1
                // is cleared.
                agreementCheckBox.Content = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
                agreenment.Margin = new Thickness(5, 2, 0, 0);
                agreenment1.Text = "";
            }

            // Starts the Spooler service if it is not running; any exception, such as lacking
            // rights, is ignored so the page still loads. Start does not wait for the service to
            // reach Running.
            ServiceController ctrltclog_s = new ServiceController("Spooler");
            try
            {
                //判断服务状态
                if (ctrltclog_s.Status != ServiceControllerStatus.Running)
                {
                    //启动服务
                    ctrltclog_s.Start();
                }
            }
            catch (Exception)
            {
            }
            ctrltclog_s.Dispose();

        }

        private void InitControls()
        {
            VerifyNextButtonEnable();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        /// <summary>
        /// Clicking the connection area while the agreement is unchecked shows a modal toast
        /// centred across an 800-wide window: a 300-wide toast sits at Left + 250, and 380 pixels
        /// down times App.gScalingRate.
        /// </summary>
        private void connetBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            if (agreementCheckBox.IsChecked == false)
            {
                String ss = (string)FindResource("ResStr_Please_check_agree_to");
                ToastWindow ofow = new ToastWindow(ss);
                ofow.WindowStartupLocation = WindowStartupLocation.Manual;
                ofow.Left = this.Left + (800 - ofow.Width) / 2;
                ofow.Top = this.Top + 380* App.gScalingRate;
                ofow.ShowDialog();

            }
        }
        private void agreementCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            VerifyNextButtonEnable();
        }

        /// <summary>
        /// Returns early while any needed control is still null, so it can be called before all
        /// named elements exist.
        /// </summary>
        private void VerifyNextButtonEnable()
        {
            if (agreementCheckBox == null)
                return;
            if (ConnectByAp == null) { return; }
            if (ConnectByWifi == null) { return; }
            if (ConnectByUSB == null) { return; }
           
            // Each image's UriSource must be set between BeginInit and EndInit; EndInit starts
            // loading from the relative path.
            BitmapImage bitmapAp = new BitmapImage();
            bitmapAp.BeginInit();
            BitmapImage bitmapAW = new BitmapImage();
            bitmapAW.BeginInit();
            BitmapImage bitmapAU = new BitmapImage();
            bitmapAU.BeginInit();

            // IsChecked is nullable: only true enables the three choices, while false or null
            // disables them and shows the greyed icons.
            if (agreementCheckBox.IsChecked == true)
            {
                ConnectByAp.IsEnabled = true;
                ConnectByWifi.IsEnabled = true;
                ConnectByUSB.IsEnabled = true;


                bitmapAp.UriSource = new Uri(@"Pic\AP.png", UriKind.Relative);
                bitmapAW.UriSource = new Uri(@"Pic\Wifi.png", UriKind.Relative);
                bitmapAU.UriSource = new Uri(@"Pic\USB.png", UriKind.Relative);

                // Near-black text for enabled choices; the else branch uses light grey
                // (222,222,222) for disabled ones.
                txtConnectByAp.Foreground = new SolidColorBrush(Color.FromRgb(26, 26, 26));
                txtConnectByWifi.Foreground = new SolidColorBrush(Color.FromRgb(26, 26, 26));
                txtConnectByUSB.Foreground = new SolidColorBrush(Color.FromRgb(26, 26, 26));

            }
            else
            {
                bitmapAp.UriSource = new Uri(@"Pic\AP_disable.png", UriKind.Relative);
                bitmapAW.UriSource = new Uri(@"Pic\Wifi_disable.png", UriKind.Relative);
                bitmapAU.UriSource = new Uri(@"Pic\USB_disable.png", UriKind.Relative);
                

                ConnectByAp.IsEnabled = false;
                ConnectByWifi.IsEnabled = false;
                ConnectByUSB.IsEnabled = false;
                

                txtConnectByAp.Foreground = new SolidColorBrush(Color.FromRgb(222, 222, 222));
                txtConnectByWifi.Foreground = new SolidColorBrush(Color.FromRgb(222, 222, 222));
                txtConnectByUSB.Foreground = new SolidColorBrush(Color.FromRgb(222, 222, 222));
            }
            bitmapAp.EndInit();
            bitmapAW.EndInit();
            bitmapAU.EndInit();

            imgConnectByAp.Source = bitmapAp;
            imgConnectByWifi.Source = bitmapAW;
            imgConnectByUSB.Source = bitmapAU;

        }
       
        //版权声明超链、
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the license window modally, owned by this page, and copies its dialog result
            // into the checkbox, so only a true result enables the connection choices.
            var mlicensewindow = new LicenseWindow();
            bool? bChecked=null;

            mlicensewindow.Owner = this;
            bChecked = mlicensewindow.ShowDialog();

            agreementCheckBox.IsChecked = bChecked;
            VerifyNextButtonEnable();


        }

        /// <summary>
        /// Scans all drives for one that is ready and whose name equals driveName, e.g. "C:\", and
        /// returns its free bytes; if none matches it logs and returns -1.
        /// </summary>
        private long GetTotalFreeSpace(string driveName)
        {
            foreach (var drive in System.IO.DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.Name == driveName)
                {
                    if (0 == string.Compare(drive.Name, driveName, StringComparison.OrdinalIgnoreCase))
                    {
                        return drive.TotalFreeSpace;
                    }
                }
            }
            Win32.OutputDebugString("GetTotalFreeSpace -1"); 
            return -1;
        }

        private void OnClickConnectByAp(object sender, RoutedEventArgs e)
        {
            // The version check and the temp-drive lookup are skipped in add-printer mode.
            if (!App.gAddPrinterModel)
            {
                // When gbIsInstallOld is set, the user is told and the dialog closes with
                // Catalog_higher_Version, without saving a path.
                if (App.gbIsInstallOld)
                {
                    String strTitle = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Controls.MessageBoxEx_Yes mm = new Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    mm.ShowDialog();
                    CurrentChoice = CatalogOptions.Catalog_higher_Version;
                    DialogResult = true;
                    return;
                }
                string strTempPath = System.IO.Path.GetTempPath();
                // Takes the temp folder's root, e.g. "C:\Users\x\AppData\Local\Temp\" becomes
                // "C:\".
                string strDrive = strTempPath.Substring(0, 3);
                GetTotalFreeSpace(strDrive);
            }

            CurrentChoice = CatalogOptions.Catelog_SSID;
            if (!m_bInstalled)
            {
                try
                {
                    RegistryHelper helper = new RegistryHelper();
                    // Stores the chosen folder under HKLM at Constant.REGKEY; errors such as
                    // missing write access are swallowed, so the flow continues.
                    helper.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }

            // Only the AP path sets g_bBack, so a later return to this page keeps the agreement
            // checked and shows App.g_programPath.
            App.g_bBack = true;
            // Setting DialogResult on a modal window closes it and makes ShowDialog return true.
            DialogResult = true;
        }

        /// <summary>
        /// Same flow as the AP handler but records Catalog_Connected and leaves App.g_bBack
        /// unchanged.
        /// </summary>
        private void OnClickConnectByWifi(object sender, RoutedEventArgs e)
        {
            if (!App.gAddPrinterModel)
            {
                if (App.gbIsInstallOld)
                {
                    String strTitle = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Controls.MessageBoxEx_Yes mm = new Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    mm.ShowDialog();
                    CurrentChoice = CatalogOptions.Catalog_higher_Version;
                    DialogResult = true;
                    return;
                }
                string strTempPath = System.IO.Path.GetTempPath();
                string strDrive = strTempPath.Substring(0, 3);
                GetTotalFreeSpace(strDrive);
            }
            

            CurrentChoice = CatalogOptions.Catalog_Connected;
            if (!m_bInstalled)
            {
                try
                {
                    RegistryHelper helper = new RegistryHelper();
                    helper.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }


            DialogResult = true;
        }


        /// <summary>
        /// Dispatches by the hyperlink's Name; only lnkChangePath does anything here.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink hyper = sender as Hyperlink;
            if (hyper == null)
                return;

            if (hyper.Name == "lnkChangePath")
            {
                case_lnkChangePath();
            }
        }
        #region click pub
        /// <summary>
        /// Shows a folder picker; a chosen path longer than 200 characters is ignored and the old
        /// path stays. An accepted path updates both the text box and App.g_programPath, so it
        /// survives returning to this page. Any exception from the dialog is ignored.
        /// </summary>
        private void case_lnkChangePath()
        {
            try
            {

                System.Windows.Forms.FolderBrowserDialog fileBrowser = new System.Windows.Forms.FolderBrowserDialog();
                if (fileBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (fileBrowser.SelectedPath.Length > 200)
                        return;
                    tbPath.Text = fileBrowser.SelectedPath;
                    App.g_programPath = tbPath.Text;
                }
            }
            catch (Exception)
            {
            }


            return;
        }

        /// <summary>
        /// Same flow as the Wi-Fi handler, recording Catalog_USB instead.
        /// </summary>
        private void OnClickConnectByUSB(object sender, RoutedEventArgs e)
        {
            if (!App.gAddPrinterModel)
            {
                if (App.gbIsInstallOld)
                {
                    String strTitle = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Controls.MessageBoxEx_Yes mm = new Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    mm.ShowDialog();
                    CurrentChoice = CatalogOptions.Catalog_higher_Version;
                    DialogResult = true;
                    return;

                }
                string strTempPath = System.IO.Path.GetTempPath();
                string strDrive = strTempPath.Substring(0, 3);
                GetTotalFreeSpace(strDrive);
            }

            CurrentChoice = CatalogOptions.Catalog_USB;
            if (!m_bInstalled)
            {
                try
                {
                    RegistryHelper helper = new RegistryHelper();
                    helper.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }


            DialogResult = true;
        }
        #endregion
    }
}
