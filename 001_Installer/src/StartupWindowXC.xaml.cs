/*
 * Runs the installer's start screen, where the user must accept the license before the Wi-Fi and
 * USB connection buttons become usable, and may pick the install folder on a first install.
 * Window_Loaded lays out the window from App flags, asks Win32.IsRepeatInstall whether a copy is
 * already installed, and fills the path box. VerifyNextButtonEnable keeps the button images,
 * enablement and text colours in step with the agreement checkbox. Each connect handler records a
 * CatalogOptions value in CurrentChoice, writes the chosen path to the registry when nothing was
 * installed before, and sets DialogResult so the caller of ShowDialog can read the choice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Input;
using System.Runtime.InteropServices;

using Ini;
namespace Installer {
    /// <summary>
    /// StartupWindowXC.xaml 的交互逻辑
    /// </summary>
    public partial class StartupWindowXC : Window {
        #region local variable
        /// <summary>
        /// True when Win32.IsRepeatInstall reports an existing install; the path then cannot be
        /// changed, and the connect handlers skip writing InstallPath.
        /// </summary>
        private Boolean m_bInstalled;
        #endregion
        /// <summary>
        /// Set by a connect handler just before DialogResult closes the window, so it is meaningful
        /// to the caller only after ShowDialog returns true.
        /// </summary>
        public CatalogOptions CurrentChoice{
            get;
            set;
        }
        public StartupWindowXC(){
            InitializeComponent();
            // When App.bFlowDirection_RightToLeft is set, the whole window is mirrored before it
            // is first shown.
            if (App.bFlowDirection_RightToLeft) {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e){
            // The title bar comes from the window template, so dragging is wired by hand here;
            // FindName returns null if the template has no element named TitleBar.
            Border titleBar = this.Template.FindName("TitleBar", this) as Border;
            titleBar.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);
            agreementCheckBox.IsChecked = false;

            // In add-printer mode there is no license step and no path choice. The checkbox is
            // forced to checked so the connect buttons become enabled, and tighter margins take up
            // the space the hidden rows leave.
            if (App.gAddPrinterModel) {
                this.agreementCheckBox.Visibility = Visibility.Hidden;
                this.agreenment.Visibility = Visibility.Hidden;
                this.agreementCheckBox.IsChecked = true;

                this.TitleSelectPath.Visibility = Visibility.Collapsed;
                this.TitlePath.Visibility = Visibility.Collapsed;

                PrinterImage.Margin = new Thickness(0,-10,0,0);

                this.TitleConnetWifi.Margin = new Thickness(0,10,0,0);
                this.ConnectByWifi.Margin = new Thickness(0,10,0,0);
                this.TitleConnetUSB.Margin = new Thickness(0,10,0,0);
                this.ConnectByUSB.Margin = new Thickness(0,10,0,0);
            }

            // Coming back to this screen with App.g_bBack set keeps the license accepted.
            if (App.g_bBack){
                agreementCheckBox.IsChecked = true;
            }

            // Runs after the checkbox value is settled above, so the connect buttons match it from
            // the start.
            InitControls();

            App.InitCountry();

            // The native call gets the Uninstall registry key and a 1024-byte buffer. The fixed
            // block pins the buffer so its address stays valid for the call; the text left in it
            // becomes the shown path, and the return value sets m_bInstalled.
            string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            unsafe {
                byte[] uBuf = new byte[1024];
                fixed (byte* p = uBuf) {
                    IntPtr iPtr = new IntPtr(p);
                    m_bInstalled = Win32.IsRepeatInstall(key, iPtr);
                    this.tbPath.Text = Marshal.PtrToStringAuto(iPtr);
                }
            }

            Win32.OutputDebugString("m_bInstalled = " + m_bInstalled.ToString());
            // With an existing install the browse button is hidden and disabled, so the path stays
            // the one the native call reported.
            if (m_bInstalled == true) {
                this.btnBrower.Visibility = Visibility.Hidden;
                this.btnBrower.IsEnabled = false;
                this.lnkChangePath.FocusVisualStyle = null;
            } else {
                string extractPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                extractPath = extractPath + "\\Galvorio";
                // Going back restores the folder chosen before; otherwise the default is Program
                // Files plus "Galvorio", and that default is also stored in App.g_programPath.
                if (true == App.g_bBack) {
                    this.tbPath.Text = App.g_programPath;
                } else {
                    this.tbPath.Text = extractPath;
                    App.g_programPath = extractPath;
                }
            }


            // The agreement text is placed by locale id. For 1115 and 1065 the sentence goes into
            // the separate agreenment1 text block with its own margin; every other locale puts it
            // on the checkbox itself and clears agreenment1.
            if (1115 == App.glcid) {

                agreementCheckBox.Content = "";
                agreenment.Margin = new Thickness(0,2,0,0);
                agreenment1.Text = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
            }
            else if (1065 == App.glcid) {

                agreementCheckBox.Content = "با";
                agreenment.Margin = new Thickness(5,2,0,0);
                agreenment1.Text = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
            }
            else {
                agreementCheckBox.Content = (string)this.FindResource("ResStr_I_have_agreed_to_use_Printer_Driver");
                agreenment.Margin = new Thickness(5, 2, 0, 0);
                agreenment1.Text = "";
            }

        
        }
        private void InitControls(){
            VerifyNextButtonEnable();
        }
        private void MinimizeButton_Click(object sender, RoutedEventArgs e) {
        }
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        } 
        /// <summary>
        /// Clicking the connection area while the license is unchecked shows a toast explaining why
        /// the buttons are disabled, instead of doing nothing.
        /// </summary>
        private void connetBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (agreementCheckBox.IsChecked == false) {
                String szMessage = (String)this.FindResource("ResStr_Please_check_agree_to");
                ToastWindow toast = new ToastWindow(szMessage);

                toast.WindowStartupLocation =WindowStartupLocation.Manual;
                // Centres the toast across an 800-unit span from the window's left edge and puts
                // it 380 units down, scaled by App.gScalingRate. For example, a 300-wide toast at
                // scaling 1.5 sits 250 to the right of and 570 below the window's top-left corner.
                toast.Left = this.Left + (800 - toast.Width) / 2;
                toast.Top = this.Top + 380*App.gScalingRate;
                toast.ShowDialog();
            }
        }

        private void agreementCheckBox_Checked(object sender, RoutedEventArgs e) {
            VerifyNextButtonEnable();
        }

        /// <summary>
        /// Checked gives enabled buttons, the normal icons and dark grey (26,26,26) labels;
        /// unchecked gives disabled buttons, the _disable icons and light grey (222,222,222)
        /// labels.
        /// </summary>
        private void VerifyNextButtonEnable() {
            // Returns early while the named elements are still null, as they are if this runs
            // before InitializeComponent has connected them.
            if (this.agreementCheckBox == null ||
                this.ConnectByWifi == null ||
                this.ConnectByUSB == null) {
                return;
            }
            Uri uriAp;
            Uri uriWifi;
            Uri uriUsb;
            // Each BitmapImage must have its UriSource set between BeginInit and EndInit; the
            // relative Pic paths take effect when EndInit is called below.
            BitmapImage imageAp = new BitmapImage();
            imageAp.BeginInit();
            BitmapImage imageWifi = new BitmapImage();
            imageWifi.BeginInit();
            BitmapImage imageUsb = new BitmapImage();
            imageUsb.BeginInit();

            if (agreementCheckBox.IsChecked == true) {
                ConnectByWifi.IsEnabled = true;
                ConnectByUSB.IsEnabled = true;
                uriAp = new Uri("Pic\\AP.png", UriKind.Relative);
                uriWifi = new Uri("Pic\\Wifi.png", UriKind.Relative);
                uriUsb = new Uri("Pic\\USB.png", UriKind.Relative);

                txtConnectByWifi.Foreground = new System.Windows.Media.SolidColorBrush(System
                    .Windows.Media.Color.FromRgb(26, 26, 26));
                txtConnectByUSB.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media
                    .Color.FromRgb(26, 26, 26));

            } else {
                uriAp = new Uri("Pic\\AP_disable.png", UriKind.Relative);
                uriWifi = new Uri("Pic\\Wifi_disable.png", UriKind.Relative);
                uriUsb = new Uri("Pic\\USB_disable.png", UriKind.Relative);

                ConnectByWifi.IsEnabled = false;
                ConnectByUSB.IsEnabled = false;

                txtConnectByWifi.Foreground = new System.Windows.Media.SolidColorBrush(System
                    .Windows.Media.Color.FromRgb(222, 222, 222));
                txtConnectByUSB.Foreground = new System.Windows.Media.SolidColorBrush(System
                    .Windows.Media.Color.FromRgb(222, 222, 222));

            }
            imageAp.UriSource = uriAp;
            imageWifi.UriSource = uriWifi;
            imageUsb.UriSource = uriUsb;
            imageAp.EndInit();
            imageWifi.EndInit();
            imageUsb.EndInit();
            imgConnectByWifi.Source = imageWifi;
            imgConnectByUSB.Source = imageUsb;
        }

        /// <summary>
        /// Shows the license modally, and its dialog result becomes the checkbox value: declining
        /// or closing (false or null) leaves the license unaccepted. The explicit refresh
        /// afterwards updates the buttons whichever way the result went.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            LicenseWindow license = new LicenseWindow();
            bool? result = false;
            license.Owner =this;
            result = license.ShowDialog();
            agreementCheckBox.IsChecked = result;
            VerifyNextButtonEnable();
        }

        /// <summary>
        /// Returns the free bytes of the ready drive whose root name matches driveName, such as
        /// "C:\", or -1 when no ready drive matches.
        /// </summary>
        private long GetTotalFreeSpace(string driveName) {
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives()) {
                if (drive.IsReady == true && drive.Name == driveName &&
                    String.Compare(drive.Name, driveName, StringComparison.OrdinalIgnoreCase) == 0) {
                    return drive.TotalFreeSpace;
                }
            }
            Win32.OutputDebugString("GetTotalFreeSpace -1");
            return -1;
        }

        /// <summary>
        /// When a newer driver is already installed, this handler shows a notice and closes with
        /// Catalog_higher_Version instead of its own choice; add-printer mode skips this check.
        /// </summary>
        private void OnClickConnectByAp(object sender, RoutedEventArgs e){

            if (App.gAddPrinterModel == false){
                if (App.gbIsInstallOld == true) {
                    string szBuf = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Installer.Controls.MessageBoxEx_Yes topEx = new Installer.Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    topEx.ShowDialog();

                    this.CurrentChoice =CatalogOptions.Catalog_higher_Version;
                    this.DialogResult = true;
                    return;
                } else {
                    // GetTempPath gives a path such as "C:\Temp\", whose first three characters
                    // "C:\" match the DriveInfo.Name format that GetTotalFreeSpace compares
                    // against.
                    string DriverPath = Path.GetTempPath();
                    string basicDrive = DriverPath.Substring(0, 3);
                    GetTotalFreeSpace(basicDrive);
                }
            }
            
            CurrentChoice =CatalogOptions.Catelog_SSID;

            if (m_bInstalled == false)//不重复安装的情况下，写安装路径
            {
                // A registry failure is caught and ignored, so the dialog still closes with the
                // choice, and the path stays only in tbPath.
                try
                {
                    RegistryHelper regH = new RegistryHelper();
                    regH.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, Microsoft.Win32.RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    string err = ex.Message;
                }
            }
            
            // Among the connect handlers, only this one sets App.g_bBack, so reopening the screen
            // after this choice keeps the license checked and restores the chosen path.
            App.g_bBack = true;
            this.DialogResult = true;           
        }

        /// <summary>
        /// Same flow as the Ap handler, but it records Catalog_Connected and leaves App.g_bBack
        /// unchanged.
        /// </summary>
        private void OnClickConnectByWifi(object sender, RoutedEventArgs e){

            if (App.gAddPrinterModel == false){
                if (App.gbIsInstallOld == true) {
                    string szBuf = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Installer.Controls.MessageBoxEx_Yes topEx = new Installer.Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    topEx.ShowDialog();

                    this.CurrentChoice = CatalogOptions.Catalog_higher_Version;
                    this.DialogResult = true;
                    return;
                } else {
                    string DriverPath = Path.GetTempPath();
                    string basicDrive = DriverPath.Substring(0, 3);
                    GetTotalFreeSpace(basicDrive);
                }

            }

            CurrentChoice = CatalogOptions.Catalog_Connected;

            if (m_bInstalled == false)//不重复安装的情况下，写安装路径
            {
                try
                {
                    RegistryHelper regH = new RegistryHelper();
                    regH.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, Microsoft.Win32.RegistryValueKind.String);
                }
                catch (Exception ex)
                {
                    string err = ex.Message;
                }
            }

            this.DialogResult = true;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {

            Hyperlink link = sender as Hyperlink;
            if (link == null) {
                return;
            }

            // A cancelled dialog or a folder whose full path is longer than 200 characters is
            // ignored, and the previous path stays. An accepted path also goes to
            // App.g_programPath so that it survives a return to this screen.
            if (link.Name == "lnkChangePath") {
                try {
                    System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
                    if ((System.Windows.Forms.DialogResult.OK == folderDialog.ShowDialog())
                        && (folderDialog.SelectedPath.Length <= 200)) {
                        this.tbPath.Text = folderDialog.SelectedPath;
                        App.g_programPath = this.tbPath.Text;
                    }
                } catch (Exception) {

                }
            }

        }

        /// <summary>
        /// Same flow as the Ap handler, but it records Catalog_USB and leaves App.g_bBack
        /// unchanged.
        /// </summary>
        private void OnClickConnectByUSB(object sender, RoutedEventArgs e){

            if (App.gAddPrinterModel == false){
                if (App.gbIsInstallOld == true) {
                    string szBuf = (string)this.FindResource("ResStr_PrinterInstallationEx");
                    Installer.Controls.MessageBoxEx_Yes topEx = new Installer.Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                    topEx.ShowDialog();

                    this.CurrentChoice =CatalogOptions.Catalog_higher_Version;
                    this.DialogResult = true;
                    return;
                } else {
                    String DriverPath = Path.GetTempPath();

                    String basicDrive = DriverPath.Substring(0, 3);
                    GetTotalFreeSpace(basicDrive);
                }
            }
            CurrentChoice = CatalogOptions.Catalog_USB;
            if (m_bInstalled == false)//不重复安装的情况下，写安装路径
            {
                try
                {
                    RegistryHelper regH = new RegistryHelper();
                    regH.SetRegistryData(Microsoft.Win32.Registry.LocalMachine, Constant.REGKEY, "InstallPath", tbPath.Text, Microsoft.Win32.RegistryValueKind.String);
                }
                catch (Exception ex) {
                    string err = ex.Message;
                }
            }

            this.DialogResult = true;
        }
 
    }
}
