using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Installer
{
    /// <summary>
    /// Connection chooser of add-printer mode (CatalogsStateEx3): USB, Wi-Fi set up over USB, a
    /// printer already on the network, or the printer's own access point.
    /// </summary>
    public partial class CatalogsWindow3 : Window
    {
        public CatalogOptions CurrentChoice { get; set; }

        public CatalogsWindow3()
        {
            InitializeComponent();
            if (App.bFlowDirection_RightToLeft)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            this.Width = this.Width * App.gScalingRate;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Border title = this.Template.FindName("TitleBar", this) as Border;
            title.MouseLeftButtonDown += new MouseButtonEventHandler(title_MouseLeftButtonDown);

            // As on the start screen: the access point and the Wi-Fi set-up need a Wi-Fi model.
            if (!Win32.IsSupportWin7() || !App.gSupportWifi)
            {
                ConnectByAp.Visibility = Visibility.Collapsed;
            }
            if (!App.gSupportWifi)
            {
                ConnectByWifiSetup.Visibility = Visibility.Collapsed;
            }
        }

        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// The state has read the installed version before this window opens: with a newer
        /// driver installed the notice is shown and the choice is Catalog_higher_Version.
        /// </summary>
        private void Choose(CatalogOptions choice)
        {
            if (App.gbIsInstallOld)
            {
                Controls.MessageBoxEx_Yes mm = new Controls.MessageBoxEx_Yes((String)this.TryFindResource("ResStr_A_newer_version_of_this_printer_driver_is_already_installed"), (string)this.FindResource("ResStr_PrinterInstallationEx"));
                mm.Owner = this;
                mm.ShowDialog();
                choice = CatalogOptions.Catalog_higher_Version;
            }
            CurrentChoice = choice;
            DialogResult = true;
        }

        private void OnClickConnectByUSB(object sender, RoutedEventArgs e)
        {
            Choose(CatalogOptions.Catalog_USB);
        }

        private void OnClickConnectByWifiSetup(object sender, RoutedEventArgs e)
        {
            Choose(CatalogOptions.Catalog_WiFi);
        }

        private void OnClickConnectByWifi(object sender, RoutedEventArgs e)
        {
            Choose(CatalogOptions.Catalog_Connected);
        }

        private void OnClickConnectByAp(object sender, RoutedEventArgs e)
        {
            Choose(CatalogOptions.Catelog_SSID);
        }

        private void OnClickExit(object sender, RoutedEventArgs e)
        {
            CurrentChoice = CatalogOptions.Catelog_Exit;
            DialogResult = false;
        }
    }

    /// <summary>
    /// The chooser of CatalogsState: the same screen.
    /// </summary>
    public class CatalogsWindow4 : CatalogsWindow3
    {
    }
}
