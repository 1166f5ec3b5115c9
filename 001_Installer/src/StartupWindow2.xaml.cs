/*
 * Runs the installer's first page. The user must accept the license before Next is enabled, then
 * picks quick or custom install in a combo box, and the page ends with that choice in
 * CurrentChoice. Loading resets the controls and fills the combo. The license link opens
 * LicenseWindow and copies its result to the agreement checkbox, which keeps Next in step.
 * NextButton_Click may switch the choice to Install_higher_Version, then sets DialogResult only if
 * the agreement is checked. ExitButton_Click sets Install_Exit and closes without a dialog result.
 * The int constructor also sets process-wide default fonts by language.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Installer;
using Installer.MultiLang;
using Installer.Controls;

namespace Installer
{
    /// <summary>
    /// StartupWindow2.xaml Interaction Logic
    /// </summary>
    public partial class StartupWindow2 : Window
    {
        #region @Members
        bool IsChosen = false;//For waiting Pic
        /// <summary>
        /// Mirrors wiFiCheckBox, and is false unless that box is checked.
        /// </summary>
        public bool bCheckWifi = false;
        #endregion

        #region @Properties
        /// <summary>
        /// The page's result. The int constructor sets it to Install_Quick, and the combo, the Next
        /// handler and Exit change it.
        /// </summary>
        public InstallOptions CurrentChoice { get; set; }
        #endregion

        #region @Constructor
        public StartupWindow2()
        {
            InitializeComponent();

            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            //Change All Controls Position According to Control Scale
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;
        }
        public StartupWindow2(int timeOutSeconds)
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            // Unlike the parameterless constructor, this one presets the choice and changes the
            // default fonts.
            CurrentChoice = InstallOptions.Install_Quick;

            //Change All Controls Position According to Control Scale
            this.Width = this.Width * App.gScalingRate;
            this.Height = this.Height * App.gScalingRate;

            // OverrideMetadata changes the default font of every TextElement and TextBlock in the
            // process, not only in this window. WPF throws if metadata is overridden twice for the
            // same type, so this can run only once per process without an exception.
            if (2052 == MultiLangSetting.CurLCID)//For ZH_CN
            {
                TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(new System.Windows.Media.FontFamily("微软雅黑,SimSun")));
                TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(new System.Windows.Media.FontFamily("微软雅黑,SimSun")));
            }
            else
            {
                TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(new System.Windows.Media.FontFamily("Arial")));
                TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(new System.Windows.Media.FontFamily("Arial")));
            }
        }
        #endregion


        #region @Event Handlers

        private void InitControls()
        {
            this.agreementCheckBox.IsChecked = false;
            this.NextButton.IsEnabled = false;  //初始状态NextButton是不可用状态，只有勾选checkbox之后
            this.NextButton.IsDefault = false;
            this.wiFiCheckBox.IsChecked = false;
            // The Wi-Fi option starts unchecked and hidden, so bCheckWifi stays false unless that
            // box is shown and checked.
            this.wiFiCheckBox.Visibility = System.Windows.Visibility.Hidden;
            // Fills cboInstallType with the Quick and Custom rows and sets the agreement margin.
            InitcboMultiLang();

        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Title Bar 位置需要动态变化
            var titleBar = this.Template.FindName("TitleBar", this) as Border;
            // The title bar lives in the window template, so it can only be found after the
            // template is applied at load.
            titleBar.MouseLeftButtonDown += title_MouseLeftButtonDown;

            // Resets the agreement and Next before the page is shown, so Next starts disabled.
            InitControls();

            BitmapImage logo = new BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri("Pic\\StartupEx.png", UriKind.Relative);
            logo.EndInit();
            PrinterImage.Source = logo;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
        }
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Check CheckBox to Select Next Button
        /// </summary>
        private void agreementCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            VerifyNextButtonEnable();
        }
        /// <summary>
        /// check the wifi setting ischecked
        /// </summary>
        private void wifiCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so null counts as unchecked.
            if (wiFiCheckBox.IsChecked == true)
            {
                bCheckWifi = true;

            }
            else
            {
                bCheckWifi = false;
            }

        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LicenseWindow dialog = new LicenseWindow();
            bool? isAgree = default(bool?);
            dialog.Owner = this;
            // ShowDialog blocks until the license window closes. Its true, false or null result
            // becomes the checkbox state, and only true enables Next.
            isAgree = dialog.ShowDialog();
            this.agreementCheckBox.IsChecked = isAgree;
            if (true == this.agreementCheckBox.IsChecked)
            {
                this.NextButton.IsEnabled = true;
                this.NextButton.IsDefault = true;
            }
            else
            {
                this.NextButton.IsEnabled = false;
                this.NextButton.IsDefault = false;
            }
        }
        private void crmCheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }
  
        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Only the button named btnMinimize minimizes the window.
            if ("btnMinimize" == btn.Name)
            {
                this.WindowState = WindowState.Minimized;
            }
        }
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentChoice = InstallOptions.Install_Exit;
            // Closing without setting DialogResult makes ShowDialog return false, and
            // CurrentChoice tells the caller the user exited.
            Close();
        }

        private void cboMultiLang_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region Agreement Layout
            // LCID is fixed at 1033 here, so the else branch does not run and the agreement margin
            // is set to -10.
            int LCID = 1033; //Default is US Language code

            CheckBox ck = null;
            ck = new CheckBox();
            ck.Style = this.FindResource("customTickCheckBox") as Style;

            if (LCID == 1033)
            {
                ck.Width = 90;

                agreenment.Margin=new Thickness(-10);
            }
            else
            {
                ck.Width = 42;

                agreenment.Margin = new Thickness(-42);
            }
            #endregion

            //CurrentChoice and Combox Current Change
            InstallOptions bchoice = CurrentChoice;
			
			// Each removal shifts later items down. With the two items InitcboMultiLang adds, the
			// loop removes one at i = 0 and the check below removes the other.
			for (int i = 0; i < cboInstallType.Items.Count;i++)
            {
                cboInstallType.Items.RemoveAt(i);
            }
            if (false == cboInstallType.Items.IsEmpty)
            {
                cboInstallType.Items.RemoveAt(0);
            }

            CurrentChoice = bchoice;
            #region Quick Install  Row
            ComboBoxItem row = null;
            row = new ComboBoxItem();
            row.Content = (string)this.FindResource("ResStr_Startup2_Quick");
            row.MinWidth = 210;
            row.Style = this.FindResource("customComboBoxItem") as Style;
            if (InstallOptions.Install_Quick == CurrentChoice)
            {
                row.IsSelected = true;
            }
            #endregion
            cboInstallType.Items.Add(row);

            #region Custom Install  Row
            row = new ComboBoxItem();
            row.Content = (string)this.FindResource("ResStr_Startup2_Custom");
            row.MinWidth = 210;
            // Any choice other than Install_Quick, including Install_Exit or
            // Install_higher_Version, selects the Custom row.
            if (InstallOptions.Install_Quick != CurrentChoice)
            {
                row.IsSelected = true;
            }
            row.Style = this.FindResource("customComboBoxItem") as Style;
            #endregion
            cboInstallType.Items.Add(row);

        }
        private void cboInstall_Type(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is Quick. Any other index, including -1 when nothing is selected, maps to
            // Custom.
            if (cboInstallType.SelectedIndex == 0)
            {
                CurrentChoice = InstallOptions.Install_Quick;
            }
            else
            {
                CurrentChoice = InstallOptions.Install_Custom;
            }
        }
        private void InitcboMultiLang()
        {
            ComboBoxItem item = null;
            // Unlike cboMultiLang_SelectionChanged, the margin here follows App.glcid: 1033 gives
            // -10, and any other value gives -42.
            int LCID = App.glcid;

            #region Agreement Layout
            CheckBox ck = null;
            ck = new CheckBox();
            ck.Style = this.FindResource("customTickCheckBox") as Style;

            if (LCID == 1033)
            {
                ck.Width = 90;

                agreenment.Margin = new Thickness(-10);
            }
            else
            {
                ck.Width = 42;

                agreenment.Margin = new Thickness(-42);
            }
            #endregion
            item = new ComboBoxItem();
            item.Content = (string)this.FindResource("ResStr_Startup2_Quick");
            item.DataContext = (int)1033;
            item.Style = this.FindResource("customComboBoxItem") as Style;
            // Quick starts selected, matching the int constructor's default choice.
            item.IsSelected = true;
            cboInstallType.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = (string)this.FindResource("ResStr_Startup2_Custom");
            item.DataContext = (int)2052;
            item.Style = this.FindResource("customComboBoxItem") as Style;
            cboInstallType.Items.Add(item);

        }
        private void VerifyNextButtonEnable()
        {
            // Returns early while either named element is still null, e.g. if the handler fires
            // before both fields are assigned.
            if ((null == this.agreementCheckBox) || (null == this.NextButton))
            {
                return;
            }
            // Only true enables Next and makes it the default button, so Enter triggers it.
            if (true == this.agreementCheckBox.IsChecked)
            {
                this.NextButton.IsEnabled = true;
                this.NextButton.IsDefault = true;
            }
            else
            {
                this.NextButton.IsEnabled = false;
                this.NextButton.IsDefault = false;
            }
        }
       
        private void NextButton_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((null == this.crmCheckBox) || (null == this.NextButton))
            {
                return;
            }
            this.NextButton.AllowDrop = false;
        }
        #region @ Functions For StartUp Page
        /// <summary>
        /// 获取指定驱动器的剩余空间总大小
        /// </summary>
        /// <param name="driveName">只输入驱动器名</param>
        /// <returns></returns>
        private Int64 GetTotalFreeSpace(string driveName)
        {
            // driveName must equal DriveInfo.Name exactly, such as "C:\". Drives that are not
            // ready are skipped, and -1 means no ready drive matched.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.Name == driveName)
                {
                    if (String.Compare(drive.Name, driveName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return drive.TotalFreeSpace;
                    }
                }
            }
            return -1;
        }
        #endregion @ Functions For StartUp Page
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            string strTitleInstallerEx =(string)this.FindResource("ResStr_PrinterInstallationEx");
            //Wifi Printer was  Installed, and it 's driver was different from installer driver.
            if (App.gbIsInstallOld)
            {
                Installer.Controls.MessageBoxEx_Yes custommessagebox = new Installer.Controls.MessageBoxEx_Yes((string)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), strTitleInstallerEx);
                custommessagebox.ShowDialog();
                CurrentChoice = InstallOptions.Install_higher_Version;
            }
            #region @Check Disk's Free Size to decide Whether to show disk full Warnning Dialog or not
            string str;
            string path = Path.GetTempPath();
            // The first 3 chars of the temp path form the drive root, e.g. C:\Temp\ gives C:\,
            // which is the form DriveInfo.Name uses.
            str = path.Substring(0, 3);
            Int64 nfreesize = GetTotalFreeSpace(str);
            Int64 nneedfreesize = 104857600;//100*1024*1024

            #endregion @ Check Disk's Free Size to decide Whether to show disk full Warnning Dialog or not

            if ((null == this.crmCheckBox) || (null == this.NextButton))//用于解决快速点击时崩溃的问题
            {
                return;
            }
            if ((null == this.agreementCheckBox))//用于解决快速点击时崩溃的问题
            {
                return;
            }
            // An unchecked agreement stops here with no dialog result. AllowDrop is set on this
            // path and cleared when checked or on lost focus.
            if (false == this.agreementCheckBox.IsChecked)//用于解决快速点击时崩溃的问题
            {
                this.NextButton.AllowDrop = true;
                return;
            }
            else
            {
                this.NextButton.AllowDrop = false;
            }
            RegistryHelper iniHelper = new RegistryHelper();

            // Setting DialogResult closes the window, and ShowDialog returns true with
            // CurrentChoice as set above.
            this.DialogResult = true;
        }

   

        #endregion
    }
}
